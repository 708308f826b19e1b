/*
 * Static helpers used across the application: a single-instance Settings window, process launching
 * through the shell or a browser, and feedback or bug reporting. The feedback, support and
 * exception entry points all end in the three-argument ReportException. That method builds a text
 * report from the exception, SystemInfo and ServerConfig, writes it as an HTML page into a
 * temporary error.htm through cspostfeedback, and opens that page with LaunchInBrowser. The only
 * shared state is the static settings field. It is set while a Settings window exists and cleared
 * by that window's Closed handler. The Instant Publisher helpers start the configured executable
 * or ask running copies to close.
 */
using System;
using System.CodeDom.Compiler; // to create the error.htm file
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using Caldelin.Util;
using Caldelin.Config;
using Caldelin.UI;

// RuntimeContext contains miscellaneous global objects that are needed in
// various places. It lets us get at these things without setting up global
// variables.
namespace Caldelin
{
	public class RuntimeContext
    {
        /// <summary>
        /// The open Settings window, or null when none is open; SettingsDialogClosed resets it,
        /// which makes the next call create a fresh window.
        /// </summary>
        static Settings settings = null;

        //*******************************************************************
        // Settings dialog
        //*******************************************************************      

        public static Settings ShowSettingsDialog()
        {
            return ShowSettingsDialog(false);
        }

        /// <summary>
        /// Creates and shows a Settings window only if none exists; otherwise it brings the
        /// existing one to the front and returns it.
        /// </summary>
        public static Settings ShowSettingsDialog(bool modal)
        {
            if (settings == null)
            {
                settings = new Settings();
                settings.Closed += new System.EventHandler(SettingsDialogClosed);
                // ShowDialog blocks until the window closes, and by then the Closed handler has
                // already nulled the field, so in the modal case this method returns null.
                if (modal)
                {
                    settings.ShowDialog();
                }
                else
                {
                    // Show returns at once for the non-modal case, so the field keeps referring to
                    // the live window until it closes.
                    settings.Show();
                    settings.Activate();
                }
            }
            else
            {
                // A second request does not open a duplicate window; it only raises the existing
                // one.
                WindowUtil.SetForegroundWindow(settings.Handle);
            }
            return (settings);
        }

        /// <summary>
        /// Clearing the field here is what lets ShowDialog and Show create a new window after the
        /// user closes the old one.
        /// </summary>
        private static void SettingsDialogClosed(object sender,
                                                  EventArgs e)
        {
            settings = null;
        }

        //*******************************************************************
        // Miscellaneous helper functions
        //*******************************************************************      

        /**
        * Starts the given URL using the system's default browser. The
        * URL can be anything that Windows can handle. If it's a website starts
        * the web browser that's associated with HTTP urls.
        */
        public static void LaunchUsingShell(String fname)
        {
            Process proc = new Process();
            // With UseShellExecute, Windows picks the program registered for the file's type or
            // URL scheme, so documents open in their own application.
            proc.StartInfo.UseShellExecute = true;
            proc.StartInfo.FileName = fname;
            proc.Start();
        }


        public static void LaunchInBrowser(String url)
        {
            //launch the URL from default browser
            Process proc = new Process();
            // rundll32 calls FileProtocolHandler in url.dll, which hands the argument to the
            // handler registered for its protocol, normally the default browser.
            proc.StartInfo.FileName = @"rundll32.exe";
            proc.StartInfo.Arguments = @"url.dll,FileProtocolHandler " + 
                                                    url;
            proc.StartInfo.UseShellExecute = true;
            proc.Start();
        }

       /*
        * Show the Feedback form.
        */
        public static void ShowFeedbackForm()
        {
            // Passing a null exception makes the report hold only system and server details; the
            // label string is passed through unchanged to the form writer.
            ReportException(
                    Application.ProductName + " Feedback",
                    "+:v3 +:feedback",
                    null);
        }

        /// <summary>
        /// Same path as feedback, differing only in the title and the label string given to the
        /// report form.
        /// </summary>
        public static void ShowTechSupportForm()
        {
            ReportException(
                    Application.ProductName + " Support Request",
                    "+:v3 +:support +:todo",
                    null);
        }

        /**
         * Currently shares the code with feedback reporting.
         * 
         * @param e Exception to report.
         */
        public static void ReportException(Exception e)
        {
            // A null exception still produces a form, titled as product feedback, because the
            // overload below accepts null.
            string title = e != null 
                                   ? e.Message
                                   : Application.ProductName + " Feedback";
            ReportException(title, e);
        }

        /**
         * Currently shares the code with feedback reporting.
         * 
         * @param e Exception to report.
         */
        public static void ReportException(string title, Exception e)
        {
            // Uses the bug label set; the report text is built by the three-argument overload.
            ReportException(title, "+:v3 +:bug +:todo", e);
        }

