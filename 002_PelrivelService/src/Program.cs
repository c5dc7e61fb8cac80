/*
 * Entry point that chooses between console commands and running under the service control manager.
 * In an interactive session the arguments, joined with no separator, select install, uninstall, or
 * reconfigure (account, setup steps, folder access, restart). Any other text, including no
 * arguments, starts a console run of the service. Outside an interactive session the service is
 * handed to ServiceBase.Run.
 */
using System;
using System.Configuration.Install;
using System.Reflection;
using System.ServiceProcess;
using Pelrivel;
using Pelrivel.PelrivelChicagoApi;

namespace PelrivelService
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            if (Environment.UserInteractive)
            {
                // Because the arguments are joined without separators, "--install" matches only
                // when it is the whole joined text; "--install" and "x" given as two arguments
                // become "--installx" and fall through to the console run.
                switch (String.Concat(args))
                {
                    case "--install":
                        ManagedInstallerClass.InstallHelper(new string[] { Assembly.GetExecutingAssembly().Location });
                        break;

                    case "--uninstall":
                        // "/u" makes the installer helper uninstall the assembly at this path.
                        ManagedInstallerClass.InstallHelper(new string[] { "/u", Assembly.GetExecutingAssembly().Location });
                        break;

                    case "--reconfigure":
                        ServiceSetup.ReconfigureAccount();
                        ServiceSetup.ApplyAll();
                        Core.Instance.GrantAllConfiguredFoldersServiceAccess();
                        // A restart makes the new account and permissions apply to the running
                        // service.
                        RestartService();
                        break;

                    default:
                        var service = new PelrivelService();
                        service.RunInConsole();
                        break;
                }
            }
            else
            {
                ServiceBase.Run(new ServiceBase[]
                    {
                       new PelrivelService()
                    });
            }
        }

        private static void RestartService()
        {
            try
            {
                using (var controller = new ServiceController(Constants.SERVICE_NAME))
                {
                    // A stopped service goes straight to Start; otherwise it is stopped first.
                    // Each wait allows 60 s, and a timeout or any other failure is printed rather
                    // than thrown.
                    if (controller.Status != ServiceControllerStatus.Stopped)
                    {
                        controller.Stop();
                        controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(60));
                    }
                    controller.Start();
                    controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(60));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Service restart failed: " + ex.Message);
            }
        }
    }
}
