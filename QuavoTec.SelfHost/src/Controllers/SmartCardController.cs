/*
 * Exposes smart card operations over HTTP: listing the available cards, reading a serial number,
 * and reading from and writing to a card. Each action fills in defaults on its parameter object
 * and dispatches on card type or card group to SmartCardStar, SmartCardJaldeZo, SmartCardObvilin
 * or SmartCardObvilinNfc. It copies their result, code and message into its own result model, and
 * turns any exception into an Error result with SystemError. Every action calls LogHelper.LogData
 * with the route, parameters and result after the try block, on both success and failure.
 */
using System;
using System.Linq;
using System.Web.Http;
using QuavoTec.SelfHost.Helpers;
using QuavoTec.SelfHost.SmartCards;
using System.ServiceModel.Dispatcher;

namespace QuavoTec.SelfHost.Controllers
{
    public class SmartCardController : ApiController
    {
        [ActionName("GetCardList")]
        [HttpGet]
        public SmartCardResultModelForCardList GetCardList([FromUri]SmartCardGetCardListParam param)
        {
            // Entries are appended to result.ResultData as each card family answers, so the list
            // keeps the order in which the checks run.
            SmartCardResultModelForCardList result = new SmartCardResultModelForCardList();

            // This runs before the try block, so an exception from it is not converted into a
            // result model.
            SmartCardGetCardListParam.InitializeDefaultProperties(ref param);

            try
            {
                // The Dorratix group is checked by two separate blocks, one for Star and one for
                // JaldeZo; each block adds at most one entry.
                if (param.CardGroups.Contains(SmartCardGroups.Dorratix))
                {
                    SmartCardResultModelWithStringData starResult = SmartCardStar.ReadFromCard();
                    if (starResult.Result == ResultCodes.Success)
                    {
                        result.ResultData.Add(new SmartCardData(SmartCardTypes.Star, "Star"));
                    }
                }

                if (param.CardGroups.Contains(SmartCardGroups.Dorratix))
                {
                    // The JaldeZo read is timed with DateTime.Now around the call.
                    DateTime dtTimeStart = DateTime.Now;
                    SmartCardResultModelWithStringData JaldeZoResult = SmartCardJaldeZo.ReadFromCard();
                    DateTime dtTimeEnd = DateTime.Now;
                    Double milliseconds = (dtTimeEnd - dtTimeStart).TotalMilliseconds;
                    // A JaldeZo entry is added only when the read succeeded and took more than 50
                    // ms. For example, a successful read that finishes in 30 ms adds nothing.
                    if (JaldeZoResult.Result == ResultCodes.Success && milliseconds > 50)
                    {
                        result.ResultData.Add(new SmartCardData(SmartCardTypes.JaldeZo, "JaldeZo"));
                    }
                }

                if (param.CardGroups.Contains(SmartCardGroups.Obvilin))
                {
                    // For the Obvilin group, GetCardList yields reader names, and each name
                    // becomes one SmartCardGas entry.
                    SmartCardResultModelWithStringListData ObvilinResult = SmartCardObvilin.GetCardList();
                    if (ObvilinResult.Result == ResultCodes.Success && ObvilinResult.ResultData != null && ObvilinResult.ResultData.Count() > 0)
                    {
                        var cardList = ObvilinResult.ResultData;
                        foreach (var cardReader in cardList)
                        {
                            result.ResultData.Add(new SmartCardData(SmartCardTypes.SmartCardGas, cardReader));
                        }
                    }
                }

                if (param.CardGroups.Contains(SmartCardGroups.Obvilin))
                {
                    // The NFC variant works the same way but tags its entries as SmartCardGasNfc.
                    // Three reader names give three entries.
                    SmartCardResultModelWithStringListData ObvilinNfcResult = SmartCardObvilinNfc.GetCardList();
                    if (ObvilinNfcResult.Result == ResultCodes.Success && ObvilinNfcResult.ResultData != null && ObvilinNfcResult.ResultData.Count() > 0)
                    {
                        var cardList = ObvilinNfcResult.ResultData;
                        foreach (var cardReader in cardList)
                        {
                            result.ResultData.Add(new SmartCardData(SmartCardTypes.SmartCardGasNfc, cardReader));
                        }
                    }
                }

                result.Result = ResultCodes.Success;
                result.ExceptionCode = "";
                result.ExceptionMessage = "";
            }
            catch (Exception ex)
            {
                result.Result = ResultCodes.Error;
                result.ExceptionCode = ErrorCodes.SystemError;
                // On an exception ResultData is set to null, so entries already collected are
                // dropped rather than returned as a partial list.
                result.ResultData = null;
                result.ExceptionMessage = ex.Message;
            }

            LogHelper.LogData("SmartCard/GetCardList", param, result);

            return result;
        }

