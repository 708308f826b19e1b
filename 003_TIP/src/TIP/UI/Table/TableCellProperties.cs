/*
 * Builds two caption and drop-down rows with AddRow, puts the caller's hAlign and vAlign into them
 * when the form loads, and on OK writes the chosen items back and closes itself by setting
 * DialogResult. Cancel leaves both fields as they were and Okay at Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TIP.UI.Table
{
	/// <summary>
	/// Dialog for the horizontal and vertical alignment of table cells. The caller sets hAlign and
	/// vAlign before ShowDialog and reads them back when Okay is OK; an empty value means no
	/// alignment.
	/// </summary>
	public class TableCellProperties : Form
	{
		public string hAlign = "";
		public string vAlign = "";
		public DialogResult Okay = DialogResult.Cancel;

		protected ComboBox hAlignBox;
		protected ComboBox vAlignBox;
		protected Button okButton;
		protected Button cancelButton;

		public TableCellProperties()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.hAlignBox = new ComboBox();
			this.vAlignBox = new ComboBox();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.SuspendLayout();

			AddRow("Horizontal alignment:", this.hAlignBox, 12);
			this.hAlignBox.Items.AddRange(new object[] { "", "left", "center", "right" });
			AddRow("Vertical alignment:", this.vAlignBox, 40);
			this.vAlignBox.Items.AddRange(new object[] { "", "top", "middle", "bottom", "baseline" });

			this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.okButton.Location = new Point(96, 76);
			this.okButton.Size = new Size(75, 23);
			this.okButton.Text = "OK";
			this.okButton.Click += new EventHandler(this.okButton_Click);

			this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(177, 76);
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.Text = "Cancel";

			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(264, 111);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Cell Properties";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Places a caption and its drop-down list on one line at y.
		/// </summary>
		protected void AddRow(string caption, ComboBox box, int y)
		{
			System.Windows.Forms.Label l = new System.Windows.Forms.Label();
			l.Text = caption;
			l.Location = new Point(12, y + 3);
			l.Size = new Size(124, 16);
			box.DropDownStyle = ComboBoxStyle.DropDownList;
			box.Location = new Point(140, y);
			box.Size = new Size(112, 21);
			this.Controls.Add(l);
			this.Controls.Add(box);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			SelectValue(hAlignBox, hAlign);
			SelectValue(vAlignBox, vAlign);
		}

		private static void SelectValue(ComboBox box, string value)
		{
			// Lower-cases the value and looks it up as a whole entry: "Center" finds index 2,
			// while null or an unknown value such as "justify" falls back to index 0, the blank
			// entry.
			int i = box.FindStringExact(value == null ? "" : value.ToLower());
			box.SelectedIndex = i >= 0 ? i : 0;
		}

		protected virtual void okButton_Click(object sender, EventArgs e)
		{
			hAlign = (string)hAlignBox.SelectedItem;
			vAlign = (string)vAlignBox.SelectedItem;
			Okay = DialogResult.OK;
			// The OK button has no DialogResult of its own, so this assignment is what closes a
			// modal dialog.
			this.DialogResult = DialogResult.OK;
		}
	}
}
