/*
 * Watches one registry value through WMI and re-raises each change as the RegChanged event. The
 * constructor builds a RegistryValueChangeEvent query from the hive, key path and value name;
 * Start and Stop control the watcher, and Dispose stops and releases it.
 */
using System;
using System.Management;

namespace Run.HelpFunc
{
    class WqlEventChange : IDisposable
    {
        #region IDisposable member

        bool _disposed;

        #endregion

        #region Field
        ManagementEventWatcher watcher;
        #endregion

        #region event
        public event EventHandler RegChanged;
        #endregion

        #region OnRegChanged
        protected virtual void OnRegChanged()
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // cannot cause a null call; subscribers receive null EventArgs.
            EventHandler Changed = RegChanged;
            if (Changed != null)
                Changed(this, null);
        }

        #endregion

        #region constructor

        public WqlEventChange(string HKEY, string SubPath, string Target)
        {
            SubPath = EscapeWql(SubPath);
            // All three parts are escaped before being placed in single quotes, so a path such as
            // SOFTWARE\App reaches WMI as SOFTWARE\\App.
            WqlEventQuery q = new WqlEventQuery("SELECT * FROM RegistryValueChangeEvent WHERE Hive = '" + EscapeWql(HKEY) + "'AND KeyPath = '" + SubPath + "' AND ValueName='" + EscapeWql(Target) + "'");            
            watcher = new ManagementEventWatcher(q);
            watcher.EventArrived += new EventArrivedEventHandler(watcher_EventArrived);

        }

        static string EscapeWql(string value)
        {
            if (value == null)
                return value;
            return value.Replace(@"\", @"\\").Replace("'", @"\'");
        }

        #region watcher_EventArrived

        void watcher_EventArrived(object sender, EventArrivedEventArgs e)
        {           
            OnRegChanged(); //管理物件事件發生時，透過此方法再將此事件公開給有監聽此物件的方法。
        }
        #endregion

        #endregion

        #region Start
        public void Start()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(null, "This instance is already disposed");

            }
            watcher.Start();
        }
        #endregion
        #region Stop
        public void Stop()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(null, "This instance is already disposed");

            }
            watcher.Stop();
        }

        #endregion
        #region Dispose
        public void Dispose()
        {
            // Dispose calls Stop before marking the instance disposed, so a second Dispose throws
            // ObjectDisposedException from Stop.
            Stop();
            watcher.Dispose();
            _disposed = true;
            GC.SuppressFinalize(this);
        }

        #endregion

       
    }
}
