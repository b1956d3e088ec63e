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
            SmartCardResultModelForCardList result = new SmartCardResultModelForCardList();

            SmartCardGetCardListParam.InitializeDefaultProperties(ref param);

            try
            {
                if (param.CardGroups.Contains(1))
                {
                    SmartCardResultModelWithStringData starResult = SmartCardStar.ReadFromCard();
                    if (starResult.Result == 0)
                    {
                        result.ResultData.Add(new SmartCardData(1, "Star"));
                    }
                }

                if (param.CardGroups.Contains(1))
                {
                    DateTime dtTimeStart = DateTime.Now;
                    SmartCardResultModelWithStringData JaldeZoResult = SmartCardJaldeZo.ReadFromCard();
                    DateTime dtTimeEnd = DateTime.Now;
                    Double milliseconds = (dtTimeEnd - dtTimeStart).TotalMilliseconds;
                    if (JaldeZoResult.Result == 0 && milliseconds > 50)
                    {
                        result.ResultData.Add(new SmartCardData(2, "JaldeZo"));
                    }
                }

                if (param.CardGroups.Contains(2))
                {
                    SmartCardResultModelWithStringListData ObvilinResult = SmartCardObvilin.GetCardList();
                    if (ObvilinResult.Result == 0 && ObvilinResult.ResultData != null && ObvilinResult.ResultData.Count() > 0)
                    {
                        var cardList = ObvilinResult.ResultData;
                        foreach (var cardReader in cardList)
                        {
                            result.ResultData.Add(new SmartCardData(3, cardReader));
                        }
                    }
                }

                if (param.CardGroups.Contains(2))
                {
                    SmartCardResultModelWithStringListData ObvilinNfcResult = SmartCardObvilinNfc.GetCardList();
                    if (ObvilinNfcResult.Result == 0 && ObvilinNfcResult.ResultData != null && ObvilinNfcResult.ResultData.Count() > 0)
                    {
                        var cardList = ObvilinNfcResult.ResultData;
                        foreach (var cardReader in cardList)
                        {
                            result.ResultData.Add(new SmartCardData(4, cardReader));
                        }
                    }
                }

                result.Result = 0;
                result.ExceptionCode = "";
                result.ExceptionMessage = "";
            }
            catch (Exception ex)
            {
                result.Result = -1;
                result.ExceptionCode = "-1";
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
                if (param.CardType == 1)
                {
                    result.Result = -1;
                    result.ResultData = "";
                    result.ExceptionCode = "2";
                    result.ExceptionMessage = "Operation is not supported for this card type";
                }
                else if (param.CardType == 2)
                {
                    result.Result = -1;
                    result.ResultData = "";
                    result.ExceptionCode = "2";
                    result.ExceptionMessage = "Operation is not supported for this card type";
                }
                else if (param.CardType == 3)
                {
                    SmartCardResultModelWithStringData resultObvilin = SmartCardObvilin.GetSerialNumber(param.ReaderName);

                    result.Result = resultObvilin.Result;
                    result.ResultData = resultObvilin.ResultData;
                    result.ExceptionCode = resultObvilin.ExceptionCode;
                    result.ExceptionMessage = resultObvilin.ExceptionMessage;
                }
                else if (param.CardType == 4)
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
                result.Result = -1;
                result.ExceptionCode = "-1";
                result.ResultData = null;
                result.ExceptionMessage = ex.Message;
            }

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
                if (param.CardType == 1)
                {
                    SmartCardResultModelWithStringData resultStar = SmartCardStar.ReadFromCard();

                    result.Result = resultStar.Result;
                    result.ResultData = resultStar.ResultData;
                    result.ExceptionCode = resultStar.ExceptionCode;
                    result.ExceptionMessage = resultStar.ExceptionMessage;
                }
                else if (param.CardType == 2)
                {
                    SmartCardResultModelWithStringData resultJaldeZo = SmartCardJaldeZo.ReadFromCard();

                    result.Result = resultJaldeZo.Result;
                    result.ResultData = resultJaldeZo.ResultData;
                    result.ExceptionCode = resultJaldeZo.ExceptionCode;
                    result.ExceptionMessage = resultJaldeZo.ExceptionMessage;
                }
                else if (param.CardType == 3)
                {
                    SmartCardResultModelWithStringData resultObvilin = SmartCardObvilin.ReadFromCard(param.ReaderName);

                    result.Result = resultObvilin.Result;
                    result.ResultData = resultObvilin.ResultData;
                    result.ExceptionCode = resultObvilin.ExceptionCode;
                    result.ExceptionMessage = resultObvilin.ExceptionMessage;
                }
                else if (param.CardType == 4)
                {
                    SmartCardResultModelWithStringData resultObvilinNfc = SmartCardObvilinNfc.ReadFromCard(param.ReaderName);

                    result.Result = resultObvilinNfc.Result;
                    result.ResultData = String.Join(",", new string[] { resultObvilinNfc.ResultData });
                    result.ExceptionCode = resultObvilinNfc.ExceptionCode;
                    result.ExceptionMessage = resultObvilinNfc.ExceptionMessage;
                }
            }
            catch (Exception ex)
            {
                result.Result = -1;
                result.ExceptionCode = "-1";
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
                if (param == null || param.Data == null) throw new MsException("5", "Data is null");

                if (param.CardType == 1)
                {
                    SmartCardResultModelWithStringData resultStar = SmartCardStar.WriteToCard(param.Data);

                    result.Result = resultStar.Result;
                    result.ExceptionCode = resultStar.ExceptionCode;
                    result.ExceptionMessage = resultStar.ExceptionMessage;
                }
                else if (param.CardType == 2)
                {
                    SmartCardResultModelWithStringData resultJaldeZo = SmartCardJaldeZo.WriteToCard(param.Data);

                    result.Result = resultJaldeZo.Result;
                    result.ExceptionCode = resultJaldeZo.ExceptionCode;
                    result.ExceptionMessage = resultJaldeZo.ExceptionMessage;
                }
                else if (param.CardType == 3)
                {
                    SmartCardResultModelWithStringData resultObvilin = SmartCardObvilin.WriteToCard(false, param.ReaderName, param.SerialNumber, param.Data.Split(','), false);

                    result.Result = resultObvilin.Result;
                    result.ExceptionCode = resultObvilin.ExceptionCode;
                    result.ExceptionMessage = resultObvilin.ExceptionMessage;
                }
                else if (param.CardType == 4)
                {
                    SmartCardResultModelWithStringData resultObvilinNfc = SmartCardObvilinNfc.WriteToCard(false, param.ReaderName, param.SerialNumber, param.Data.Split(','), false);

                    result.Result = resultObvilinNfc.Result;
                    result.ExceptionCode = resultObvilinNfc.ExceptionCode;
                    result.ExceptionMessage = resultObvilinNfc.ExceptionMessage;
                }
            }
            catch (MsException ex)
            {
                result.Result = -1;
                result.ExceptionCode = ex.Code;
                result.ExceptionMessage = ex.Message;
            }
            catch (Exception ex)
            {
                result.Result = -1;
                result.ExceptionCode = "-1";
                result.ExceptionMessage = ex.Message;
            }

            LogHelper.LogData("SmartCard/WriteToCard", param, result);

            return result;
        }
    }

    public class SmartCardResultModel : MicroserviceResultModel
    {
    }
}
