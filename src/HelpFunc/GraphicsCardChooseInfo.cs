/*
 * Describes one graphics card choice for binding: a position, a title, a vendor and the adapter
 * indexes it covers, plus a checked state that notifies listeners. The constructor starts it
 * unplaced with -1, unchecked, with vendor None and an empty adapter list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Norrano.GraphicsCard.Common;

namespace Run.HelpFunc
{
    class GraphicsCardChooseInfo : INotifyPropertyChanged
    {
        public GraphicsCardChooseInfo()
        {
            this.m_checked = false;
            this.SequenceIndex = -1;
            this.Title = string.Empty;
            this.Vendor = GraphicsHardwareVendor.None;
            this.AdapterIndexList = new List<int>();
            this.SynchronizeConfigure = false;
        }
        public int SequenceIndex { get; set; }
        public string Title { get; set; }
        public GraphicsHardwareVendor Vendor { get; set; }
        public List<int> AdapterIndexList { get; set; }
        public bool SynchronizeConfigure { get; set; }

        private bool m_checked;
        public bool bChecked
        {
            get
            {
                return this.m_checked;
            }
            set
            {
                // Notice is raised only on a real change, so setting true twice fires once. The
                // other properties never notify.
                if (this.m_checked != value)
                {
                    this.m_checked = value;
                    this.onPropertyChanged(this, "bChecked");
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached, passing the given sender
        /// through.
        /// </summary>
        private void onPropertyChanged(object sender, string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
            }
        }        
    }
}
