/*
 * Registers this class as the Xamarin.Forms dependency-service implementation of IDataService.
 */
using System.Net.NetworkInformation;

[assembly: Xamarin.Forms.Dependency(typeof(DORVAREN.Droid.DataService))]

namespace DORVAREN.Droid
{
    public class DataService : IDataService
    {
        public void ReceivedData(string data)
        {
        }
    }
}
