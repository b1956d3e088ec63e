/*
 * Stand-in for the vendor's prepayment token library (KF_EasePro.ImplTokens), which cannot be had.
 * It does not make real meter tokens: each call computes 20-digit tokens from all of its inputs
 * (a SHA-1 digest of the call's name and inputs, as decimal digits), writes them comma-separated
 * into the StringBuilder and returns 0, or returns 1 and writes nothing when the meter number (or,
 * for the test token, the manufacturing ID) cannot be used. Only the 16 calls NORLABEX makes are here.
 */
using System;
using System.Collections;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace KF_EasePro
{
    public static class ImplTokens
    {
        const int InvalidInput = 1;

        static string Flatten(object value)
        {
            var list = value as IEnumerable;
            return value is string || list == null ? Convert.ToString(value) : "[" + string.Join(";", list.Cast<object>()) + "]";
        }

        // Writes count tokens made from the inputs; returns the library's result code.
        static int Tokens(string call, string meterNo, StringBuilder sb, int count, params object[] inputs)
        {
            if (string.IsNullOrWhiteSpace(meterNo)) return InvalidInput;
            string text = call + "|" + meterNo.Trim() + "|" + string.Join("|", inputs.Select(Flatten));
            using (var sha = SHA1.Create())
            {
                for (int i = 0; i < count; i++)
                {
                    byte[] digest = sha.ComputeHash(Encoding.UTF8.GetBytes(text + "|" + i));
                    if (i > 0) sb.Append(',');
                    sb.Append((BitConverter.ToUInt64(digest, 0) % 10000000000000000000UL).ToString("D19")).Append(digest[8] % 10);
                }
            }
            return 0;
        }

        public static int ImplKFgetCreditToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, int amount, StringBuilder sb)
        {
            return Tokens("Credit", meterNo, sb, 1, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo, amount);
        }

        public static int ImplKFgetKeyChangeToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, string nSgc, int nTariffIndex, int nKeyVersion, int nKeyExpiredTime, long nKeyNo, StringBuilder sb)
        {
            return Tokens("KeyChange", meterNo, sb, 2, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, nSgc, nTariffIndex, nKeyVersion, nKeyExpiredTime, nKeyNo);
        }

        public static int ImplKFgetClearBalanceToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, StringBuilder sb)
        {
            return Tokens("ClearBalance", meterNo, sb, 1, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo);
        }

        public static int ImplKFgetClearEventToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, StringBuilder sb)
        {
            return Tokens("ClearEvent", meterNo, sb, 1, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo);
        }

        public static int ImplKFgetMaxPowerLimitToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, int activationModel, string date, int[] maxPowerLimits, int[] hours, StringBuilder sb)
        {
            return Tokens("MaxPowerLimit", meterNo, sb, Math.Max(1, maxPowerLimits.Length), Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo, activationModel, date, maxPowerLimits, hours);
        }

        public static int ImplKFgetSingleTariffToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, string activatingDate, int activatingModel, int validDate, int rate, StringBuilder sb)
        {
            return Tokens("SingleTariff", meterNo, sb, 1, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo, activatingDate, activatingModel, validDate, rate);
        }

        public static int ImplKFgetStepTariffToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, string activatingDate, int activatingModel, int validDate, int[] rates, int[] steps, int[] flags, StringBuilder sb)
        {
            return Tokens("StepTariff", meterNo, sb, Math.Max(1, rates.Length), Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo, activatingDate, activatingModel, validDate, rates, steps, flags);
        }

        public static int ImplKFgetTOUTariffToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, string activatingDate, int activatingModel, int validDate, int[] rates, int[] times, StringBuilder sb)
        {
            return Tokens("TOUTariff", meterNo, sb, Math.Max(1, rates.Length), Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo, activatingDate, activatingModel, validDate, rates, times);
        }

        public static int ImplKFgetFriendModeToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, int friendMode, int[] times, int[] days, int N_of_allowable_days, StringBuilder sb)
        {
            return Tokens("FriendMode", meterNo, sb, 1, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo, friendMode, times, days, N_of_allowable_days);
        }

        public static int ImplKFgetChangeMeterModeToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, int mode, StringBuilder sb)
        {
            return Tokens("ChangeMeterMode", meterNo, sb, 1, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo, mode);
        }

        public static int ImplKFgetSetCreditAmountLimitOrOverdrawAmountLimitToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, int amountType, int amountLimit, StringBuilder sb)
        {
            return Tokens("AmountLimit", meterNo, sb, 1, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo, amountType, amountLimit);
        }

        public static int ImplKFgetReturnToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, string Token, StringBuilder sb)
        {
            return Tokens("Return", meterNo, sb, 1, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, Token);
        }

        public static int ImplKFgetTestToken(int manufacturingID, int control, StringBuilder sb)
        {
            return manufacturingID < 0 ? InvalidInput : Tokens("Test", manufacturingID.ToString(), sb, 1, control);
        }

        public static int ImplgetFriendHolidayToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, int holidayMode, string[] days, StringBuilder sb)
        {
            return Tokens("FriendHoliday", meterNo, sb, Math.Max(1, days.Length), Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo, holidayMode, days);
        }

        public static int ImplgetResetToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, StringBuilder sb)
        {
            return Tokens("Reset", meterNo, sb, 1, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo);
        }

        public static int ImplgetLogoffReturnToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, StringBuilder sb)
        {
            return Tokens("LogoffReturn", meterNo, sb, 1, Sgc, tarrifIndex, keyVersion, keyExpiredTime, keyNo, seqNo);
        }
    }
}
