// Stand-in for the hardware engine's graphics-card driver wrappers. The cards, their readings
// and the driver versions are whatever its caller put into GraphicsCardControlModule's fields
// beforehand; empty by default.
using System;
using System.Collections.Generic;
using Norrano.GraphicsCard.Common;
using Norrano.GraphicsCard.Common.Amd;
using Norrano.GraphicsCard.Common.Nvidia;

namespace Norrano.GraphicsCard.Common
{
    public enum GraphicsHardwareVendor
    {
        None,
        All,
        AMD,
        Nvidia
    }

    public enum FanSpeedType
    {
        Percent
    }

    public class GraphicsVideoBiosInfo
    {
        public string Version { get; set; }
    }

    public class GraphicsPowerManagementActivity
    {
        public int EngineClock { get; set; }
        public int MemoryClock { get; set; }
        public int ActivityPercent { get; set; }
    }

    public class GraphicsActivityValue
    {
        public int Percentage { get; set; }
    }

    public class GraphicsPowerManagementActivityEx
    {
        public int EngineClock { get; set; }
        public int MemoryClock { get; set; }
        public GraphicsActivityValue EngineActivity { get; set; } = new GraphicsActivityValue();
        public GraphicsActivityValue FrameBufferActivity { get; set; } = new GraphicsActivityValue();
        public GraphicsActivityValue VideoEngineActivity { get; set; } = new GraphicsActivityValue();
        public GraphicsActivityValue BusInterfaceActivity { get; set; } = new GraphicsActivityValue();
    }

    public class GraphicsCoolerConfig
    {
        public int Current { get; set; }
    }

    public class GraphicsCoolerSetting
    {
        public GraphicsCoolerConfig Config { get; set; } = new GraphicsCoolerConfig();
    }

    public static class FindData
    {
        public static int IndexOf(int adapterIndex, ref List<IAmdRadeonGraphicsWrapper> gpus)
        {
            return gpus.FindIndex(gpu => gpu.AdapterIndex == adapterIndex);
        }

        public static int IndexOf(int adapterIndex, ref List<INvidiaGeForceGraphicsWrapper> gpus)
        {
            return gpus.FindIndex(gpu => gpu.AdapterIndex == adapterIndex);
        }
    }
}

namespace Norrano.GraphicsCard.Common.Amd
{
    public enum AmdRadeonHardwareMonitorTypes
    {
        GpuClock,
        MemClock,
        GpuLoad,
        FanSpeed,
        Temperature
    }

    public interface IAmdRadeonGraphicsWrapper
    {
        string DisplayName { get; }
        string ProductName { get; }
        GraphicsHardwareVendor Vendor { get; }
        int AdapterIndex { get; }
        bool CrossfireXMasterAdapter { get; }
        bool CrossfireXSupported { get; }
        bool CrossfireXEnabled { get; }
        void GetVideoBiosInfo(ref GraphicsVideoBiosInfo info);
        void GetCurrentActivity(ref GraphicsPowerManagementActivity activity);
        void GetTemperature(ref float temperature);
        void GetFanSpeed(ref float fanSpeed, ref FanSpeedType fanSpeedType);
        void GetTitle(AmdRadeonHardwareMonitorTypes type, ref string title);
    }

    public class AmdRadeonGraphicsWrapper : IAmdRadeonGraphicsWrapper
    {
        public string DisplayName { get; set; }
        public string ProductName { get; set; }
        public GraphicsHardwareVendor Vendor { get { return GraphicsHardwareVendor.AMD; } }
        public int AdapterIndex { get; set; }
        public bool CrossfireXMasterAdapter { get; set; }
        public bool CrossfireXSupported { get; set; }
        public bool CrossfireXEnabled { get; set; }
        public string VideoBiosVersion { get; set; }
        public GraphicsPowerManagementActivity Activity { get; set; } = new GraphicsPowerManagementActivity();
        public float Temperature { get; set; }
        public float FanSpeed { get; set; }

        public void GetVideoBiosInfo(ref GraphicsVideoBiosInfo info)
        {
            info.Version = VideoBiosVersion;
        }

        public void GetCurrentActivity(ref GraphicsPowerManagementActivity activity)
        {
            activity = Activity;
        }

        public void GetTemperature(ref float temperature)
        {
            temperature = Temperature;
        }