        [ActionName("GetSerialNumber")]
        [HttpGet]
        public SmartCardResultModelWithStringData GetSerialNumber([FromUri]SmartCardGetSerialNumberParam param)
        {
            SmartCardResultModelWithStringData result = new SmartCardResultModelWithStringData();

            SmartCardGetSerialNumberParam.InitializeDefaultProperties(ref param);

            try
            {
                // Serial numbers are not supported for Star and JaldeZo, which return Error with
                // OperationNotSupported and empty data.
                if (param.CardType == SmartCardTypes.Star)
                {
                    result.Result = ResultCodes.Error;
                    result.ResultData = "";
                    result.ExceptionCode = ErrorCodes.OperationNotSupported;
                    result.ExceptionMessage = ErrorMessages.OperationNotSupported;
                }
                else if (param.CardType == SmartCardTypes.JaldeZo)
                {
                    result.Result = ResultCodes.Error;
                    result.ResultData = "";
                    result.ExceptionCode = ErrorCodes.OperationNotSupported;
                    result.ExceptionMessage = ErrorMessages.OperationNotSupported;
                }
                else if (param.CardType == SmartCardTypes.SmartCardGas)
                {
                    // For the gas card types the reader name is passed through, and all four
                    // result fields are copied as returned.
                    SmartCardResultModelWithStringData resultObvilin = SmartCardObvilin.GetSerialNumber(param.ReaderName);

                    result.Result = resultObvilin.Result;
                    result.ResultData = resultObvilin.ResultData;
                    result.ExceptionCode = resultObvilin.ExceptionCode;
                    result.ExceptionMessage = resultObvilin.ExceptionMessage;
                }
                else if (param.CardType == SmartCardTypes.SmartCardGasNfc)
                {
                    SmartCardResultModelWithStringData resultObvilinNfc = SmartCardObvilinNfc.GetSerialNumber(param.ReaderName);

                    result.Result = resultObvilinNfc.Result;
                    result.ResultData = resultObvilinNfc.ResultData;
                    result.ExceptionCode = resultObvilinNfc.ExceptionCode;
                    result.ExceptionMessage = resultObvilinNfc.ExceptionMessage;
                }
            }
            catch (Exception ex)
            {
                result.Result = ResultCodes.Error;
                result.ExceptionCode = ErrorCodes.SystemError;
                result.ResultData = null;
                result.ExceptionMessage = ex.Message;
            }

            // A card type that matches no branch falls through and returns the result as
            // constructed, still logged.
            LogHelper.LogData("SmartCard/GetSerialNumber", param, result);

            return result;
        }

        [ActionName("ReadFromCard")]
        [HttpGet]
        public SmartCardResultModelWithStringData ReadFromSmartCard([FromUri]SmartCardReadDataParam param)
        {
            SmartCardResultModelWithStringData result = new SmartCardResultModelWithStringData();

            SmartCardReadDataParam.InitializeDefaultProperties(ref param);

            try
            {
                // Each branch copies result, data, code and message from the matching card class.
                // Star and JaldeZo ignore ReaderName.
                if (param.CardType == SmartCardTypes.Star)
                {
                    SmartCardResultModelWithStringData resultStar = SmartCardStar.ReadFromCard();

                    result.Result = resultStar.Result;
                    result.ResultData = resultStar.ResultData;
                    result.ExceptionCode = resultStar.ExceptionCode;
                    result.ExceptionMessage = resultStar.ExceptionMessage;
                }
                else if (param.CardType == SmartCardTypes.JaldeZo)
                {
                    SmartCardResultModelWithStringData resultJaldeZo = SmartCardJaldeZo.ReadFromCard();

                    result.Result = resultJaldeZo.Result;
                    result.ResultData = resultJaldeZo.ResultData;
                    result.ExceptionCode = resultJaldeZo.ExceptionCode;
                    result.ExceptionMessage = resultJaldeZo.ExceptionMessage;
                }
                else if (param.CardType == SmartCardTypes.SmartCardGas)
                {
                    SmartCardResultModelWithStringData resultObvilin = SmartCardObvilin.ReadFromCard(param.ReaderName);

                    result.Result = resultObvilin.Result;
                    result.ResultData = resultObvilin.ResultData;
                    result.ExceptionCode = resultObvilin.ExceptionCode;
                    result.ExceptionMessage = resultObvilin.ExceptionMessage;
                }
                else if (param.CardType == SmartCardTypes.SmartCardGasNfc)
                {
                    SmartCardResultModelWithStringData resultObvilinNfc = SmartCardObvilinNfc.ReadFromCard(param.ReaderName);

                    result.Result = resultObvilinNfc.Result;
                    // Joining a one-element array returns that element. A null element becomes "",
                    // so null data from the NFC reader comes back as an empty string.
                    result.ResultData = String.Join(",", new string[] { resultObvilinNfc.ResultData });
                    result.ExceptionCode = resultObvilinNfc.ExceptionCode;
                    result.ExceptionMessage = resultObvilinNfc.ExceptionMessage;
                }
            }
            catch (Exception ex)
            {
                result.Result = ResultCodes.Error;
                result.ExceptionCode = ErrorCodes.SystemError;
                result.ResultData = null;
                result.ExceptionMessage = ex.Message;
            }

            LogHelper.LogData("SmartCard/ReadFromCard", param, result);

            return result;
        }

