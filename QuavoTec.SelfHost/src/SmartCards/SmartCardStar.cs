/*
 * Calls the native Star library through StarDLLWrapper to report its version, set the reader's COM
 * port, and read or write card data. Each native call returns an integer status that is checked
 * against SUCCESS_RESULT. Text comes back in StringBuilder buffers sized beforehand, and read and
 * write results are XML. On a failed read or write, the code is taken from the MsgCode element of
 * that XML, falling back to the status number, and wrapped in an MsException. The method's own
 * catch turns that exception into a failure result.
 */
using QuavoTec.SelfHost.Controllers;
using System;
using System.Text;
using System.Xml;

namespace QuavoTec.SelfHost.SmartCards
{
    public class SmartCardStar
    {
        public static SmartCardResultModelWithStringData GetDLLVersion()
        {
            SmartCardResultModelWithStringData resultModel = new SmartCardResultModelWithStringData();

            try
            {
                
                var dllVersionBuilder = new StringBuilder();
                // A capacity of 20 reserves room for the version text the native call fills in.
                dllVersionBuilder.EnsureCapacity(20);
                // A non-success status becomes the exception code, so status 3 is reported as code
                // "3".
                var result = StarDLLWrapper.StarDLL_GetDLLVersion(dllVersionBuilder);
                if (result != MicroserviceUtils.SUCCESS_RESULT)
                    throw new MsException(result.ToString(), ErrorMessages.CannotReadStarDllVersion);
                resultModel.Result = MicroserviceUtils.SUCCESS_RESULT;
                resultModel.ResultData = dllVersionBuilder.ToString();
            }
            catch (MsException ex)
            {
                resultModel.Result = MicroserviceUtils.FAILURE_RESULT;
                resultModel.ExceptionCode = ex.Code;
                resultModel.ExceptionMessage = ex.Message;
            }
            catch (Exception ex)
            {
                resultModel.Result = MicroserviceUtils.FAILURE_RESULT;
                resultModel.ExceptionCode = ErrorCodes.SystemError;
                resultModel.ExceptionMessage = ex.Message;
            }
            return resultModel;
        }

        /// <summary>
        /// Sets the COM port used by the Star reader. A non-success status is returned as
        /// ExceptionCode in text form.
        /// </summary>
        public static MicroserviceResultModel SetCardReaderPort(int iComport)
        {
            MicroserviceResultModel resultModel = new MicroserviceResultModel();

            try
            {
                var result = StarDLLWrapper.StarDLL_SetCardReaderPort(iComport);
                if (result != MicroserviceUtils.SUCCESS_RESULT)
                    throw new MsException(result.ToString(), ErrorMessages.CannotSetStarPort);
                resultModel.Result = MicroserviceUtils.SUCCESS_RESULT;
            }
            catch (MsException ex)
            {
                resultModel.Result = MicroserviceUtils.FAILURE_RESULT;
                resultModel.ExceptionCode = ex.Code;
                resultModel.ExceptionMessage = ex.Message;
            }
            catch (Exception ex)
            {
                resultModel.Result = MicroserviceUtils.FAILURE_RESULT;
                resultModel.ExceptionCode = ErrorCodes.SystemError;
                resultModel.ExceptionMessage = ex.Message;
            }
            return resultModel;
        }

        public static SmartCardResultModelWithStringData ReadFromCard()
        {
            SmartCardResultModelWithStringData resultModel = new SmartCardResultModelWithStringData();

            try
            {
                var outbufXml = new StringBuilder();
                // 8192 characters are reserved for the XML the read returns.
                outbufXml.EnsureCapacity(8192);
                var result = StarDLLWrapper.StarDLL_ReadFromCard(outbufXml);
                if (result != MicroserviceUtils.SUCCESS_RESULT)
                {
                    // If the XML holds a MsgCode element, its text is preferred, otherwise the
                    // status number is used. A buffer that is not well-formed XML makes LoadXml
                    // throw, and the general catch then reports code -1 with the parser's message.
                    var exceptionCode = GetExceptionCodeFromOutbufXml(outbufXml);
                    if (string.IsNullOrWhiteSpace(exceptionCode)) exceptionCode = result.ToString();
                    throw new MsException(exceptionCode, ErrorMessages.CannotReadStarCardData);
                }

                resultModel.Result = MicroserviceUtils.SUCCESS_RESULT;
                resultModel.ResultData = outbufXml.ToString();
            }
            catch (MsException ex)
            {
                resultModel.Result = MicroserviceUtils.FAILURE_RESULT;
                resultModel.ExceptionCode = ex.Code;
                resultModel.ExceptionMessage = ex.Message;
            }
            catch (Exception ex)
            {
                resultModel.Result = MicroserviceUtils.FAILURE_RESULT;
                resultModel.ExceptionCode = ErrorCodes.SystemError;
                resultModel.ExceptionMessage = ex.Message;
            }
            return resultModel;
        }

        public static SmartCardResultModelWithStringData WriteToCard(string data)
        {
            SmartCardResultModelWithStringData resultModel = new SmartCardResultModelWithStringData();

            try
            {
                // The input text is copied into a StringBuilder for the native call. The XML
                // reply, with 8192 characters reserved, is returned as ResultData on success.
                var inbuf = new StringBuilder(data);
                var outbufXml = new StringBuilder();
                outbufXml.EnsureCapacity(8192);

                var result = StarDLLWrapper.StarDLL_WriteToCard(inbuf, outbufXml);
                if (result != MicroserviceUtils.SUCCESS_RESULT)
                {
                    var exceptionCode = GetExceptionCodeFromOutbufXml(outbufXml);
                    if (string.IsNullOrWhiteSpace(exceptionCode)) exceptionCode = result.ToString();
                    throw new MsException(exceptionCode, ErrorMessages.CannotWriteStarCardData);
                }

                resultModel.Result = MicroserviceUtils.SUCCESS_RESULT;
                resultModel.ResultData = outbufXml.ToString();
            }
            catch (MsException ex)
            {
                resultModel.Result = MicroserviceUtils.FAILURE_RESULT;
                resultModel.ExceptionCode = ex.Code;
                resultModel.ExceptionMessage = ex.Message;
            }
            catch (Exception ex)
            {
                resultModel.Result = MicroserviceUtils.FAILURE_RESULT;
                resultModel.ExceptionCode = ErrorCodes.SystemError;
                resultModel.ExceptionMessage = ex.Message;
            }
            return resultModel;
        }

        /// <summary>
        /// Returns the text of the MsgCode element directly under the root, so a root holding
        /// MsgCode with text E7 gives E7. A missing root or element gives an empty string, which
        /// callers replace with the status number.
        /// </summary>
        private static string GetExceptionCodeFromOutbufXml(StringBuilder outbufXml)
        {
            var doc = new XmlDocument();
            // With XmlResolver set to null, no external resources such as a referenced DTD are
            // fetched while loading.
            doc.XmlResolver = null;
            if (outbufXml.Length == 0) return "";
            doc.LoadXml(outbufXml.ToString());
            XmlElement root = doc.DocumentElement;
            if (root == null) return "";
            var msgCodeNode = root.SelectSingleNode("MsgCode");
            if (msgCodeNode == null) return "";
            return msgCodeNode.InnerText;
        }
    }
}
