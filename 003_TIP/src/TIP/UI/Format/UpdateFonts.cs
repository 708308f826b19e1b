using System.Windows.Forms;
using IfacesEnumsStructsClasses;
using StringExt;

namespace TIP.UI.Format
{
    /// <summary>
    /// Shows the font at the caret in the font boxes of the advanced toolbar. The boxes hold
    /// HeadingCombo items; a value the document does not report shows the box's placeholder.
    /// </summary>
    public static class UpdateFonts
    {
        /// <summary>
        /// Selects the style whose font, size, bold and italic all match the caret's; returns
        /// false and shows "Font Style" when none does.
        /// </summary>
        public static bool UpdateFontStyle(ToolStripComboBox styleBox, IHTMLDocument2 doc, ToolStripComboBox familyBox, ToolStripComboBox sizeBox)
        {
            string name = doc.queryCommandValue("FontName") as string;
            int size = StringExtensions.ToInteger((doc.queryCommandValue("FontSize") ?? 0).ToString());
            bool bold = doc.queryCommandState("Bold");
            bool italic = doc.queryCommandState("Italic");

            foreach (HeadingCombo item in styleBox.Items)
            {
                if (name != null && string.Compare(item.FCFont.OriginalFontName, name, true) == 0 && item.Size == size
                    && item.FCFont.Bold == bold && item.FCFont.Italic == italic)
                {
                    styleBox.SelectedItem = item;
                    return true;
                }
            }
            styleBox.Text = "Font Style";
            return false;
        }

        public static void UpdateFontFamily(ToolStripComboBox familyBox, IHTMLDocument2 doc)
        {
            string name = doc.queryCommandValue("FontName") as string;
            familyBox.Text = name ?? "Font Family";
        }

        public static void UpdateFontSize(ToolStripComboBox sizeBox, IHTMLDocument2 doc, ToolStripComboBox familyBox, ToolStripComboBox styleBox)
        {
            int size = StringExtensions.ToInteger((doc.queryCommandValue("FontSize") ?? 0).ToString());
            sizeBox.Text = "Font Size";
            foreach (HeadingCombo item in sizeBox.Items)
            {
                if (item.Size == size)
                    sizeBox.Text = item.ToString();
            }
        }
    }
}
