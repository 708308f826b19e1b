using System;
using System.IO;
using System.Windows.Forms;

namespace Caldelin.Tests
{
    /// <summary>
    /// The build's output folder, out/ at the top of the checkout, where the programs, the
    /// stand-ins and their data are.
    /// </summary>
    static class OutFolder
    {
        public static string Path(string name)
        {
            string dir = System.IO.Path.GetDirectoryName(new Uri(typeof(OutFolder).Assembly.CodeBase).LocalPath);
            while (!Directory.Exists(System.IO.Path.Combine(dir, "out")))
                dir = System.IO.Path.GetDirectoryName(dir);
            return System.IO.Path.Combine(dir, "out", name);
        }

        /// <summary>
        /// The editor reads some folders beside the running program (Application.StartupPath),
        /// which under dotnet test is the test host's folder; the build's copy is put there when it
        /// is missing.
        /// </summary>
        public static void BesideProgram(string folder)
        {
            string target = System.IO.Path.Combine(Application.StartupPath, folder);
            if (!Directory.Exists(target))
            {
                Directory.CreateDirectory(target);
                foreach (string file in Directory.GetFiles(Path(folder)))
                    File.Copy(file, System.IO.Path.Combine(target, System.IO.Path.GetFileName(file)), true);
            }
        }

        /// <summary>
        /// Puts the browser stand-in, which RuntimeContext.LaunchInBrowser runs, first on PATH
        /// and gives it a fresh log, where it writes each URL it is handed.
        /// </summary>
        public static string LogBrowser()
        {
            string browser = System.IO.Path.GetFullPath(System.IO.Path.Combine(Path(""), "..", "stubs", "browser"));
            if (!Environment.GetEnvironmentVariable("PATH").StartsWith(browser))
                Environment.SetEnvironmentVariable("PATH", browser + ":" + Environment.GetEnvironmentVariable("PATH"));
            string log = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".log");
            Environment.SetEnvironmentVariable("CALDELIN_BROWSER_LOG", log);
            return log;
        }
    }
}
