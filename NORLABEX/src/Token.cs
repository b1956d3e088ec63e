/*
 * Declares the token operations of the prepayment system as an interface, with no implementation
 * here. Every method except getTestToken opens with the same six meter values: meterNo, Sgc, a
 * tariff index, keyVersion, keyExpiredTime and keyNo. These are also the inputs
 * Util.getCurTokenKey takes to build a meter's TripleDES key. Most methods then take a seqNo and
 * the fields of one token kind.
 */
namespace NORLABEX
{
    /// <summary>The token side of a prepayment system: each call gives the token XML (or the return token).</summary>
    public interface Token
    {
        string getCreditToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, int amount);
        /// <summary>
        /// Takes two full sets of key values: the current set first, then the n-prefixed set for
        /// the key the meter moves to. Like the return-token methods, it takes no seqNo.
        /// </summary>
        string getKeyChangeToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, string nSgc, int nTariffIndex, int nKeyVersion, int nKeyExpiredTime, long nKeyNo);
        string getClearBalanceToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo);
        string getClearEventToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo);
        /// <summary>
        /// Limits and hours arrive as separate arrays, as do the rates, steps and flags of the step
        /// tariff and the rates and times of the TOU tariff.
        /// </summary>
        string getMaxPowerLimitToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, int activationModel, string date, int[] maxPowerLimits, int[] hours);
        string getSingleTariffToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, string activatingDate, int activatingModel, int validDate, int rate);
        string getStepTariffToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, string activatingDate, int activatingModel, int validDate, int[] rates, int[] steps, int[] flags);
        string getTOUTariffToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, string activatingDate, int activatingModel, int validDate, int[] rates, int[] times);
        string getFriendModeToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, int friendMode, int[] times, int[] days, int N_of_allowable_days);
        string getChangeMeterModeToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, int mode);
        string getSetCreditAmountLimitOrOverdrawAmountLimitToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, int amountType, int amountLimit);
        /// <summary>
        /// These three return-token methods take an existing token string in place of a seqNo and
        /// token fields.
        /// </summary>
        string getReturnToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, string Token);
        string resolveReturnToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, string Token);
        string decryptReturnToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, string Token);
        /// <summary>
        /// The only method without meter key values; it takes just a manufacturing ID and a control
        /// value.
        /// </summary>
        string getTestToken(int manufacturingID, int control);
        string getFriendHolidayToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo, int holidayMode, string[] days);
        string getResetToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo);
        string generateLogoffReturnToken(string meterNo, string Sgc, int tarrifIndex, int keyVersion, int keyExpiredTime, long keyNo, int seqNo);
    }
}
