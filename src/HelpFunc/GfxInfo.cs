/*
 * Bindable rows for a tree view. TreeInfo names a group and holds an observable list of GfxInfo
 * items, each of which raises PropertyChanged only when its value is set.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Run.HelpFunc
{
    public class GfxInfo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public bool IsSelected { get; set; }
        public string Name { get; set; }
        private string _value { get; set; }       
        public string value
        {
            get { return _value; }
            // Raises the event on every set, even when the new text equals the old one, naming
            // "value" as the changed property.
            set { _value = value; if(PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("value"));  }

        }
        
        public GfxInfo()
        {

        }
        
    }
    public class TreeInfo
    {
        public ObservableCollection<GfxInfo> Items { get; set; }
        public string TName { get; set; }
        public int NickID { get; set; }
        public TreeInfo()
        {
            TName = string.Empty;
            NickID = 0;
            Items = new ObservableCollection<GfxInfo>();
        }

    }
}
