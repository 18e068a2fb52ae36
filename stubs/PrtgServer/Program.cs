// Stand-in for a PRTG Network Monitor server, which can't be had here. It
// answers the one call the voice assistant makes, /api/table.json, on
// https://localhost:8765 with the self-signed certificate localhost.cer (its
// key, localhost.pvk, is this stand-in's own and guards nothing), which it puts
// where Mono's HttpListener looks for port 8765's certificate; a client trusts
// it with `cert-sync --user localhost.cer`. It answers 401 when the username
// or password query value is not the account it was started with, else
// {"sensors": ...} with the sensors file, read afresh on each request.
// Usage: mono PrtgServer.exe <username> <password> <sensors.json>
using System;
using System.IO;
using System.Net;
using System.Text;

namespace PrtgServer
{
    class Program
    {
        static void Main(string[] args)
        {
            string certificates = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "httplistener");
            Directory.CreateDirectory(certificates);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "localhost.cer"), Path.Combine(certificates, "8765.cer"), true);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "localhost.pvk"), Path.Combine(certificates, "8765.pvk"), true);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("https://localhost:8765/");
            listener.Start();
            Console.WriteLine("PRTG stand-in listening on https://localhost:8765/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                HttpListenerRequest request = context.Request;
                HttpListenerResponse response = context.Response;
                if (request.Url.AbsolutePath != "/api/table.json")
                {
                    response.StatusCode = 404;
                }
                else if (request.QueryString["username"] != args[0] || request.QueryString["password"] != args[1])
                {
                    response.StatusCode = 401;
                }
                else
                {
                    byte[] body = Encoding.UTF8.GetBytes("{\"sensors\": " + File.ReadAllText(args[2]) + "}");
                    response.ContentType = "application/json; charset=utf-8";
                    response.OutputStream.Write(body, 0, body.Length);
                }
                response.Close();
            }
        }
    }
}
