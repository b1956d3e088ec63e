/*
 * Defines the result and request models used by the smart card controllers, plus card type and
 * card group constants. It also defines an NFC controller that mirrors the gas card controller but
 * calls SmartCardObvilinNfc. Each result model's constructor sets ResultData to an empty list or
 * an empty string, so readers need no null check unless the card layer replaces it. Each request
 * class has a static InitializeDefaultProperties that takes the parameter by ref and replaces a
 * null instance and null strings with defaults. The NFC controller has no copy-card write action.
 */
using QuavoTec.SelfHost.Helpers;
using QuavoTec.SelfHost.SmartCards;
using System.Collections.Generic;
using System.Web.Http;

namespace QuavoTec.SelfHost.Controllers
{
    /// <summary>
    /// Holds a card type number and a name. The constructor sets both, but the public setters let
    /// any caller change them afterwards.
    /// </summary>
    public class SmartCardData
    {
        public int CardType { get; set; }

        public string Name { get; set; }
        
        public SmartCardData(int cardType, string name)
        {
           CardType = cardType;
           Name = name;
        }
    }

    /// <summary>
    /// A card list whose entries carry a type and a name rather than bare strings. The list starts
    /// empty.
    /// </summary>
    public class SmartCardResultModelForCardList: SmartCardResultModel
    {        
        public List<SmartCardData> ResultData { get; set; }

        public SmartCardResultModelForCardList()
        {            
            ResultData = new List<SmartCardData>();
        }
    }

    /// <summary>
    /// Starting at an empty string lets ReadFromSmartCard call Split directly when the card layer
    /// leaves the value unset.
    /// </summary>
    public class SmartCardResultModelWithStringData : SmartCardResultModel
    {
        public string ResultData { get; set; }

        public SmartCardResultModelWithStringData()
        {
            ResultData = "";
        }
    }

    /// <summary>
    /// Starting with an empty list makes ToArray in GetCardList yield an empty array when no
    /// entries are added.
    /// </summary>
    public class SmartCardResultModelWithStringListData : SmartCardResultModel
    {
        public List<string> ResultData { get; set; }

        public SmartCardResultModelWithStringListData()
        {
            ResultData = new List<string>();
        }
    }

    public class SmartCardGetCardListParam : MethodParam
    {
        public List<int> CardGroups { get; set; }

        /// <summary>
        /// CardGroups becomes an empty list, so code reading it can enumerate without a null check.
        /// </summary>
        public static void InitializeDefaultProperties(ref SmartCardGetCardListParam param)
        {
            if (param == null) param = new SmartCardGetCardListParam();            
            if (param.Session == null) param.Session = "";
            if (param.CardGroups == null) param.CardGroups = new List<int>();
        }
    }

    /// <summary>
    /// CardType is an int, so a request that omits it binds to 0. That value matches none of the
    /// SmartCardTypes constants.
    /// </summary>
    public class SmartCardGetSerialNumberParam : MethodParam
    {
        public int CardType { get; set; }
        
        public string ReaderName { get; set; }

        public static void InitializeDefaultProperties(ref SmartCardGetSerialNumberParam param)
        {
            if (param == null) param = new SmartCardGetSerialNumberParam();
            if (param.Session == null) param.Session = "";
            if (param.ReaderName == null) param.ReaderName = "";
        }
    }

    public class SmartCardReadDataParam : MethodParam
    {
        public int CardType { get; set; }

        public string ReaderName { get; set; }

        public static void InitializeDefaultProperties(ref SmartCardReadDataParam param)
        {
            if (param == null) param = new SmartCardReadDataParam();
            if (param.Session == null) param.Session = "";
            if (param.ReaderName == null) param.ReaderName = "";
        }
    }

    /// <summary>
    /// Data is the only string here that InitializeDefaultProperties leaves unchanged, so it can
    /// stay null.
    /// </summary>
    public class SmartCardWriteToCardParam: MethodParam
    {
        public int CardType { get; set; }

        public string ReaderName { get; set; }

        public string SerialNumber { get; set; }
        
        public string Data { get; set; }

        public static void InitializeDefaultProperties(ref SmartCardWriteToCardParam param)
        {
            if (param == null) param = new SmartCardWriteToCardParam();
            if (param.Session == null) param.Session = "";
            if (param.ReaderName == null) param.ReaderName = "";
            if (param.SerialNumber == null) param.SerialNumber = "";
        }
    }

    /// <summary>
    /// Holds the same fields as SmartCardWriteToCardParam plus a CopyCard flag, which is false when
    /// the request does not set it.
    /// </summary>
    public class CommonWriteToSmartCardCopyCardParam: MethodParam
    {
        public int CardType { get; set; }

