/*
 * Sends JSON requests to an HTTP service whose base address comes from an environment variable.
 * Each call builds its own HttpClient, asks for JSON responses, and forms the URL by joining the
 * base address, a slash and the given function name. MakePost serializes the body with Json.NET;
 * if sending fails, it returns a 503 response. MakeGetCall returns null on failure instead.
 */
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
        /// <summary>
        /// This is read when each instance is created, so changing the variable later does not
        /// affect existing instances.
        /// </summary>
        public string Api = Environment.GetEnvironmentVariable("DORVAREN_API") ?? "http://dorvaren.example/";

        public async Task<HttpResponseMessage> MakePost<T>(String APIFunction, T body)
        {
            var httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(Api);
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            // Json.NET serializes any body type into UTF-8 JSON text, and a null body becomes the
            // literal null.
            HttpContent content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            try
            {
                return await httpClient.PostAsync(Api + "/" + APIFunction, content);
            }
            catch (Exception)
            {
                // The answer is then a failure status, which callers check.
                return new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
            }
        }



        public async Task<HttpResponseMessage> MakeGetCall(String APIFunction)
        {
            var httpClient = new HttpClient();
            HttpResponseMessage message;
            try
            {
                httpClient.BaseAddress = new Uri(Api);
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // Any exception here, including a malformed Api address, leaves message null, so
                // callers must null-check rather than read a status code.
                message = await httpClient.GetAsync(Api + "/" + APIFunction);

            }
            catch (Exception)
            {
                message = null;
            }
            return message;
        }


    }



}
