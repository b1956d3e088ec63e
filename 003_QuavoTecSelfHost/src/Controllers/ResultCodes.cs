namespace QuavoTec.SelfHost.Controllers
{
    public static class ResultCodes
    {
        public const int Succees = 0;
        public const int Error = -1;
    }
}
