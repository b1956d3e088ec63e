/*
 * Offers one HTTP action that prints a posted receipt through GppPrinterClass and wraps the
 * outcome in a logged result model.
 */
using System;
using System.Web.Http;
using QuavoTec.SelfHost.Helpers;

namespace QuavoTec.SelfHost.Controllers
{
    public class PrinterController : ApiController
    {
        [ActionName("PrintReceipt")]
        [HttpPost]
        public ResultModelWithStringResultData PrintReceipt([FromBody]GppPrinter.GppReceipt receipt)
        {
            ResultModelWithStringResultData zresult = new ResultModelWithStringResultData();

            try
            {
                // A new printer object is built for each request from the receipt. Any exception
                // from construction or Print becomes an Error result instead of an HTTP failure.
                GppPrinter.GppPrinterClass zdevice = new GppPrinter.GppPrinterClass(receipt);
                zresult.ResultData = zdevice.Print();
                zresult.Result = ResultCodes.Success;
                LogHelper.LogInfo(new { Action = "PrintReceipt", Parameter = receipt, Result = zresult });
            }
            catch (Exception ex)
            {
                zresult.Result = ResultCodes.Error;
                zresult.Exception = ex;
                LogHelper.LogError(new { Action = "PrintReceipt", Parameter = receipt, Result = zresult });
            }

            return zresult;
        }
    }
}
