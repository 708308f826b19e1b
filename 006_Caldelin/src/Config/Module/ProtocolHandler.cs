/*
 * Registers the caldelinpublish: scheme under HKEY_CLASSES_ROOT so that the shell runs the
 * launcher from AppConfig.publishEXE with -url and the link. Install writes the scheme key and its
 * open command. IsInstalled compares the stored command with one built now. Uninstall deletes the
 * whole key tree. Every registry error is swallowed, so a failed write shows only as IsInstalled
 * returning false.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Caldelin.Config.Module
{
    /// <summary>
    /// Registers the caldelinpublish: URL scheme, so that a link of that scheme runs the launcher
    /// with -url and the link.
    /// </summary>
    public class ProtocolHandler : IModule
    {
        static readonly string SCHEME = "caldelinpublish";

        public ProtocolHandler() {}

        public string Name { get { return "caldelinpublish: links"; } }

        public string Description { get { return "Open caldelinpublish: links from web pages in the Instant Publisher"; } }

        public Form MoreInfo { get { return null; } }

        public bool InstallAtSetup
        {
            get { return true; }
        }

        public bool InstallAtLaunch
        {
            get { return true; }
        }

        private string Command
        {
            // Built again on each read, so after publishEXE changes the stored command no longer
            // matches, and IsInstalled stays false until Install runs again.
            get { return "\"" + ConfigurationManager.AppConfig.GetCopy().publishEXE + "\" -url \"%1\""; }
        }

        /// <summary>
        /// Installed when the scheme's open command runs this launcher.
        /// </summary>
        public bool IsInstalled()
        {
            try {
                RegistryKey key = Registry.ClassesRoot.OpenSubKey(SCHEME + @"\shell\open\command");
                if (key != null) {
                    string cmd = (string) key.GetValue(null);
                    key.Close();
                    // An exact string match: a null or differently quoted value counts as not
                    // installed.
                    return Command.Equals(cmd);
                }
            } catch(Exception) {
            }
            return false;
        }

        public void Install()
        {
            try {
                RegistryKey key = Registry.ClassesRoot.CreateSubKey(SCHEME);
                key.SetValue(null, "URL:Caldelin Publish Protocol");
                // The empty URL Protocol value is what marks this key as a URL scheme for the
                // shell.
                key.SetValue("URL Protocol", "");
                RegistryKey cmd = key.CreateSubKey(@"shell\open\command");
                cmd.SetValue(null, Command);
                cmd.Close();
                key.Close();
            } catch(Exception) {
            }
        }

        public void Uninstall()
        {
            try {
                Registry.ClassesRoot.DeleteSubKeyTree(SCHEME);
            } catch(Exception) {
            }
        }
    }
}
