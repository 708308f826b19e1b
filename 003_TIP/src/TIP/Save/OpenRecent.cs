/*
 * Keeps a most-recent-files list in recentFiles.xml beside the executable, shaped as Root >
 * RecentFiles > File elements. Each File element has a path attribute holding the full path and
 * text holding the file name. Add records a path: it creates the file through WriteNew, or it
 * backs the file up and updates it through AddFile, which first calls DeleteIfExists so a reopened
 * path moves to the top. AddToContext turns the list into menu items and RemoveFromList drops
 * entries by path. Every method loads and saves the file itself instead of sharing an in-memory
 * document.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using TIP.MenuItem;

namespace TIP.Save
{
    public class OpenRecent
    {
        /// <summary>
        /// Shared by all methods; empty until a public method rebuilds it from the executable's
        /// folder.
        /// </summary>
        static string recentFilesPath = "";

        public static void Add(string path)
        {
            recentFilesPath = Path.GetDirectoryName(Application.ExecutablePath) + "\\recentFiles.xml";

            if (File.Exists(recentFilesPath))
            {
                // Overwrites a single backup named with a trailing "~" before the list is changed,
                // so it always holds the list as it was before this Add.
                File.Copy(recentFilesPath, recentFilesPath + "~", true);
                // AddFile has no try/catch, unlike WriteNew, so load or save errors reach Add's
                // caller.
                AddFile(recentFilesPath, path);
            }
            else
            {
                WriteNew(recentFilesPath, path);
            }
        }

        private static void AddFile(string xmlpath, string filepath)
        {
            // Runs first and saves its own change, so the load below no longer holds the old entry
            // for this path, and re-adding moves it to the front instead of duplicating it.
            DeleteIfExists(xmlpath, filepath);

            //create xmldocument here to initialize everything
            XmlDocument xd = new XmlDocument();
            // With no resolver, loading does not fetch external resources referenced by the file.
            xd.XmlResolver = null;
            xd.Load(xmlpath);
            //create a node for the documentElement
            XmlNode root = xd.DocumentElement;

  
            // Trims before the prepend: with five entries A..E, E (index 4) is removed and the new
            // file goes first, giving F,A,B,C,D.
            if (root.ChildNodes[0].ChildNodes.Count >= 5)
            {
                root.ChildNodes[0].RemoveChild(root.ChildNodes[0].ChildNodes[4]);
            }

            XmlElement recentfilesElement = root.ChildNodes[0] as XmlElement;

            XmlElement fileob = xd.CreateElement("File");
            XmlText filetext = xd.CreateTextNode("FileText");
            // Replaces the placeholder text with only the file name, so a path ending in \a.tip
            // shows as a.tip while the attribute keeps the full path.
            filetext.Value = Path.GetFileName(filepath);
            fileob.SetAttribute("path", filepath);
            fileob.AppendChild(filetext);

            // Prepending keeps the newest entry at index 0, which is the order AddToContext adds
            // menu items in.
            recentfilesElement.PrependChild(fileob);

            xd.Save(xmlpath);



        }

        private static void WriteNew(string xmlpath, string filepath)
        {
            try
            {
                // Writes only the declaration and an empty Root, then closes the writer so the
                // file can be reloaded below and filled in.
                XmlTextWriter textWriter = new XmlTextWriter(xmlpath, System.Text.Encoding.UTF8);
                textWriter.Formatting = Formatting.Indented;
                textWriter.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                textWriter.WriteStartElement("Root");
                textWriter.Close();

                //create xmldocument here to initialize everything
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.Load(xmlpath);

                //create a node for the documentElement
                XmlNode root = xd.DocumentElement;

                //create an element for all child nodes of root
                XmlElement recentfilesElement = xd.CreateElement("RecentFiles");
                root.AppendChild(recentfilesElement);

                XmlElement fileob = xd.CreateElement("File");
                XmlText filetext = xd.CreateTextNode("FileText");
                filetext.Value = Path.GetFileName(filepath);
                fileob.SetAttribute("path", filepath);
                fileob.AppendChild(filetext);

                // A newly created list starts with just this one entry.
                recentfilesElement.AppendChild(fileob);

                xd.Save(xmlpath);
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so Add returns normally even when the file
                // could not be written.
                Caldelin.DebugLog.Write("Error caught in OpenRecent.WriteNew() was " + ex.Message);
            }

        }

        /// <summary>
        /// Appends one item per File element to the given item's drop-down, newest first, without
        /// clearing items already there; recentFiles.xml must exist because Load is not guarded.
        /// </summary>
        public static void AddToContext(ToolStripMenuItem orItem)
        {
            recentFilesPath = Path.GetDirectoryName(Application.ExecutablePath) + "\\recentFiles.xml";

            //create xmldocument here to initialize everything
            XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;
            xd.Load(recentFilesPath);

            //create a node for the documentElement
            XmlNode root = xd.DocumentElement;

            XmlElement recentfilesElement = root.ChildNodes[0] as XmlElement;

            foreach (XmlElement ob in recentfilesElement.ChildNodes)
            {
                // InnerText is the file name shown; the path attribute carries the full path.
                OpenRecentMenuItem orm = new OpenRecentMenuItem(ob.InnerText, ob.GetAttribute("path"));

                orItem.DropDownItems.Add(orm);

            }
        }

        public static void RemoveFromList(string path)
        {
            recentFilesPath = Path.GetDirectoryName(Application.ExecutablePath) + "\\recentFiles.xml";

            XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;
            xd.Load(recentFilesPath);

            //create a node for the documentElement
            XmlNode root = xd.DocumentElement;

            // Matches are gathered first and removed afterwards because removing children while
            // enumerating ChildNodes would disturb the enumeration; every entry with the exact
            // path goes.
            List<XmlNode> matches = new List<XmlNode>();

            foreach (XmlElement ob in root.ChildNodes[0].ChildNodes)
            {
                if (ob.GetAttribute("path") == path)
                {
                    matches.Add(ob);
                }
            }

            foreach (XmlNode node in matches)
            {
                XmlNode parent = root.ChildNodes[0];
                parent.RemoveChild(node);
            }
            xd.Save(recentFilesPath);
        }



        /// <summary>
        /// Removes only the first File whose path attribute equals filepath by exact,
        /// case-sensitive string comparison, and saves the file even when nothing matched.
        /// </summary>
        public static void DeleteIfExists(string xmlpath, string filepath)
        {
            XmlNode deleteNode = null;

            XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;
            xd.Load(xmlpath);

            //create a node for the documentElement
            XmlNode root = xd.DocumentElement;

            foreach (XmlElement ob in root.ChildNodes[0].ChildNodes)
            {
                if (ob.GetAttribute("path") == filepath)
                {
                    deleteNode = ob;
                    break;
                }
            }
            if (deleteNode != null)
            {
                root.ChildNodes[0].RemoveChild(deleteNode);
            }

            xd.Save(xmlpath);
        }
    }
}