        public string ReaderName { get; set; }

        public string SerialNumber { get; set; }

        public string Data { get; set; }

        public bool CopyCard { get; set; }

        public static void InitializeDefaultProperties(ref SmartCardWriteToCardParam param)
        {
            if (param == null) param = new SmartCardWriteToCardParam();
            if (param.Session == null) param.Session = "";
            if (param.ReaderName == null) param.ReaderName = "";
            if (param.SerialNumber == null) param.SerialNumber = "";
        }
    }

    /// <summary>
    /// Card type numbers 1 to 4. A CardType of 0 from an unbound request matches none of them.
    /// </summary>
    public class SmartCardTypes
    {
        public const int Star = 1;

        public const int JaldeZo = 2;

        public const int SmartCardGas = 3;

        public const int SmartCardGasNfc = 4;
    }

    public class SmartCardGroups
    {
        public const int Dorratix = 1;

        public const int Obvilin = 2;
    }

    /// <summary>
    /// Offers the same actions as SmartCardGasController except the copy-card write. Each log entry
    /// uses the SmartCardGasNfc prefix, so its entries can be told apart from the gas controller's.
    /// </summary>
    public class SmartCardGasNfcController : ApiController
    {
        [HttpGet]
        [ActionName("GetCardList")]
        public SmartCardGetCardListResult GetCardList([FromUri] MethodParam param)
        {
            SmartCardGetCardListResult result = new SmartCardGetCardListResult();
            MethodParam.InitializeDefaultProperties(ref param);
            
            SmartCardResultModelWithStringListData smartCardResult = SmartCardObvilinNfc.GetCardList();            
            result.Result = smartCardResult.Result;
            result.CardList = smartCardResult.ResultData.ToArray();
            result.ExceptionMessage = smartCardResult.ExceptionMessage;
            
            LogHelper.LogData("SmartCardGasNfc/GetCardList", param, result);
            
            return result;
        }

        [HttpGet]
        [ActionName("GetSerialNumber")]
        public SmartCardSerialNumberResult GetSerialNumber([FromUri] SmartCardGetSerialNumberParam param)
        {
            SmartCardSerialNumberResult result = new SmartCardSerialNumberResult();
            SmartCardGetSerialNumberParam.InitializeDefaultProperties(ref param);

            SmartCardResultModelWithStringData smartCardResult = SmartCardObvilinNfc.GetSerialNumber(param.ReaderName);
            result.Result = smartCardResult.Result;
            result.SerialNumber = smartCardResult.ResultData;
            result.ExceptionCode = smartCardResult.ExceptionCode;
            result.ExceptionMessage = smartCardResult.ExceptionMessage;
            
            LogHelper.LogData("SmartCardGasNfc/GetSerialNumber", param, result);
            
            return result;
        }

        [HttpGet]
        [ActionName("ReadFromCard")]
        public SmartCardReadFromCardResult ReadFromSmartCard([FromUri] SmartCardReadDataParam param)
        {
            SmartCardReadFromCardResult result = new SmartCardReadFromCardResult();
            SmartCardReadDataParam.InitializeDefaultProperties(ref param);
            
            SmartCardResultModelWithStringData smartCardResult = SmartCardObvilinNfc.ReadFromCard(param.ReaderName);                     
            result.Result = smartCardResult.Result;
            // An empty ResultData splits into a single empty file name, not an empty array.
            result.Files = smartCardResult.ResultData.Split(new char[] {','});
            result.ExceptionCode = smartCardResult.ExceptionCode;
            result.ExceptionMessage = smartCardResult.ExceptionMessage;

            LogHelper.LogData("SmartCardGasNfc/ReadFromCard", param, result);
            
            return result;
        }

        [HttpPost]
        [ActionName("WriteToCardWithSerialNumber")]
        public MicroserviceResultModel WriteToCardWithSerialNumber([FromBody] WriteToSmartCardWithSerialNumberParam param)
        {
            MicroserviceResultModel result = new MicroserviceResultModel();
            WriteToSmartCardWithSerialNumberParam.InitializeDefaultProperties(ref param);

            // The copy flag is fixed to false, and no action in this controller passes true.
            SmartCardResultModelWithStringData smartCardResult = SmartCardObvilinNfc.WriteToCard(false, 
                param.ReaderName, param.SerialNumber, param.Files, false);

            result.Result = smartCardResult.Result;
            result.ExceptionCode = smartCardResult.ExceptionCode;
            result.ExceptionMessage = smartCardResult.ExceptionMessage;

            LogHelper.LogData("SmartCardGasNfc/WriteToCardWithSerialNumber", param, result);
            
            return result;
        }
    }
}
