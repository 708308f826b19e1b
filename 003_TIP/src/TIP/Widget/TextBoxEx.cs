using System.Drawing;
using System.Windows.Forms;

namespace TIP.Widget
{
    /// <summary>
    /// A multi-line text box of the widget editor that reports how many lines its text takes at
    /// its current width, so the editor can size it to its text. IDtype tags the role of the box
    /// ("src", "Color", "UnsupportMSG").
    /// </summary>
    public class TextBoxEx : TextBox
    {
        public string IDtype;

        public TextBoxEx()
        {
            this.Multiline = true;
            this.WordWrap = true;
        }

        /// <summary>
        /// 0 for empty text.
        /// </summary>
        public int LineCount
        {
            get
            {
                if (this.Text.Length == 0)
                    return 0;
                TextFormatFlags flags = TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl;
                int lineHeight = TextRenderer.MeasureText("x", this.Font, Size.Empty, flags).Height;
                return TextRenderer.MeasureText(this.Text, this.Font, new Size(this.ClientSize.Width, int.MaxValue), flags).Height / lineHeight;
            }
        }
    }
}
