/*
 * Converts data into XML text by joining strings. ParseTokenToXML wraps an error code and a list
 * of token strings in a result document. ParseSmartCardToXML first has Util.getCurTokenKey write a
 * key into a builder. It then passes that key to Util.CheckDeCryptAndCSAndReplace along with the
 * hex card image, and reads fixed character offsets of the resulting upper-case hex string into
 * eight block elements. If the header characters do not match, it returns the fixed document from
 * getBlankSmartCardDataToXML, which uses the same block and element order. main runs
 * ParseSmartCardToXML on a built-in sample and prints the result.
 */
using System;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace NORLABEX
{
    /// <summary>
    /// Has only static methods and holds no state, so its methods can be called in any order.
    /// </summary>
    public class ParseDataToXML
    {
        /// <summary>
        /// Produces a declaration followed by
        /// &lt;result&gt;&lt;errorCode&gt;…&lt;/errorCode&gt;&lt;tokens&gt;…&lt;/tokens&gt;&lt;/result&gt;,
        /// with one &lt;token&gt; per non-empty entry in input order. Example: tokens {"123", "",
        /// "456"} with code 7 give
        /// &lt;result&gt;&lt;errorCode&gt;7&lt;/errorCode&gt;&lt;tokens&gt;&lt;token&gt;123&lt;/token&gt;&lt;token&gt;456&lt;/token&gt;&lt;/tokens&gt;&lt;/result&gt;.
        /// An empty array still yields an empty &lt;tokens&gt;&lt;/tokens&gt; element, and a null
        /// entry throws NullReferenceException when its Length is read.
        /// </summary>
        public static string ParseTokenToXML(string[] iTokens, int iErrorCode)
        {
            string head     = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
            string xmlStr01 = "";
            string errCode  = "";
            string tokenStr = "";
            string tokens   = "";

            /*##ประกอบ XML ตอนที่ 1 Contains the result data of everything##*/
            errCode  = "<errorCode>" + iErrorCode.ToString() + "</errorCode>";

            /*##ประกอบ XML fragment ของ Token##*/
            for (int i = 0; i < iTokens.Length; i++)
            {
                // Empty strings are dropped here, so there can be fewer <token> elements than
                // iTokens.Length.
                if (iTokens[i].Length >0)
                {
                    // Entry text is copied as it is, with no escaping of XML special characters.
                    tokenStr = tokenStr + "<token>" + iTokens[i] + "</token>";
                }
            }
            /*##ประกอบ XML fragment ของ Tokens##*/
            tokens   = "<tokens>" + tokenStr + "</tokens>";
            /*##ประกอบ XML ตอนที่ 1##*/
            xmlStr01 = "<result>" + errCode + tokens + "</result>";

            // The declaration is joined directly to the root element, with no line break between
            // them.
            return head + xmlStr01;
        }

        /**
         *All 0xFF
         */
        private static string getBlankSmartCardDataToXML()
        {
            // Built as one literal so it needs no card data. It follows the block and element
            // order of ParseSmartCardToXML, with ID, flag and count fields filled with F digits,
            // an empty token list, and six empty LastMonth records in block7, so a caller can read
            // both outputs the same way.
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><card>" +
                   "<block1>" +
                   "<answerToReset>92231091</answerToReset>" +
                   "<version>FF</version>" +
                   "<meterID>FFFFFFFFFFFFFFFFFFFF</meterID>" +
                   "<customerID>FFFFFFFFFFFFFFFFFFFF</customerID>" +
                   "<utilityID>FFFF</utilityID>" +
                   "<sanctionedLoad>FFFFFFFFFFFF</sanctionedLoad>" +
                   "<meterType>FF</meterType>" +
                   "<lastRechargeAmount>FF</lastRechargeAmount>" +
                   "<lastRechargeDate>FFFFFF</lastRechargeDate>" +
                   "<lastTransactionID>FFFFFFFFFFFFFFFFFFFF</lastTransactionID>" +
                   "</block1>" +
                   "<block2>" +
                   "<cardType>FFFF</cardType>" +
                   "<cardUsedFlag>FF</cardUsedFlag>" +
                   "<tokenTotalNumber>FF</tokenTotalNumber>" +
                   "</block2>" +
                   "<block3>" +
                   "<token></token>" +
                   "</block3>" +
                   "<block4>" +
                   "<meterID>FFFFFFFFFFFFFFFFFFFF</meterID>" +
                   "<consumerID>FFFFFFFFFFFFFFFFFFFF</consumerID>" +
                   "<utilityID>FFFF</utilityID>" +
                   "</block4>" +
                   "<block5>" +
                   "<psData1>FF</psData1>" +
                   "<psData2>FF</psData2>" +
                   "<psData3>FF</psData3>" +
                   "<psData4>FF</psData4>" +
                   "<psData5>FF</psData5>" +
                   "<psData6>FF</psData6>" +
                   "</block5>" +
                   "<block6><tokenReturnCode></tokenReturnCode></block6>" +
                   "<block7>" +
                   "<LastMonth1>" +
                   "<billingDate></billingDate>" +
                   "<activeEnergyImport></activeEnergyImport>" +
                   "<takaRecharged></takaRecharged>" +
                   "<takaUsed></takaUsed>" +
                   "<activeMaximumPower></activeMaximumPower>" +
                   "<reactiveMaximumPower></reactiveMaximumPower>" +
                   "<activeEnergyImportT1></activeEnergyImportT1>" +
                   "<activeEnergyImportT2></activeEnergyImportT2>" +
                   "<reactiveEnergyImportT1></reactiveEnergyImportT1>" +
                   "<reactiveEnergyImportT2></reactiveEnergyImportT2>" +
                   "<totalChargeT1></totalChargeT1>" +
                   "<totalChargeT2></totalChargeT2>" +
                   "<numberOfPowerFailures></numberOfPowerFailures>" +
                   "<numberOfSanctionedLoadExceeded></numberOfSanctionedLoadExceeded>" +
                   "<monthAveragePowerFactor></monthAveragePowerFactor>" +
                   "</LastMonth1>" +
                   "<LastMonth2>" +
                   "<billingDate></billingDate>" +
                   "<activeEnergyImport></activeEnergyImport>" +
                   "<takaRecharged></takaRecharged>" +
                   "<takaUsed></takaUsed>" +
                   "<activeMaximumPower></activeMaximumPower>" +
                   "<reactiveMaximumPower></reactiveMaximumPower>" +
                   "<activeEnergyImportT1></activeEnergyImportT1>" +
                   "<activeEnergyImportT2></activeEnergyImportT2>" +
                   "<reactiveEnergyImportT1></reactiveEnergyImportT1>" +
                   "<reactiveEnergyImportT2></reactiveEnergyImportT2>" +
                   "<totalChargeT1></totalChargeT1>" +
                   "<totalChargeT2></totalChargeT2>" +
                   "<numberOfPowerFailures></numberOfPowerFailures>" +
                   "<numberOfSanctionedLoadExceeded></numberOfSanctionedLoadExceeded>" +
                   "<monthAveragePowerFactor></monthAveragePowerFactor>" +
                   "</LastMonth2>" +
                   "<LastMonth3>" +
                   "<billingDate></billingDate>" +
                   "<activeEnergyImport></activeEnergyImport>" +
                   "<takaRecharged></takaRecharged>" +
                   "<takaUsed></takaUsed>" +
                   "<activeMaximumPower></activeMaximumPower>" +
                   "<reactiveMaximumPower></reactiveMaximumPower>" +
                   "<activeEnergyImportT1></activeEnergyImportT1>" +
                   "<activeEnergyImportT2></activeEnergyImportT2>" +
                   "<reactiveEnergyImportT1></reactiveEnergyImportT1>" +
                   "<reactiveEnergyImportT2></reactiveEnergyImportT2>" +
                   "<totalChargeT1></totalChargeT1>" +
                   "<totalChargeT2></totalChargeT2>" +
                   "<numberOfPowerFailures></numberOfPowerFailures>" +
                   "<numberOfSanctionedLoadExceeded></numberOfSanctionedLoadExceeded>" +
                   "<monthAveragePowerFactor></monthAveragePowerFactor>" +
                   "</LastMonth3>" +
                   "<LastMonth4>" +
                   "<billingDate></billingDate>" +
                   "<activeEnergyImport></activeEnergyImport>" +
                   "<takaRecharged></takaRecharged>" +
                   "<takaUsed></takaUsed>" +
                   "<activeMaximumPower></activeMaximumPower>" +
                   "<reactiveMaximumPower></reactiveMaximumPower>" +
                   "<activeEnergyImportT1></activeEnergyImportT1>" +
                   "<activeEnergyImportT2></activeEnergyImportT2>" +
                   "<reactiveEnergyImportT1></reactiveEnergyImportT1>" +
                   "<reactiveEnergyImportT2></reactiveEnergyImportT2>" +
                   "<totalChargeT1></totalChargeT1>" +
                   "<totalChargeT2></totalChargeT2>" +
                   "<numberOfPowerFailures></numberOfPowerFailures>" +
                   "<numberOfSanctionedLoadExceeded></numberOfSanctionedLoadExceeded>" +
                   "<monthAveragePowerFactor></monthAveragePowerFactor>" +
                   "</LastMonth4>" +
                   "<LastMonth5>" +
                   "<billingDate></billingDate>" +
                   "<activeEnergyImport></activeEnergyImport>" +
                   "<takaRecharged></takaRecharged>" +
                   "<takaUsed></takaUsed>" +
                   "<activeMaximumPower></activeMaximumPower>" +
                   "<reactiveMaximumPower></reactiveMaximumPower>" +
                   "<activeEnergyImportT1></activeEnergyImportT1>" +
                   "<activeEnergyImportT2></activeEnergyImportT2>" +
                   "<reactiveEnergyImportT1></reactiveEnergyImportT1>" +
                   "<reactiveEnergyImportT2></reactiveEnergyImportT2>" +
                   "<totalChargeT1></totalChargeT1>" +
                   "<totalChargeT2></totalChargeT2>" +
                   "<numberOfPowerFailures></numberOfPowerFailures>" +
                   "<numberOfSanctionedLoadExceeded></numberOfSanctionedLoadExceeded>" +
                   "<monthAveragePowerFactor></monthAveragePowerFactor>" +
                   "</LastMonth5>" +
                   "<LastMonth6>" +
                   "<billingDate></billingDate>" +
                   "<activeEnergyImport></activeEnergyImport>" +
                   "<takaRecharged></takaRecharged>" +
                   "<takaUsed></takaUsed>" +
                   "<activeMaximumPower></activeMaximumPower>" +
                   "<reactiveMaximumPower></reactiveMaximumPower>" +
                   "<activeEnergyImportT1></activeEnergyImportT1>" +
                   "<activeEnergyImportT2></activeEnergyImportT2>" +
                   "<reactiveEnergyImportT1></reactiveEnergyImportT1>" +
                   "<reactiveEnergyImportT2></reactiveEnergyImportT2>" +
                   "<totalChargeT1></totalChargeT1>" +
                   "<totalChargeT2></totalChargeT2>" +
                   "<numberOfPowerFailures></numberOfPowerFailures>" +
                   "<numberOfSanctionedLoadExceeded></numberOfSanctionedLoadExceeded>" +
                   "<monthAveragePowerFactor></monthAveragePowerFactor>" +
                   "</LastMonth6>" +
                   "</block7>" +
                   "<block8><returnToken>FFFFFFFFFFFFFFFFFFFF</returnToken>" +
                   "<updateFlag>FF</updateFlag>" +
                   "</block8>" +
                   "</card>";
        }

        /// <summary>
        /// Decodes a card image given as a hex string and returns it as XML; every offset below is
        /// a character position in the processed hex string, two characters per byte. The reads
        /// reach character 1953, so at least 1954 characters must be present after processing, or
        /// Substring throws ArgumentOutOfRangeException. Non-hex text in a field parsed with base
        /// 16, or non-digit text in a field parsed with base 10, throws FormatException.
        /// </summary>
        public static string ParseSmartCardToXML(string meterNo, string Sgc, int tarrifIndex,
            int keyVersion, int keyExpiredTime, long keyNo, string encryptedData)
        {
            // The card image goes into a builder because the Util call below receives the builder,
            // and parsing reads the builder's contents after that call rather than the
            // encryptedData argument.
            System.Text.StringBuilder xEncryptedData = new System.Text.StringBuilder("");
            // Starts empty and receives the key text written by Util.getCurTokenKey; it is read
            // with ToString only after that call.
            System.Text.StringBuilder meterKey = new System.Text.StringBuilder("");
            string data_decrypted = "";

            xEncryptedData.Append(encryptedData);
            // Must run before the Util processing call, because its output in meterKey supplies
            // the key argument there; the meter, tariff and key parameters of this method are
            // passed through unchanged.
            Util.getCurTokenKey(101, meterNo, Sgc, tarrifIndex,
                keyVersion, keyExpiredTime, keyNo, 1, meterKey);
            /*##TripleDES 3 CS 2 Replace##*/
            Util.CheckDeCryptAndCSAndReplace(
                xEncryptedData,
                meterKey.ToString(),
                0x1D0,
                0x3BF,
                1);
            // Upper-casing lets the literal comparisons below, such as "F0AC", "FA" and "FF",
            // match whatever letter case the processing produced.
            data_decrypted = xEncryptedData.ToString().ToUpper();

            // Header check: characters 8–11 must read F0AC and characters 12–13 must read 66. On
            // any other value the blank document is returned and no further field is read.
            // Characters 12–13 are the same pair that is output later as <version>.
            if (!data_decrypted.Substring(8, 4).Equals("F0AC") || !data_decrypted.Substring(12, 2).ToUpper().Equals("66"))
            {
                return getBlankSmartCardDataToXML();
            }

            // Characters 204–205 (0xCC) are the same pair that is output as <cardUsedFlag>. When
            // they read FA, the token list, return codes and count are blanked further down, while
            // the rest of the card is still parsed.
            bool flagNotReady = data_decrypted.Substring(0xCC, 0x02).Equals("FA");

            // Only one XML declaration is produced; it is prefixed to the <card> root at the end.
            String head = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
            String xmlStr01 = "";
            // xmlStr02 collects the eight blocks in order, and xmlStr01 wraps them in <card>.
            String xmlStr02 = "";

            //answerToReset[0 - 7]
            String answerToReset = "<answerToReset>" + 
                data_decrypted.Substring(0, 8) + 
                "</answerToReset>";
            //version[8 - 8]
            String version = "<version>" +
                data_decrypted.Substring(12, 2) + 
                "</version>";
            //meterID[9 - 17]
            String meterID = "<meterID>" +
                Util.strToHexStr(Util.reverseStr(Util.hexStrToStr(data_decrypted.Substring(14, 20)))) +
                "</meterID>";
            //customerID[18 - 26]
            String customerID = "<customerID>" +
                Util.strToHexStr(Util.reverseStr(Util.hexStrToStr(data_decrypted.Substring(34, 20)))) +
                "</customerID>";
            //utilityID[27 - 27]
            String utilityID = "<utilityID>" +
                Util.strToHexStr(Util.reverseStr(Util.hexStrToStr(data_decrypted.Substring(54, 4)))) +
                "</utilityID>";
            //sanctionedLoad[28 - 29]
            String sanctionedLoad = "<sanctionedLoad>" +
                data_decrypted.Substring(58, 12) +
                "</sanctionedLoad>";
            //meterType[30 - 30]
            string meterType = "<meterType>" +
                data_decrypted.Substring(70, 2) + 
                "</meterType>";
            //lastRechargeAmount[31 - 32]
            string lastRechargeAmount = "<lastRechargeAmount>" +
                Convert.ToInt64(data_decrypted.Substring(74, 4), 16).ToString() +
                "</lastRechargeAmount>";
            //lastRechargeDate[33 - 35]
            string lastRechargeDate = "<lastRechargeDate>" +
                data_decrypted.Substring(78, 6) +
                "</lastRechargeDate>";
            //lastTransactionId[36 - 44]
            string lastTransactionId = "<lastTransactionID>" +
                Util.strToHexStr(Util.reverseStr(Util.hexStrToStr(data_decrypted.Substring(84, 20)))) +
                "</lastTransactionID>";

            // block1 covers characters 0–103. answerToReset is copied raw from 0–7 and version
            // from 12–13. meterID (14–33), customerID (34–53), utilityID (54–57) and
            // lastTransactionID (84–103) each pass through Util.hexStrToStr, Util.reverseStr and
            // Util.strToHexStr in that order. lastRechargeAmount is the hex at 74–77 shown in
            // decimal, e.g. 0064 becomes 100.
            string block1 = "<block1>" + answerToReset + version + meterID + customerID + utilityID +
                            sanctionedLoad + meterType + lastRechargeAmount + lastRechargeDate +
                            lastTransactionId +
                            "</block1>";

            //cardType[099 - 102]
            String cardType = "<cardType>" +
                data_decrypted.Substring(200, 4) +
                "</cardType>";
            //cardUsedFlag F1 -> Consumer Card Used, F0 -> Consumer Card Not Used, F3 -> OCC not use, F4 -> OCC used
            string cardUsedFlag = "<cardUsedFlag>" +
                data_decrypted.Substring(204, 2) + 
                "</cardUsedFlag>";
            //tokenTotalNumber[103 - 103]
            string tokenTotalNumber = "<tokenTotalNumber>" +
                Convert.ToInt32(data_decrypted.Substring(206, 2), 16) +
                "</tokenTotalNumber>";

            // Comma-separated list of the 20-character tokens kept by the loop below; it is placed
            // in a single <token> element in block3.
            string tokenStr = "";
            // Comma-separated list of the return codes of the kept tokens, in the same order as
            // tokenStr.
            string tokenReturnCodeStr = "";

            // Token count declared by the card at characters 206–207, read as hex; e.g. 03 gives 3
            // loop passes.
            int iTotalToken = Convert.ToInt32(data_decrypted.Substring(206, 2), 16);
            // Counts only the entries that pass the check below; this count, not the declared one,
            // is what <tokenTotalNumber> reports.
            int validTokens = 0;
            // Tokens take 20 characters each starting at character 224, and return codes take 2
            // characters each starting at 848, so entry i is read at 224 + 20i and 848 + 2i. For
            // example, i = 2 reads the token at 264–283 and its code at 852–853.
            for (int i = 0; i < iTotalToken; i++)
            {
                // Only entries whose return code is FF are kept; any other code skips both the
                // token and its code.
                if (data_decrypted.Substring(848 + (i * 2), 2).Equals("FF"))
                {
                    validTokens = validTokens + 1;
                    // A comma is appended on every pass, and the trailing one is removed after the
                    // loop.
                    tokenStr = tokenStr + data_decrypted.Substring(224 + (i * 20), 20) + ",";
                    // Only FF passes the check above, so each code appended here is 255 in
                    // decimal.
                    tokenReturnCodeStr = tokenReturnCodeStr + 
                        Convert.ToInt32(data_decrypted.Substring(848 + (i * 2), 2), 16) + ",";
                }
            }
            // Guarded because cutting an empty string with Substring(0, -1) would throw when no
            // token was kept.
            if (validTokens > 0)
            {
                tokenStr = tokenStr.Substring(0, tokenStr.Length - 1);
                tokenReturnCodeStr = tokenReturnCodeStr.Substring(0, tokenReturnCodeStr.Length - 1);
            }

            // Example: with a declared count of 3 where only entries 0 and 2 carry FF, the
            // reported count is 2.
            tokenTotalNumber = "<tokenTotalNumber>" + validTokens.ToString() + "</tokenTotalNumber>";
            // A card showing FA at characters 204–205 reports no tokens and a count of 0, whatever
            // the loop found.
            if (flagNotReady)
            {
                tokenStr = "";
                tokenReturnCodeStr = "";
                tokenTotalNumber = "<tokenTotalNumber>0</tokenTotalNumber>";
            }

            // cardType is copied raw from characters 200–203 and cardUsedFlag from 204–205; the
            // count is the one settled above.
            string block2 = "<block2>" + cardType + cardUsedFlag + tokenTotalNumber + "</block2>"; //2 + 1 + 1 = 4 Bytes
            // All kept tokens share one <token> element separated by commas, unlike
            // ParseTokenToXML, which writes one element per token; with no tokens kept the element
            // is empty.
            string block3 = "<block3><token>" + tokenStr + "</token></block3>"; //20 * totalToken Bytes
            // Return codes keep the same order as the tokens in block3, so the n-th code belongs
            // to the n-th token.
            string block6 = "<block6><tokenReturnCode>" + tokenReturnCodeStr + "</tokenReturnCode></block6>";

            //Begin-------*##Load Status Block##*-------
            //meterID Of Load Status[485 - 519]
            string meterIDofLoadStatus =
                "<meterID>" +
                Util.strToHexStr(
                    Util.reverseStr(
                        Util.hexStrToStr(data_decrypted.Substring(736, 20)))
                    ) +
                "</meterID>";
            //consumerID of Load Status[520 - 552]
            string consumerIDofLoadStatus =
                "<consumerID>" +
                Util.strToHexStr(
                    Util.reverseStr(
                        Util.hexStrToStr(data_decrypted.Substring(776, 20)))
                    ) +
                "</consumerID>";
            //utilityID of Load Status[563 - 563]
            string utilityIDofLoadStatus =
                "<utilityID>" +
                Util.strToHexStr(
                    Util.reverseStr(
                        Util.hexStrToStr(data_decrypted.Substring(816, 4)))
                    ) +
                "</utilityID>";
            // The three IDs are read from characters 736–755, 776–795 and 816–819, each through
            // the same hexStrToStr, reverseStr and strToHexStr chain used for the IDs in block1.
            string block4 = "<block4>" + meterIDofLoadStatus + consumerIDofLoadStatus +
                            utilityIDofLoadStatus + "</block4>";//20 + 20 + 2 = 42 Bytes
            //----------------*##psData##*-------
            //psData1[564 - 571]
            string psData1 = "<psData1>" +
                data_decrypted.Substring(832, 2) +
                "</psData1>";
            //psData2[572 - 579]
            string psData2 = "<psData2>" +
                data_decrypted.Substring(834, 2) +
                "</psData2>";
            //psData3[580 - 587]
            string psData3 = "<psData3>" +
                data_decrypted.Substring(836, 2) +
                "</psData3>";
            //psData4[588 - 595]
            string psData4 = "<psData4>" +
                data_decrypted.Substring(838, 2) +
                "</psData4>";
            //psData5[596 - 603]
            string psData5 = "<psData5>" +
                data_decrypted.Substring(840, 2) +
                "</psData5>";
            //psData6[604 - 611]
            string psData6 = "<psData6>" +
                data_decrypted.Substring(842, 2) +
                "</psData6>";
            // The six psData values are single bytes copied raw from consecutive pairs at
            // characters 832–843.
            string block5 = "<block5>" + psData1 + psData2 + psData3 + psData4 + psData5 +
                            psData6 + "</block5>";//6 Bytes
            // These fields are reassigned on every one of the six passes below before they are
            // joined, so no value carries over from one record to the next.
            string billingDate;
            string activeEnergyImport;
            string takaRecharged;
            string takaUsed;
            string activeMaximumPower;
            string reactiveMaximumPower;
            string activeEnergyImportT1;
            string activeEnergyImportT2;
            string reactiveEnergyImportT1;
            string reactiveEnergyImportT2;
            string totalChargeT1;
            string totalChargeT2;
            string numberOfPowerFailures;
            string numberOfSanctionedLoadExceeded;
            string monthAveragePowerFactor;
            // Collects the six LastMonth records in order; the <block7> wrapper is added after the
            // loop.
            string block7 = "";
            // Record i starts at character 928 + 112i, which is 56 bytes per record: LastMonth1
            // covers 928–1039 and LastMonth6 starts at 1488. Each record is named with i + 1
            // whether or not it holds data.
            for (int i = 0; i < 6; i++)
            {
                // The first 12 characters of a record decide whether it is filled. isValidDate
                // gets them raw, and the date text follows a literal 20 prefix. Energy and power
                // fields are parsed as decimal digits, while takaRecharged, takaUsed and both
                // totalCharge fields are parsed as hex; each is divided by 100, so 00012345 at 940
                // gives 123.45 and hex 00002710 at 948 gives 100. Failure and overload counts are
                // hex (000A gives 10), and the power factor is decimal divided by 1000 (0950 gives
                // 0.95).
                if (Util.isValidDate(data_decrypted.Substring(928 + (i * 112), 12)))
                {
                    //billingDate[68 - 73]
                    //yyyymmddhhmmss
                    billingDate = "<billingDate>20" +
                        Util.strToHexStr(Util.reverseStr(Util.hexStrToStr(data_decrypted.Substring(928 + (i * 112), 12)))) +
                        "</billingDate>";
                    //activeEnergyImport[74 - 77]
                    activeEnergyImport = "<activeEnergyImport>" +
                        (Convert.ToDouble(Convert.ToInt64(data_decrypted.Substring(940 + (i * 112), 8), 10)) / 100.00).ToString() +
                        "</activeEnergyImport>";
                    //takaRecharged[78 - 81]
                    takaRecharged = "<takaRecharged>" +
                        (Convert.ToDouble(Convert.ToInt64(data_decrypted.Substring(948 + (i * 112), 8), 16)) / 100.00).ToString() +
                        "</takaRecharged>";
                    ///takaUsed[82 - 84];
                    takaUsed = "<takaUsed>" +
                        (Convert.ToDouble(Convert.ToInt64(data_decrypted.Substring(956 + (i * 112), 8), 16)) / 100.00).ToString() +
                        "</takaUsed>";
                    //activeMaximumPower[85 - 87]
                    activeMaximumPower = "<activeMaximumPower>" +
                        (Convert.ToDouble(Convert.ToInt64(data_decrypted.Substring(964 + (i * 112), 6), 10)) / 100.00).ToString() +
                        "</activeMaximumPower>";
                    //reactiveMaximumPower[88 - 90]
                    reactiveMaximumPower = "<reactiveMaximumPower>" +
                        (Convert.ToDouble(Convert.ToInt64(data_decrypted.Substring(970 + (i * 112), 6), 10)) / 100.00).ToString() +
                        "</reactiveMaximumPower>";
                    //activeEnergyImportT1[91 - 94]
                    activeEnergyImportT1 = "<activeEnergyImportT1>" +
                        (Convert.ToDouble(Convert.ToInt64(data_decrypted.Substring(976 + (i * 112), 8), 10)) / 100.00).ToString() +
                        "</activeEnergyImportT1>";
                    //activeEnergyImportT2[95 - 98]
                    activeEnergyImportT2 = "<activeEnergyImportT2>" +
                        (Convert.ToDouble(Convert.ToInt64(data_decrypted.Substring(984 + (i * 112), 8), 10)) / 100.00).ToString() +
                        "</activeEnergyImportT2>";
                    //reactiveEnergyImportT1[99 - 102]
                    reactiveEnergyImportT1 = "<reactiveEnergyImportT1>" +
                        (Convert.ToDouble(Convert.ToInt64(data_decrypted.Substring(992 + (i * 112), 8), 10)) / 100.00).ToString() +
                        "</reactiveEnergyImportT1>";
                    //reactiveEnergyImportT2[103 - 106]
                    reactiveEnergyImportT2 = "<reactiveEnergyImportT2>" +
                        (Convert.ToDouble(Convert.ToInt64(data_decrypted.Substring(1000 + (i * 112), 8), 10)) / 100.00).ToString() +
                        "</reactiveEnergyImportT2>";
                    //totalChargeT1[107 - 110]
                    totalChargeT1 = "<totalChargeT1>" +
                        (Convert.ToDouble(Convert.ToInt64(data_decrypted.Substring(1008 + (i * 112), 8), 16)) / 100.00).ToString() +
                        "</totalChargeT1>";
                    //totalChargeT2[111 - 114]
                    totalChargeT2 = "<totalChargeT2>" +
                        (Convert.ToDouble(Convert.ToInt64(data_decrypted.Substring(1016 + (i * 112), 8), 16)) / 100.00).ToString() +
                        "</totalChargeT2>";
                    //numberOfPowerFailures[115 - 116]
                    numberOfPowerFailures = "<numberOfPowerFailures>" +
                        Convert.ToInt32(data_decrypted.Substring(1024 + (i * 112), 4), 16).ToString() +
                        "</numberOfPowerFailures>";
                    //numberOfSanctionedLoadExceeded[117 - 118]
                    numberOfSanctionedLoadExceeded = "<numberOfSanctionedLoadExceeded>" +
                        Convert.ToInt32(data_decrypted.Substring(1028 + (i * 112), 4), 16).ToString() +
                        "</numberOfSanctionedLoadExceeded>";
                    //monthAveragePowerFactor[119 - 120]
                    monthAveragePowerFactor = "<monthAveragePowerFactor>" +
                        (Convert.ToDouble(Convert.ToInt32(data_decrypted.Substring(1032 + (i * 112), 4), 10)) / 1000.00).ToString() +
                        "</monthAveragePowerFactor>";
                    // Double.ToString uses the current culture, so the decimal separator in these
                    // values follows the machine's settings; e.g. a comma-decimal culture gives
                    // 123,45.
                    block7 += "<LastMonth" + (i + 1).ToString() + ">" + billingDate + activeEnergyImport + takaRecharged + takaUsed +
                           activeMaximumPower + reactiveMaximumPower + activeEnergyImportT1 + activeEnergyImportT2 +
                           reactiveEnergyImportT1 + reactiveEnergyImportT2 + totalChargeT1 + totalChargeT2 +
                           numberOfPowerFailures + numberOfSanctionedLoadExceeded + monthAveragePowerFactor + "</LastMonth" + (i + 1).ToString() + ">";
                }
                else
                {
                    // Records that fail the date check keep every element but leave it empty, so
                    // block7 always holds six LastMonth elements with the same fifteen children.
                    billingDate = "<billingDate></billingDate>";
                    activeEnergyImport = "<activeEnergyImport></activeEnergyImport>";
                    takaRecharged = "<takaRecharged></takaRecharged>";
                    takaUsed = "<takaUsed></takaUsed>";
                    activeMaximumPower = "<activeMaximumPower></activeMaximumPower>";
                    reactiveMaximumPower = "<reactiveMaximumPower></reactiveMaximumPower>";
                    activeEnergyImportT1 = "<activeEnergyImportT1></activeEnergyImportT1>";
                    activeEnergyImportT2 = "<activeEnergyImportT2></activeEnergyImportT2>";
                    reactiveEnergyImportT1 = "<reactiveEnergyImportT1></reactiveEnergyImportT1>";
                    reactiveEnergyImportT2 = "<reactiveEnergyImportT2></reactiveEnergyImportT2>";
                    totalChargeT1 = "<totalChargeT1></totalChargeT1>";
                    totalChargeT2 = "<totalChargeT2></totalChargeT2>";
                    numberOfPowerFailures = "<numberOfPowerFailures></numberOfPowerFailures>";
                    numberOfSanctionedLoadExceeded = "<numberOfSanctionedLoadExceeded></numberOfSanctionedLoadExceeded>";
                    monthAveragePowerFactor = "<monthAveragePowerFactor></monthAveragePowerFactor>";
                    // Joined in the same order as the filled branch, so a consumer can read each
                    // record the same way in both cases.
                    block7 += "<LastMonth" + (i + 1).ToString() + ">" + billingDate + activeEnergyImport + takaRecharged + takaUsed +
                           activeMaximumPower + reactiveMaximumPower + activeEnergyImportT1 + activeEnergyImportT2 +
                           reactiveEnergyImportT1 + reactiveEnergyImportT2 + totalChargeT1 + totalChargeT2 +
                           numberOfPowerFailures + numberOfSanctionedLoadExceeded + monthAveragePowerFactor + "</LastMonth" + (i + 1).ToString() + ">";
                }
            }
            block7 = "<block7>" + block7 + "</block7>";

            // updateFlag is copied raw from characters 1952–1953, the last pair the parser reads.
            string updateFlag = "<updateFlag>" + data_decrypted.Substring(1952, 2) + "</updateFlag>";
            string returnToken;
            // returnToken (characters 1932–1951) is left empty when updateFlag is FF or when all
            // 20 characters are F; otherwise it goes through the hexStrToStr, reverseStr and
            // strToHexStr chain.
            if (data_decrypted.Substring(1952, 2).Equals("FF") || data_decrypted.Substring(1932, 20).Equals("FFFFFFFFFFFFFFFFFFFF"))
            {
                returnToken = "<returnToken></returnToken>";
            }
            else
            {
                returnToken = "<returnToken>" +
                        Util.strToHexStr(Util.reverseStr(Util.hexStrToStr(data_decrypted.Substring(1932, 20)))) +
                        "</returnToken>";
            }
            // block8 lists returnToken before updateFlag, the same order as in the blank document.
            string block8 = "<block8>" + returnToken + updateFlag + "</block8>";
            //End-------**##Load Status Block##*-------

            xmlStr02 = block1 + block2 + block3 + block4 + block5 + block6 + block7 + block8;

            // Blocks are output in numeric order 1 to 8, which differs from their order in the
            // card image: block4 and block5 come from 736–843, between block3's tokens and
            // block6's codes at 848 onward.
            xmlStr01 = "<card>" + xmlStr02 + "</card>";
            return head + xmlStr01;
        }

        /// <summary>
        /// Runs one parse with fixed sample arguments and prints the XML; with its lower-case name
        /// the runtime does not treat it as a program entry point.
        /// </summary>
        public static void main(string[] args)
        {
            String data = ParseSmartCardToXML(
                "660011001234",
                "999910",
                0,
                0,
                0,
                0,
                "92231091F0AC660200000061060000000012907856341200000000999900000000006402000064080915665544332211000000004F8879CB982D9D0F489F1687A897777782288F8525776E6BF010FCE3278A01C7001FC2F673E109F9853933C66242556C0ABCFA0301C87227C9E3D098112492550116265416861993833348164600760432369531433722148901FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF020000006106000000000000000000000000000012907856341200000000000000000000000000009999000000000351FFFFFFFFFFFF05FA000000FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF2738110809150000271016B7FFFFFFC5CD4A5DA5BD10AC832789ECA96B28467E4650B61D669F905BCF5AD7706482A49C15B832534D4843AE3D1121E94040A315A186786AC6AC33F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15F45386F888CB0F15946993134404051DF45386F888CB0F15F45386F888CB0F15F45386F888CB0F15946993134404051DF45386F888CB0F15F45386F888CB0F15F45386F888CB0F15946993134404051DF45386F888CB0F15F45386F888CB0F15F45386F888CB0F15946993134404051DF45386F888CB0F15F45386F888CB0F15F45386F888CB0F15946993134404051DB86976E45F93BCA19809E3115B0935B2FA08A4FFFFFFFFFF005AA6B4B57040490DA3850863C2D57B3A0C30485273A0EEB914D623A5C6FCA36E69BAAAFFFF0000");
            // The \r between the label and the XML is a carriage return only, with no line feed.
            System.Console.WriteLine("decryptSmartCardReturnData ==>\r" + data);
        }
    }
}
