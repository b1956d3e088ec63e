/*
 * Serves HTTP actions for the Star card library: get its version, set the reader port, read card
 * data as XML and write XML to a card. Each action calls SmartCardStar and logs the route name
 * with the parameter and result. The same file also declares the Star request and response models.
 */
using System.Web.Http;
using QuavoTec.SelfHost.Helpers;
using QuavoTec.SelfHost.SmartCards;

namespace QuavoTec.SelfHost.Controllers
{
    public class StarController : ApiController
    {
        [HttpGet]
        [ActionName("GetDLLVersion")]
        public DllVersionResult GetDLLVersion(MethodParam param)
        {
            DllVersionResult result = new DllVersionResult();
            MethodParam.InitializeDefaultProperties(ref param);

            SmartCardResultModelWithStringData smartCardResult = SmartCardStar.GetDLLVersion();
            result.Result = smartCardResult.Result;
            result.Szver = smartCardResult.ResultData;
            result.ExceptionMessage = smartCardResult.ExceptionMessage;

            LogHelper.LogData("Star/GetDllVersion", param, result);

            return result;
        }

        [HttpPost]
        [ActionName("SetCardReaderPort")]
        public MicroserviceResultModel SetCardReaderPort([FromBody]SetStarCardReaderPortParam param)
        {
            SetStarCardReaderPortParam.InitializeDefaultProperties(ref param);

            // SmartCardStar already returns the response model, so this action copies no fields,
            // unlike the others.
            MicroserviceResultModel result = SmartCardStar.SetCardReaderPort(param.Icomport);

            LogHelper.LogData("Star/SetCardReaderPort", param, result);

            return result;
        }

        [HttpGet]
        [ActionName("ReadFromCard")]
        public ReadFromCardResult ReadFromCard(MethodParam param)
        {
            ReadFromCardResult result = new ReadFromCardResult();
            MethodParam.InitializeDefaultProperties(ref param);

            SmartCardResultModelWithStringData smartCardResult = SmartCardStar.ReadFromCard();
            result.Result = smartCardResult.Result;
            result.OutbufXml = smartCardResult.ResultData;
            result.ExceptionMessage = smartCardResult.ExceptionMessage;

            LogHelper.LogData("Star/ReadFromCard", param, result);

            return result;
        }

        [HttpPost]
        [ActionName("WriteToCard")]
        public WriteToCardResult WriteToCard([FromBody]WriteToCardParam param)
        {
            WriteToCardResult result = new WriteToCardResult();
            WriteToCardParam.InitializeDefaultProperties(ref param);

            // InbufXml can still be null here, because WriteToCardParam's defaults only replace a
            // null instance.
            SmartCardResultModelWithStringData smartCardResult = SmartCardStar.WriteToCard(param.InbufXml);
            result.Result = smartCardResult.Result;
            result.OutbufXml = smartCardResult.ResultData;
            result.ExceptionMessage = smartCardResult.ExceptionMessage;

            LogHelper.LogData("Star/WriteToCard", param, result);

            return result;
        }
    }

    public class DllVersionResult : MicroserviceResultModel
    {
        /// <summary>
        /// Holds the version text copied from the card layer's ResultData.
        /// </summary>
        public string Szver { get; set; }
    }

    public class ReadFromCardResult : MicroserviceResultModel
    {
        public ReadFromCardResult()
        { }

        public string OutbufXml { get; set; }
    }

    public class WriteToCardResult : MicroserviceResultModel
    {
        public WriteToCardResult()
        { }

        public string OutbufXml { get; set; }
    }

    public class SetStarCardReaderPortParam: MethodParam
    {
        /// <summary>
        /// Icomport is an int, so a missing body or field yields port 0.
        /// </summary>
        public int Icomport { get; set; }

        public static void InitializeDefaultProperties(ref SetStarCardReaderPortParam param)
        {
            if (param == null) param = new SetStarCardReaderPortParam();
        }
    }

    public class WriteToCardParam: MethodParam
    {
        public string InbufXml { get; set; }

        public static void InitializeDefaultProperties(ref WriteToCardParam param)
        {
            if (param == null) param = new WriteToCardParam();
        }
    }
}
