using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using QuavoTec.SelfHost.Helpers;

// The tests share the registry settings, the printer and the ports, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Mono's self-host keeps the port after a server is disposed, so one host serves every test of
    // the "Host" collection (which also holds the tests that set the device settings).
    [Xunit.CollectionDefinition("Host")]
    public sealed class HostServer : IDisposable, Xunit.ICollectionFixture<HostServer>
    {
        public readonly Host Host = Host.Publish();

        // Mono's thread pool grows only slowly past the receives the host keeps pending, so until it
        // has, a request (whose TLS handshake needs pool threads on both ends here) can take minutes.
        public HostServer()
        {
            Host.Get("Service/Test", Host.TestPort, TimeSpan.FromMinutes(10));
        }

        public void Dispose()
        {
            Host.Dispose();
        }
    }

    // Runs a start of the program (Startup.Publish, or the whole Program.RunHost) on its own thread
    // until disposed, and talks to it over HTTPS (off xunit's synchronization context, which a
    // blocking wait would otherwise hold up). Each port used needs its certificate (httpcfg).
    public sealed class Host : IDisposable
    {
        public const int TestPort = 11299;
        readonly Thread thread;
        public Exception Error;

        // The test port's certificate is self-signed.
        public static HttpClient Client()
        {
            return new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = delegate { return true; } });
        }

        public Host(Action start)
        {
            CancellationTokenClass.CancelTokenSource = null;
            thread = new Thread(() => { try { start(); } catch (Exception ex) { Error = ex; } }) { IsBackground = true };
            thread.Start();
            for (int i = 0; i < 300 && CancellationTokenClass.CancelTokenSource == null && thread.IsAlive; i++)
                Thread.Sleep(100);
        }

        public bool Running
        {
            get { return thread.IsAlive && CancellationTokenClass.CancelTokenSource != null; }
        }

        public static Host Publish(int port = TestPort)
        {
            return new Host(() => QuavoTec.SelfHost.Startup.Publish(port));
        }

        public static string Get(string path, int port = TestPort, TimeSpan? timeout = null)
        {
            using (var client = Client())
            {
                if (timeout != null)
                    client.Timeout = timeout.Value;
                return Task.Run(() => client.GetStringAsync("https://localhost:" + port + "/api/" + path)).Result;
            }
        }

        // A null body posts an empty one.
        public static JObject Post(string path, object body, int port = TestPort)
        {
            var content = new StringContent(body == null ? "" : JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json");
            using (var client = Client())
                return JObject.Parse(Task.Run(async () => await (await client.PostAsync("https://localhost:" + port + "/api/" + path, content))
                    .Content.ReadAsStringAsync()).Result);
        }

        public void Dispose()
        {
            if (CancellationTokenClass.CancelTokenSource != null)
                CancellationTokenClass.CancelTokenSource.Cancel();
            thread.Join(10000);
        }
    }
}
