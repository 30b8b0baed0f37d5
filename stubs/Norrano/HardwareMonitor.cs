// Stand-in for the hardware engine's sensor monitor. Its readings are whatever its caller put
// into HardwareMonitorControlModule.MonitoredData beforehand; empty by default.
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor
{
    public enum HardwareMonitorSourceTypes
    {
        EasyTuneEngine
    }

    public enum SensorTypes
    {
        Fan,
        Temperature,
        Voltage
    }

    public class HardwareMonitoredData
    {
        public string Title { get; set; }
        public SensorTypes Type { get; set; }
        public float Value { get; set; }
        public string Unit { get; set; }
    }

    public class HardwareMonitoredDataCollection : List<HardwareMonitoredData>
    {
    }
}

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor
{
    public class HardwareMonitorControlModule
    {
        public static HardwareMonitoredDataCollection MonitoredData = new HardwareMonitoredDataCollection();

        public void Initialize(HardwareMonitorSourceTypes source)
        {
        }

        public void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection data)
        {
            data.AddRange(MonitoredData);
        }
    }
}