        public void GetFanSpeed(ref float fanSpeed, ref FanSpeedType fanSpeedType)
        {
            fanSpeed = FanSpeed;
        }

        public void GetTitle(AmdRadeonHardwareMonitorTypes type, ref string title)
        {
            title = type.ToString();
        }
    }
}

namespace Norrano.GraphicsCard.Common.Nvidia
{
    public enum NvidiaHardwareMonitorTypes
    {
        GpuClock,
        MemClock,
        GpuLoad,
        FrameBufferActivity,
        VedioEngineActivity,
        BusInterfaceActivity,
        CoolerConfiguration,
        FanSpeed,
        Temperature,
        Voltage
    }

    public interface INvidiaGeForceGraphicsWrapper
    {
        string DisplayName { get; }
        string ProductName { get; }
        GraphicsHardwareVendor Vendor { get; }
        int AdapterIndex { get; }
        bool SliSupported { get; }
        bool SliEnabled { get; }
        void GetVideoBiosInfo(ref GraphicsVideoBiosInfo info);
        void GetCurrentActivity(ref GraphicsPowerManagementActivityEx activity);
        void GetVoltageStatus(ref float voltage);
        void GetTemperature(ref float temperature);
        void GetFanSpeed(ref float fanSpeed);
        void GetFanSpeedInfo(ref GraphicsCoolerSetting setting);
        void GetTitle(NvidiaHardwareMonitorTypes type, ref string title);
    }

    public class NvidiaGeForceGraphicsWrapper : INvidiaGeForceGraphicsWrapper
    {
        public string DisplayName { get; set; }
        public string ProductName { get; set; }
        public GraphicsHardwareVendor Vendor { get { return GraphicsHardwareVendor.Nvidia; } }
        public int AdapterIndex { get; set; }
        public bool SliSupported { get; set; }
        public bool SliEnabled { get; set; }
        public string VideoBiosVersion { get; set; }
        public GraphicsPowerManagementActivityEx Activity { get; set; } = new GraphicsPowerManagementActivityEx();
        public float Voltage { get; set; }
        public float Temperature { get; set; }
        public float FanSpeed { get; set; }
        public GraphicsCoolerSetting CoolerSetting { get; set; } = new GraphicsCoolerSetting();

        public void GetVideoBiosInfo(ref GraphicsVideoBiosInfo info)
        {
            info.Version = VideoBiosVersion;
        }

        public void GetCurrentActivity(ref GraphicsPowerManagementActivityEx activity)
        {
            activity = Activity;
        }

        public void GetVoltageStatus(ref float voltage)
        {
            voltage = Voltage;
        }

        public void GetTemperature(ref float temperature)
        {
            temperature = Temperature;
        }

        public void GetFanSpeed(ref float fanSpeed)
        {
            fanSpeed = FanSpeed;
        }

        public void GetFanSpeedInfo(ref GraphicsCoolerSetting setting)
        {
            setting = CoolerSetting;
        }

        public void GetTitle(NvidiaHardwareMonitorTypes type, ref string title)
        {
            title = type.ToString();
        }
    }
}

namespace Norrano.Engine.GraphicsCard
{
    public class GraphicsCardControlModule : IDisposable
    {
        public static List<IAmdRadeonGraphicsWrapper> AmdGpus = new List<IAmdRadeonGraphicsWrapper>();
        public static List<INvidiaGeForceGraphicsWrapper> NvidiaGpus = new List<INvidiaGeForceGraphicsWrapper>();
        public static Dictionary<GraphicsHardwareVendor, string> DriverVersions = new Dictionary<GraphicsHardwareVendor, string>();

        public bool Supported
        {
            get { return true; }
        }

        public int AmdGpuCount
        {
            get { return AmdGpus.Count; }
        }

        public int NvidiaGpuCount
        {
            get { return NvidiaGpus.Count; }
        }

        public void GetObjects(ref List<IAmdRadeonGraphicsWrapper> gpus)
        {
            gpus = new List<IAmdRadeonGraphicsWrapper>(AmdGpus);
        }

        public void GetObjects(ref List<INvidiaGeForceGraphicsWrapper> gpus)
        {
            gpus = new List<INvidiaGeForceGraphicsWrapper>(NvidiaGpus);
        }

        public void GetDriverVersion(GraphicsHardwareVendor vendor, out string version)
        {
            DriverVersions.TryGetValue(vendor, out version);
        }

        public void Dispose()
        {
        }
    }
}
