/*
 * Checks EasyGet by filling the static fields that the Norrano modules read from, building an
 * EasyGet, and reading what InitObjects, Support_Flag and the rows sent to externFuncObj show.
 * Whether InitObjects succeeds depends on the tuning-service state, so that state is reset before
 * every test.
 */
using System.Collections.Generic;
using System.ServiceProcess;
using Norrano.Engine.EnvironmentControl.HardwareMonitor;
using Norrano.Engine.EnvironmentControl.Mainboard;
using Norrano.Engine.ServiceProcess;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.Mainboard;
using Xunit;

namespace Run.Tests
{
    public class EasyGetTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. The fields
        /// are static and shared, and without the Clear one test's sensor rows would carry into the
        /// next. Processor and Motherboard are not reset here.
        /// </summary>
        public EasyGetTests()
        {
            EasyTuneEngineServiceAsynchronizeManagement.Installed = true;
            EasyTuneEngineServiceAsynchronizeManagement.ServiceStatus = ServiceControllerStatus.Running;
            HardwareMonitorControlModule.MonitoredData.Clear();
        }

        [Fact]
        public void HardwareMonitorGroupGetsTheSensorRows()
        {
            // Five readings go in but four rows are expected. The 0 reading is dropped and the -50
            // reading shows as "- C". A fan title gets " FAN" and no unit, and a temperature title
            // gets " Temperature".
            HardwareMonitorControlModule.MonitoredData.AddRange(new[]
            {
                new HardwareMonitoredData { Title = "CPU", Type = SensorTypes.Fan, Value = 1200, Unit = "RPM" },
                new HardwareMonitoredData { Title = "System", Type = SensorTypes.Temperature, Value = 45, Unit = "C" },
                new HardwareMonitoredData { Title = "Idle", Type = SensorTypes.Temperature, Value = 0, Unit = "C" },
                new HardwareMonitoredData { Title = "PCH", Type = SensorTypes.Temperature, Value = -50, Unit = "C" },
                new HardwareMonitoredData { Title = "+12V", Type = SensorTypes.Voltage, Value = 12, Unit = "V" },
            });
            SystemInfoControlModule.Processor = new ProcessorInfo { Specification = "Test CPU 3.6 GHz" };
            SystemInfoControlModule.Motherboard = new MotherboardInfo { Model = "Board X1", BiosVersion = "F5" };

            var rows = new List<string>();
            var eg = new EasyGet();
            eg.externFuncObj = (id, name, value) => rows.Add(id + "|" + name + "|" + value);

            Assert.True(eg.InitObjects());
            Assert.True(eg.Support_Flag);
            // Rows reach the test only through the externFuncObj callback, which the test joins as
            // id|name|value. Every expected row has id 2.
            eg.ResetHWmonitor();

            Assert.Equal(new[] { "2|CPU FAN|1200", "2|System Temperature|45 C", "2|PCH Temperature|- C", "2|+12V|12 V" }, rows);
            Assert.Equal("Test CPU 3.6 GHz", eg.PS_info.Specification);
            Assert.Equal("Board X1", eg.MB_info.Model);
            Assert.Equal("F5", eg.MB_info.BiosVersion);
        }

        [Fact]
        public void InitObjectsFailsWithoutARunningService()
        {
            EasyTuneEngineServiceAsynchronizeManagement.ServiceStatus = ServiceControllerStatus.Stopped;
            var stopped = new EasyGet();
            Assert.False(stopped.InitObjects());
            Assert.False(stopped.Support_Flag);

            // ServiceStatus is still Stopped from above, so in this case the service is both
            // missing and stopped.
            EasyTuneEngineServiceAsynchronizeManagement.Installed = false;
            var missing = new EasyGet();
            Assert.False(missing.InitObjects());
            Assert.False(missing.Support_Flag);
        }
    }
}
