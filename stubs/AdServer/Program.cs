// Stand-in for the game's ad server: answers GET /ad/api/v1/adInfo on 127.0.0.1 at the port given as the
// first argument, from its settings file (adinfo.json beside it, or the second argument).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace AdServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]), args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "adinfo.json"));
            Console.WriteLine("ad server on http://127.0.0.1:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Serves in the background until the listener is stopped.</summary>
        public static HttpListener Start(int port, string settingsFile)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (HttpListenerException)
                    {
                        return;
                    }
                    Answer(context, settingsFile);
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static void Answer(HttpListenerContext context, string settingsFile)
        {
            var request = context.Request;
            string body;
            if (request.HttpMethod != "GET" || request.Url.AbsolutePath != "/ad/api/v1/adInfo")
            {
                context.Response.StatusCode = 404;
                body = "not found";
            }
            else if (string.IsNullOrEmpty(request.QueryString["appId"]))
            {
                body = "{\"status\":1,\"data\":[],\"msg\":\"appId is required\"}";
            }
            else
            {
                body = File.ReadAllText(settingsFile);
            }
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
