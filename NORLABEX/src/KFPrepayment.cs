/*
 * Wraps native token-generation routines and builds an encrypted smart-card data image for
 * prepayment meters. Most token methods follow the same path. Each creates an empty StringBuilder
 * and hands it, with the meter and key parameters, to a KF_EasePro.ImplTokens routine that fills
 * it and returns a status code. The filled text is then split on commas and passed with that code
 * to ParseDataToXML.ParseTokenToXML to produce the reply. The three return-token methods skip that
 * step and return the buffer text directly. encryptSmartCardReturnData instead assembles a
 * one-character-per-byte string field by field, appends check values, keys it and returns
 * uppercase hex.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
namespace NORLABEX
{
    /// <summary>
    /// The class declares no fields, so every method works only from its arguments and nothing
    /// carries over between calls.
    /// </summary>
    public class KFPrepayment : SmartCard, Token
    {
        public string getCreditToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, int amount)
        {
            // The builder starts empty and is the only channel through which the native routine
            // hands back token text.
            StringBuilder sb = new StringBuilder("");
            // The routine writes its output into sb and returns a status code that is kept for the
            // XML step.
            int result = KF_EasePro.ImplTokens.ImplKFgetCreditToken(meterNo, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo, amount, sb);
            // Splitting on ',' turns a reply like "a,b" into two entries. An empty buffer still
            // yields one empty entry, so ParseTokenToXML always gets at least one element plus the
            // status code.
            return ParseDataToXML.ParseTokenToXML(sb.ToString().Split(','), result);
        }

        public string getKeyChangeToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, string nSgc, int nTariffIndex, int nKeyVersion, int nKeyExpiredTime, long nKeyNo)
        {
            StringBuilder sb = new StringBuilder("");
            // Both the current key settings and the n-prefixed set are passed in order to one
            // native call, and a single token comes back in sb.
            int result = KF_EasePro.ImplTokens.ImplKFgetKeyChangeToken(meterNo, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, nSgc, nTariffIndex, nKeyVersion, nKeyExpiredTime, nKeyNo, sb);
            return ParseDataToXML.ParseTokenToXML(sb.ToString().Split(','), result);
        }

        public string getClearBalanceToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo)
        {
            StringBuilder sb = new StringBuilder("");
            int result = KF_EasePro.ImplTokens.ImplKFgetClearBalanceToken(meterNo, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo, sb);
            return ParseDataToXML.ParseTokenToXML(sb.ToString().Split(','), result);
        }

        public string getClearEventToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo)
        {
            StringBuilder sb = new StringBuilder("");
            int result = KF_EasePro.ImplTokens.ImplKFgetClearEventToken(meterNo, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo, sb);
            return ParseDataToXML.ParseTokenToXML(sb.ToString().Split(','), result);
        }
        public string getMaxPowerLimitToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, int activationModel, string date, int[] maxPowerLimits, int[] hours)
        {
            StringBuilder sb = new StringBuilder("");
            // maxPowerLimits and hours are handed over as separate arrays with no length check or
            // pairing done here.
            int result = KF_EasePro.ImplTokens.ImplKFgetMaxPowerLimitToken(meterNo, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo, activationModel, date, maxPowerLimits, hours, sb);
            return ParseDataToXML.ParseTokenToXML(sb.ToString().Split(','), result);
        }
        public string getSingleTariffToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, string activatingDate, int activatingModel, int validDate, int rate)
        {
            StringBuilder sb = new StringBuilder("");
            int result = KF_EasePro.ImplTokens.ImplKFgetSingleTariffToken(meterNo, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo, activatingDate, activatingModel, validDate, rate, sb);
            return ParseDataToXML.ParseTokenToXML(sb.ToString().Split(','), result);
        }
        public string getStepTariffToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, string activatingDate, int activatingModel, int validDate, int[] rates, int[] steps, int[] flags)
        {
            StringBuilder sb = new StringBuilder("");
            // rates, steps and flags go to the native routine as they are; nothing here checks
            // that their lengths match.
            int result = KF_EasePro.ImplTokens.ImplKFgetStepTariffToken(meterNo, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo, activatingDate, activatingModel, validDate, rates, steps, flags, sb);
            return ParseDataToXML.ParseTokenToXML(sb.ToString().Split(','), result);
        }
        public string getTOUTariffToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, string activatingDate, int activatingModel, int validDate, int[] rates, int[] times)
        {
            StringBuilder sb = new StringBuilder("");
            int result = KF_EasePro.ImplTokens.ImplKFgetTOUTariffToken(meterNo, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo, activatingDate, activatingModel, validDate, rates, times, sb);
            return ParseDataToXML.ParseTokenToXML(sb.ToString().Split(','), result);
        }
        public string getFriendModeToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, int friendMode, int[] times, int[] days, int N_of_allowable_days)
        {
            StringBuilder sb = new StringBuilder("");
            int result = KF_EasePro.ImplTokens.ImplKFgetFriendModeToken(meterNo, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo, friendMode, times, days, N_of_allowable_days, sb);
            return ParseDataToXML.ParseTokenToXML(sb.ToString().Split(','), result);
        }
        public string getChangeMeterModeToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, int mode)
        {
            StringBuilder sb = new StringBuilder("");
            int result = KF_EasePro.ImplTokens.ImplKFgetChangeMeterModeToken(meterNo, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo, mode, sb);
            return ParseDataToXML.ParseTokenToXML(sb.ToString().Split(','), result);
        }
        public string getSetCreditAmountLimitOrOverdrawAmountLimitToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, int amountType, int amountLimit)
        {
            StringBuilder sb = new StringBuilder("");
            int result = KF_EasePro.ImplTokens.ImplKFgetSetCreditAmountLimitOrOverdrawAmountLimitToken(meterNo, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo, amountType, amountLimit, sb);
            return ParseDataToXML.ParseTokenToXML(sb.ToString().Split(','), result);
        }
        public string getReturnToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, string Token)
        {
            StringBuilder sb = new StringBuilder("");
            // The native status code is discarded and no XML is built. Callers get the raw buffer
            // text, which is an empty string if the routine writes nothing.
            KF_EasePro.ImplTokens.ImplKFgetReturnToken(meterNo, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, Token, sb);
            return sb.ToString();
        }
        public string resolveReturnToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, string Token)
        {
            StringBuilder sb = new StringBuilder("");
            // This calls the same native routine with the same arguments as getReturnToken, so
            // both return the same text for the same input.
            KF_EasePro.ImplTokens.ImplKFgetReturnToken(meterNo, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, Token, sb);
            return sb.ToString();
        }
        public string decryptReturnToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, string Token)
        {
            StringBuilder sb = new StringBuilder("");
            // This is the same native call again, so decryptReturnToken, resolveReturnToken and
            // getReturnToken behave alike.
            KF_EasePro.ImplTokens.ImplKFgetReturnToken(meterNo, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, Token, sb);
            return sb.ToString();
        }
        public string getTestToken(int manufacturingID, int control)
        {
            StringBuilder sb = new StringBuilder("");
            // Only manufacturingID and control are sent; no meter number or key data is involved
            // in this token.
            int result = KF_EasePro.ImplTokens.ImplKFgetTestToken(manufacturingID, control, sb);
            return ParseDataToXML.ParseTokenToXML(sb.ToString().Split(','), result);
        }
        public string getFriendHolidayToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, int holidayMode, string[] days)
        {
            StringBuilder sb = new StringBuilder("");
            // days is a string array here, unlike the int array taken by getFriendModeToken.
            int result = KF_EasePro.ImplTokens.ImplgetFriendHolidayToken(meterNo, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo, holidayMode, days, sb);
            return ParseDataToXML.ParseTokenToXML(sb.ToString().Split(','), result);
        }

        public string getResetToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo)
        {
            StringBuilder sb = new StringBuilder("");
            int result = KF_EasePro.ImplTokens.ImplgetResetToken(meterNo, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo, sb);
            return ParseDataToXML.ParseTokenToXML(sb.ToString().Split(','), result);
        }

        public string generateLogoffReturnToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo)
        {
            StringBuilder sb = new StringBuilder("");
            int result = KF_EasePro.ImplTokens.ImplgetLogoffReturnToken(meterNo, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo, sb);
            return ParseDataToXML.ParseTokenToXML(sb.ToString().Split(','), result);
        }

        public string encryptSmartCardReturnData(int answerToReset, int binaryPattern, int version, string meterID, string customerID, string utilityID, long sanctionedLoad, int meterType,
            int lastRechargeAmount, string lastRechargeDate, string lastTransactionID, string cardType, string pwdData, int TokenTotalNumber, string[] tokens)
        {
            string data = "";
            // ToString("X") gives uppercase hex with no prefix; for example, 418 gives "1A2". That
            // text goes to fullWith with '0' and width 4, and hexStrToStr then turns the hex into
            // characters.
            data += Util.hexStrToStr(Util.fullWith(binaryPattern.ToString("X"), '0', 4, true));
            data += Util.hexStrToStr(Util.fullWith(version.ToString("X"), '0', 2, true));
            // The trimmed meterID is used as hex text and reversed after conversion, unlike the
            // numeric fields above. The same three identifiers appear again near the end with
            // widths 40, 40 and 12.
            data += Util.reverseStr(Util.hexStrToStr(Util.fullWith(meterID.Trim(), '0', 20, true)));
            data += Util.reverseStr(Util.hexStrToStr(Util.fullWith(customerID.Trim(), '0', 20, true)));
            data += Util.reverseStr(Util.hexStrToStr(Util.fullWith(utilityID.Trim(), '0', 4, true)));
            data += Util.hexStrToStr(Util.fullWith(sanctionedLoad.ToString("X"), '0', 12, true));
            // "X2" gives at least two digits, so 5 becomes "05"; a value above 255 gives more than
            // two.
            data += Util.hexStrToStr(meterType.ToString("X2"));
            // A fixed "00" byte sits between meterType and the recharge amount.
            data += Util.hexStrToStr("00");
            data += Util.hexStrToStr(Util.fullWith(lastRechargeAmount.ToString("X"), '0', 4, true));
            // lastRechargeDate is used directly as hex text rather than going through
            // ToString("X"), so its characters must already be hex digits.
            data += Util.hexStrToStr(Util.fullWith(lastRechargeDate.Trim(), '0', 6, true));
            data += Util.reverseStr(Util.hexStrToStr(Util.fullWith(lastTransactionID.Trim(), '0', 20, true)));
            data += Util.getNRndChar(48);
            data += Util.hexStrToStr(Util.fullWith(cardType.Trim(), '0', 4, true));
            data += Util.hexStrToStr("FF");
            data += Util.hexStrToStr(TokenTotalNumber.ToString("X2"));
            // A CS_2Byte value is computed over the last 8 characters built so far and appended
            // right after them.
            data += Util.CS_2Byte(data.Substring(data.Length - 8, 8));
            data += Util.getNRndChar(6);

            StringBuilder sbtoken = new StringBuilder();
            // tokens must have at least TokenTotalNumber entries, or indexing throws
            // IndexOutOfRangeException. Any extra entries are ignored.
            for (int i = 0; i < TokenTotalNumber; i++)
            {
                // Each token string is converted from hex and appended in array order.
                sbtoken.Append(Util.hexStrToStr(tokens[i]));
            }
            data += sbtoken.ToString();
            // The fill width is 256 minus 10 per token, so 3 tokens give 256 - 30 = 226.
            data += Util.fullWithStr("", Util.hexStrToStr("FF"), 256 - (TokenTotalNumber * 10), true);
            data += Util.reverseStr(Util.hexStrToStr(Util.fullWith(meterID.Trim(), '0', 40, true)));
            data += Util.reverseStr(Util.hexStrToStr(Util.fullWith(customerID.Trim(), '0', 40, true)));
            data += Util.reverseStr(Util.hexStrToStr(Util.fullWith(utilityID.Trim(), '0', 12, true)));
            // This CS_2Byte value covers the last 46 characters, which span the token area's tail
            // and the repeated identifier block.
            data += Util.CS_2Byte(data.Substring(data.Length - 46, 46));
            // pwdData must have at least 12 characters, or Substring throws
            // ArgumentOutOfRangeException. The same 12 characters also produce cardKey below.
            data += Util.hexStrToStr(pwdData.Substring(0, 12));
            // A further CS_2Byte value covers only the 6 characters just before it, taken from the
            // converted pwdData prefix.
            data += Util.CS_2Byte(data.Substring(data.Length - 6, 6));
            data += Util.fullWithStr("", Util.hexStrToStr("FF"), 40, true);
            // The key comes from the same first 12 characters of pwdData that were placed into the
            // data.
            string cardKey = Util.getPSCPwd(pwdData.Substring(0, 12));
            // Keying runs over the whole string only after every check value is appended, so the
            // check values are computed on the unkeyed bytes.
            data = Util.getICCardKey(data, cardKey);
            // The keyed characters are converted back to hex and forced to uppercase for the
            // caller.
            return Util.strToHexStr(data).ToUpper();
        }

        public string decryptSmartCardReturnData(string meterNo, string Sgc, int tariffIndex, int keyVersion, int keyExpiredTime, long keyNo, string encryptedData)
        {
            // No native token call happens here; ParseSmartCardToXML receives the key parameters
            // and the encrypted text unchanged.
            return ParseDataToXML.ParseSmartCardToXML(meterNo, Sgc, tariffIndex, keyVersion, keyExpiredTime, keyNo, encryptedData);
        }
        /// <summary>
        /// Lowercase main is not a C# program entry point, so this runs only when called
        /// explicitly; it prints " ==&gt;16".
        /// </summary>
        public static void main(String[] args)
        {
            System.Console.WriteLine(" ==>" + 16);
        }
    }
}
