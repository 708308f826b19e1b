/*
 * Adds a choice between this row and all rows to the cell alignment dialog. curRow is copied into
 * the radio buttons when the form loads and back out of them when OK is clicked, before the base
 * OK handling runs. A caller therefore sets curRow before showing the dialog and reads it
 * afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TIP.UI.Table
{
	/// <summary>
	/// The cell alignment dialog for rows, with a choice between the current row (curRow true)
	/// and every row of the table.
	/// </summary>
	public class TableRowProperties : TableCellProperties
	{
		public bool curRow = true;

		private RadioButton currentRowButton;
		private RadioButton allRowsButton;

		public TableRowProperties()
		{
			this.currentRowButton = new RadioButton();
			this.allRowsButton = new RadioButton();
			this.currentRowButton.Text = "This row";
			this.currentRowButton.Location = new Point(12, 68);
			this.currentRowButton.Size = new Size(100, 20);
			this.allRowsButton.Text = "All rows";
			this.allRowsButton.Location = new Point(140, 68);
			this.allRowsButton.Size = new Size(100, 20);
			this.Controls.Add(this.currentRowButton);
			this.Controls.Add(this.allRowsButton);
			this.ClientSize = new Size(264, 139);
			this.Text = "Row Properties";
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Both buttons are set from curRow here rather than in the constructor, so they show
			// curRow as it stood when the form loaded.
			currentRowButton.Checked = curRow;
			allRowsButton.Checked = !curRow;
		}

		protected override void okButton_Click(object sender, EventArgs e)
		{
			curRow = currentRowButton.Checked;
			base.okButton_Click(sender, e);
		}
	}
}
