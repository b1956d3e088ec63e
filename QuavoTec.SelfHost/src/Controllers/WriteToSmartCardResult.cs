/*
 * A result that stands alone rather than inheriting a base model. ExceptionMessage starts empty,
 * and ToString serializes every public property to JSON through Json.NET.
 */
using Newtonsoft.Json;

namespace QuavoTec.SelfHost.Controllers
{
    public class WriteToSmartCardResult
    {
        public WriteToSmartCardResult()
        {
            ExceptionMessage = "";
        }
        public int Result { get; set; }

        public string ExceptionCode { get; set; }

        public string ExceptionMessage { get; set; }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
