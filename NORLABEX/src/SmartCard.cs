namespace NORLABEX
{
    /// <summary>The smart-card side of a prepayment system: card data to write and card data read back.</summary>
    public interface SmartCard
    {
        string encryptSmartCardReturnData(int answerToReset, int binaryPattern, int version, string meterID, string customerID, string utilityID, long sanctionedLoad, int meterType,
            int lastRechargeAmount, string lastRechargeDate, string lastTransactionID, string cardType, string pwdData, int TokenTotalNumber, string[] tokens);

        string decryptSmartCardReturnData(string meterNo, string Sgc, int tariffIndex, int keyVersion, int keyExpiredTime, long keyNo, string encryptedData);
    }
}
