// Stand-in for the Windows Credential Manager (Meziantou.Framework.Win32), whose
// package has no net48 build and calls Windows' advapi32. Each credential is
// kept as a file, user name and password a line each, under the user's
// application-data folder, so that the next run finds it.
using System;
using System.IO;

namespace Meziantou.Framework.Win32
{
    public enum CredentialPersistence { LocalMachine }

    public class Credential
    {
        public string UserName;
        public string Password;
    }

    public static class CredentialManager
    {
        static string PathOf(string applicationName)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CredentialManager", applicationName);
        }

        public static Credential ReadCredential(string applicationName)
        {
            string path = PathOf(applicationName);
            if (!File.Exists(path))
            {
                return null;
            }
            string[] lines = File.ReadAllLines(path);
            return new Credential { UserName = lines[0], Password = lines[1] };
        }

        public static void WriteCredential(string applicationName, string userName, string secret, string comment, CredentialPersistence persistence)
        {
            string path = PathOf(applicationName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, new[] { userName, secret });
        }

        public static void DeleteCredential(string applicationName)
        {
            File.Delete(PathOf(applicationName));
        }
    }
}
