/*
 * A static log4net wrapper. LogData writes the method name, parameters and result as one anonymous
 * object, whose ToString calls each member's JSON ToString. The entry is logged at Info when
 * Result equals ResultCodes.Success, at Error otherwise, and only while logging is enabled.
 */
using System.Reflection;
using QuavoTec.SelfHost.Controllers;
using log4net;

namespace QuavoTec.SelfHost.Helpers
{
	public static class LogHelper
	{
		public static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		public static void LogInfo(object message)
		{
			Log.Info(message);
		}

		public static void LogError(object message)
		{
			Log.Error(message);
		}

		public static void LogData(string methodName, MethodParam param, MicroserviceResultModel res)
		{
			// When disabled it returns before the try, so no flush happens either.
			if (!LogEnabled())
				return;
			
			try
			{
				if (res.Result == ResultCodes.Success)
				{
					Log.Info(new {methodName, param, res});
				}
				else
				{
					Log.Error(new { methodName, param, res });
				}
			}
			catch
			{
			}
			finally
			{
				LogManager.Flush(10);
			}
		}

		private static bool LogEnabled()
		{
			return LogMode.Enabled ||
			       System.Configuration.ConfigurationManager.AppSettings.Get("LogErrors") == "1";
		}
	}
}
