/*
 * Shows a wait window and stores this executable's path in a copy of the application
 * configuration, so the Instant Publisher can call back. It then parses the command line and hands
 * either a URL or the file list to the remote publish API before hiding the window.
 * CloseInstantPublisher asks every process named InstantPublisher3 to close its main window, and
 * can show a wait window while it does.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using Caldelin;
using Caldelin.Util;
using Caldelin.Config;
using Caldelin.Remote;
using Caldelin.UI;

namespace NewCaldelinArticle
{
    class Exec
    {
        [STAThread]
        static void Main(string[] args)
        {
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;

            // Show please wait
            PleaseWait pw = new PleaseWait("Launching the Instant Publisher...    Please Wait");

            pw.Show();
            pw.Activate();
            // Pumps pending messages so the wait window paints before the blocking remote calls
            // start.
            Application.DoEvents();

            // Must allow the Instant Publisher (smartclient) to call us back
            // We will use the path of our executable
            AppConfig appConf = ConfigurationManager.AppConfig.GetCopy();
            
            appConf.publishEXE = Application.ExecutablePath;

            ConfigurationManager.NewAppConfig = appConf;

            ExecArgs execArgs = new ExecArgs(args);

            PublishAPI publisher = RemoteManager.GetPublishAPI();

            WindowUtil.AllowSetForegroundWindow(-1);

            // When a URL is given it takes precedence, and any file arguments are ignored.
            if (execArgs.url != null)
            {
                publisher.Url(execArgs.url);
            }
            else
            {
                publisher.Publish("", "", execArgs.files);
            }

            pw.Hide();
        }

        public static void CloseInstantPublisher(bool showPleaseWait)
        {
            PleaseWait pw = null;

            Process[] exes = Process.GetProcessesByName("InstantPublisher3");

            if (exes.Length > 0 && showPleaseWait)
            {
                pw = new PleaseWait("Closing the Instant Publisher...");
                
                pw.Show();
                Application.DoEvents();
            }

            foreach (Process exe in exes)
            {
                // CloseMainWindow only posts a close request and does not wait for the process to
                // exit.
                exe.CloseMainWindow();
            }

            if (pw != null)
            {
                pw.Hide();
            }
        }

    }
}
