using System.Windows.Forms;

namespace TIP.MenuItem
{
    /// <summary>
    /// A menu item for one recently opened .tip file, showing its name and holding its path.
    /// </summary>
    public class OpenRecentMenuItem : ToolStripMenuItem
    {
        string path;

        public OpenRecentMenuItem(string text, string path) :
            base(text)
        {
            this.path = path;
            this.ToolTipText = path;
        }

        public string Path
        {
            get { return path; }
        }
    }
}
