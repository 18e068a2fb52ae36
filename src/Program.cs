/*
 * Runs a console voice assistant that greets the user, gets monitoring credentials from the
 * Windows Credential Manager or by prompting, then polls a monitoring server for sensor status
 * every minute until Escape is pressed. Main wraps the whole setup in a retry loop: a 401 reply
 * deletes the stored credential and starts over so the user is prompted again, while other
 * failures end it. InputText and InputPassword supply prompted values, ReadConfig supplies the
 * server host handed to PrtgClient, and Updater handles a start with no command-line arguments.
 */
using System;
using System.IO;
using System.Security;
using System.Speech.Synthesis;
using System.Text;
using solvaRel.VoiceAssistant.Soji.Properties;

namespace solvaRel.VoiceAssistant.Soji
{
    class Program
    {
        static SpeechSynthesizer synthesizer = new SpeechSynthesizer();
        static void Main(string[] args)
        {
            // finished stays false after an unauthorized reply, so the loop repeats the entire
            // setup, including the greeting and the start sound.
            bool finished = false;
            while (!finished)
            {
                try
                {
                    synthesizer.SelectVoiceByHints(VoiceGender.Female, VoiceAge.Teen);
                    string user = "";
                    string password = "";
                    // The credential stored under the target name "soji" is read first; null means
                    // none is stored and leads to the prompts below.
                    var cred = Meziantou.Framework.Win32.CredentialManager.ReadCredential("soji");
                    Console.Title = $"{AssemblyInfo.AssemblyTitle} {AssemblyInfo.AssemblyVersion} alpha";
                    // SpeakAsync returns at once, so the speech overlaps the sound played next.
                    synthesizer.SpeakAsync("Herzlich Willkommen!");
                    Player.Play(solvaRel.VoiceAssistant.Soji.Properties.Sounds.start);
                    // With no arguments the program only launches the updater and returns,
                    // skipping the farewell at the end; monitoring runs when at least one argument
                    // of any value is given.
                    if (args.Length == 0)
                    {

                        Updater();
                        return;
                    }
                 
                    if (cred != null)
                    {
                        user = cred.UserName;
                        password = cred.Password;
                    } else
                    {
                        synthesizer.SpeakAsync("Benutzername eingeben");
                        Console.Write("Username: ");
                        user = InputText();
                        Player.Play(solvaRel.VoiceAssistant.Soji.Properties.Sounds.enter);
                        synthesizer.SpeakAsync("Passwort eingeben");
                        Console.Write("Passwort: ");
                        password = InputPassword();
                        Player.Play(solvaRel.VoiceAssistant.Soji.Properties.Sounds.enter);
                        // Saved with local-machine persistence so later starts skip the prompts; a
                        // later 401 reply makes the catch block delete it again.
                        Meziantou.Framework.Win32.CredentialManager.WriteCredential("soji", user, password, "my voice assistant", Meziantou.Framework.Win32.CredentialPersistence.LocalMachine);
                    }
                    Console.Clear();
                    Player.Play(solvaRel.VoiceAssistant.Soji.Properties.Sounds.load);
                    synthesizer.SpeakAsync("Hallo, ich bin Soji. Aktuell ist alles im grünen Bereich.");
                    // The server host comes from prtg.txt, and true sets the client's
                    // IgnoreCertificateErrors, which registers its certificate callback.
                    PrtgClient prtgClient = new PrtgClient(ReadConfig(), user, password, true);
                    // Starting at the current time makes the first check run on the first pass.
                    DateTime nextCheck = DateTime.Now;
                    do
                    {
                        DateTime now = DateTime.Now;
                        // Truncated to whole seconds; for example, 0.6 seconds left gives 0, so
                        // the check runs up to a second early.
                        int diff = (int)(nextCheck - now).TotalSeconds;
                        if(diff < 1)
                        {
                            Console.Clear();
                            Console.WriteLine("Dev-Team 42 - Monitoring");
                            Console.WriteLine("========================");
                          
                            prtgClient.GetSensors();
                            // The next check is 60 seconds after the time taken before fetching,
                            // so the fetch and any alarm sounds count toward the minute.
                            nextCheck = now.AddSeconds(60);
                        }


                    } while (!Console.KeyAvailable || Console.ReadKey().Key != ConsoleKey.Escape);
                    // Reached only when Escape is read; the loop keeps polling while no key is
                    // waiting, and any other key is consumed and ignored.
                    finished = true;
                } catch (System.Net.WebException ex)
                {
                    // Only HTTP error replies carry a response to inspect; other web failures end
                    // the program.
                    if (ex.Status == System.Net.WebExceptionStatus.ProtocolError)
                    {
                        var resp = (System.Net.HttpWebResponse)ex.Response;
                        if(resp.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            // Removing the stored credential makes the next pass of the outer loop
                            // prompt for a new username and password.
                            Meziantou.Framework.Win32.CredentialManager.DeleteCredential("soji");
                            synthesizer.SpeakAsync("Error: Benutzername oder Passwort falsch.");
                            Console.WriteLine("Error: Benutzername oder Passwort falsch.");
                        } else
                        {
                            finished = true;
                        }
                    } else
                    {
                        finished = true;
                    }

                }
                catch(Exception ex)
                {
                    // Any other exception, including JSON or file errors, is printed in full and
                    // ends the program.
                    Console.Write(ex.ToString());
                    finished = true;
                }
            }
            synthesizer.SpeakAsync("Bye, gute Nacht!");
            Console.Write(" === press enter");
            // Waits for any key, not only Enter, before Main returns.
            Console.ReadKey();            
        }

