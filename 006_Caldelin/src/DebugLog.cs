/*
 * Appends lines to a debug text file in the InstantPubPath folder, but only while the Debug switch
 * is on. The switch is read once from the current user's DebugOutput registry value. SetDebugState
 * writes that value and the switch together, so the two stay in step. ClearLog empties the file
 * whether or not the switch is on.
 */
using System;
using System.IO;
using System.Web;

using Caldelin.UI;

using Microsoft.Win32;




namespace Caldelin
{
    public class DebugLog
    {
        static String CaldelinHive = "HKEY_CURRENT_USER\\Software\\Caldelin Software";
        public static String path = Paths.InstantPubPath;
        /// <summary>
        /// Only the exact string "True" turns logging on; a missing value reads as the default
        /// "False".
        /// </summary>
        public static bool Debug = (Registry.GetValue(CaldelinHive, "DebugOutput", "False") as String == "True");

        
        public static void Write(String s) {
            if(Debug)
            {
                // Each call opens the file, writes one line and closes it again, creating the file
                // on the first write.
                if(!File.Exists(path+"TIPDebug.txt"))
                {
                    StreamWriter sw = File.CreateText(path+"TIPDebug.txt");
                    sw.WriteLine(s);
                    sw.Close();
                } else {
                    StreamWriter sw = File.AppendText(path+"TIPDebug.txt");
                    sw.WriteLine(s);
                    sw.Close();
                }
            }
            
        }

        public static void ClearLog()
        {
            // FileMode.Create truncates an existing file or makes a new one; afterwards the file
            // holds one empty line.
            using (FileStream fs = new FileStream(path + "TIPDebug.txt", FileMode.Create))
            {
                using (TextWriter tw = new StreamWriter(fs))
                {
                    tw.WriteLine("");
                }
            }
        }

        public static void SetDebugState(bool state)
        {
            if (state)
                Registry.SetValue(CaldelinHive, "DebugOutput", "True");
            else
                Registry.SetValue(CaldelinHive, "DebugOutput", "False");

            // Updates the static switch, so the change takes effect without rereading the
            // registry.
            Debug = state;

        }


   }

}
