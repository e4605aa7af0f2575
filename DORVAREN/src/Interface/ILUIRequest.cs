using System.Net.Http;
using System.Threading.Tasks;

namespace DORVAREN.Interface
{
    /// <summary>
    /// Calls to the app's server.
    /// </summary>
    public interface ILUIRequest
    {
        Task<HttpResponseMessage> MakePost<T>(string APIFunction, T body);
        Task<HttpResponseMessage> MakeGetCall(string APIFunction);
    }
}