        /// <summary>
        /// Reads a line key by key without the console's own echo, playing a click for each key and
        /// echoing the typed character itself. Backspace removes the last character and erases it
        /// on screen with back, space, back; Tab is ignored and Enter ends input. Example: a, b,
        /// Backspace, c, Enter returns "ac".
        /// </summary>
        static string InputText()
        {
            ConsoleKeyInfo cki;
            StringBuilder input = new StringBuilder();
            do
            {
                cki = Console.ReadKey(true);
                Player.Play(solvaRel.VoiceAssistant.Soji.Properties.Sounds.key);
                if (cki.Key != ConsoleKey.Backspace && cki.Key != ConsoleKey.Enter && cki.Key != ConsoleKey.Tab)
                {
                    input.Append(cki.KeyChar);
                    Console.Write(cki.KeyChar);
                } else
                {
                    if (cki.Key == ConsoleKey.Backspace && input.Length > 0)
                    {
                        input.Length--;
                        Console.Write("\b \b");
                    }
                }
            } while (cki.Key != ConsoleKey.Enter);
            Console.WriteLine();
            return input.ToString();
        }

        /// <summary>
        /// Works like InputText but echoes an asterisk for each character, so the password never
        /// appears on screen.
        /// </summary>
        static string InputPassword()
        {
            ConsoleKeyInfo cki;
            StringBuilder input = new StringBuilder();
            do
            {
                cki = Console.ReadKey(true);
                Player.Play(solvaRel.VoiceAssistant.Soji.Properties.Sounds.key);
                if (cki.Key != ConsoleKey.Backspace && cki.Key != ConsoleKey.Enter && cki.Key != ConsoleKey.Tab)
                {
                    input.Append(cki.KeyChar);
                    Console.Write("*");
                } else
                {
                    if (cki.Key == ConsoleKey.Backspace && input.Length > 0)
                    {
                        input.Length--;
                        Console.Write("\b \b");
                    }
                }
            } while (cki.Key != ConsoleKey.Enter);
            Console.WriteLine();
            return input.ToString();
        }

        public static string ReadConfig()
        {
            if (File.Exists(".\\prtg.txt"))
            {
                string raw = File.ReadAllText(".\\prtg.txt");
                return raw.Trim();
            } else
            {
                return "";
            }
        }

        /// <summary>
        /// Starts auv1.exe from the working directory, if present, passing this process's id as its
        /// only argument; nothing happens when the file is missing.
        /// </summary>
        public static void Updater()
        {
            if(File.Exists("auv1.exe"))
            {
                string procid = System.Diagnostics.Process.GetCurrentProcess().Id.ToString();
                System.Diagnostics.Process.Start("auv1.exe", procid);
            }
        }
    }
}
