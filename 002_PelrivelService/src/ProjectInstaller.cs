/*
 * Declares how the service is installed: it runs as NetworkService and starts automatically. An
 * event log source is registered only when that source does not yet exist on the local machine.
 * After the install is committed, the shared setup steps in ServiceSetup are applied.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.ServiceProcess;
using Pelrivel;

namespace PelrivelService
{
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private ServiceProcessInstaller serviceProcessInstaller;
        private ServiceInstaller serviceInstaller;

        public ProjectInstaller()
        {
            serviceProcessInstaller = new ServiceProcessInstaller();
            serviceInstaller = new ServiceInstaller();

            serviceProcessInstaller.Account = ServiceAccount.NetworkService;
            // A built-in account needs no credentials, so both values stay null.
            serviceProcessInstaller.Username = null;
            serviceProcessInstaller.Password = null;

            // Information that ServiceInstaller handles
            serviceInstaller.DisplayName = "Pelrivel Connector Service";
            serviceInstaller.Description = "Sends and receives invoices as configured by the Pelrivel Connector.";
            serviceInstaller.ServiceName = Constants.SERVICE_NAME;
            serviceInstaller.StartType = ServiceStartMode.Automatic;

            // "." means the local computer.
            if (!EventLog.SourceExists(Constants.EVENTLOG_SOURCE, "."))
            {
                // Clears the installers nested under the service installer, so the event log
                // registration in this branch comes from eventLogInstaller with the configured
                // source and log.
                serviceInstaller.Installers.Clear();
                // Create event log (note - only possible for administrator)
                EventLogInstaller eventLogInstaller = new EventLogInstaller();
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(Constants.APP_PATH + "\\PelrivelService.exe");

                eventLogInstaller.Source = Constants.EVENTLOG_SOURCE;
                eventLogInstaller.Log = Constants.EVENTLOG_LOG;

                Installers.AddRange(new Installer[] {
                   serviceProcessInstaller,
                   serviceInstaller,
                   eventLogInstaller
               });
            }
            else
            {
                Installers.AddRange(new Installer[] {
                   serviceProcessInstaller,
                   serviceInstaller
               });
            }

        }

        protected override void OnCommitted(System.Collections.IDictionary savedState)
        {
            base.OnCommitted(savedState);
            try
            {
                // Any exception is discarded so a setup failure does not fail the completed
                // install; ApplyAll also isolates each of its own steps.
                ServiceSetup.ApplyAll();
            }
            catch (System.Exception)
            {
            }
        }
    }
}
