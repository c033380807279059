// Stand-in for the warranty web service: WarrantyServer.exe <prefix> <data file>, e.g.
// WarrantyServer.exe http://127.0.0.1:8085/ warranty.json. GET /warranty/{serial} answers the
// record of that serial from the data file (a JSON array of warranty records, each with its
// Serial), 404 for an unknown serial.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace WarrantyServer
{
    public static class Server
    {
        public static void Main(string[] args)
        {
            Start(args[0], args[1]);
            Console.WriteLine("Warranty server listening on " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Starts answering on the prefix, on a thread of its own, until the listener is stopped.
        /// </summary>
        public static HttpListener Start(string prefix, string dataFile)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            object[] records = (object[])serializer.DeserializeObject(File.ReadAllText(dataFile));
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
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

                    Answer(context, records, serializer);
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static void Answer(HttpListenerContext context, object[] records, JavaScriptSerializer serializer)
        {
            string[] segments = context.Request.Url.AbsolutePath.Trim('/').Split('/');
            object record = segments.Length == 2 && segments[0] == "warranty"
                ? records.Cast<IDictionary<string, object>>().FirstOrDefault(r => (r["Serial"] as string) == Uri.UnescapeDataString(segments[1]))
                : null;
            Console.WriteLine("GET {0} {1}", context.Request.Url.PathAndQuery, record == null ? 404 : 200);
            if (record == null)
            {
                context.Response.StatusCode = 404;
            }
            else
            {
                byte[] body = Encoding.UTF8.GetBytes(serializer.Serialize(record));
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
            }

            context.Response.Close();
        }
    }
}
