// Stand-in for the hardware engine's tuning-service manager. It reports the service installed
// and running unless its caller sets Installed or ServiceStatus otherwise.
using System.ServiceProcess;

namespace Norrano.Engine.ServiceProcess
{
    public class EasyTuneEngineServiceAsynchronizeManagement
    {
        public static bool Installed = true;
        public static ServiceControllerStatus ServiceStatus = ServiceControllerStatus.Running;

        public bool IsInstall()
        {
            return Installed;
        }

        public ServiceControllerStatus Status
        {
            get { return ServiceStatus; }
        }
    }
}
