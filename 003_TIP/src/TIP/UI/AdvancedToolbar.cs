using System;
using System.Drawing;
using System.Windows.Forms;
using TIP.UI.Table;

namespace TIP.UI
{
	/// <summary>
	/// The full editing toolbar: style, family and size boxes, clipboard and undo, formatting,
	/// lists, links, the table menu, pictures and widgets. IconStatus keeps its buttons and boxes
	/// in line with the document.
	/// </summary>
	public partial class AdvancedToolbar : UserControl
	{
		public AdvancedToolbar()
		{
			InitializeComponent();
			// Entries follow the order of the cases in Editor.FontStyleChanged; each carries the
			// font, style and size that UpdateFonts.UpdateFontStyle compares with the caret's.
			this.FontStyleComboBox.Items.AddRange(new object[] {
				new HeadingCombo("Regular Text", new Font("Verdana", 8.25F), "Heading", 2),
				new HeadingCombo("Code", new Font("Courier New", 8.25F), "Heading", 2),
				new HeadingCombo("Quote", new Font("Verdana", 8.25F, FontStyle.Italic), "Heading", 2),
				new HeadingCombo("Big", new Font("Verdana", 8.25F, FontStyle.Bold), "Heading", 5),
				new HeadingCombo("Bigger", new Font("Verdana", 8.25F, FontStyle.Bold), "Heading", 4),
				new HeadingCombo("Big Bold", new Font("Verdana", 8.25F, FontStyle.Bold), "Heading", 3),
				new HeadingCombo("Big Bold Italic", new Font("Verdana", 8.25F, FontStyle.Bold | FontStyle.Italic), "Heading", 3),
				new HeadingCombo("Just Big", new Font("Verdana", 8.25F), "Heading", 3),
				new HeadingCombo("Smaller", new Font("Verdana", 8.25F), "Heading", 1.25)});
			foreach (FontFamily family in FontFamily.Families)
			{
				if (family.IsStyleAvailable(FontStyle.Regular))
					this.FontFamilyComboBox.Items.Add(new HeadingCombo(family.Name, new Font(family, 8.25F), "FontType"));
			}
			// The HTML font sizes 1 to 7.
			int[] points = { 8, 10, 12, 14, 18, 24, 36 };
			for (int i = 0; i < points.Length; i++)
				this.FontSizeComboBox.Items.Add(new HeadingCombo((i + 1) + " (" + points[i] + " pt)", this.Font, "Heading", i + 1));
		}

		/// <summary>
		/// Sets the editor and compose objects the toolbar works on; must run before any button
		/// can be clicked, as for SimpleToolbar.
		/// </summary>
		public void init(Editor editor, Compose compose)
		{
			this.compose = compose;
			this.editor = editor;
		}

		#region Font boxes
		// Only a choice the user commits applies a font: the committed flag tells the editor so,
		// while IconStatus clears it before it sets the boxes from the document.
		private void FontStyleComboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{
			this.editor.FontStyleSelectionCommitted = true;
			this.editor.FontStyleChanged(this.FontStyleComboBox.SelectedIndex);
		}

		private void FontFamilyComboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{
			this.editor.FontFamilySelectionCommitted = true;
			this.editor.FontFamilyChanged(this.FontFamilyComboBox.SelectedItem as HeadingCombo);
		}

		private void FontSizeComboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{
			this.editor.FontSizeSelectionCommitted = true;
			this.editor.FontSizeChanged(this.FontSizeComboBox.SelectedItem as HeadingCombo);
		}
		#endregion

		#region Editor button clicks
		/// <summary>
		/// The buttons whose Tag names a document command (Cut, Bold, Indent, CreateLink...) all
		/// run it here; the link button's shows the browser's link dialog, which asks for the URL.
		/// </summary>
		private void Command_Click(object sender, EventArgs e)
		{
			this.editor.Doc.execCommand((string)((ToolStripItem)sender).Tag, sender == this.LinkButton, null);
		}

		private void ForeColorButton_Click(object sender, EventArgs e)
		{
			this.compose.FontColorClick();
		}

		private void BackColorButton_Click(object sender, EventArgs e)
		{
			this.compose.HighlightColorClick();
		}

		private void PictureButton_Click(object sender, EventArgs e)
		{
			compose.EditPictureButton_Click(sender, e);
		}

		private void editWidget_Click(object sender, EventArgs e)
		{
			compose.WidgetClick(sender, e);
		}

		/// <summary>
		/// Switches back to the simple toolbar through compose, as SimpleToolbar's Advanced
		/// Editor button switches here.
		/// </summary>
		private void SimpleEditorButton_Click(object sender, EventArgs e)
		{
			compose.AdvancedEditorButton_Click(sender, e);
		}
		#endregion

		#region Table menu
		private void insertTableToolStripMenuItem_Click(object sender, EventArgs e)
		{
			compose.InsertTable();
		}

		private void tablePropertiesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.editor.currentTable.tableProperties();
		}

		private void deleteTableToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.editor.currentTable.deleteTable();
		}

		private void insertRowAboveToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.editor.currentTable.insertRowBefore();
		}

		private void insertRowBelowToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.editor.currentTable.insertRowAfter();
		}

		private void deleteRowToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.editor.currentTable.deleteRow();
		}

		private void rowPropertiesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.editor.currentTable.tableRowProperties();
		}

		private void insertColumnLeftToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.editor.currentTable.insertColumnBefore();
		}

		private void insertColumnRightToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.editor.currentTable.insertColumnAfter();
		}

		private void deleteColumnToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.editor.currentTable.removeColumn();
		}

		private void cellPropertiesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.editor.currentTable.tableCellProperties();
		}

		private void mergeCellsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.editor.currentTable.MergeTableCells();
		}

		private void splitCellToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.editor.currentTable.splitMergedTableCells();
		}
		#endregion

		#region properties
		/// <summary>
		/// These expose the formatting buttons under the names IconStatus uses for them; each
		/// returns the same field as its edit*Icon name.
		/// </summary>
		public ToolStripButton ItalicButtonAdvanced
		{
			get { return this.editItalicIcon; }
		}

		public ToolStripButton UnderlineButtonAdvanced
		{
			get { return this.editUnderlineIcon; }
		}

		public ToolStripButton OrderedListAdvanced
		{
			get { return this.editNumberIcon; }
		}

		public ToolStripButton UnorderedListAdvanced
		{
			get { return this.editBulletIcon; }
		}
		#endregion

		public void EnableWidget(bool Enable)
		{
			this.editWidget.Enabled = Enable;
		}

		public void EnablePicture(bool Enable)
		{
			this.PictureButton.Enabled = Enable;
		}
	}
}
