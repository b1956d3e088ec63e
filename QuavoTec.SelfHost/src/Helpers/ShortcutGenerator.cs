/*
 * Writes Internet shortcut (.url) files to the current user's desktop, each pointing at a web
 * address with the given port filled in. A shortcut is written only when its per-user value under
 * a local-machine registry key equals "1". A missing key or value, or any registry error, counts
 * as off.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace QuavoTec.SelfHost.Helpers
{
	public static class ShortcutGenerator
	{
		private const string C_REGISTRY_KEY = "Software\\QuavoTec.Microservice\\Settings\\";
		private const string C_BANK_PAYMENT_NEW = "BankPaymentNew";
		private const string C_SECURED_NEW = "SecuredNew";
		private const string C_SECURE_NEW = "SecureNew";

		private const string C_BANK_PAYMENT_OLD = "BankPaymentOld";
		private const string C_SECURED_OLD = "SecuredOld";
		private const string C_SECURE_OLD = "SecureOld";

		private const string C_ADM_REPORT_NEW = "AdmReportNew";
		private const string C_ADM_REPORT_SECURED_NEW = "AdmReportSecuredNew";
		private const string C_ADM_REPORT_SECURE_NEW = "AdmReportSecureNew";

		private const string C_BANK_PAYMENT_NEW_URL = "https://bankpayment.portal.example/BankPayment/Microservice?port={0}";
		private const string C_ADM_REPORT_NEW_URL = "https://admreport.portal.example/AdminConsole/Microservice?port={0}";
		private const string C_SHORTCUTNAME_BANK_PAYMENT_NEW = "\\HÖP Bank əməliyyatçısının iş yeri (BankPayment).url";
		private const string C_SHORTCUTNAME_ADM_REPORT_NEW = "\\HÖP İnzibatçı iş yeri (AdmReport).url";

		public static void GenerateUrlFiles(string port)
		{
			// Each call checks its own setting and writes its own file independently of the other.
			GenerateUrlFile(C_BANK_PAYMENT_NEW, port, C_BANK_PAYMENT_NEW_URL, C_SHORTCUTNAME_BANK_PAYMENT_NEW);
			GenerateUrlFile(C_ADM_REPORT_NEW, port, C_ADM_REPORT_NEW_URL, C_SHORTCUTNAME_ADM_REPORT_NEW);
		}

		private static void GenerateUrlFile(string registrySettingName, string port, string url, string fileName)
		{
			var generateShortcut = GenerateShortcut(registrySettingName);
			if (!generateShortcut)
			{
				return;
			}

			// fileName starts with a backslash, so plain concatenation yields a path inside the
			// desktop folder; an existing file of that name is overwritten.
			string path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + fileName;
			string iconPath = Application.StartupPath + "\\Files\\gpp.ico";

			// The template's {0} takes the port, so port "8080" ends the URL with "port=8080"; the
			// icon is loaded from the Files folder beside the executable.
			string content = @"[InternetShortcut]" + Environment.NewLine +
			                 @"URL=" + string.Format(url, port) + Environment.NewLine +
			                 @"IconFile=""" + iconPath + @"""" + Environment.NewLine +
			                 @"IconIndex=0";

			File.WriteAllText(path, content);
		}

		private static bool GenerateShortcut(string shortcutType)
		{
			var settingValue = GetSettingValue(shortcutType);
			if (settingValue == "1")
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		private static string GetSettingValue(string settingName)
		{
			string userName = Environment.UserName;
			// The Windows user name is appended to the settings key, so each user's flags live in
			// their own subkey under HKEY_LOCAL_MACHINE.
			string value = GetRegistryValue(C_REGISTRY_KEY + userName, settingName);
			return value;
		}

		private static string GetRegistryValue(string key, string valueName)
		{
			string value = "";
			try
			{
				using (RegistryKey registrykey = Registry.LocalMachine.OpenSubKey(key))
				{
					if (registrykey != null)
					{
						var objRes = registrykey.GetValue(valueName);
						if (objRes != null)
						{
							value = objRes.ToString();
						}
					}
				}
			}
			catch
			{
				value = "";
			}

			return value;
		}
	}
}
