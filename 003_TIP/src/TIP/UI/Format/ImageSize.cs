/*
 * Runs a small dialog that asks for a new image height and width in pixels, starting from the size
 * given to the constructor. Key presses in either box are filtered to digits, backspace and one
 * decimal point. While the proportions check box is ticked, each key recomputes the other box from
 * the starting height-to-width ratio. Picking a standard size fills one box and derives the other
 * from that same ratio. Enter in either box or in the combo clicks Ok, and the caller then reads
 * ImageHeight and ImageWidth.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Windows.Forms;

namespace TIP.UI.Format
{
    public partial class ImageSize : Form
    {
        /// <summary>
        /// Becomes false on the first key pressed in the height box, which makes a chosen standard
        /// size fill the width box; nothing here sets it back to true.
        /// </summary>
        private bool WidthTyping = true;
        /// <summary>
        /// The starting size is the base of every ratio and the value returned when a box is left
        /// empty.
        /// </summary>
        private double initHeight;
        private double initWidth;
        public ImageSize(double height, double width)
        {
            InitializeComponent();
            this.sizeCombo.Items.Add(new HeadingCombo("Small", 50, 50, "Size"));
            this.sizeCombo.Items.Add(new HeadingCombo("Medium", 200, 200, "Size"));
            this.sizeCombo.Items.Add(new HeadingCombo("Large", 400, 400, "Size"));

            // The handlers are attached only after this text and the two boxes are set, so these
            // assignments trigger no recalculation.
            sizeCombo.Text = "--Standard Sizes--";
            checkBox1.Checked = true;
            // With DialogResult set on the buttons, a click closes the modal dialog with that
            // result, which the Enter handling relies on.
            okayButton.DialogResult = DialogResult.OK;
            cancelButton.DialogResult = DialogResult.Cancel;
            widthBox.Text = width.ToString();
            HeightBox.Text = height.ToString();
            initHeight = height;
            initWidth = width;
            sizeCombo.SelectedIndexChanged += new EventHandler(sizeCombo_SelectedIndexChanged);
            HeightBox.KeyPress += new KeyPressEventHandler(HeightBox_KeyPress);
            widthBox.KeyPress += new KeyPressEventHandler(widthBox_KeyPress);
            sizeCombo.KeyPress += new KeyPressEventHandler(sizeCombo_KeyPress);
        }

        private void sizeCombo_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar =='\r')
            {
                okayButton.PerformClick();
            }
        }

        void widthBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                okayButton.PerformClick();
            }
            TextBox s = sender as TextBox;
            // Rejects anything but a digit, backspace or a first decimal point; a rejected key
            // still falls through to the ratio update below, which then just reuses the current
            // text.
            if (!(Char.IsNumber(e.KeyChar) || (e.KeyChar == (char)Keys.Back) || (e.KeyChar == '.')) || (e.KeyChar == '.' && widthBox.Text.Contains(".")))
            {
                e.Handled = true;
            }
            else if ((widthBox.Text == "" && (e.KeyChar == '.')) || (s.SelectedText == widthBox.Text && e.KeyChar == '.'))
            {
                // A point typed into an empty or fully selected box becomes a leading zero: the
                // box is set to "0", the key is dropped, and the sent End and point give "0." with
                // the caret at the end.
                widthBox.Text = "0";
                e.Handled = true;
                SendKeys.Send("{END}");
                SendKeys.Send("{.}");
            }
            if (checkBox1.Checked)
            {
                double width;
                double height;
                string ans;
                // KeyPress runs before the key reaches the box, so the new width is rebuilt here
                // from the current text and this key, which replaces the selection or goes in at
                // the caret.
                string newText = widthBox.Text;
                // Backspace removes the selection if there is one, else the character before the
                // caret; at the start with nothing selected, the text stays as it is.
                if (e.KeyChar == (char)Keys.Back) //Backspace      
                {
                    if (s.SelectionLength != 0)
                    {
                        newText = newText.Remove(s.SelectionStart, s.SelectionLength);
                    }
                    else if (s.SelectionStart != 0)
                    {
                        newText = newText.Remove(s.SelectionStart - 1, 1);
                    }
                }
                else if (Char.IsNumber(e.KeyChar)) //Numbers
                {
                    // For example, text "1" with the caret at the end and the key 5 gives "15". A
                    // typed point is not added, which leaves the parsed number unchanged.
                    newText = newText.Remove(s.SelectionStart, s.SelectionLength).Insert(s.SelectionStart, e.KeyChar.ToString());
                }
                if (newText != "")
                {
                    width = Convert.ToDouble(newText);
                    // With a 300 high by 600 wide start, a width of 15 gives a height of 300 * 15
                    // / 600 = 7.5. A zero starting width makes this double division give infinity
                    // or NaN instead of throwing.
                    height = (((initHeight * width) / initWidth));
                    ans = (Math.Round(height, 2)).ToString();
                    if (ans != null)
                    {
                        HeightBox.Text = ans;
                    }
                    else
                    {
                        HeightBox.Text = "";
                    }
                }
                else
                {
                    // Clearing the width clears the height too, and both properties then fall back
                    // to the starting size.
                    HeightBox.Text = "";
                }
            }
        }

        void HeightBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                okayButton.PerformClick();
            }
            TextBox s = sender as TextBox;
            if ((!(Char.IsNumber(e.KeyChar) || (e.KeyChar == (char)Keys.Back) || (e.KeyChar == '.'))) || (e.KeyChar == '.' && HeightBox.Text.Contains(".")))
            {
                e.Handled = true;
            }
            else if ((HeightBox.Text == "" && (e.KeyChar == '.')) || (s.SelectedText == HeightBox.Text && e.KeyChar == '.'))
            {
                // Here the zero and point are written directly, so only End is sent to move the
                // caret past them.
                HeightBox.Text = "0.";
                e.Handled = true;
                SendKeys.Send("{END}");
            }
            // Set even for rejected keys and for Enter, so any key in this box changes how a later
            // standard size is applied.
            WidthTyping = false;
            if (checkBox1.Checked)
            {
                double width;
                double height;
                string ans;
                string newText = HeightBox.Text;
                if (e.KeyChar == (char)Keys.Back) //Backspace      
                {
                    if (s.SelectionLength != 0)
                    {
                        newText = newText.Remove(s.SelectionStart, s.SelectionLength);
                    }
                    else if (s.SelectionStart != 0)
                    {
                        newText = newText.Remove(s.SelectionStart - 1, 1);
                    }
                }
                else if (Char.IsNumber(e.KeyChar)) //Numbers
                {
                    newText = newText.Remove(s.SelectionStart, s.SelectionLength).Insert(s.SelectionStart, e.KeyChar.ToString());
                }
                if (newText != "")
                {
                    height = Convert.ToDouble(newText);
                    // For example, a 300 by 600 start and a typed height of 150 give a width of
                    // 300.
                    width = (((initWidth * height) / initHeight));
                    ans = (Math.Round(width, 2)).ToString();
                    if (ans != null)
                    {
                        widthBox.Text = ans;
                    }
                    else
                    {
                        widthBox.Text = "";
                    }
                }
                else
                {
                    widthBox.Text = "";
                }
            }          
        }

        void sizeCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The cast expects a HeadingCombo, which holds for the three items added in the
            // constructor.
            HeadingCombo i = (HeadingCombo)(sizeCombo.SelectedItem); sizeCombo.SelectedItem = i;
            double height = i.Height; double width = i.Width;
            double shownSize;
            double otherSize;
            string ans;
            string ansW;
            // Fills the width from the preset when it is at least the height or when the height
            // box has been typed in, otherwise fills the height; the other box always follows the
            // starting ratio, even with the check box cleared. For example, a 300 by 600 start and
            // a preset width of 200 give a height of 100.
            if (width >= height || !WidthTyping)
            {
                widthBox.Text = Math.Round(width, 2).ToString();
                // The other size comes from the rounded text just written, not from the raw preset
                // value.
                shownSize = Convert.ToDouble(widthBox.Text);
                otherSize = ((initHeight * shownSize) / initWidth);
                ansW = (Math.Round(otherSize, 2)).ToString();
                if (ansW != null)
                {
                    HeightBox.Text = ansW;
                }
                else
                {
                    HeightBox.Text = "";
                }
            }
            else
            {
                HeightBox.Text = Math.Round(height, 2).ToString();
                shownSize = Convert.ToDouble(HeightBox.Text);
                otherSize = ((initWidth * shownSize) / initHeight);
                ans = (Math.Round(otherSize, 2)).ToString();
                if (ans != null)
                {
                    widthBox.Text = ans;
                }
                else
                {
                    widthBox.Text = "";
                }
            }
        }

        public double ImageHeight
        {
            get
            {
                // An emptied box keeps the starting size.
                return HeightBox.Text == "" ? initHeight : Convert.ToDouble(HeightBox.Text);
            }
        }
        public double ImageWidth
        {
            get {
                return widthBox.Text == "" ? initWidth : Convert.ToDouble(widthBox.Text);
            }
        }
    }
}
