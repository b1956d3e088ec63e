/*
 * Sets up the self-hosted Web API so that an https base address turns on transport security for
 * its HTTP binding. Every other binding setting is left to the base class.
 */
using System;
using System.ServiceModel.Channels;
using System.Web.Http.SelfHost;
using System.Web.Http.SelfHost.Channels;

namespace QuavoTec.SelfHost.Configurations
{
    public class ExtendHttpSelfHostConfiguration : HttpSelfHostConfiguration
    {
        public ExtendHttpSelfHostConfiguration(string baseAddress)
            : base(baseAddress) { }

        public ExtendHttpSelfHostConfiguration(Uri baseAddress)
            : base(baseAddress) { }

        protected override BindingParameterCollection OnConfigureBinding(HttpBinding httpBinding)
        {
            if (BaseAddress.ToString().ToLower().Contains("https://"))
            {
                httpBinding.Security.Mode = HttpBindingSecurityMode.Transport;
            }

            return base.OnConfigureBinding(httpBinding);
        }
    }
}
