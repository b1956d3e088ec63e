/*
 * Defines integer outcome codes: 0 means success and -1 means error.
 */
namespace QuavoTec.SelfHost.Controllers
{
    public static class ResultCodes
    {
        public const int Success = 0;
        public const int Error = -1;
    }
}
