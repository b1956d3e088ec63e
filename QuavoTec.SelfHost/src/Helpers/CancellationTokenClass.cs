/*
 * Static holders for the cancellation source and token that keep Publish's wait loop running.
 */
namespace QuavoTec.SelfHost.Helpers
{
    public class CancellationTokenClass
    {
        public static System.Threading.CancellationTokenSource CancelTokenSource;
        public static System.Threading.CancellationToken CancelToken;
    }
}
