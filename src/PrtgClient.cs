/*
 * Queries a monitoring server's HTTP API for all sensors, classifies each by its status text and
 * prints a summary, sounding an alarm when any sensor is in warning or error. GetSensors builds
 * the URL from Server, Username and Password, GetResponseText fetches the body, and
 * ValidateServerCertificate is registered as the certificate callback when IgnoreCertificateErrors
 * is set. Main creates one client and calls GetSensors once a minute.
 */
using System.Text.Json;
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using solvaRel.VoiceAssistant.Soji.Properties;
using System.Speech.Synthesis;

namespace solvaRel.VoiceAssistant.Soji
{
    class PrtgClient
    {
        public string Server;
        public string Username;
        public string Password;
        public bool IgnoreCertificateErrors = false;
        public PrtgClient (string server, string username, string password, bool ignoreSSL = false) 
        {
            Server = server;
            Username = username;
            Password = password;
            IgnoreCertificateErrors = ignoreSSL;

        }
        public void GetPasswordHash()
        {
            String response = GetResponseText("https://" + this.Server + "/api/getpasshash.htm?username=" + Uri.EscapeDataString(this.Username ?? "") + "&password=" + Uri.EscapeDataString(this.Password ?? ""));
        }

        public void GetSensors()
        {
            
            // Credentials travel in the query string, escaped with Uri.EscapeDataString, with null
            // sent as empty; the columns parameter limits each entry to id, name and status.
            String response = GetResponseText("https://" + this.Server + "/api/table.json?content=sensors&columns=objid,sensor,status&username=" + Uri.EscapeDataString(this.Username ?? "") + "&password=" + Uri.EscapeDataString(this.Password ?? ""));
            JsonDocument jd = JsonDocument.Parse(response);
            JsonElement root = jd.RootElement;

            // Throws if the reply has no sensors property; the exception reaches Main's general
            // catch and ends the program.
            var lst = root.GetProperty("sensors");
            int errors = 0;
            int warnings = 0;
            int paused = 0;
            foreach (JsonElement el in lst.EnumerateArray())
            {
                var status = el.GetProperty("status").GetString();
                // Status texts are compared exactly and case-sensitively, including the double
                // space in both paused variants.
                if (status.Equals("Pausiert  (pausiert)"))
                {
                    paused++;
                }
                else if (status.Equals("Pausiert  (Pausiert durch übergeordnetes Objekt)"))
                {
                    paused++;
                }
                else if (status.Equals("Warnung"))
                {
                    Console.WriteLine(" [WARNUNG] :: " + el.GetProperty("sensor").GetString());
                    warnings++;
                }
                else if (status.Equals("OK"))
                {

                }
                else
                {
                    // Any status not matched above, including unexpected texts, counts as an error
                    // and is printed below the sensor name.
                    Console.WriteLine(" [ERROR] :: " + el.GetProperty("sensor").GetString());
                    Console.WriteLine(status);
                    errors++;
                }
            }
            Console.WriteLine("Gesamt: " + lst.GetArrayLength());
            Console.WriteLine("Pausiert: " + paused);
            Console.WriteLine("Warnungen: " + warnings);
            Console.WriteLine("Errors: " + errors);
            // Whatever is not paused, warning or error counts as okay; for example, 20 sensors
            // with 2 paused, 1 warning and 0 errors gives 17.
            int okay = lst.GetArrayLength() - paused - errors - warnings;
            Console.WriteLine("Okay: " + okay);
            if (errors != 0 || warnings != 0)
            {
                // Plays the alarm ten times synchronously, so the polling loop and the Escape
                // check wait until all ten have finished.
                Player.Play(solvaRel.VoiceAssistant.Soji.Properties.Sounds.error2, 10);
            }
        }


        /// <summary>
        /// Sends a request to url with the process's default Windows credentials and returns the
        /// whole response body as a string. An HTTP error status makes GetResponse throw a
        /// WebException with ProtocolError status, which Main inspects for 401.
        /// </summary>
        public string GetResponseText(String url)
        {
            var request = WebRequest.Create(url);
            if (IgnoreCertificateErrors)
            {
                // The callback is added to the process-wide ServicePointManager, so it applies to
                // every later request in the process, not only this one.
                ServicePointManager.ServerCertificateValidationCallback += new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);
            }
            request.Credentials = CredentialCache.DefaultCredentials;
            
            // Get the response.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                // Get the stream containing content returned by the server.
                System.IO.Stream dataStream = response.GetResponseStream();
                // Open the stream using a StreamReader for easy access.
                System.IO.StreamReader reader = new System.IO.StreamReader(dataStream);
                // Read the content.
                string responseFromServer = reader.ReadToEnd();
                // Cleanup the streams and the response.
                reader.Close();
                dataStream.Close();
                response.Close();
                return responseFromServer;
            }
        }

        public bool ValidateServerCertificate(Object sender, X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a certificate only when no policy errors are reported; returning false makes
            // the request fail with a WebException that is not a ProtocolError, which Main treats
            // as fatal.
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }

    }
}
