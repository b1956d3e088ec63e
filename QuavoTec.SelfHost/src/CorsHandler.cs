/*
 * Lets the web pages of other origins call the local API: a CORS preflight (OPTIONS with an Origin
 * header) is answered here, and every other reply to a request with an Origin gets the
 * Access-Control-Allow-Origin header.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace QuavoTec.SelfHost
{
    public class CorsHandler : DelegatingHandler
    {
        const string Origin = "Origin";
        const string AccessControlRequestMethod = "Access-Control-Request-Method";
        const string AccessControlRequestHeaders = "Access-Control-Request-Headers";
        const string AccessControlAllowOrigin = "Access-Control-Allow-Origin";
        const string AccessControlAllowMethods = "Access-Control-Allow-Methods";
        const string AccessControlAllowHeaders = "Access-Control-Allow-Headers";

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Requests without an Origin header pass through untouched, and their replies get no
            // CORS header.
            if (!request.Headers.Contains(Origin))
                return await base.SendAsync(request, cancellationToken);

            // Only the first Origin value is used and echoed back, so the reply allows exactly the
            // calling origin rather than a wildcard.
            string origin = request.Headers.GetValues(Origin).First();
            if (request.Method == HttpMethod.Options)
            {
                // The preflight never reaches the controllers: it is answered here with 200, so no
                // action needs an OPTIONS route.
                var response = new HttpResponseMessage(HttpStatusCode.OK);
                response.Headers.Add(AccessControlAllowOrigin, origin);
                // Whatever method the browser asks for is echoed back as allowed; without that
                // request header no Allow-Methods header is sent.
                if (request.Headers.Contains(AccessControlRequestMethod))
                    response.Headers.Add(AccessControlAllowMethods, request.Headers.GetValues(AccessControlRequestMethod).First());
                if (request.Headers.Contains(AccessControlRequestHeaders))
                    response.Headers.Add(AccessControlAllowHeaders, string.Join(", ", request.Headers.GetValues(AccessControlRequestHeaders)));
                return response;
            }
            // The header is added only after the rest of the pipeline has produced its reply.
            var reply = await base.SendAsync(request, cancellationToken);
            reply.Headers.Add(AccessControlAllowOrigin, origin);
            return reply;
        }
    }
}
