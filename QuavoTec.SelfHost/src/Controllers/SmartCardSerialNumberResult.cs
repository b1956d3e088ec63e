/*
 * Adds the serial number string read from a card.
 */
namespace QuavoTec.SelfHost.Controllers
{
    public class SmartCardSerialNumberResult: MicroserviceResultModel
    {
        public SmartCardSerialNumberResult()
        {}

        public string SerialNumber { get; set; }
    }
}
