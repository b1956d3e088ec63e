/*
 * Serves HTTP actions that list cards, read a serial number, read files and write files, each by
 * calling the static SmartCardObvilin class. Every action takes the same path. It normalizes the
 * bound parameter through its InitializeDefaultProperties, calls the card layer, and copies
 * Result, data and exception fields onto a response model. It then logs the route name with the
 * parameter and result, and returns the model. The two write actions differ only in the first flag
 * and the copy-card flag passed to WriteToCard.
 */
using QuavoTec.SelfHost.Helpers;
using QuavoTec.SelfHost.SmartCards;
using System;
using System.Linq;
using System.Web.Http;

namespace QuavoTec.SelfHost.Controllers
{
    public class SmartCardGasController : ApiController
    {
        [HttpGet]
        [ActionName("GetCardList")]
        public SmartCardGetCardListResult GetCardList([FromUri] MethodParam param)
        {
            SmartCardGetCardListResult result = new SmartCardGetCardListResult();
            MethodParam.InitializeDefaultProperties(ref param);
            
            SmartCardResultModelWithStringListData smartCardResult = SmartCardObvilin.GetCardList();            
            result.Result = smartCardResult.Result;
            // ToArray copies the list into the response array. Unlike the other actions, this one
            // copies no ExceptionCode.
            result.CardList = smartCardResult.ResultData.ToArray();
            result.ExceptionMessage = smartCardResult.ExceptionMessage;
            
            LogHelper.LogData("SmartCardGas/GetCardList", param, result);
            
            return result;
        }

        [HttpGet]
        [ActionName("GetSerialNumber")]
        public SmartCardSerialNumberResult GetSerialNumber([FromUri] SmartCardGetSerialNumberParam param)
        {
            SmartCardSerialNumberResult result = new SmartCardSerialNumberResult();
            // The parameter is passed by ref, so a null binding becomes a new instance and
            // ReaderName becomes "" before it reaches the card layer and the log.
            SmartCardGetSerialNumberParam.InitializeDefaultProperties(ref param);

            SmartCardResultModelWithStringData smartCardResult = SmartCardObvilin.GetSerialNumber(param.ReaderName);
            result.Result = smartCardResult.Result;
            result.SerialNumber = smartCardResult.ResultData;
            result.ExceptionCode = smartCardResult.ExceptionCode;
            result.ExceptionMessage = smartCardResult.ExceptionMessage;
            
            LogHelper.LogData("SmartCardGas/GetSerialNumber", param, result);
            
            return result;
        }

        /// <summary>
        /// This action is routed by its ActionName, ReadFromCard, not by the method name
        /// ReadFromSmartCard.
        /// </summary>
        [HttpGet]
        [ActionName("ReadFromCard")]
        public SmartCardReadFromCardResult ReadFromSmartCard([FromUri] SmartCardReadDataParam param)
        {
            SmartCardReadFromCardResult result = new SmartCardReadFromCardResult();
            SmartCardReadDataParam.InitializeDefaultProperties(ref param);
            
            SmartCardResultModelWithStringData smartCardResult = SmartCardObvilin.ReadFromCard(param.ReaderName);                     
            result.Result = smartCardResult.Result;
            // The card layer returns every file in one comma-joined string. For example, "a,b"
            // gives ["a","b"], while an empty string gives a one-element array holding "" rather
            // than an empty array.
            result.Files = smartCardResult.ResultData.Split(new char[] {','});
            result.ExceptionCode = smartCardResult.ExceptionCode;
            result.ExceptionMessage = smartCardResult.ExceptionMessage;

            LogHelper.LogData("SmartCardGas/ReadFromCard", param, result);
            
            return result;
        }

        [HttpPost]
        [ActionName("WriteToCardWithSerialNumber")]
        public MicroserviceResultModel WriteToCardWithSerialNumber([FromBody] WriteToSmartCardWithSerialNumberParam param)
        {
            MicroserviceResultModel result = new MicroserviceResultModel();
            WriteToSmartCardWithSerialNumberParam.InitializeDefaultProperties(ref param);

            // The first argument is false here and true in WriteToCardCopyCard. The last argument
            // is fixed to false, so this action ignores the request's CopyCard value.
            SmartCardResultModelWithStringData smartCardResult = SmartCardObvilin.WriteToCard(false, 
                param.ReaderName, param.SerialNumber, param.Files, false);

            result.Result = smartCardResult.Result;
            result.ExceptionCode = smartCardResult.ExceptionCode;
            result.ExceptionMessage = smartCardResult.ExceptionMessage;

            LogHelper.LogData("SmartCardGas/WriteToCardWithSerialNumber", param, result);
            
            return result;
        }
        
        [HttpPost]
        [ActionName("WriteToCardCopyCard")]
        public MicroserviceResultModel WriteToCardCopyCard([FromBody] WriteToSmartCardWithSerialNumberParam param)
        {
            MicroserviceResultModel result = new MicroserviceResultModel();
            WriteToSmartCardWithSerialNumberParam.InitializeDefaultProperties(ref param);

            // This is the same call as WriteToCardWithSerialNumber, except that the first flag is
            // true and the request's CopyCard is forwarded.
            SmartCardResultModelWithStringData smartCardResult = SmartCardObvilin.WriteToCard(true,
                param.ReaderName, param.SerialNumber, param.Files, param.CopyCard);

            result.Result = smartCardResult.Result;
            result.ExceptionCode = smartCardResult.ExceptionCode;
            result.ExceptionMessage = smartCardResult.ExceptionMessage;

            LogHelper.LogData("SmartCardGas/WriteToCardCopyCard", param, result);

            return result;
        }
    }
}
