/*
 * Wraps the SmartCardGasNfcIxrolio.SmartCardGasNfc library for NFC gas cards and turns each call
 * into a result model. Result is success or failure, and ExceptionCode and ExceptionMessage are
 * filled on failure. GetSerialNumber, ReadFromCard and WriteToCard choose a reader the same way:
 * an explicit reader name wins, otherwise GetCardList is called and its first reader is used.
 * WriteToCard may instead call GetSerialNumber on every listed reader to find the one whose card
 * carries the requested serial number. MsException codes pass through unchanged, and any other
 * exception is reported with code -1.
 */
using QuavoTec.SelfHost.Controllers;
using System;
using System.Linq;

namespace QuavoTec.SelfHost.SmartCards
{
    public class SmartCardObvilinNfc
    {
        /// <summary>
        /// Returns the library's reader list as a List. An empty list still counts as success, and
        /// callers decide what that means.
        /// </summary>
        public static SmartCardResultModelWithStringListData GetCardList()
        {
            var result = new SmartCardResultModelWithStringListData();
            try
            {
                result.ResultData = SmartCardGasNfcIxrolio.SmartCardGasNfc.GetCardList().ToList();
                result.Result = MicroserviceUtils.SUCCESS_RESULT;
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
        /// Reads the serial number from the given reader, or from the first listed reader when
        /// readerName is null, empty or whitespace. With no reader listed it fails with code 1 and
        /// the message Reader not found.
        /// </summary>
        public static SmartCardResultModelWithStringData GetSerialNumber(string readerName)
        {
            var result = new SmartCardResultModelWithStringData();
            try
            {
                string reader_name = "";
                if (!string.IsNullOrWhiteSpace(readerName))
                {
                    reader_name = readerName;
                }
                else
                {
                    var resultCardList = GetCardList();
                    // If GetCardList itself failed, its error is not passed on, and the caller
                    // still sees code 1, Reader not found.
                    if (resultCardList.Result == MicroserviceUtils.SUCCESS_RESULT && resultCardList.ResultData != null && resultCardList.ResultData.Count > 0)
                    { reader_name = resultCardList.ResultData[0]; }
                    else throw new MsException(ErrorCodes.ReaderNotFound, ErrorMessages.ReaderNotFound);
                }
                // Result is set before the library call, so only a throw from that call moves it
                // to failure and clears ResultData to an empty string.
                result.Result = MicroserviceUtils.SUCCESS_RESULT;
                result.ResultData = SmartCardGasNfcIxrolio.SmartCardGasNfc.GetSerialNumber(reader_name);
            }
            catch (MsException ex)
            {
                result.Result = MicroserviceUtils.FAILURE_RESULT;
                result.ResultData = "";
                result.ExceptionCode = ex.Code;
                result.ExceptionMessage = ex.Message;
            }
            catch (Exception ex)
            {
                result.Result = MicroserviceUtils.FAILURE_RESULT;
                result.ResultData = "";
                result.ExceptionCode = ErrorCodes.SystemError;
                result.ExceptionMessage = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Reads all card files through ReadFiles and joins them with commas, so files A and B come
        /// back as A,B. Reader choice and error codes match GetSerialNumber.
        /// </summary>
        public static SmartCardResultModelWithStringData ReadFromCard(string readerName)
        {
            var result = new SmartCardResultModelWithStringData();
            try
            {

                string reader_name = "";
                if (!string.IsNullOrWhiteSpace(readerName))
                {
                    reader_name = readerName;
                }
                else
                {
                    var resultCardList = GetCardList();
                    if (resultCardList.Result == MicroserviceUtils.SUCCESS_RESULT && resultCardList.ResultData != null && resultCardList.ResultData.Count > 0)
                    { reader_name = resultCardList.ResultData[0]; }
                    else throw new MsException(ErrorCodes.ReaderNotFound, ErrorMessages.ReaderNotFound);
                }
                string[] filesList = SmartCardGasNfcIxrolio.SmartCardGasNfc.ReadFiles(reader_name);
                result.ResultData = string.Join(",", filesList);
                result.Result = MicroserviceUtils.SUCCESS_RESULT;

            }
            catch (MsException ex)
            {
                result.Result = MicroserviceUtils.FAILURE_RESULT;
                result.ResultData = "";
                result.ExceptionCode = ex.Code;
                result.ExceptionMessage = ex.Message;
            }
            catch (Exception ex)
            {
                result.Result = MicroserviceUtils.FAILURE_RESULT;
                result.ResultData = "";
                result.ExceptionCode = ErrorCodes.SystemError;
                result.ExceptionMessage = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Writes files to a card. With no readerName and isForCopyCard false, every listed reader
        /// is asked for its serial number, and the reader whose card matches serialNumber is used.
        /// If several match, the last one in the list wins.
        /// </summary>
        public static SmartCardResultModelWithStringData WriteToCard(bool isForCopyCard, string readerName, string serialNumber, string[] files, bool copyCard)
        {
            var result = new SmartCardResultModelWithStringData();
            try
            {

                string reader_name = "";
                if (!string.IsNullOrWhiteSpace(readerName))
                {
                    reader_name = readerName;
                }
                else
                {
                    var resultCardList = GetCardList();
                    if (resultCardList.Result == MicroserviceUtils.SUCCESS_RESULT && resultCardList.ResultData != null && resultCardList.ResultData.Count > 0)
                    {
                        if (!isForCopyCard)
                        {
                            bool isThereCardFound = false;
                            foreach (var cardListItem in resultCardList.ResultData)
                            {
                                // Each GetSerialNumber call catches its own errors, so a reader
                                // that fails here simply counts as no match and the scan goes on.
                                var serialNumberResult = GetSerialNumber(cardListItem);
                                if (serialNumberResult.Result == MicroserviceUtils.SUCCESS_RESULT && serialNumberResult.ResultData == serialNumber)
                                {
                                    reader_name = cardListItem;
                                    isThereCardFound = true;
                                }
                            }
                            if (!isThereCardFound) throw new MsException(ErrorCodes.ReaderNotFound, ErrorMessages.ReaderNotFound);
                        }
                        else
                        {
                            reader_name = resultCardList.ResultData[0];
                        }
                    }
                    else throw new MsException(ErrorCodes.ReaderNotFound, ErrorMessages.ReaderNotFound);
                }
                // Copy mode is rejected only after a reader is chosen. With no reader at all, the
                // caller gets code 1, not code 2.
                if (isForCopyCard) throw new MsException(ErrorCodes.OperationNotSupported, ErrorMessages.OperationNotSupported);
                SmartCardGasNfcIxrolio.SmartCardGasNfc.WriteFiles(reader_name, files);
                result.Result = MicroserviceUtils.SUCCESS_RESULT;
            }
            catch (MsException ex)
            {
                result.Result = MicroserviceUtils.FAILURE_RESULT;
                result.ExceptionCode = ex.Code;
                result.ExceptionMessage = ex.Message;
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
