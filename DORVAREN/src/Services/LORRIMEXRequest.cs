using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using DORVAREN.Interface;
using Newtonsoft.Json;

namespace DORVAREN.Services
{
    public class LORRIMEXRequest : ILUIRequest
    {
        public string Api = Environment.GetEnvironmentVariable("DORVAREN_API") ?? "http://dorvaren.example/";

        public async Task<HttpResponseMessage> MakePost<T>(String APIFunction, T Objtect)
        {
            var URi = Api;
            // Each call builds its own HttpClient with the base address and JSON Accept header.
            var httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(URi);
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            HttpContent _Objexc = new StringContent(JsonConvert.SerializeObject(Objtect), Encoding.UTF8, "application/json");
            try
            {
                HttpResponseMessage message;
                // The path is Api plus "/" plus APIFunction, so with Api ending in a slash the
                // request URL carries a double slash.
                message = await httpClient.PostAsync(Api + "/" + APIFunction, _Objexc);
                return message;
            }
            catch (Exception EXC)
            {
                /// It did not work :( so the answer is a failure status, which callers check.
                return new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
            }
        }



        public async Task<HttpResponseMessage> MakeGetCall(String APIFunction)
        {
            var URi = Api;
            var httpClient = new HttpClient();
            HttpResponseMessage message;
            try
            {
                httpClient.BaseAddress = new Uri(URi);
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                message = await httpClient.GetAsync(Api + "/" + APIFunction);

            }
            catch (Exception EXC)
            {
                // A failed get returns null rather than an empty message, so callers must check
                // for null before reading the status.
                message = null;
            }
            return message;
        }


    }



}
