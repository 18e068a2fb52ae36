// Stand-in for a PRTG Network Monitor server, which can't be had here. It
// answers the one call the voice assistant makes, /api/table.json, on
// localhost:8765: 401 when the username or password query value is not the
// account it was started with, else {"sensors": ...} with the sensors file,
// read afresh on each request.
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
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:8765/");
            listener.Start();
            Console.WriteLine("PRTG stand-in listening on http://localhost:8765/");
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
