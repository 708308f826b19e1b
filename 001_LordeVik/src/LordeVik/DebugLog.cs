/*
 * Appends debug lines to OSCDebug.txt in a folder under the user's documents folder, but only when
 * the OSCDebugOutput registry value reads the string "True". That flag is read once, when the type
 * initializes, so a change needs a restart.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace LordeVik
{
    class DebugLog
    {
        private static string CaldelinHive = "HKEY_CURRENT_USER\\Software\\Caldelin Software";
        public static string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\Caldelin Instant Publisher\\";
        public static bool Debug = (Registry.GetValue(CaldelinHive, "OSCDebugOutput", "False") as string) == "True";

        public static void Write(string s)
        {
            if (Debug)
            {
                StreamWriter sw;
                if (!File.Exists(path + "OSCDebug.txt"))
                {
                    // CreateText does not create the folder, so it must already exist.
                    sw = File.CreateText(path +"OSCDebug.txt");
                    sw.WriteLine(s);
                    sw.Close();
                }
                else
                {
                    sw = File.AppendText(path + "OSCDebug.txt");
                    sw.WriteLine(s);
                    sw.Close();
                }
            }
        }
    }
}
