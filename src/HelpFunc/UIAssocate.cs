/*
 * Holds two theme strings, a theme name and a background color, for WPF data binding, raising
 * PropertyChanged after each assignment so bound elements refresh.
 */
using System.ComponentModel;

namespace Run.HelpFunc
{
    public class UIAssocate : INotifyPropertyChanged
    {
        #region InotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        private string _themeName;
        public string themeName
        {
            get { return _themeName; }
            set
            {
                // The event fires on every set, even when the new value equals the old one; the
                // name passed must match the property name or bindings will not update.
                _themeName = value;
                // Raise the PropertyChanged event so the UI will update
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("themeName"));
                }
            }
        }

        private string _bkColor;
        public string backgColor
        {
            get { return _bkColor; }
            set
            {
                _bkColor = value;
                // Raise the PropertyChanged event so the UI will update
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("backgColor"));
                }
            }
        }

        #endregion

       
    }
}
