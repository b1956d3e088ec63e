/*
 * Adds an array of card list entries to the shared result fields.
 */
namespace QuavoTec.SelfHost.Controllers
{
    public class SmartCardGetCardListResult: SmartCardResultModel
    {
        public SmartCardGetCardListResult()
        { }

        public string[] CardList { get; set; }
    }
}
