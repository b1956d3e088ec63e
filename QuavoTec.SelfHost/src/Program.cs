/*
 * Starts the self-hosted Web API on an HTTPS localhost port with action-based routes, JSON
 * responses using camel-case names and a CORS handler. It then blocks the calling thread until the
 * shared cancellation token in CancellationTokenClass is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Web.Http.SelfHost;
using System.Threading;

namespace QuavoTec.SelfHost
{
    public class Startup
    {
        public static void Publish(int port)
        {
            // MaxReceivedMessageSize is set to Int32.MaxValue so large request bodies are not
            // rejected by the default limit.
            var config = new Configurations.ExtendHttpSelfHostConfiguration("https://localhost:" + port)
            {
                MaxReceivedMessageSize = int.MaxValue
            };

            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{action}/{id}",
                defaults: new { id = System.Web.Http.RouteParameter.Optional });

            // Taking application/xml out of the XML formatter's media types means that formatter
            // is no longer picked for it, leaving JSON.
            var appXmlType = config.Formatters.XmlFormatter.SupportedMediaTypes.FirstOrDefault(t => t.MediaType == "application/xml");
            config.Formatters.XmlFormatter.SupportedMediaTypes.Remove(appXmlType);

            // With the camel-case contract resolver, a ResultData property is sent as resultData.
            config.Formatters.OfType<System.Net.Http.Formatting.JsonMediaTypeFormatter>().First().SerializerSettings.ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver();
            config.MessageHandlers.Add(new CorsHandler());

            Console.WriteLine("Starting MiteRel.Microservice on port {0}...", port);

            

            using (var server = OpenServer(config))
            {

                Console.WriteLine("Service is running...");
                Console.WriteLine("\n\nPress Enter to stop the service.");
                // The token source is created only after the server is open. The loop polls it
                // every 10 ms, and leaving the using block disposes, and so stops, the server.
                Helpers.CancellationTokenClass.CancelTokenSource = new CancellationTokenSource();
                Helpers.CancellationTokenClass.CancelToken = Helpers.CancellationTokenClass.CancelTokenSource.Token;
                while (!Helpers.CancellationTokenClass.CancelToken.IsCancellationRequested)
                    Thread.Sleep(10);
            }
            
        }

        // Mono's WCF blocks one thread-pool thread for each of the MaxConcurrentRequests receives
        // the host keeps pending, so the pool starts with more threads than that or requests wait
        // until it has grown. Also, Mono's WCF channel listener sometimes hands the first accepted
        // channel back as null (a race in InternalChannelListenerBase.OnBeginAcceptChannel), which
        // faults OpenAsync with a NullReferenceException although the listener is open; the
        // server then only needs to start accepting channels again.
        private static HttpSelfHostServer OpenServer(HttpSelfHostConfiguration config)
        {
            int threads = config.MaxConcurrentRequests + 50, workerThreads, completionPortThreads;
            ThreadPool.GetMaxThreads(out workerThreads, out completionPortThreads);
            ThreadPool.SetMaxThreads(Math.Max(workerThreads, threads), completionPortThreads);
            ThreadPool.GetMinThreads(out workerThreads, out completionPortThreads);
            ThreadPool.SetMinThreads(Math.Max(workerThreads, threads), completionPortThreads);
            var server = new HttpSelfHostServer(config);
            try
            {
                server.OpenAsync().Wait();
            }
            catch (AggregateException ex) when (ex.InnerException is NullReferenceException)
            {
                typeof(HttpSelfHostServer).GetMethod("BeginAcceptChannel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                    .Invoke(null, new object[] { server });
            }
            return server;
        }
    }
}
