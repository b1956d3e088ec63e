/*
 * Pairs every registry change with netsh commands: OpenPortForUser reserves the HTTPS URL and
 * binds the certificate before saving, and RemovePort deletes both before dropping the subkey.
 * Port choice uses the highest recorded port and a scan of active TCP listeners, and accounts
 * without a port come from comparing the WMI list with the registry list.
 */
using QuavoTec.PortManagement.TableModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace QuavoTec.PortManagement.BLL
{
    public class UsersPorts
    {
        public static List<SystemUser> GetAllUsers()
        {
            return DAL.UsersPorts.GetAllUsers();
        }

        public static List<SystemUser> GetUsersWithPort()
        {
            return DAL.UsersPorts.GetUsersWithPort();
        }

        /// <summary>
        /// Matches on Name only, case-sensitively, ignoring Domain: if "user1" has a port, a
        /// "user1" in another domain is left out too, while "User1" is still returned.
        /// </summary>
        public static List<SystemUser> GetUsersWithoutPort()
        {
            List<SystemUser> allUsers = GetAllUsers();
            List<SystemUser> usersWithPort = GetUsersWithPort();

            List<SystemUser> resultList = new List<SystemUser>();

            bool exists = false;

            foreach (var user in allUsers)
            {
                exists = false;

                foreach (var userWithPort in usersWithPort)
                {
                    if (userWithPort.Name == user.Name)
                    {
                        exists = true;
                        break;
                    }
                }
                if (!exists)
                    resultList.Add(user);
            }

            return resultList;
        }

        public static int GetLastPortNumber()
        {
            DataTable dt = DAL.UsersPorts.GetUsersPorts();

            // An empty filter selects all rows sorted by PORT descending, so the first row holds
            // the highest recorded port; with no rows a fixed starting value is returned.
            DataRow[] drs = dt.Select("", "PORT DESC");

            if (drs.Length == 0)
                return 11234;
            return Convert.ToInt32(drs[0]["PORT"]);
        }

        public static int GetFirstAvailablePort(int startPort)
        {
            int portCount = 99;

            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            IPEndPoint[] ipEndPoints = ipGlobalProperties.GetActiveTcpListeners();

            List<int> usedPorts = ipEndPoints.Select(p => p.Port).ToList();
            
            // Scans 99 ports, startPort to startPort + 98: for start 11235 with listeners on 11235
            // and 11236 the result is 11237, and 0 when all 99 are in use. Ports that are recorded
            // but not listening count as free.
            return Enumerable.Range(startPort, portCount).Where(port => !usedPorts.Contains(port)).FirstOrDefault();
        }

        public static void OpenPortForUser(SystemUser user)
        {
            // Activation swallows its own exceptions, so the assignment is saved even when netsh
            // could not be started.
            ActivatePortForUser(user.Name, user.Port.Value);
            DAL.UsersPorts.SavePortForUser(user);
        }

        public static void RemovePort(string userName, int port)
        {
            DeactivatePort(port);
            DAL.UsersPorts.RemovePort(userName, port);
        }

        private static void ActivatePortForUser(string userName, int portNumber)
        {
            try
            {
                string port = portNumber.ToString();

                // The existing reservation and binding for the port are deleted first so that the
                // add commands do not meet an entry already present.
                RunCmd("netsh http delete urlacl url=https://+:" + port + "/");
                RunCmd("netsh http delete sslcert ipport=0.0.0.0:" + port);

                RunCmd("netsh http add urlacl url=https://+:" + port + "/ user=Everyone"); //All users
                RunCmd("netsh http add urlacl url=https://+:" + port + "/ user=Все"); //Все users
                RunCmd("netsh http add urlacl url=https://+:" + port + "/ user=Herkes"); //Herkes users
                RunCmd("netsh http add sslcert ipport=0.0.0.0:" + port + " certhash=c8511c46fb0be231c08117bd1da4b02424e5321a appid={d546fd48-590f-401d-ab08-ef0876c6116c}");
            }
            catch { }
        }

        private static void DeactivatePort(int portNumber)
        {
            try
            {
                string port = portNumber.ToString();

                RunCmd("netsh http delete urlacl url=https://+:" + port + "/");
                RunCmd("netsh http delete sslcert ipport=0.0.0.0:" + port);
            }
            catch { }
        }

        /// <summary>
        /// UseShellExecute must be true for the runas verb, which requests elevation. Each command is
        /// waited for, so the deletes end before the adds start; netsh results are never checked.
        /// </summary>
        private static void RunCmd(string command)
        {
            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            processStartInfo.UseShellExecute = true;
            processStartInfo.WorkingDirectory = "C:\\Windows\\System32";
            processStartInfo.FileName = "C:\\Windows\\System32\\cmd.exe";
            processStartInfo.Verb = "runas";
            processStartInfo.Arguments = "/c " + command;
            processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;

            System.Diagnostics.Process.Start(processStartInfo).WaitForExit();
        }
    }
}
