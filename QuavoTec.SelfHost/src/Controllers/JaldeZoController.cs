/*
 * Exposes two smart-card endpoints, a GET read and a POST write. Each replaces a possibly null
 * bound parameter, calls the card helper, logs the call with its result, and returns that result
 * unchanged.
 */
using System.Web.Http;
using QuavoTec.SelfHost.Helpers;
using QuavoTec.SelfHost.SmartCards;

namespace QuavoTec.SelfHost.Controllers
{
	public class JaldeZoController : ApiController
	{
		[ActionName("ReadFromCard")]
		[HttpGet]
		public SmartCardResultModelWithStringData ReadFromCard([FromUri] MethodParam param)
		{
			// A request with no query values binds null, and ref replaces it so logging still gets
			// an object.
			MethodParam.InitializeDefaultProperties(ref param);
			var res = SmartCardJaldeZo.ReadFromCard();
			LogHelper.LogData(methodName: "JaldeZo/ReadFromCard", param, res);
			return res;
		}

		[ActionName("WriteToCard")]
		[HttpPost]
		public SmartCardResultModelWithStringData WriteToJaldeZoCard([FromBody] SmartCardWriteToCardParam param)
		{
			SmartCardWriteToCardParam.InitializeDefaultProperties(ref param);
			var res = SmartCardJaldeZo.WriteToCard(param.Data);
			LogHelper.LogData(methodName: "JaldeZo/WriteToCard", param, res);
			return res;
		}
	}
}
