// Stand-in for the hardware engine's processor, board and integrated-graphics reader. Its
// details are whatever its caller put into SystemInfoControlModule's fields beforehand; empty
// by default.
using Norrano.EnvironmentControl.Common.Mainboard;

namespace Norrano.EnvironmentControl.Common.Mainboard
{
    public class ProcessorInfo
    {
        public string Specification { get; set; }
    }

    public class MotherboardInfo
    {
        public string Model { get; set; }
        public string BiosVersion { get; set; }
    }

    public class MemoryInfoCollection
    {
    }

    public class IntegratedGraphicsInfo
    {
        public bool IsEnable { get; set; }
        public string Name { get; set; }
        public string DriverVersion { get; set; }
    }
}

namespace Norrano.Engine.EnvironmentControl.Mainboard
{
    public class SystemInfoControlModule
    {
        public static ProcessorInfo Processor = new ProcessorInfo();
        public static MotherboardInfo Motherboard = new MotherboardInfo();
        public static IntegratedGraphicsInfo IntegratedGraphics = new IntegratedGraphicsInfo();
        public static string IntegratedGraphicsBiosVersion;
        public static string IntegratedGraphicsFrequency;

        public void GetProcessorInfo(out ProcessorInfo info)
        {
            info = Processor;
        }

        public void GetMotherboardInfo(out MotherboardInfo info)
        {
            info = Motherboard;
        }

        public void GetMemoryInfos(out MemoryInfoCollection infos)
        {
            infos = new MemoryInfoCollection();
        }

        public void GetIntegratedGraphicsInfo(ref IntegratedGraphicsInfo info)
        {
            info = IntegratedGraphics;
        }

        public void GetIntegratedGraphicsBiosVersion(out string version)
        {
            version = IntegratedGraphicsBiosVersion;
        }

        public void GetCurrentIntegratedGraphicsFrequency(out string frequency)
        {
            frequency = IntegratedGraphicsFrequency;
        }
    }
}
