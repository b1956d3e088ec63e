/*
 * Adds the card's files, one array element per comma-separated entry.
 */
namespace QuavoTec.SelfHost.Controllers
{
    public class SmartCardReadFromCardResult: MicroserviceResultModel
    {
        public SmartCardReadFromCardResult()
        { }

        public string[] Files { get; set; }
    }
}