        public static void ReportException(string title, string labels,
                                           Exception e)
        {
            TempFileCollection tfiles = new TempFileCollection();
            // BasePath is used here as a directory, so it is created first if missing. The path
            // is handed to the browser as an argument, where Mono drops a backslash, so it gets
            // this system's separator.
            string path = Path.Combine(tfiles.BasePath, "error.htm");
            if (!Directory.Exists(tfiles.BasePath))
            {
                Directory.CreateDirectory(tfiles.BasePath);
            }

            // Creates or overwrites error.htm in the temp folder; the writer is flushed and closed
            // before the browser is started, so the page is complete when opened.
            StreamWriter w = File.CreateText(path);
            cspostfeedback cspost = new cspostfeedback();
            string report = "";
            if (e != null)
            {
                // Only CaldelinException carries PrependToLiteral; when it is set, that text is
                // placed above the exception dump.
                if (e is CaldelinException)
                {
                    CaldelinException te = (CaldelinException) e;
                    if (te.PrependToLiteral != null)
                    {
                        report += te.PrependToLiteral + "\n";
                    }
                }
                report += e.ToString() + "\n";
            }
            // The environment and server lines are appended after any exception text, each
            // starting on its own line via IncludeInfo.
            report += SystemInfo;
            report += ServerConfig;
            // The title, labels, user name and report end up in the generated HTML page, and
            // cspostfeedback produces its markup.
            cspost.writeOpen(w, "http://feedback.example/cgi-bin/" 
                                        + "submitbug.pl",
                             labels,
                             Environment.UserName,
                             "",
                             title,
                             report);
            cspost.writeAfterErrorMsgs(w);
            w.Flush();
            w.Close();

            // Registered with keepFile set to false, so the collection's Delete call below is
            // meant to remove it.
            tfiles.AddFile("error.htm", false);

            LaunchInBrowser(path);

            tfiles.Delete();
            
            return;
        }

        public static string ServerConfig
        {
            get
            {
                // Any failure while reading the default server's configuration is turned into a
                // report line, so building a report never throws from here.
                try
                {
                    IServerConfig sc = ConfigurationManager.DefaultServer.Configuration;
                    return IncludeInfo("DefaultServer.Name", sc.Name)
                           + IncludeInfo("DefaultServer.Url", sc.Url)
                           + IncludeInfo("DefaultServer.Username", sc.Username)
                           + IncludeInfo("DefaultServer.Mapping", sc.AdvancedMapping);
                }
                catch (Exception e)
                {
                    return IncludeInfo("DefaultServer.Exception", e.ToString());
                }
            }
        }
        
        /// <summary>
        /// Gathers product, path, OS, runtime, user and machine details, one "name: value" line
        /// each.
        /// </summary>
        public static string SystemInfo
        {
            get
            {
                return IncludeInfo("Application.ProductName", Application.ProductName)
                        + IncludeInfo("Application.ProductVersion", Application.ProductVersion)
                        + IncludeInfo("Application.StartupPath", Application.StartupPath)
                        + IncludeInfo("Application.ExecutablePath", Application.ExecutablePath)
                        + IncludeInfo("Environment.OSVersion", 
                                        Environment.OSVersion.Platform + " "
                                        + Environment.OSVersion.Version)
                        + IncludeInfo("Environment.Version", Environment.Version.ToString())
                        + IncludeInfo("Environment.UserName", Environment.UserName)
                        + IncludeInfo("Environment.MachineName", Environment.MachineName);
            }
        }

        /// <summary>
        /// Prefixes every entry with a newline, so concatenated entries form separate lines; a null
        /// value leaves nothing after the colon.
        /// </summary>
        private static string IncludeInfo(string name, string val)
        {
            return "\n" + name + ": " + val;
        }

        public static void LaunchInstantPublisher(bool showSplashScreen)
        {
            // true passes null, which leaves Arguments unset; false adds the "-nosplash" switch.
            LaunchInstantPublisher(showSplashScreen ? null : "-nosplash");
        }
        
        public static void LaunchInstantPublisher(string args)
        {
            Process proc = new Process();
            // The executable path comes from the application configuration.
            proc.StartInfo.FileName = ConfigurationManager.AppConfig.tip3EXE;
            proc.StartInfo.UseShellExecute = true;
            if (args != null)
            {
                proc.StartInfo.Arguments = args;
            }
            proc.Start();
        }

        /*
        --------------------------------------------------------------------
        CloseInstantPublisher
        --------------------------------------------------------------------
        Description:
            Closes all running Instant Publisher processes
        */
        public static void CloseInstantPublisher(bool showPleaseWait)
        {//{{{
            
            PleaseWait pwait = null;
            Process[] procs =
                   Process.GetProcessesByName("InstantPublisher3");

            // The wait window appears only when at least one matching process exists and the
            // caller asked for it.
            if (procs.Length > 0)
            {
                if (showPleaseWait)
                {
                    pwait = new PleaseWait("Closing the Instant Publisher...");
                    pwait.Show();
                    // DoEvents lets the wait window paint before the loop below runs on the UI
                    // thread.
                    Application.DoEvents();
                }
            }
            
            foreach (Process proc in procs)
            {
                // CloseMainWindow only sends a close request to the main window; nothing here
                // waits for the process to exit.
                proc.CloseMainWindow();
                // Close releases this Process object's resources; it does not end the external
                // process.
                proc.Close();
            }

            if (pwait != null)
            {
                pwait.Hide();
            }
        }//}}}
    }
}
