using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using IfacesEnumsStructsClasses;

namespace TIP.UI
{
    /// <summary>
    /// A drop-down grid of colours with a Default choice below it. A click gives the colour to
    /// PicBox as its BackColor when one is set, applies it to the selection of Doc with the
    /// Command ("ForeColor" for the font, "BackColor" for the highlight) when one is set, and
    /// hides the palette.
    /// </summary>
    public class ColorPalette : UserControl
    {
        private static readonly int[] Colors = {
            0x000000, 0x993300, 0x333300, 0x003300, 0x003366, 0x000080, 0x333399, 0x333333,
            0x800000, 0xFF6600, 0x808000, 0x008000, 0x008080, 0x0000FF, 0x666699, 0x808080,
            0xFF0000, 0xFF9900, 0x99CC00, 0x339966, 0x33CCCC, 0x3366FF, 0x800080, 0x969696,
            0xFF00FF, 0xFFCC00, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x00CCFF, 0x993366, 0xC0C0C0,
            0xFF99CC, 0xFFCC99, 0xFFFF99, 0xCCFFCC, 0xCCFFFF, 0x99CCFF, 0xCC99FF, 0xFFFFFF };
        private const int Cell = 18;
        private const int Columns = 8;

        public IHTMLDocument2 Doc;
        public PictureBox PicBox;
        public Color DefaultCol = Color.Black;
        public string Command = "ForeColor";

        public ColorPalette()
        {
            this.DoubleBuffered = true;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Size = new Size(Columns * Cell + 4, Colors.Length / Columns * Cell + 24);
        }

        /// <summary>
        /// "336699" or "#336699" as an opaque colour; text that is not hex gives DefaultCol.
        /// </summary>
        public Color HexStringToColor(string hex)
        {
            int rgb;
            if (int.TryParse(hex.Trim().TrimStart('#'), NumberStyles.HexNumber, null, out rgb))
                return Color.FromArgb(255, Color.FromArgb(rgb));
            return DefaultCol;
        }

        private Rectangle CellBounds(int i)
        {
            return new Rectangle(2 + i % Columns * Cell, 2 + i / Columns * Cell, Cell - 2, Cell - 2);
        }

        private Rectangle DefaultBounds
        {
            get { return new Rectangle(2, 2 + Colors.Length / Columns * Cell, Columns * Cell - 2, 18); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int i = 0; i < Colors.Length; i++)
            {
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(255, Color.FromArgb(Colors[i]))))
                    e.Graphics.FillRectangle(brush, CellBounds(i));
                e.Graphics.DrawRectangle(Pens.Gray, CellBounds(i));
            }
            e.Graphics.DrawRectangle(Pens.Gray, DefaultBounds);
            TextRenderer.DrawText(e.Graphics, "Default", this.Font, DefaultBounds, this.ForeColor);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            for (int i = 0; i < Colors.Length; i++)
            {
                if (CellBounds(i).Contains(e.Location))
                    Choose(Color.FromArgb(255, Color.FromArgb(Colors[i])));
            }
            if (DefaultBounds.Contains(e.Location))
                Choose(DefaultCol);
        }

        private void Choose(Color col)
        {
            if (PicBox != null)
                PicBox.BackColor = col;
            if (Doc != null)
                Doc.execCommand(Command, false, ColorTranslator.ToHtml(col));
            this.Hide();
        }
    }
}
