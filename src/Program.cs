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
        static SpeechSynthesizer s = new SpeechSynthesizer();
        static void Main(string[] args)
        {
            bool needInput = false;
            while (!needInput)
            {
                try
                {
                    s.SelectVoiceByHints(VoiceGender.Female, VoiceAge.Teen);
                    string user = "";
                    string password = "";
                    var cred = Meziantou.Framework.Win32.CredentialManager.ReadCredential("soji");
                    Console.Title = $"{AssemblyInfo.AssemblyTitle} {AssemblyInfo.AssemblyVersion} alpha";
                    s.SpeakAsync("Herzlich Willkommen!");
                    Player.Play(solvaRel.VoiceAssistant.Soji.Properties.Sounds.start);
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
                        s.SpeakAsync("Benutzername eingeben");
                        Console.Write("Username: ");
                        user = InputText();
                        Player.Play(solvaRel.VoiceAssistant.Soji.Properties.Sounds.enter);
                        s.SpeakAsync("Passwort eingeben");
                        Console.Write("Passwort: ");
                        password = InputPassword();
                        Player.Play(solvaRel.VoiceAssistant.Soji.Properties.Sounds.enter);
                        Meziantou.Framework.Win32.CredentialManager.WriteCredential("soji", user, password, "my voice assistant", Meziantou.Framework.Win32.CredentialPersistence.LocalMachine);
                    }
                    Console.Clear();
                    Player.Play(solvaRel.VoiceAssistant.Soji.Properties.Sounds.load);
                    s.SpeakAsync("Hallo, ich bin Soji. Aktuell ist alles im grünen Bereich.");
                    PrtgClient prtgClient = new PrtgClient(ReadConfig(), user, password, true);
                    DateTime lastcheck = DateTime.Now;
                    do
                    {
                        DateTime now = DateTime.Now;
                        int diff = (int)(lastcheck - now).TotalSeconds;
                        if(diff < 1)
                        {
                            Console.Clear();
                            Console.WriteLine("Dev-Team 42 - Monitoring");
                            Console.WriteLine("========================");
                          
                            prtgClient.GetSensors();
                            lastcheck = now.AddSeconds(60);
                        }


                    } while (!Console.KeyAvailable || Console.ReadKey().Key != ConsoleKey.Escape);
                    needInput = true;
                } catch (System.Net.WebException ex)
                {
                    if (ex.Status == System.Net.WebExceptionStatus.ProtocolError)
                    {
                        var resp = (System.Net.HttpWebResponse)ex.Response;
                        int code = (int)resp.StatusCode;
                        if(code == 401)
                        {
                            Meziantou.Framework.Win32.CredentialManager.DeleteCredential(("soji"));
                            s.SpeakAsync("Error: Benutzername oder Passwort falsch.");
                            Console.WriteLine("Error: Benutzername oder Passwort falsch.");
                        } else
                        {
                            needInput = true;
                        }
                    } else
                    {
                        needInput = true;
                    }

                }
                catch(Exception ex)
                {
                    Console.Write(ex.ToString());
                    needInput = true;
                }
            }
            s.SpeakAsync("Bye, gute Nacht!");
            Console.Write(" === press enter");
            Console.ReadKey();            
        }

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
