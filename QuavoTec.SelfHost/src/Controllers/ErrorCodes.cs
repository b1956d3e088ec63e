/*
 * Defines string error codes: "-1" for a system error, and small positive numbers for reader,
 * operation, null-data and NFC select failures.
 */
namespace QuavoTec.SelfHost.Controllers
{
    public static class ErrorCodes
    {
        public const string SystemError = "-1";
        public const string ReaderNotFound = "1";
        public const string OperationNotSupported = "2";
        public const string DataIsNull = "5";
        public const string NfcSelectTagApplicationErr = "3";
    }
}
