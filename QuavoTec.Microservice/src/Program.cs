/*
 * Starts one self-hosted service per Windows session on a single port and hides its console.
 * RunHost first takes a named mutex, then chooses the port. A Port value stored under the current
 * user's subkey of the settings key wins; otherwise the first of three fixed ports with no active
 * TCP listener is used. Before calling Startup.Publish it generates the URL files through
 * ShortcutGenerator and records that in the registry. Exceptions from port choice and publishing
 * end in a message box and on standard error, while the registry helpers swallow their own
 * failures.
 */
using System;
using QuavoTec.SelfHost.Helpers;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using QuavoTec.SelfHost;
using System.Threading;
using Microsoft.Win32;

namespace QuavoTec.Microservice
{
    class Program
    {
        #region Externals To Allow Console Hiding
        [DllImport("kernel32.dll")]
        static extern IntPtr GetConsoleWindow();

        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        #endregion

        #region Constants
        const int SW_HIDE = 0;
        const int SW_SHOW = 5;

        /// <summary>
        /// Ends with a backslash, so an appended user name such as user1 names that user's subkey,
        /// the same layout the port management tool writes Port into. The ShortcutGenerated flag
        /// sits on the settings key itself.
        /// </summary>
        const string C_REGISTRY_KEY = @"Software\QuavoTec.Microservice\Settings\";
        #endregion

        #region Port Parameters
        static int PORT1 = 11234;
        static int PORT2 = 11235;
        static int PORT3 = 11236;
        #endregion

        #region Global Variables
        /// <summary>
        /// Names the mutex in RunHost; a second copy started in the same session finds it taken.
        /// </summary>
        static string appGuid = "05b00905-c93f-4cf5-be3e-2141c4f533c1";
        #endregion

