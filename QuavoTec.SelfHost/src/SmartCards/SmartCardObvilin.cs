/*
 * Drives gas cards through SmartCard.SmartCardGas, and every operation follows the same sequence:
 * create an instance, Connect to a reader, check isConnected and ValidGasSmartCard, do the work,
 * then Disconnect in a finally block. That finally block releases the reader even when the work
 * throws. GetCardList probes each reader this way and keeps only those holding a valid gas card,
 * and the other methods use that list to pick a reader when none is named. Outcomes are packed
 * into result models, with MsException codes passed through and any other exception reported as
 * code -1.
 */
using QuavoTec.SelfHost.Controllers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuavoTec.SelfHost.SmartCards
{
    public class SmartCardObvilin
    {
        /// <summary>
        /// Returns only readers whose card connects and passes ValidGasSmartCard. Take three
        /// readers where the second throws on Connect and the third has no valid card: the list
        /// holds just the first.
        /// </summary>
        public static SmartCardResultModelWithStringListData GetCardList()
        {
            var result = new SmartCardResultModelWithStringListData();
            List<string> readerList = new List<string>();
            try
            {
                // One SmartCardGas instance is reused for all readers, which is why each probe
                // ends with Disconnect before the next Connect.
                var smartCardGas = new SmartCard.SmartCardGas();
                string[] readerArr = smartCardGas.cardList_Get();

                // A null or empty reader array gives success with an empty list, which callers
                // turn into code 1, Reader not found.
                if (readerArr != null && readerArr.Count() > 0)
                {
                    for (int i = 0; i < readerArr.Count(); i++)
                    {
                        // Errors from one reader are swallowed inside the loop, so a faulty or
                        // empty reader only drops out of the list and does not fail the whole
                        // call.
                        try
                        {
                            smartCardGas.Connect(readerArr[i]);
                            if (smartCardGas.isConnected)
                            {
                                if (smartCardGas.ValidGasSmartCard)
                                {
                                    readerList.Add(readerArr[i]);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                        finally
                        {
                            smartCardGas.Disconnect();
                        }
                    }
                }
                result.Result = MicroserviceUtils.SUCCESS_RESULT;
                result.ResultData = readerList;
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
        /// Returns the card's SerialNumber from the named reader or, when readerName is blank, from
        /// the first reader that GetCardList accepts.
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
                    if (resultCardList.Result == MicroserviceUtils.SUCCESS_RESULT && resultCardList.ResultData != null && resultCardList.ResultData.Count > 0)
                    { reader_name = resultCardList.ResultData[0]; }
                    else throw new MsException(ErrorCodes.ReaderNotFound, ErrorMessages.ReaderNotFound);
                }
                // The inner try has no catch. An exception from Connect or SerialNumber still runs
                // Disconnect, then reaches the outer handlers, which clear ResultData and report
                // failure.
                var smartCardGas = new SmartCard.SmartCardGas();
                try
                {
                    smartCardGas.Connect(reader_name);
                    if (smartCardGas.isConnected)
                    {
                        if (smartCardGas.ValidGasSmartCard)
                        {
                            result.ResultData = smartCardGas.SerialNumber;
                        }
                    }
                }
                finally
                {
                    smartCardGas.Disconnect();
                }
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
        /// Reads the card's Files collection and joins it with commas, so files F1, F2 and F3
        /// become F1,F2,F3. Reader choice and error handling match GetSerialNumber.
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
                var smartCardGas = new SmartCard.SmartCardGas();                
                try
                {
                    smartCardGas.Connect(reader_name);
                    if (smartCardGas.isConnected)
                    {
                        if (smartCardGas.ValidGasSmartCard)
                        {
                            var files = smartCardGas.Files;
                            result.ResultData = string.Join(",", files);
                        }
                    }
                }
                finally
                {
                    smartCardGas.Disconnect();
                }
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
        /// Writes files to a gas card. isForCopyCard decides both how the reader is found and which
        /// files_Write overload runs: copy mode takes the first valid reader and passes copyCard,
        /// normal mode passes serialNumber.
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
                        // Without a named reader in normal mode, each valid reader's serial number
                        // is compared with serialNumber. A later match overwrites an earlier one,
                        // and no match at all fails with code 1.
                        if (!isForCopyCard)
                        {
                            bool isThereCardFound = false;
                            foreach (var cardListItem in resultCardList.ResultData)
                            {
                                // Passing the reader name avoids another GetCardList scan.
                                // GetSerialNumber connects and disconnects on its own, so the
                                // reader is free again before the write below connects to it.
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

                // A named reader skips the serial comparison. reader_name is used as given, and
                // serialNumber is matched against cards only when the reader list is scanned.
                var smartCardGas = new SmartCard.SmartCardGas();
                try
                {

                    smartCardGas.Connect(reader_name);
                    if (smartCardGas.isConnected)
                    {
                        if (smartCardGas.ValidGasSmartCard)
                        {
                            if (isForCopyCard)
                            {
                                smartCardGas.files_Write(files, copyCard);
                            }
                            else
                            {
                                smartCardGas.files_Write(files, serialNumber);
                            }
                        }
                    }
                }
                finally
                {
                    smartCardGas.Disconnect();
                }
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
