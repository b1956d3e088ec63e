/*
 * Reads and writes port assignments under HKEY_LOCAL_MACHINE, one subkey per user name holding
 * Port, Domain, InsertDate and nine flag values stored as "0" or "1", and lists Windows accounts
 * through WMI. GetUsersPorts and GetUsersWithPort walk the same subkeys, while SavePortForUser and
 * RemovePort create or delete one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Management;
using QuavoTec.PortManagement.TableModel;

namespace QuavoTec.PortManagement.DAL
{
    public class UsersPorts
    {
        private const string REGISTRY_KEY = "Software\\QuavoTec.Microservice\\Settings\\";

        /// <summary>
        /// Builds a table with USER_NAME, PORT and INSERT_DATE from the registry subkeys, and
        /// returns an empty table with those columns when the settings key does not exist.
        /// </summary>
        public static DataTable GetUsersPorts()
        {
            DataTable resultDt = new DataTable();

            resultDt.TableName = "DataTable1";

            resultDt.Columns.Add("USER_NAME", typeof(string));
            resultDt.Columns.Add("PORT", typeof(int));
            resultDt.Columns.Add("INSERT_DATE", typeof(DateTime));

            Microsoft.Win32.RegistryKey Key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(REGISTRY_KEY);

            if (Key != null)
            {
                string[] registryKeyNames = Key.GetSubKeyNames();

                foreach (string registryKeyName in registryKeyNames)
                {
                    Microsoft.Win32.RegistryKey tempKey = Key.OpenSubKey(registryKeyName);

                    string userName = registryKeyName;
                    // A subkey with no Port value makes GetValue return null and ToString throw,
                    // which ends the whole listing.
                    string port = tempKey.GetValue("Port").ToString();
                    DateTime insertDate = DateTime.Now;
                    try
                    {
                        // Convert.ToDateTime returns DateTime.MinValue when the value is missing,
                        // so DateTime.Now is kept only when a stored string cannot be parsed.
                        insertDate = Convert.ToDateTime(tempKey.GetValue("InsertDate"));
                    }
                    catch { }

                    DataRow newRow = resultDt.NewRow();

                    newRow["USER_NAME"] = userName;
                    // PORT is typed int, so the string read above is converted on assignment, and
                    // a non-numeric string throws.
                    newRow["PORT"] = port;
                    newRow["INSERT_DATE"] = insertDate;

                    resultDt.Rows.Add(newRow);
                }
            }

            return resultDt;
        }

        /// <summary>
        /// Returns one SystemUser per Win32_UserAccount instance with only Name and Domain set, so
        /// Port stays null and every flag false.
        /// </summary>
        public static List<SystemUser> GetAllUsers()
        {
            List<SystemUser> result = new List<SystemUser>();

            SelectQuery query = new SelectQuery("Win32_UserAccount");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
            foreach (ManagementObject userAccount in searcher.Get())
            {
                result.Add(new SystemUser { Name = userAccount["Name"].ToString(), Domain = userAccount["Domain"].ToString() });
            }

            return result;
        }

        public static List<SystemUser> GetUsersWithPort()
        {
            Microsoft.Win32.RegistryKey Key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(REGISTRY_KEY);

            List<SystemUser> result = new List<SystemUser>();

            if (Key != null)
            {
                string[] registryKeyNames = Key.GetSubKeyNames();

                foreach (string registryKeyName in registryKeyNames)
                {
                    Microsoft.Win32.RegistryKey tempKey = Key.OpenSubKey(registryKeyName);

                    DateTime insertDate = DateTime.Now;
                    try
                    {
                        // Same fallback as in GetUsersPorts: a missing value gives
                        // DateTime.MinValue, and an unparsable one keeps the current time.
                        insertDate = Convert.ToDateTime(tempKey.GetValue("InsertDate"));
                    }
                    catch { }

                    // The subkey name becomes Name; a flag is true only when its value is exactly
                    // "1", and a missing value, read as "", gives false.
                    result.Add(new SystemUser
                    {
                        Name = registryKeyName,
                        Domain = Convert.ToString(tempKey.GetValue("Domain")),
                        Port = Convert.ToInt32(tempKey.GetValue("Port").ToString()),
                        InsertDate = insertDate,
                        IsNewBankPaymentUser = GetRegistryKeyValueIfExists(tempKey, "BankPaymentNew") == "1",
                        IsNewSecuredUser = GetRegistryKeyValueIfExists(tempKey, "SecuredNew") == "1",
                        IsNewSecureUser = GetRegistryKeyValueIfExists(tempKey, "SecureNew") == "1",
                        IsOldBankPaymentUser = GetRegistryKeyValueIfExists(tempKey, "BankPaymentOld") == "1",
                        IsOldSecuredUser = GetRegistryKeyValueIfExists(tempKey, "SecuredOld") == "1",
                        IsOldSecureUser = GetRegistryKeyValueIfExists(tempKey, "SecureOld") == "1",
                        IsNewAdmReportUser = GetRegistryKeyValueIfExists(tempKey, "AdmReportNew") == "1",
                        IsNewAdmReportSecuredUser = GetRegistryKeyValueIfExists(tempKey, "AdmReportSecuredNew") == "1",
                        IsNewAdmReportSecureUser = GetRegistryKeyValueIfExists(tempKey, "AdmReportSecureNew") == "1"
                    });
                }
            }

            return result;
        }

        public static int GetLastPortNumber()
        {
            return 1000;
        }

        /// <summary>
        /// Creates the user's subkey or opens the existing one and overwrites every value, so
        /// saving the same name twice keeps only the latest port and flags.
        /// </summary>
        public static void SavePortForUser(SystemUser user)
        {
            // CreateSubKey opens the settings key for writing, and makes it first when it does not exist yet.
            Microsoft.Win32.RegistryKey Key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(REGISTRY_KEY);

            Key.CreateSubKey(user.Name);

            // The result of CreateSubKey is not kept, so the subkey is opened again with write
            // access before values are set.
            Key = Key.OpenSubKey(user.Name, true);

            Key.SetValue("Port", user.Port.ToString());
            Key.SetValue("Domain", user.Domain);
            // The DateTime is stored as its string form, which the readers parse back with
            // Convert.ToDateTime.
            Key.SetValue("InsertDate", DateTime.Now);

            // Flags are written as "1" or "0" through Convert.ToInt32 of the bool, matching the ==
            // "1" test in GetUsersWithPort.
            Key.SetValue("BankPaymentNew", Convert.ToInt32(user.IsNewBankPaymentUser).ToString());
            Key.SetValue("SecuredNew", Convert.ToInt32(user.IsNewSecuredUser).ToString());
            Key.SetValue("SecureNew", Convert.ToInt32(user.IsNewSecureUser).ToString());
            Key.SetValue("BankPaymentOld", Convert.ToInt32(user.IsOldBankPaymentUser).ToString());
            Key.SetValue("SecuredOld", Convert.ToInt32(user.IsOldSecuredUser).ToString());
            Key.SetValue("SecureOld", Convert.ToInt32(user.IsOldSecureUser).ToString());
            Key.SetValue("AdmReportNew", Convert.ToInt32(user.IsNewAdmReportUser).ToString());
            Key.SetValue("AdmReportSecuredNew", Convert.ToInt32(user.IsNewAdmReportSecuredUser).ToString());
            Key.SetValue("AdmReportSecureNew", Convert.ToInt32(user.IsNewAdmReportSecureUser).ToString());
        }

        public static void RemovePort(string userName, int port)
        {
            Microsoft.Win32.RegistryKey Key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(REGISTRY_KEY, true);
            // Passing false means a missing subkey is not an error; the subkey is found by user
            // name alone.
            Key.DeleteSubKey(userName, false);
        }

        /// <summary>
        /// Returns the value as a string, or an empty string instead of null when the value is
        /// absent.
        /// </summary>
        private static string GetRegistryKeyValueIfExists(Microsoft.Win32.RegistryKey key, string name)
        {
            if (key.GetValue(name) != null)
                return key.GetValue(name).ToString();
            else return "";
        }
    }
}
