/*
 * Wraps one shared HttpClient for a GET with a client-side timeout and for a JSON POST. Both
 * return the numeric status code and a success flag, and they read the body text only for success
 * status codes.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Com.Lego.Flipper.Windows.Util
{
    /// <summary>
    /// Plain result holder; Contents stays null whenever Success is false.
    /// </summary>
    public class HttpResponse<T>
    {
        public bool Success { get; set; }
        public int StatusCode { get; set; }
        public T Contents { get; set; }
    }

    public class DefaultHttpHelper : IHttpHelper
    {
        private readonly HttpClient _httpClient = new HttpClient();

        public async Task<HttpResponse<string>> DownloadFileAsync(string url, int timeoutSec)
        {
            using var cts = new CancellationTokenSource();
            var task = _httpClient.GetAsync(url, cts.Token);
            // Races the request against a delay. E.g. with timeoutSec 10 and no reply after ten
            // seconds, the request is cancelled and TimeoutException is thrown; a faster reply
            // wins and is awaited below.
            if (await Task.WhenAny(task, Task.Delay(TimeSpan.FromSeconds(timeoutSec))) != task)
            {
                cts.Cancel();
                throw new TimeoutException();
            }
            var response = await task;
            return new HttpResponse<string>
            {
                Success = response.IsSuccessStatusCode,
                StatusCode = (int)response.StatusCode,
                Contents = response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync() : null
            };
        }

        public async Task<HttpResponse<string>> PostJsonAsync(string url, object data)
        {
            // Serialized with Newtonsoft's default settings, so property names keep their C#
            // casing.
            var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
            // No timeout beyond HttpClient's own applies here, and transport failures surface as
            // exceptions rather than as Success false.
            var response = await _httpClient.PostAsync(url, content);
            return new HttpResponse<string>
            {
                Success = response.IsSuccessStatusCode,
                StatusCode = (int)response.StatusCode,
                Contents = response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync() : null
            };
        }
    }
}
