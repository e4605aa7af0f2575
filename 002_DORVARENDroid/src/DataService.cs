using System.Net.NetworkInformation;

namespace DORVAREN.Droid
{
    public class DataService : IDataService
    {
        /// <summary>
        /// Incoming data is accepted and ignored; nothing is stored or forwarded.
        /// </summary>
        public void ReceivedData(string data)
        {
        }
    }
}
