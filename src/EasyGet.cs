/*
 * Wraps an engine service manager, a hardware-monitor module and a system-info module so callers
 * can check support and pull sensor and board readings. InitObjects must run first. It creates the
 * service manager. Only when the service reports Running does it load processor, motherboard and
 * memory info and then set up the monitor module. ResetHWmonitor then reads the current sensors
 * and pushes each formatted reading out through the externFuncObj delegate, which callers assign
 * beforehand.
 */
using System;
using Norrano.Engine.EnvironmentControl.HardwareMonitor;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.Engine.EnvironmentControl.Mainboard;
using Norrano.Engine.ServiceProcess;
using Norrano.EnvironmentControl.Common.Mainboard;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Run
{
    class EasyGet
    {
        
        //EasyGet
        private EasyTuneEngineServiceAsynchronizeManagement m_easyTuneEngineMgr;
        /// <summary>
        /// Callback shape used by ResetHWmonitor; every call it makes passes 2 as id, a label as
        /// Name and a formatted reading as Value.
        /// </summary>
        public delegate void ExternFuncHolder(int id, String Name, String Value);
        public EasyGet.ExternFuncHolder externFuncObj;
        /// <summary>
        /// Stays false after construction until an InitObjects call finds the service running with
        /// a working monitor module.
        /// </summary>
        public bool Support_Flag;
        
        public EasyGet()
        {
            Support_Flag = false;//false
        }
        /// <summary>
        /// Returns true only when the service is running and the monitor module could be set up,
        /// and Support_Flag mirrors the result.
        /// IsInstall is checked only when the manager is first made; later calls check Status
        /// alone.
        /// </summary>
        public bool InitObjects()
        {
            if (m_easyTuneEngineMgr == null)
            {
                m_easyTuneEngineMgr = new EasyTuneEngineServiceAsynchronizeManagement();
                if (!m_easyTuneEngineMgr.IsInstall())
                {
                    Support_Flag = false;
                    return false;
                }
            }

            // Status is checked on every call, so a service that stopped after the manager was
            // made gives false here.
            if (m_easyTuneEngineMgr.Status == System.ServiceProcess.ServiceControllerStatus.Running)
            {
                Ini_System_Info();
                InitGroup4HardwareMonitor();
                // InitGroup4HardwareMonitor leaves the module null on failure, so support depends
                // only on whether the module was built.
                Support_Flag = m_hardwareMonitorMgr != null;
                return Support_Flag;
            }
            else
            {
                Support_Flag = false;
                return false;
            }
        }
           
        
        #region HardwareMonitor
        //Get HardwareMonitor
        private Norrano.Engine.EnvironmentControl.HardwareMonitor.HardwareMonitorControlModule m_hardwareMonitorMgr;
        /// <summary>
        /// A failure shows a message box instead of throwing, and drops the module so that a later
        /// call tries again.
        /// </summary>
        private void InitGroup4HardwareMonitor()
        {
            if (m_hardwareMonitorMgr != null)
            {//if
                return;
            }//!if
            try
            {//try
                this.m_hardwareMonitorMgr = new HardwareMonitorControlModule();
                this.m_hardwareMonitorMgr.Initialize(HardwareMonitorSourceTypes.EasyTuneEngine);
            }//!try
            catch (Exception ex)
            {//catch
                System.Windows.Forms.MessageBox.Show(ex.Message);
                this.m_hardwareMonitorMgr = null;
            }//!catch
        }//!function
        /// <summary>
        /// Replaced on each ResetHWmonitor call, so it holds the most recent set of readings.
        /// </summary>
        public HardwareMonitoredDataCollection hwmDatas = new HardwareMonitoredDataCollection();//new
        public void ResetHWmonitor()
        {
            hwmDatas.Clear();
            hwmDatas = new HardwareMonitoredDataCollection();
            // Needs a prior InitObjects call that returned true, since that is the only path that
            // builds the module.
            this.m_hardwareMonitorMgr.GetCurrentMonitoredData(ref hwmDatas);
             
            foreach (HardwareMonitoredData item in hwmDatas)
            {//for
                // Fan readings are sent without a unit and get " FAN" appended to the title;
                // voltage readings below keep the bare title.
                if (item.Type == SensorTypes.Fan)
                { externFuncObj(2, item.Title + " FAN", item.Value.ToString()); }
                if (item.Type == SensorTypes.Temperature)
                {
                    // Temperatures of exactly 0 are skipped. Values at or below -50 show a dash
                    // instead of a number: a value of 45 becomes "45 " followed by the unit, while
                    // -60 becomes "- " followed by the unit.
                    if (item.Value != 0.0)
                    {
                        if (item.Value > -50.0)
                        { externFuncObj(2, item.Title + " Temperature", item.Value.ToString() + " " + item.Unit); }
                        else
                        { externFuncObj(2, item.Title + " Temperature", "- " + item.Unit); }
                    }
                }
                if (item.Type == SensorTypes.Voltage)
                { externFuncObj(2, item.Title, item.Value.ToString() + " " + item.Unit); }
            }//!for
        }
        #endregion

        #region cpu_ms_mb
        private SystemInfoControlModule m_systemInfoMgr;
        public ProcessorInfo PS_info;
        public MotherboardInfo MB_info;
        public MemoryInfoCollection Ms_Coll;
        /// <summary>
        /// Fills the three public info fields. Any exception is caught and dropped, so callers get
        /// no sign of failure, and fields not yet filled may hold only the empty objects created
        /// just before the calls.
        /// </summary>
        private void Ini_System_Info()
        {
            try
            {//Try
                if (m_systemInfoMgr == null)
                {
                    m_systemInfoMgr = new SystemInfoControlModule();
                }

                PS_info = new ProcessorInfo();//New
                MB_info = new MotherboardInfo();
                Ms_Coll = new MemoryInfoCollection();
                m_systemInfoMgr.GetProcessorInfo(out PS_info);
                m_systemInfoMgr.GetMotherboardInfo(out MB_info);
                m_systemInfoMgr.GetMemoryInfos(out Ms_Coll);
            }//Try
            catch
            {//catch
            }//!catch
        }


        #endregion
    }//!CLASS
}
