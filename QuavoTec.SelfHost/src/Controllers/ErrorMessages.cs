/*
 * Holds fixed error texts. Several share a name with a code in ErrorCodes, but the card-write
 * message and the four Star library messages have no matching code.
 */
namespace QuavoTec.SelfHost.Controllers
{
    public static class ErrorMessages
    {
        public const string ReaderNotFound = "Reader not found";
        public const string OperationNotSupported = "Operation is not supported for this card type";
        public const string CouldNotWriteToCard = "Could not write to card";
        public const string DataIsNull = "Data is null";
        public const string CannotReadStarDllVersion = "Cannot read star dll version";
        public const string CannotSetStarPort = "Cannot set star port";
        public const string CannotReadStarCardData = "Cannot read star card data";
        public const string CannotWriteStarCardData = "Cannot write star card data";
    }
}
