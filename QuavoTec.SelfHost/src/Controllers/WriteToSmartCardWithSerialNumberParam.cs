/*
 * The request body for card writes: reader name, serial number, files and a copy-card flag.
 * InitializeDefaultProperties turns a null body, Session, ReaderName and SerialNumber into
 * defaults. It leaves Files as sent, so Files can be null.
 */
namespace QuavoTec.SelfHost.Controllers
{
    public class WriteToSmartCardWithSerialNumberParam: MethodParam
    {
        public string ReaderName { get; set; }

        public string[] Files { get; set; }

        public string SerialNumber { get; set; }

        public bool CopyCard { get; set; }

        public static void InitializeDefaultProperties(ref WriteToSmartCardWithSerialNumberParam param)
        {
            if (param == null) param = new WriteToSmartCardWithSerialNumberParam();
            if (param.Session == null) param.Session = "";
            if (param.ReaderName == null) param.ReaderName = "";
            if (param.SerialNumber == null) param.SerialNumber = "";
        }
    }
}
