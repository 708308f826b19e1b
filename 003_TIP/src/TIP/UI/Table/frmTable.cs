/*
 * Lays out its rows top to bottom with a running y position, copies the m_ fields into the
 * controls in OnLoad, and on OK copies them back and closes itself. Numbers are clamped into each
 * box's range on the way in, and the one width box serves both modes, with the radio buttons
 * deciding which field receives it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TIP.UI.Table
{
	/// <summary>
	/// Dialog for a new table and for the properties of an existing one. The caller sets the m_
	/// fields before ShowDialog and reads them back when m_Result is OK. The width is given either
	/// in percent (radioChecked, m_WidthPercent such as "50%") or in pixels (m_WidthPixels, 0 for
	/// none); colours are HTML colours such as "#ff0000", empty for none.
	/// </summary>
	public class frmTable : Form
	{
		public int m_Rows = 2;
		public int m_Cols = 2;
		public int m_BorderSize = 1;
		public int m_CellPadding = 2;
		public int m_CellSpacing = 0;
		public string m_Alignment = "";
		public string m_WidthPercent = "100%";
		public int m_WidthPixels = 0;
		public bool radioChecked = true;
		public string m_BackColor = "";
		public string m_BorderColor = "";
		public DialogResult m_Result = DialogResult.Cancel;

		private NumericUpDown rowsBox;
		private NumericUpDown colsBox;
		private NumericUpDown borderBox;
		private NumericUpDown paddingBox;
		private NumericUpDown spacingBox;
		private ComboBox alignBox;
		private RadioButton percentButton;
		private RadioButton pixelsButton;
		private NumericUpDown widthBox;
		private TextBox backColorBox;
		private TextBox borderColorBox;
		private Button okButton;
		private Button cancelButton;
		/// <summary>
		/// Layout cursor for the next row; each AddRow moves it 28 down. Starting at 12, the rows
		/// end at 290, which puts the buttons at 298 and makes the client area 333 high.
		/// </summary>
		private int y = 12;

		public frmTable()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.rowsBox = AddNumber("Rows:", 1, 100);
			this.colsBox = AddNumber("Columns:", 1, 100);
			this.borderBox = AddNumber("Border size:", 0, 100);
			this.paddingBox = AddNumber("Cell padding:", 0, 100);
			this.spacingBox = AddNumber("Cell spacing:", 0, 100);

			this.alignBox = new ComboBox();
			this.alignBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.alignBox.Items.AddRange(new object[] { "", "left", "center", "right" });
			AddRow("Alignment:", this.alignBox);

			this.percentButton = new RadioButton();
			this.percentButton.Text = "Width in percent";
			this.percentButton.Location = new Point(12, y);
			this.percentButton.Size = new Size(120, 20);
			this.pixelsButton = new RadioButton();
			this.pixelsButton.Text = "in pixels";
			this.pixelsButton.Location = new Point(140, y);
			this.pixelsButton.Size = new Size(112, 20);
			this.Controls.Add(this.percentButton);
			this.Controls.Add(this.pixelsButton);
			y += 26;
			this.widthBox = AddNumber("Width:", 0, 10000);

			this.backColorBox = AddColor("Background colour:");
			this.borderColorBox = AddColor("Border colour:");

			this.okButton = new Button();
			this.okButton.Location = new Point(96, y + 8);
			this.okButton.Size = new Size(75, 23);
			this.okButton.Text = "OK";
			this.okButton.Click += new EventHandler(this.okButton_Click);
			this.cancelButton = new Button();
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(177, y + 8);
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.Text = "Cancel";
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);

			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(264, y + 43);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Insert Table";
			this.ResumeLayout(false);
		}

		private void AddRow(string caption, Control box)
		{
			System.Windows.Forms.Label l = new System.Windows.Forms.Label();
			l.Text = caption;
			l.Location = new Point(12, y + 3);
			l.Size = new Size(124, 16);
			box.Location = new Point(140, y);
			box.Size = new Size(112, 21);
			this.Controls.Add(l);
			this.Controls.Add(box);
			y += 28;
		}

		private NumericUpDown AddNumber(string caption, int min, int max)
		{
			NumericUpDown box = new NumericUpDown();
			box.Minimum = min;
			box.Maximum = max;
			AddRow(caption, box);
			return box;
		}

		/// <summary>
		/// A text box for an HTML colour, with a button beside it that picks one.
		/// </summary>
		private TextBox AddColor(string caption)
		{
			TextBox box = new TextBox();
			AddRow(caption, box);
			box.Width = 84;
			Button pick = new Button();
			pick.Text = "...";
			// Reads box.Top, which AddRow has just set; the text box, 84 wide, ends at 224, and
			// this 24-wide button at 228 ends at 252, the right edge of the other boxes.
			pick.Location = new Point(228, box.Top);
			pick.Size = new Size(24, 21);
			pick.Click += delegate
			{
				ColorDialog dialog = new ColorDialog();
				if (dialog.ShowDialog(this) == DialogResult.OK)
					box.Text = ColorTranslator.ToHtml(Color.FromArgb(dialog.Color.ToArgb()));
			};
			this.Controls.Add(pick);
			return box;
		}

		/// <summary>
		/// For an existing table, whose rows and columns are changed with the row and column
		/// commands instead.
		/// </summary>
		public void DisallowRowColChanges()
		{
			// The boxes still show and return the values set in OnLoad, so m_Rows and m_Cols come
			// back unchanged apart from clamping.
			rowsBox.Enabled = false;
			colsBox.Enabled = false;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			SetNumber(rowsBox, m_Rows);
			SetNumber(colsBox, m_Cols);
			SetNumber(borderBox, m_BorderSize);
			SetNumber(paddingBox, m_CellPadding);
			SetNumber(spacingBox, m_CellSpacing);
			int i = alignBox.FindStringExact(m_Alignment == null ? "" : m_Alignment.ToLower());
			alignBox.SelectedIndex = i >= 0 ? i : 0;
			percentButton.Checked = radioChecked;
			pixelsButton.Checked = !radioChecked;
			string width = radioChecked ? m_WidthPercent : m_WidthPixels.ToString();
			int n;
			// TrimEnd drops trailing '%', 'p' and 'x', so "50%" gives 50 and "640px" gives 640;
			// text that still fails to parse leaves the box at its current value.
			if (width != null && int.TryParse(width.TrimEnd('%', 'p', 'x'), out n))
				SetNumber(widthBox, n);
			backColorBox.Text = m_BackColor;
			borderColorBox.Text = m_BorderColor;
		}

		private static void SetNumber(NumericUpDown box, int value)
		{
			// NumericUpDown.Value throws outside Minimum to Maximum, so the value is clamped
			// first: 0 rows becomes 1, and a width of 20000 becomes 10000.
			box.Value = Math.Max(box.Minimum, Math.Min(box.Maximum, value));
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			m_Rows = (int)rowsBox.Value;
			m_Cols = (int)colsBox.Value;
			m_BorderSize = (int)borderBox.Value;
			m_CellPadding = (int)paddingBox.Value;
			m_CellSpacing = (int)spacingBox.Value;
			m_Alignment = (string)alignBox.SelectedItem;
			radioChecked = percentButton.Checked;
			// Only one width field carries the value: percent mode with 50 gives "50%" and 0
			// pixels, while pixel mode with 600 gives "" and 600.
			m_WidthPercent = radioChecked ? (int)widthBox.Value + "%" : "";
			m_WidthPixels = radioChecked ? 0 : (int)widthBox.Value;
			m_BackColor = backColorBox.Text.Trim();
			m_BorderColor = borderColorBox.Text.Trim();
			m_Result = DialogResult.OK;
			this.DialogResult = DialogResult.OK;
		}
	}
}
