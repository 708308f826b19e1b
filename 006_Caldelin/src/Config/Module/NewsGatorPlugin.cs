/*
 * Installs, checks and removes a fixed pair of DLLs, copying them from the application's install
 * path into a folder named in the registry. IsInstalled, Install and Uninstall each resolve
 * DestDirectory afresh and walk INSTALL_FILES, so the lookup order in DestDirectory decides where
 * all three act. Every method swallows exceptions, so a failure shows up as false from IsInstalled
 * or as a partly done install or uninstall, never as an error to the caller.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;

using Caldelin.Util;
using Caldelin.UI;

namespace Caldelin.Config.Module
{
    public class NewsGatorPlugin : IModule
    {
        /// <summary>
        /// The two file names that are checked, copied and deleted as a set; IsInstalled needs
        /// every one of them present.
        /// </summary>
        static string[] INSTALL_FILES = new string[]{ "Caldelin.dll", "CaldelinNewsGatorPlugin.dll" };

        public NewsGatorPlugin() {}

        public string Name { get { return "NewsGator plug-in"; } }

        public string Description { get { return "Publish Syndicated News from NewsGator in Outlook"; } }

        public Form MoreInfo { get { return new NewsGatorPluginInfo(); } }

        /// <summary>
        /// Returns whether news is installed at setup.
        /// </summary>
        public bool InstallAtSetup
        {
            get { return true; }
        }

        public bool InstallAtLaunch
        {
            get { return true; }
        }

        public bool IsInstalled()
        {
            try {
                string destDir = DestDirectory;
                // A null folder means no registry entry was found, which reads as not installed.
                if (destDir != null) {
                    for (int i = 0; i < INSTALL_FILES.Length; i++) {
                        FileInfo f = new FileInfo(StringUtil.JoinPathAndFile(destDir, INSTALL_FILES[i]));
                        // One missing file is enough to report not installed; if both exist the
                        // loop ends and true follows.
                        if (!f.Exists) return false;
                    }
                    return true;
                }
            } catch(Exception) {
            }
            return false;
        }

        public void Install()
        {
            try {
                string srcDir = SrcDirectory;
                string destDir = DestDirectory;
                // If either folder is unknown, nothing is copied and no error is raised.
                if (srcDir != null && destDir != null) {
                    for (int i = 0; i < INSTALL_FILES.Length; i++) {
                        FileInfo src = new FileInfo(StringUtil.JoinPathAndFile(srcDir, INSTALL_FILES[i]));
                        // The destination directory is created on demand inside the loop, so after
                        // the first pass it already exists.
                        DirectoryInfo destd = new DirectoryInfo(destDir);
                        if (!destd.Exists) destd.Create();
                        // Overwrite is true, so an existing copy is replaced. If the first copy
                        // throws, the catch ends the loop and the second file is never tried.
                        src.CopyTo(StringUtil.JoinPathAndFile(destDir, INSTALL_FILES[i]), true);
                    }
                }
            } catch(Exception) {
            }
        }

        public void Uninstall()
        {
            try {
                string destDir = DestDirectory;
                if (destDir != null) {
                    for (int i = 0; i < INSTALL_FILES.Length; i++) {
                        FileInfo f = new FileInfo(StringUtil.JoinPathAndFile(destDir, INSTALL_FILES[i]));
                        // Absent files are skipped, so uninstalling twice, or after a partial
                        // install, deletes what is there and raises no error.
                        if (f.Exists)
                            f.Delete();
                    }
                }
            } catch(Exception) {
            }
        }

        private string SrcDirectory
        {
            get { return ConfigurationManager.AppConfig.InstallPath; }
        }

        /// <summary>
        /// The plug-in folder is read from the default value of a LocalMachine registry key, or of
        /// the same key under the current user. It is null when both are absent or unreadable.
        /// </summary>
        private string DestDirectory
        {
            get {
                string dir = null;
                try {
                    string subkey = @"Software\RAI\NewsGator\PluginLocation";
                    // LocalMachine is tried first; CurrentUser is read only when LocalMachine
                    // gives null.
                    dir = DefaultValue(Registry.LocalMachine, subkey);
                    if (dir == null) {
                        dir = DefaultValue(Registry.CurrentUser, subkey);
                    }
                } catch(Exception) {
                }
                return dir;
            }
        }

        private string DefaultValue(RegistryKey basekey, string subkey)
        {
            string val = null;
            try {
                RegistryKey key = basekey.OpenSubKey(subkey);
                if (key != null) {
                    // GetValue(null) reads the key's default value. A non-string value makes the
                    // cast throw, which the catch turns into a null result.
                    val = (string) key.GetValue(null);
                    key.Close();
                }
            } catch(Exception) {
            }
            return val;
        }
    }
}
