// Part of the Unity engine stand-in: WWW fetches with .NET's HttpClient (file:// URLs read the file).
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        const int TimeoutSeconds = 15;
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(TimeoutSeconds) };
        readonly Task task;
        readonly DateTime started = DateTime.UtcNow;
        volatile bool done;
        byte[] result;
        string err;

        public WWW(string url)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                var path = new Uri(url).LocalPath;
                if (File.Exists(path)) result = File.ReadAllBytes(path);
                else err = "Couldn't open file " + path;
                done = true;
            }
            else task = Fetch(url);
        }

        async Task Fetch(string address)
        {
            try
            {
                using (var response = await client.GetAsync(address))
                {
                    result = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) err = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { err = e.InnerException != null ? e.InnerException.Message : e.Message; }
            finally { done = true; }
        }

        // As Unity's WWW is: the game disposes of a finished request; the reply is released here already.
        public void Dispose() { }

        public string error { get { return done ? err : null; } }
        public byte[] bytes { get { return done && result != null ? result : new byte[0]; } }

        // A coroutine waiting on the request: the frame waits for it in real time (at most the timeout), so the
        // simulated clock doesn't run ahead of the network.
        internal bool WaitDone()
        {
            if (done) return true;
            var left = TimeSpan.FromSeconds(TimeoutSeconds + 1) - (DateTime.UtcNow - started);
            try { if (left > TimeSpan.Zero) task.Wait(left); } catch (AggregateException) { }
            if (!done) { err = "Request timeout"; done = true; }
            return true;
        }
    }
}