        #region Logic Of 3 Ports
        [STAThread]
        static void Main(string[] args)
        {
            RunHost(args);
        }
        #endregion
        /// <summary>
        /// Self Host'u başladaq.
        /// </summary>
        public static void RunHost(string[] args)
        {
            //proqramın iki instance-ini runlamayaq
            using (Mutex mutex = new Mutex(false, "Local\\" + appGuid))
            {
                // WaitOne with a zero timeout tests ownership without blocking. The Local\ prefix
                // limits the mutex to the current session, so copies in other sessions can still
                // run. The mutex stays held while the rest of this block runs.
                if (!mutex.WaitOne(0, false))
                {
                    MessageBox.Show("Proqram artiq işlək vəziyətdədir.", "Xəbərdarlıq", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                ShowWindow(GetConsoleWindow(), SW_HIDE);

                string errorMessage = "";
                try
                {
                    // A stored port is published without the listener check the fixed ports get. A
                    // missing or non-numeric value gives -1 and falls through to PORT1, PORT2,
                    // then PORT3.
                    int portFromRegistry = GetPortNumber();
                    if (portFromRegistry != -1)
                    {
                        CreateShortCuts(portFromRegistry);
                        Startup.Publish(portFromRegistry);

                    }
                    else if (PortAvailable(PORT1))
                    {
                        CreateShortCuts(PORT1);
                        Startup.Publish(PORT1);
                    }
                    else if (PortAvailable(PORT2))
                    {
                        CreateShortCuts(PORT2);
                        Startup.Publish(PORT2);
                    }
                    else if (PortAvailable(PORT3))
                    {
                        CreateShortCuts(PORT3);
                        Startup.Publish(PORT3);
                    }

                    else
                    {
                        // Reached only when all three fixed ports have an active TCP listener;
                        // nothing is published then.
                        errorMessage = string.Format("MiteRel.Microsevice proqramının istifadə etdiyi bütün portlar məşğuldur. Zehmet olmasa gosterilen portlardan birini azad edin. {0}, {1}, {2} ", PORT1, PORT2, PORT3);
                        Console.Error.WriteLine(errorMessage);
                        MessageBox.Show(errorMessage, "Xəta", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                }
                catch (Exception ex)
                {
                    // Keeps any message built before the exception and appends the exception text
                    // on a new line.
                    if (errorMessage != "")
                        errorMessage += Environment.NewLine;
                    errorMessage += ex.Message;

                    Console.Error.WriteLine(errorMessage);
                    MessageBox.Show(errorMessage, "Xəta", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        /// <summary>
        /// Masaüstündə shortcutları yaradaq. Əksər hallarda bir dəfəlik bizə lazım olacaq.
        /// Əgər shortucutlar yaranıbsa biz bunu registrydə qeyd edirik.
        /// </summary>
        /// <param name="port">Port nömrəsi.</param>
        private static void CreateShortCuts(int port)
        {
            try
            {
                // The flag skips generation only for PORT1; for a stored port, PORT2 or PORT3 the
                // URL files are generated on every start. All exceptions are swallowed, so a
                // failure here does not stop publishing.
                if (port == PORT1 && GetRegistryValue(C_REGISTRY_KEY, "ShortcutGenerated") == "1")
                {
                    return;
                }
                ShortcutGenerator.GenerateUrlFiles(port.ToString());

                // SetRegistryValue does not create the settings key, so when that key is absent
                // the flag is never written and PORT1 regenerates the files each time.
                SetRegistryValue(C_REGISTRY_KEY, "ShortcutGenerated", "1");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Portun boş olub-olmamasını yoxlayaq.
        /// </summary>
        /// <returns>Boş olsa true, işlənirsə false.</returns>
        private static bool PortAvailable(int port)
        {
            bool isAvailable = true;

            // Evaluate current system tcp listeners. This is the same information provided
            // by the netstat command line application, just in .Net strongly-typed object
            // form.  We will look through the list, and if the port we would like to use
            // is occupied, we will set isAvailable to false.
            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            // Only active TCP listeners are checked, on any local address; the loop stops at the
            // first one using the port.
            IPEndPoint[] tcpConnInfoArray = ipGlobalProperties.GetActiveTcpListeners();

            foreach (IPEndPoint endpoint in tcpConnInfoArray)
            {
                if (endpoint.Port == port)
                {
                    isAvailable = false;
                    break;
                }
            }

            return isAvailable;
        }

        /// <summary>
        /// Registry'də qeyd edilmiş portu alırıq.
        /// </summary>
        /// <returns>Port nömrəsi.</returns>
        static int GetPortNumber()
        {
            int retval = -1;

            string port = GetSettingValue("Port");
            try
            {
                // A missing value reads as an empty string, which makes Convert.ToInt32 throw, and
                // the catch keeps -1. For example, "11240" gives 11240 and "abc" gives -1.
                retval = Convert.ToInt32(port);
            }
            catch
            {
            }

            return retval;
        }

        /// <summary>
        /// Registrydəki qeydlərdən parametrləri alırıq.
        /// </summary>
        /// <param name="settingName">Parametrin adı.</param>
        /// <returns>Parametrin value-su.</returns>
        static string GetSettingValue(string settingName)
        {
            string user = Environment.UserName;
            // Reads from the subkey named by the current Windows user name, not from the settings
            // key itself.
            string retval = GetRegistryValue(C_REGISTRY_KEY + user, settingName);

            return retval;
        }

        /// <summary>
        /// Registry'dən oxuyuruq.
        /// </summary>
        /// <param name="key">Qeydin açarı</param>
        /// <param name="valueName">Qeydin adı</param>
        static string GetRegistryValue(string key, string valueName)
        {
            string retval = "";
            try
            {
                // Opens HKEY_LOCAL_MACHINE read-only; a missing key, a missing value and any
                // exception all give an empty string.
                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(key))
                {
                    if (regKey != null)
                    {
                        var value = regKey.GetValue(valueName);
                        if (value != null)
                            retval = value.ToString();
                    }
                }
            }
            catch
            {
            }
            return retval;
        }
        /// <summary>
        /// Registry'yə yazırıq.
        /// </summary>
        /// <param name="key">Qeydin açarı</param>
        /// <param name="valueName">Qeydin adı</param>
        /// <param name="valueData">Qeydin value-su</param>
        static string SetRegistryValue(string key, string valueName, string valueData)
        {
            string retval = "";
            try
            {
                // Opens only an existing key, for writing; a missing key or a refused write is
                // ignored, and the returned string is empty in every case.
                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(key, true))
                {
                    if (regKey != null)
                    {
                        regKey.SetValue(valueName, valueData);
                    }
                }
            }
            catch
            {
            }
            return retval;
        }
    }
}