        [ActionName("WriteToCard")]
        [HttpPost]
        public SmartCardResultModel WriteToCard([FromBody]SmartCardWriteToCardParam param)
        {
            SmartCardResultModel result = new SmartCardResultModel();

            SmartCardWriteToCardParam.InitializeDefaultProperties(ref param);

            try
            {
                // The null check comes after InitializeDefaultProperties, so it sees the object
                // that method left in param.
                if (param == null || param.Data == null) throw new MsException(ErrorCodes.DataIsNull, ErrorMessages.DataIsNull);

                if (param.CardType == SmartCardTypes.Star)
                {
                    // Star and JaldeZo receive Data as one string, while the gas types below
                    // receive it split on commas.
                    SmartCardResultModelWithStringData resultStar = SmartCardStar.WriteToCard(param.Data);

                    result.Result = resultStar.Result;
                    result.ExceptionCode = resultStar.ExceptionCode;
                    result.ExceptionMessage = resultStar.ExceptionMessage;
                }
                else if (param.CardType == SmartCardTypes.JaldeZo)
                {
                    SmartCardResultModelWithStringData resultJaldeZo = SmartCardJaldeZo.WriteToCard(param.Data);

                    result.Result = resultJaldeZo.Result;
                    result.ExceptionCode = resultJaldeZo.ExceptionCode;
                    result.ExceptionMessage = resultJaldeZo.ExceptionMessage;
                }
                else if (param.CardType == SmartCardTypes.SmartCardGas)
                {
                    // The comma split turns "a,b,c" into three elements. The serial number and
                    // reader name go along with two fixed false flags.
                    SmartCardResultModelWithStringData resultObvilin = SmartCardObvilin.WriteToCard(false, param.ReaderName, param.SerialNumber, param.Data.Split(','), false);

                    result.Result = resultObvilin.Result;
                    result.ExceptionCode = resultObvilin.ExceptionCode;
                    result.ExceptionMessage = resultObvilin.ExceptionMessage;
                }
                else if (param.CardType == SmartCardTypes.SmartCardGasNfc)
                {
                    SmartCardResultModelWithStringData resultObvilinNfc = SmartCardObvilinNfc.WriteToCard(false, param.ReaderName, param.SerialNumber, param.Data.Split(','), false);

                    result.Result = resultObvilinNfc.Result;
                    result.ExceptionCode = resultObvilinNfc.ExceptionCode;
                    result.ExceptionMessage = resultObvilinNfc.ExceptionMessage;
                }
            }
            catch (MsException ex)
            {
                result.Result = ResultCodes.Error;
                result.ExceptionCode = ex.Code;
                result.ExceptionMessage = ex.Message;
            }
            catch (Exception ex)
            {
                result.Result = ResultCodes.Error;
                result.ExceptionCode = ErrorCodes.SystemError;
                result.ExceptionMessage = ex.Message;
            }

            LogHelper.LogData("SmartCard/WriteToCard", param, result);

            return result;
        }
    }

    /// <summary>
    /// Adds no members of its own. The Result, ExceptionCode and ExceptionMessage that WriteToCard
    /// sets are inherited from MicroserviceResultModel.
    /// </summary>
    public class SmartCardResultModel : MicroserviceResultModel
    {
    }
}
