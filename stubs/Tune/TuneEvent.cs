// Stand-in for the TUNE analytics SDK (TuneSDK.TuneEvent): a named event with its revenue.
namespace TuneSDK
{
    public class TuneEvent
    {
        public string name;
        public double revenue;
        public string currencyCode;

        public TuneEvent(string name)
        {
            this.name = name;
        }
    }
}
