/*
 * Runs Soji.exe under mono inside a pseudo-terminal made by script, sends it keys through standard
 * input, and collects everything it shows into one buffer that a reader thread fills and WaitFor
 * polls under a lock. Each test gets its own temporary folder, used as working directory and
 * configuration home, which Dispose deletes after killing any process still running. Tests that
 * need a server first start PrtgServer.exe with the account admin and geheim, then trust its
 * certificate with cert-sync. One test calls PrtgClient directly and captures Console output
 * instead.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Meziantou.Framework.Win32;
using Xunit;

namespace solvaRel.VoiceAssistant.Soji.Tests
{
    public class SojiTests : IDisposable
    {
        static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Random folder name under the temp path, so tests never share files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly StringBuilder output = new StringBuilder();
        Process server;
        Process soji;

        public SojiTests()
        {
            Directory.CreateDirectory(dir);
            // Started processes inherit these variables, and Mono's ApplicationData follows
            // XDG_CONFIG_HOME, so credential files written by this process and by Soji both end up
            // under dir.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
            Environment.SetEnvironmentVariable("ALSA_CONFIG_PATH", Path.Combine(Bin, "asound.conf"));
            Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
            Environment.SetEnvironmentVariable("TERM", "xterm");
        }

        public void Dispose()
        {
            // Either field stays null in tests that never start that process.
            foreach (Process process in new[] { server, soji })
            {
                if (process != null && !process.HasExited)
                {
                    process.Kill();
                }
            }
            Directory.Delete(dir, true);
        }

        void StartServer(string sensors)
        {
            File.WriteAllText(Path.Combine(dir, "sensors.json"), sensors);
            server = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(Bin, "PrtgServer.exe")}\" admin geheim sensors.json") { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true });
            // Reading the listening line blocks until the listener has started, so later requests
            // are not refused.
            server.StandardOutput.ReadLine();
            Process.Start("cert-sync", $"--user \"{Path.Combine(Bin, "localhost.cer")}\"").WaitForExit();
        }

        // Starts the program in a terminal that script gives it; its first line is the program's process id.
        void StartSoji(string args)
        {
            // $$ is the shell's process id, and exec replaces that shell with mono, so the first
            // line printed is Soji's own id.
            string command = $"echo $$; exec mono '{Path.Combine(Bin, "Soji.exe")}' {args}";
            // -q drops script's banner, -e passes on the child's exit code, and the typescript
            // file goes to /dev/null because output is read from the pipe instead.
            Process process = Process.Start(new ProcessStartInfo("script", $"-qec \"{command}\" /dev/null") { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            // Cleared before the new reader starts, so WaitFor only counts text from this run.
            lock (output) output.Clear();
            soji = process;
            new Thread(() =>
            {
                int c;
                // Reads one character at a time so prompts with no newline, like "Username: ",
                // show up at once.
                while ((c = process.StandardOutput.Read()) >= 0)
                {
                    lock (output) output.Append((char)c);
                }
            }) { IsBackground = true }.Start();
        }

        string WaitFor(string text, int count = 1)
        {
            // 300 tries of 100 ms give about 30 seconds before failing.
            for (int i = 0; i < 300; i++)
            {
                lock (output)
                {
                    string all = output.ToString();
                    // Text found n times splits into n+1 pieces, so with count 2 this needs three
                    // pieces, meaning two occurrences.
                    if (all.Split(new[] { text }, StringSplitOptions.None).Length > count)
                    {
                        return all;
                    }
                }
                Thread.Sleep(100);
            }
            lock (output) throw new Exception($"no '{text}' in: {output}");
        }

        void Type(string keys)
        {
            soji.StandardInput.Write(keys);
            soji.StandardInput.Flush();
            // The pause gives the program time to handle the keys before the next step.
            Thread.Sleep(300);
        }

        string Quit()
        {
            // Escape leads to the closing prompt, which Enter then answers.
            Type("\x1b");
            WaitFor(" === press enter");
            Type("\r");
            Assert.True(soji.WaitForExit(10000));
            lock (output) return output.ToString();
        }

        [Fact]
        public void StartWithoutArgumentsGreetsSetsTitleAndStartsUpdater()
        {
            File.WriteAllText(Path.Combine(dir, "auv1.exe"), "#!/bin/sh\necho $1 > auv1.out\n");
            Process.Start("chmod", $"+x {dir}/auv1.exe").WaitForExit();
            StartSoji("");
            // Without arguments the program exits by itself, and WaitFor only searches the output
            // already collected.
            Assert.True(soji.WaitForExit(10000));
            string all = WaitFor("Herzlich Willkommen!");
            Assert.Contains("\x1b]0;Soji 1.0.0.0 alpha\a", all);
            for (int i = 0; i < 50 && !File.Exists(Path.Combine(dir, "auv1.out")); i++) Thread.Sleep(100);
            // The script prints its first argument to auv1.out, so this checks that the updater
            // got Soji's process id, the first line of output.
            Assert.Equal(all.Split('\r')[0], File.ReadAllText(Path.Combine(dir, "auv1.out")).Trim());
        }

        [Fact]
        public void LogInAsksStoresAndAsksAgainAfterWrongPassword()
        {
            StartServer("[{\"objid\": 1, \"sensor\": \"Ping\", \"status\": \"OK\"}]");
            File.WriteAllText(Path.Combine(dir, "prtg.txt"), "localhost:8765\n");
            StartSoji("x");
            WaitFor("Username: ");
            Type("admin\r");
            WaitFor("Passwort: ");
            Type("falsch\r");
            WaitFor("Error: Benutzername oder Passwort falsch.", 2);
            Assert.Null(CredentialManager.ReadCredential("soji"));
            WaitFor("Username: ", 2);
            // \x7f is Delete, which erases the typed x so that the user name sent is admin.
            Type("adminx\x7f\r");
            WaitFor("Passwort: ", 2);
            Type("geheim\r");
            string all = WaitFor("Gesamt: 1");
            // The password appears only as asterisks.
            Assert.Contains("******", all);
            Assert.DoesNotContain("geheim", all);
            Assert.Equal("geheim", CredentialManager.ReadCredential("soji").Password);
            Quit();

            // The stored credential is found, so this run shows sensors without asking for a user
            // name.
            StartSoji("x");
            WaitFor("Okay: 1");
            Assert.DoesNotContain("Username: ", Quit());
        }

        [Fact]
        public void GetSensorsPrintsWarningsErrorsAndTotals()
        {
            StartServer("[{\"objid\": 1, \"sensor\": \"Ping\", \"status\": \"OK\"}," +
                "{\"objid\": 2, \"sensor\": \"Disk\", \"status\": \"Warnung\"}," +
                "{\"objid\": 3, \"sensor\": \"Backup\", \"status\": \"Pausiert  (pausiert)\"}," +
                "{\"objid\": 4, \"sensor\": \"Drucker\", \"status\": \"Pausiert  (Pausiert durch übergeordnetes Objekt)\"}," +
                "{\"objid\": 5, \"sensor\": \"DB\", \"status\": \"Fehler  (Keine Antwort)\"}]");
            StringWriter console = new StringWriter();
            Console.SetOut(console);
            new PrtgClient("localhost:8765", "admin", "geheim", true).GetSensors();
            // Only warning and error sensors are listed, an error followed by its status, while
            // both kinds of paused status are just counted.
            Assert.Equal(" [WARNUNG] :: Disk\n [ERROR] :: DB\nFehler  (Keine Antwort)\nGesamt: 5\nPausiert: 2\nWarnungen: 1\nErrors: 1\nOkay: 1\n", console.ToString());
        }

        [Fact]
        public void MonitorEndsOnNoServerAndPrintsOnlyAnInvalidUrl()
        {
            // The credential is stored beforehand so no login prompt appears.
            CredentialManager.WriteCredential("soji", "admin", "geheim", "", CredentialPersistence.LocalMachine);
            // No server listens on port 1.
            File.WriteAllText(Path.Combine(dir, "prtg.txt"), "localhost:1");
            StartSoji("x");
            string all = WaitFor(" === press enter");
            Assert.Contains("Bye, gute Nacht!", all);
            Assert.DoesNotContain("Exception", all);
            Type("\r");
            Assert.True(soji.WaitForExit(10000));

            // Without prtg.txt the program reports a UriFormatException before its closing prompt.
            File.Delete(Path.Combine(dir, "prtg.txt"));
            StartSoji("x");
            Assert.Contains("UriFormatException", WaitFor(" === press enter"));
            Type("\r");
        }
    }
}
