/*
 * Provides service-management actions over HTTP: reporting the deployment version, applying a
 * ClickOnce update and restarting, a fixed test reply, and switching the process-wide LogMode
 * flag.
 */
using System;
using System.Web.Http;
using System.Deployment.Application;
using System.Windows.Forms;
using QuavoTec.SelfHost.Helpers;

namespace QuavoTec.SelfHost.Controllers
{
    public class ServiceController : ApiController
    {
        [ActionName("Version")]
        [HttpGet]
        public int GetVersion()
        {
            int zversion = 0;

            if (ApplicationDeployment.IsNetworkDeployed)
            {
                zversion =
                    ApplicationDeployment.CurrentDeployment.CurrentVersion.Major * 1000 +
                    ApplicationDeployment.CurrentDeployment.CurrentVersion.Minor * 100 +
                    ApplicationDeployment.CurrentDeployment.CurrentVersion.Build * 10 +
                    ApplicationDeployment.CurrentDeployment.CurrentVersion.Revision;
            }
            else
            {
                zversion = 0;
            }

            Console.WriteLine("Version: " + DateTime.Now.ToString());
            LogHelper.LogInfo(new { Version = zversion.ToString() });

            return zversion;
        }

        /// <summary>
        /// Returns 1 unless an exception occurs or Update reports false. Not being network
        /// deployed, or having no update available, also returns 1.
        /// </summary>
        [ActionName("Update")]
        [HttpGet]
        public int Update()
        {
            bool zupdate = true;

            try
            {
                if (ApplicationDeployment.IsNetworkDeployed)
                {
                    if (ApplicationDeployment.CurrentDeployment.CheckForUpdate())
                    {
                        zupdate = ApplicationDeployment.CurrentDeployment.Update();
                        // Restart is requested first, and then the shared cancellation source is
                        // cancelled.
                        Application.Restart();
                        CancellationTokenClass.CancelTokenSource.Cancel();
                    }
                }
            }
            catch (Exception ex)
            {
                zupdate = false;
                // MessageBox.Show opens a modal dialog on the host machine, so this request does
                // not return until the dialog is closed.
                MessageBox.Show(ex.Message);
            }

            if (zupdate)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        [ActionName("Test")]
        [HttpGet]
        public string GetTestValue()
        {
            return "Servis işlək vəziyyətdədir.";
        }

        [ActionName("EnableLog")]
        [HttpGet]
        public string EnableLog()
        {
            // Sets the static LogMode flag, so the change applies to every controller and request
            // in the process.
            LogMode.Enabled = true;
            return "Əməliyyatların tarixçəsinin saxlanması rejimi aktiv edildi";
        }

        [ActionName("DisableLog")]
        [HttpGet]
        public string DisableLog()
        {
            LogMode.Enabled = false;
            return "Əməliyyatların tarixçəsinin saxlanması rejimi deaktiv edildi";
        }
    }

    public static class LogMode
    {
        /// <summary>
        /// A static auto-property with no initializer, so it starts as false until EnableLog runs.
        /// </summary>
        public static bool Enabled { get; set; }
    }
}
