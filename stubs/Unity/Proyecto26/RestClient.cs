// Stand-in for Proyecto26 RestClient: real HTTP through System.Net.Http.HttpClient.
// The request runs off the frame loop; the promise settles on it (Engine.Post).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using RSG;
using UnityEngine;

namespace Proyecto26
{
    public class RequestHelper
    {
        public string Uri { get; set; }
        public string Method { get; set; }
        public Dictionary<string, string> Headers { get; set; } = new Dictionary<string, string>();
        public string ContentType { get; set; } = "application/json";
        public string BodyString { get; set; }
        /// <summary>Seconds; null or 0 waits as long as it takes.</summary>
        public int? Timeout { get; set; }
        public int Retries { get; set; }
        public float RetrySecondsDelay { get; set; }
    }

    /// <summary>
    /// Only the status code, body text and error are kept here; the library's ResponseHelper also
    /// gives the answer's headers and raw bytes.
    /// </summary>
    public class ResponseHelper
    {
        public long StatusCode { get; internal set; }
        public string Text { get; internal set; }
        public string Error { get; internal set; }
    }

    /// <summary>
    /// Carries only the message here; the library's RequestException also reports the status code,
    /// the server's text and whether it was an HTTP or a network error.
    /// </summary>
    public class RequestException : Exception
    {
        public RequestException(string message) : base(message) { }
    }

    public static class RestClient
    {
        private static readonly HttpClient s_Client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        private static int s_InFlight;

        /// <summary>Stand-in only: requests on the wire whose answer is not yet queued onto the frame loop.</summary>
        public static int InFlight => Volatile.Read(ref s_InFlight);

        public static IPromise<ResponseHelper> Request(RequestHelper options)
        {
            var promise = new Promise<ResponseHelper>();
            Attempt(options, promise, 0);
            return promise;
        }

        // A failed attempt (network or HTTP error) is retried after RetrySecondsDelay of game time, as the
        // library waits with WaitForSeconds; the last failure rejects with a RequestException.
        private static void Attempt(RequestHelper options, Promise<ResponseHelper> promise, int retries)
        {
            Interlocked.Increment(ref s_InFlight);
            Task.Run(async () =>
            {
                ResponseHelper response = await Send(options);
                Engine.Post(() =>
                {
                    if (response.StatusCode >= 200 && response.StatusCode < 300) promise.Resolve(response);
                    else if (retries < options.Retries) After(options.RetrySecondsDelay, () => Attempt(options, promise, retries + 1));
                    else promise.Reject(new RequestException(response.Error));
                });
                Interlocked.Decrement(ref s_InFlight);
            });
        }

        private static void After(float seconds, Action action)
        {
            float at = Time.time + seconds;
            Action check = null;
            check = () =>
            {
                if (Time.time < at) return;
                Engine.Updating -= check;
                action();
            };
            Engine.Updating += check;
        }

        private static async Task<ResponseHelper> Send(RequestHelper options)
        {
            using var request = new HttpRequestMessage(new HttpMethod(options.Method ?? "GET"), options.Uri);
            if (options.BodyString != null)
                request.Content = new StringContent(options.BodyString, Encoding.UTF8, options.ContentType ?? "application/json");
            foreach (var header in options.Headers ?? new Dictionary<string, string>())
            {
                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                    request.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            using var cancel = new CancellationTokenSource();
            if (options.Timeout > 0) cancel.CancelAfter(TimeSpan.FromSeconds(options.Timeout.Value));
            try
            {
                using var answer = await s_Client.SendAsync(request, cancel.Token);
                string text = await answer.Content.ReadAsStringAsync(cancel.Token);
                long code = (long)answer.StatusCode;
                string error = answer.IsSuccessStatusCode ? null : $"HTTP/1.1 {code} {answer.ReasonPhrase}";
                return new ResponseHelper { StatusCode = code, Text = text, Error = error };
            }
            catch (OperationCanceledException)
            {
                return new ResponseHelper { Error = "Request timeout" };
            }
            catch (HttpRequestException ex)
            {
                return new ResponseHelper { Error = ex.Message };
            }
        }
    }
}
