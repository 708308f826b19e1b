using System.Windows.Forms;

namespace TIP.Widget
{
    /// <summary>
    /// A hidden control that readXMLEdit adds to each panel of an edited widget, carrying the two
    /// texts it is built with.
    /// </summary>
    public class PanelInfo : Control
    {
        public string PanelBottom;
        public string PanelTop;

        public PanelInfo(string panelBottom, string panelTop)
        {
            PanelBottom = panelBottom;
            PanelTop = panelTop;
        }
    }
}
