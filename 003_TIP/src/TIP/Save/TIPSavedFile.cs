using System.Collections.Generic;
using System.Xml;

namespace TIP.Save
{
    /// <summary>
    /// A .tip file: the title, project name, server name, HTML body and attachment paths of one
    /// entry, as XML shaped TIPFile &gt; Title, Project, Server, Content, Attachments &gt;
    /// Attachment. Made with autoSave true it is only written, by SaveProperites; made with
    /// autoSave false it reads the file at path at once and throws if that fails.
    /// </summary>
    public class TIPSavedFile
    {
        private string path_;

        public string Title;
        public string ProjectName;
        public string ServerName;
        public string Content;
        public List<string> Attachments = new List<string>();

        public TIPSavedFile(string path, bool autoSave)
        {
            path_ = path;
            if (!autoSave)
            {
                Read();
            }
        }

        public string Path
        {
            get { return path_; }
        }

        /// <summary>
        /// Writes the file at path, replacing one already there.
        /// </summary>
        public void SaveProperites(string content, string title, string projectName, List<string> attachments, string serverName, string path)
        {
            Content = content;
            Title = title;
            ProjectName = projectName;
            Attachments = attachments;
            ServerName = serverName;
            path_ = path;

            XmlDocument xd = new XmlDocument();
            xd.AppendChild(xd.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = xd.CreateElement("TIPFile");
            xd.AppendChild(root);
            AddText(root, "Title", title);
            AddText(root, "Project", projectName);
            AddText(root, "Server", serverName);
            AddText(root, "Content", content);
            XmlElement list = xd.CreateElement("Attachments");
            root.AppendChild(list);
            foreach (string attachment in attachments)
            {
                AddText(list, "Attachment", attachment);
            }
            xd.Save(path);
        }

        private static void AddText(XmlElement parent, string name, string text)
        {
            XmlElement e = parent.OwnerDocument.CreateElement(name);
            e.InnerText = text != null ? text : "";
            parent.AppendChild(e);
        }

        private void Read()
        {
            XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;
            // Keeps the spaces and line breaks of the body as written.
            xd.PreserveWhitespace = true;
            xd.Load(path_);

            XmlElement root = xd.DocumentElement;
            Title = root["Title"].InnerText;
            ProjectName = root["Project"].InnerText;
            ServerName = root["Server"].InnerText;
            Content = root["Content"].InnerText;
            foreach (XmlElement e in root["Attachments"].GetElementsByTagName("Attachment"))
            {
                Attachments.Add(e.InnerText);
            }
        }
    }
}
