/*
 * Reads and writes cards through NORLABEX.Mwic_32 without choosing a reader. Read data is
 * returned as a hex string, and any exception is reported with code -1.
 */
using QuavoTec.SelfHost.Controllers;
using NORLABEX;
using System;

namespace QuavoTec.SelfHost.SmartCards
{
    public class SmartCardJaldeZo
    {

        public static SmartCardResultModelWithStringData ReadFromCard()
        {
            var result = new SmartCardResultModelWithStringData();
            try
            {
                // The card data is converted by ToHexString so it can be returned as a string in
                // ResultData.
                var data = NORLABEX.Mwic_32.ReadCard();
                var dataInString = data.ToHexString();

                result.Result = MicroserviceUtils.SUCCESS_RESULT;
                result.ResultData = dataInString;
            }
            catch (Exception ex)
            {
                result.Result = MicroserviceUtils.FAILURE_RESULT;
                result.ExceptionCode = ErrorCodes.SystemError;
                result.ExceptionMessage = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// A write that WriteCard reports as not done yields failure; an exception from WriteCard
        /// yields failure with code -1 and its message. ResultData is never filled by a write.
        /// </summary>
        public static SmartCardResultModelWithStringData WriteToCard(string data)
        {
            var result = new SmartCardResultModelWithStringData();
            try
            {
                if (NORLABEX.Mwic_32.WriteCard("FFFF", data))
                    result.Result = MicroserviceUtils.SUCCESS_RESULT;
                else
                    result.Result = MicroserviceUtils.FAILURE_RESULT;
            }
            catch (Exception ex)
            {
                result.Result = MicroserviceUtils.FAILURE_RESULT;
                result.ExceptionCode = ErrorCodes.SystemError;
                result.ExceptionMessage = ex.Message;
            }
            return result;
        }
    }
}
