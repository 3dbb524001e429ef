// Stand-in for Stimulsoft's web side of the designer: answers the designer's three requests from a
// data folder (config.xml, <ReportGuid>.mrt, <language>.xml) on 127.0.0.1.
// Usage: DesignerServer <port> <data folder>
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using Stimulsoft.Report.SL.Helpers;

namespace DesignerServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]), args[1]);
            Console.WriteLine("listening on http://127.0.0.1:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(int port, string folder)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Thread thread = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context = listener.GetContext();
                    Answer(context, folder);
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return listener;
        }

        private static void Answer(HttpListenerContext context, string folder)
        {
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            string answer = null;
            try
            {
                switch (context.Request.HttpMethod == "POST" ? context.Request.QueryString["stimulsoft_designersl"] : null)
                {
                    case "LoadConfiguration":
                        XmlDocument config = new XmlDocument();
                        config.Load(Path.Combine(folder, "config.xml"));
                        answer = StiParseResultsHelper.EncodeString(config.DocumentElement.OuterXml);
                        break;

                    case "GetReport":
                        string report = Path.Combine(folder, StiParseResultsHelper.DecodeString(body).Trim() + ".mrt");
                        answer = File.Exists(report) ? Convert.ToBase64String(File.ReadAllBytes(report)) : string.Empty;
                        break;

                    case "LoadLanguage":
                        answer = File.ReadAllText(Path.Combine(folder, StiParseResultsHelper.DecodeString(body) + ".xml"));
                        break;
                }
            }
            catch (IOException)
            {
            }

            if (answer == null)
            {
                context.Response.StatusCode = 404;
            }
            else
            {
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            context.Response.Close();
        }
    }
}
