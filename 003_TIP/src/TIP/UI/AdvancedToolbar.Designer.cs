using System;
using System.Windows.Forms;
using TIP.Properties;

namespace TIP.UI
{
	partial class AdvancedToolbar
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.EditToolStrip = new System.Windows.Forms.ToolStrip();
			this.FontStyleComboBox = new System.Windows.Forms.ToolStripComboBox();
			this.FontFamilyComboBox = new System.Windows.Forms.ToolStripComboBox();
			this.FontSizeComboBox = new System.Windows.Forms.ToolStripComboBox();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.CutButtonEdit = new System.Windows.Forms.ToolStripButton();
			this.CopyButtonEdit = new System.Windows.Forms.ToolStripButton();
			this.PasteButtonEdit = new System.Windows.Forms.ToolStripButton();
			this.UndoButtonEdit = new System.Windows.Forms.ToolStripButton();
			this.RedoButtonEdit = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.ForeColorButton = new System.Windows.Forms.ToolStripButton();
			this.BackColorButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.editBoldIcon = new System.Windows.Forms.ToolStripButton();
			this.editItalicIcon = new System.Windows.Forms.ToolStripButton();
			this.editUnderlineIcon = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.editNumberIcon = new System.Windows.Forms.ToolStripButton();
			this.editBulletIcon = new System.Windows.Forms.ToolStripButton();
			this.OutdentButton = new System.Windows.Forms.ToolStripButton();
			this.IndentButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.LinkButton = new System.Windows.Forms.ToolStripButton();
			this.NoLinkButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.TableDropDown = new System.Windows.Forms.ToolStripDropDownButton();
			this.insertTableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.tablePropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteTableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.rowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.insertRowAboveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.insertRowBelowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteRowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.rowPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.columnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.insertColumnLeftToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.insertColumnRightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteColumnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cellToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cellPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mergeCellsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.splitCellToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.PictureButton = new System.Windows.Forms.ToolStripButton();
			this.editWidget = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.SimpleEditorButton = new System.Windows.Forms.ToolStripButton();
			this.EditToolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// EditToolStrip
			// 
			this.EditToolStrip.AutoSize = false;
			this.EditToolStrip.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.EditToolStrip.Dock = System.Windows.Forms.DockStyle.Fill;
			this.EditToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.EditToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.FontStyleComboBox,
            this.FontFamilyComboBox,
            this.FontSizeComboBox,
            this.toolStripSeparator1,
            this.CutButtonEdit,
            this.CopyButtonEdit,
            this.PasteButtonEdit,
            this.UndoButtonEdit,
            this.RedoButtonEdit,
            this.toolStripSeparator2,
            this.ForeColorButton,
            this.BackColorButton,
            this.toolStripSeparator3,
            this.editBoldIcon,
            this.editItalicIcon,
            this.editUnderlineIcon,
            this.toolStripSeparator4,
            this.editNumberIcon,
            this.editBulletIcon,
            this.OutdentButton,
            this.IndentButton,
            this.toolStripSeparator5,
            this.LinkButton,
            this.NoLinkButton,
            this.toolStripSeparator6,
            this.TableDropDown,
            this.PictureButton,
            this.editWidget,
            this.toolStripSeparator7,
            this.SimpleEditorButton});
			this.EditToolStrip.Location = new System.Drawing.Point(0, 0);
			this.EditToolStrip.Name = "EditToolStrip";
			this.EditToolStrip.Padding = new System.Windows.Forms.Padding(5, 0, 1, 0);
			this.EditToolStrip.Size = new System.Drawing.Size(920, 26);
			this.EditToolStrip.Stretch = true;
			this.EditToolStrip.TabIndex = 23;
			// 
			// FontStyleComboBox
			// 
			this.FontStyleComboBox.Name = "FontStyleComboBox";
			this.FontStyleComboBox.Size = new System.Drawing.Size(110, 25);
			this.FontStyleComboBox.Text = "Font Style";
			this.FontStyleComboBox.ToolTipText = "Font Style";
			this.FontStyleComboBox.ComboBox.SelectionChangeCommitted += new System.EventHandler(this.FontStyleComboBox_SelectionChangeCommitted);
			// 
			// FontFamilyComboBox
			// 
			this.FontFamilyComboBox.Name = "FontFamilyComboBox";
			this.FontFamilyComboBox.Size = new System.Drawing.Size(120, 25);
			this.FontFamilyComboBox.Text = "Font Family";
			this.FontFamilyComboBox.ToolTipText = "Font Family";
			this.FontFamilyComboBox.ComboBox.SelectionChangeCommitted += new System.EventHandler(this.FontFamilyComboBox_SelectionChangeCommitted);
			// 
			// FontSizeComboBox
			// 
			this.FontSizeComboBox.Name = "FontSizeComboBox";
			this.FontSizeComboBox.Size = new System.Drawing.Size(80, 25);
			this.FontSizeComboBox.Text = "Font Size";
			this.FontSizeComboBox.ToolTipText = "Font Size";
			this.FontSizeComboBox.ComboBox.SelectionChangeCommitted += new System.EventHandler(this.FontSizeComboBox_SelectionChangeCommitted);
			// 
			// CutButtonEdit
			// 
			this.CutButtonEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.CutButtonEdit.Image = global::TIP.Properties.Resources.Cut;
			this.CutButtonEdit.Name = "CutButtonEdit";
			this.CutButtonEdit.Tag = "Cut";
			this.CutButtonEdit.ToolTipText = "Cut";
			this.CutButtonEdit.Click += new System.EventHandler(this.Command_Click);
			// 
			// CopyButtonEdit
			// 
			this.CopyButtonEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.CopyButtonEdit.Image = global::TIP.Properties.Resources.Copy;
			this.CopyButtonEdit.Name = "CopyButtonEdit";
			this.CopyButtonEdit.Tag = "Copy";
			this.CopyButtonEdit.ToolTipText = "Copy";
			this.CopyButtonEdit.Click += new System.EventHandler(this.Command_Click);
			// 
			// PasteButtonEdit
			// 
			this.PasteButtonEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.PasteButtonEdit.Image = global::TIP.Properties.Resources.Paste;
			this.PasteButtonEdit.Name = "PasteButtonEdit";
			this.PasteButtonEdit.Tag = "Paste";
			this.PasteButtonEdit.ToolTipText = "Paste";
			this.PasteButtonEdit.Click += new System.EventHandler(this.Command_Click);
			// 
			// UndoButtonEdit
			// 
			this.UndoButtonEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.UndoButtonEdit.Image = global::TIP.Properties.Resources.Undo;
			this.UndoButtonEdit.Name = "UndoButtonEdit";
			this.UndoButtonEdit.Tag = "Undo";
			this.UndoButtonEdit.ToolTipText = "Undo";
			this.UndoButtonEdit.Click += new System.EventHandler(this.Command_Click);
			// 
			// RedoButtonEdit
			// 
			this.RedoButtonEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.RedoButtonEdit.Image = global::TIP.Properties.Resources.Redo;
			this.RedoButtonEdit.Name = "RedoButtonEdit";
			this.RedoButtonEdit.Tag = "Redo";
			this.RedoButtonEdit.ToolTipText = "Redo";
			this.RedoButtonEdit.Click += new System.EventHandler(this.Command_Click);
			// 
			// ForeColorButton
			// 
			this.ForeColorButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ForeColorButton.Image = global::TIP.Properties.Resources.FontColor;
			this.ForeColorButton.Name = "ForeColorButton";
			this.ForeColorButton.ToolTipText = "Font color";
			this.ForeColorButton.Click += new System.EventHandler(this.ForeColorButton_Click);
			// 
			// BackColorButton
			// 
			this.BackColorButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.BackColorButton.Image = global::TIP.Properties.Resources.HighlighterIcon;
			this.BackColorButton.Name = "BackColorButton";
			this.BackColorButton.ToolTipText = "Backround color";
			this.BackColorButton.Click += new System.EventHandler(this.BackColorButton_Click);
			// 
			// editBoldIcon
			// 
			this.editBoldIcon.CheckOnClick = true;
			this.editBoldIcon.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.editBoldIcon.Image = global::TIP.Properties.Resources.Bold;
			this.editBoldIcon.Name = "editBoldIcon";
			this.editBoldIcon.Tag = "Bold";
			this.editBoldIcon.ToolTipText = "Bold";
			this.editBoldIcon.Click += new System.EventHandler(this.Command_Click);
			// 
			// editItalicIcon
			// 
			this.editItalicIcon.CheckOnClick = true;
			this.editItalicIcon.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.editItalicIcon.Image = global::TIP.Properties.Resources.Italics;
			this.editItalicIcon.Name = "editItalicIcon";
			this.editItalicIcon.Tag = "Italic";
			this.editItalicIcon.ToolTipText = "Italic";
			this.editItalicIcon.Click += new System.EventHandler(this.Command_Click);
			// 
			// editUnderlineIcon
			// 
			this.editUnderlineIcon.CheckOnClick = true;
			this.editUnderlineIcon.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.editUnderlineIcon.Image = global::TIP.Properties.Resources.Underline;
			this.editUnderlineIcon.Name = "editUnderlineIcon";
			this.editUnderlineIcon.Tag = "Underline";
			this.editUnderlineIcon.ToolTipText = "Underline";
			this.editUnderlineIcon.Click += new System.EventHandler(this.Command_Click);
			// 
			// editNumberIcon
			// 
			this.editNumberIcon.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.editNumberIcon.Image = global::TIP.Properties.Resources.listnumbers;
			this.editNumberIcon.Name = "editNumberIcon";
			this.editNumberIcon.Tag = "InsertOrderedList";
			this.editNumberIcon.ToolTipText = "Number";
			this.editNumberIcon.Click += new System.EventHandler(this.Command_Click);
			// 
			// editBulletIcon
			// 
			this.editBulletIcon.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.editBulletIcon.Image = global::TIP.Properties.Resources.listbullets;
			this.editBulletIcon.Name = "editBulletIcon";
			this.editBulletIcon.Tag = "InsertUnorderedList";
			this.editBulletIcon.ToolTipText = "Bullet";
			this.editBulletIcon.Click += new System.EventHandler(this.Command_Click);
			// 
			// OutdentButton
			// 
			this.OutdentButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.OutdentButton.Image = global::TIP.Properties.Resources.outdent;
			this.OutdentButton.Name = "OutdentButton";
			this.OutdentButton.Tag = "Outdent";
			this.OutdentButton.ToolTipText = "Outdent";
			this.OutdentButton.Click += new System.EventHandler(this.Command_Click);
			// 
			// IndentButton
			// 
			this.IndentButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.IndentButton.Image = global::TIP.Properties.Resources.indent;
			this.IndentButton.Name = "IndentButton";
			this.IndentButton.Tag = "Indent";
			this.IndentButton.ToolTipText = "Indent";
			this.IndentButton.Click += new System.EventHandler(this.Command_Click);
			// 
			// LinkButton
			// 
			this.LinkButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.LinkButton.Image = global::TIP.Properties.Resources.link;
			this.LinkButton.Name = "LinkButton";
			this.LinkButton.Tag = "CreateLink";
			this.LinkButton.ToolTipText = "Link";
			this.LinkButton.Click += new System.EventHandler(this.Command_Click);
			// 
			// NoLinkButton
			// 
			this.NoLinkButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.NoLinkButton.Image = global::TIP.Properties.Resources.nolink;
			this.NoLinkButton.Name = "NoLinkButton";
			this.NoLinkButton.Tag = "Unlink";
			this.NoLinkButton.ToolTipText = "Unlink";
			this.NoLinkButton.Click += new System.EventHandler(this.Command_Click);
			// 
			// TableDropDown
			// 
			this.TableDropDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.TableDropDown.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.insertTableToolStripMenuItem,
            this.tablePropertiesToolStripMenuItem,
            this.deleteTableToolStripMenuItem,
            this.rowToolStripMenuItem,
            this.columnToolStripMenuItem,
            this.cellToolStripMenuItem});
			this.TableDropDown.Image = global::TIP.Properties.Resources.Table;
			this.TableDropDown.Name = "TableDropDown";
			this.TableDropDown.Size = new System.Drawing.Size(29, 23);
			this.TableDropDown.ToolTipText = "Table";
			// 
			// insertTableToolStripMenuItem
			// 
			this.insertTableToolStripMenuItem.Name = "insertTableToolStripMenuItem";
			this.insertTableToolStripMenuItem.Text = "Insert Table...";
			this.insertTableToolStripMenuItem.Click += new System.EventHandler(this.insertTableToolStripMenuItem_Click);
			// 
			// tablePropertiesToolStripMenuItem
			// 
			this.tablePropertiesToolStripMenuItem.Name = "tablePropertiesToolStripMenuItem";
			this.tablePropertiesToolStripMenuItem.Text = "Table Properties...";
			this.tablePropertiesToolStripMenuItem.Click += new System.EventHandler(this.tablePropertiesToolStripMenuItem_Click);
			// 
			// deleteTableToolStripMenuItem
			// 
			this.deleteTableToolStripMenuItem.Name = "deleteTableToolStripMenuItem";
			this.deleteTableToolStripMenuItem.Text = "Delete Table";
			this.deleteTableToolStripMenuItem.Click += new System.EventHandler(this.deleteTableToolStripMenuItem_Click);
			// 
			// rowToolStripMenuItem
			// 
			this.rowToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.insertRowAboveToolStripMenuItem,
            this.insertRowBelowToolStripMenuItem,
            this.deleteRowToolStripMenuItem,
            this.rowPropertiesToolStripMenuItem});
			this.rowToolStripMenuItem.Name = "rowToolStripMenuItem";
			this.rowToolStripMenuItem.Text = "Row";
			// 
			// insertRowAboveToolStripMenuItem
			// 
			this.insertRowAboveToolStripMenuItem.Name = "insertRowAboveToolStripMenuItem";
			this.insertRowAboveToolStripMenuItem.Text = "Insert Row Above";
			this.insertRowAboveToolStripMenuItem.Click += new System.EventHandler(this.insertRowAboveToolStripMenuItem_Click);
			// 
			// insertRowBelowToolStripMenuItem
			// 
			this.insertRowBelowToolStripMenuItem.Name = "insertRowBelowToolStripMenuItem";
			this.insertRowBelowToolStripMenuItem.Text = "Insert Row Below";
			this.insertRowBelowToolStripMenuItem.Click += new System.EventHandler(this.insertRowBelowToolStripMenuItem_Click);
			// 
			// deleteRowToolStripMenuItem
			// 
			this.deleteRowToolStripMenuItem.Name = "deleteRowToolStripMenuItem";
			this.deleteRowToolStripMenuItem.Text = "Delete Row";
			this.deleteRowToolStripMenuItem.Click += new System.EventHandler(this.deleteRowToolStripMenuItem_Click);
			// 
			// rowPropertiesToolStripMenuItem
			// 
			this.rowPropertiesToolStripMenuItem.Name = "rowPropertiesToolStripMenuItem";
			this.rowPropertiesToolStripMenuItem.Text = "Row Properties...";
			this.rowPropertiesToolStripMenuItem.Click += new System.EventHandler(this.rowPropertiesToolStripMenuItem_Click);
			// 
			// columnToolStripMenuItem
			// 
			this.columnToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.insertColumnLeftToolStripMenuItem,
            this.insertColumnRightToolStripMenuItem,
            this.deleteColumnToolStripMenuItem});
			this.columnToolStripMenuItem.Name = "columnToolStripMenuItem";
			this.columnToolStripMenuItem.Text = "Column";
			// 
			// insertColumnLeftToolStripMenuItem
			// 
			this.insertColumnLeftToolStripMenuItem.Name = "insertColumnLeftToolStripMenuItem";
			this.insertColumnLeftToolStripMenuItem.Text = "Insert Column Left";
			this.insertColumnLeftToolStripMenuItem.Click += new System.EventHandler(this.insertColumnLeftToolStripMenuItem_Click);
			// 
			// insertColumnRightToolStripMenuItem
			// 
			this.insertColumnRightToolStripMenuItem.Name = "insertColumnRightToolStripMenuItem";
			this.insertColumnRightToolStripMenuItem.Text = "Insert Column Right";
			this.insertColumnRightToolStripMenuItem.Click += new System.EventHandler(this.insertColumnRightToolStripMenuItem_Click);
			// 
			// deleteColumnToolStripMenuItem
			// 
			this.deleteColumnToolStripMenuItem.Name = "deleteColumnToolStripMenuItem";
			this.deleteColumnToolStripMenuItem.Text = "Delete Column";
			this.deleteColumnToolStripMenuItem.Click += new System.EventHandler(this.deleteColumnToolStripMenuItem_Click);
			// 
			// cellToolStripMenuItem
			// 
			this.cellToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cellPropertiesToolStripMenuItem,
            this.mergeCellsToolStripMenuItem,
            this.splitCellToolStripMenuItem});
			this.cellToolStripMenuItem.Name = "cellToolStripMenuItem";
			this.cellToolStripMenuItem.Text = "Cell";
			// 
			// cellPropertiesToolStripMenuItem
			// 
			this.cellPropertiesToolStripMenuItem.Name = "cellPropertiesToolStripMenuItem";
			this.cellPropertiesToolStripMenuItem.Text = "Cell Properties...";
			this.cellPropertiesToolStripMenuItem.Click += new System.EventHandler(this.cellPropertiesToolStripMenuItem_Click);
			// 
			// mergeCellsToolStripMenuItem
			// 
			this.mergeCellsToolStripMenuItem.Name = "mergeCellsToolStripMenuItem";
			this.mergeCellsToolStripMenuItem.Text = "Merge Cells";
			this.mergeCellsToolStripMenuItem.Click += new System.EventHandler(this.mergeCellsToolStripMenuItem_Click);
			// 
			// splitCellToolStripMenuItem
			// 
			this.splitCellToolStripMenuItem.Name = "splitCellToolStripMenuItem";
			this.splitCellToolStripMenuItem.Text = "Split Cell";
			this.splitCellToolStripMenuItem.Click += new System.EventHandler(this.splitCellToolStripMenuItem_Click);
			// 
			// PictureButton
			// 
			this.PictureButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.PictureButton.Image = global::TIP.Properties.Resources.Picture;
			this.PictureButton.Name = "PictureButton";
			this.PictureButton.ToolTipText = "Insert/Edit Picture";
			this.PictureButton.Click += new System.EventHandler(this.PictureButton_Click);
			// 
			// editWidget
			// 
			this.editWidget.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.editWidget.Image = global::TIP.Properties.Resources.widget;
			this.editWidget.Name = "editWidget";
			this.editWidget.ToolTipText = "Insert Widget";
			this.editWidget.Click += new System.EventHandler(this.editWidget_Click);
			// 
			// SimpleEditorButton
			// 
			this.SimpleEditorButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.SimpleEditorButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
			this.SimpleEditorButton.Name = "SimpleEditorButton";
			this.SimpleEditorButton.Size = new System.Drawing.Size(87, 16);
			this.SimpleEditorButton.Text = "Use Simple Editor";
			this.SimpleEditorButton.Click += new System.EventHandler(this.SimpleEditorButton_Click);
			// 
			// AdvancedToolbar
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.Controls.Add(this.EditToolStrip);
			this.Name = "AdvancedToolbar";
			this.Size = new System.Drawing.Size(920, 26);
			this.EditToolStrip.ResumeLayout(false);
			this.EditToolStrip.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		private ToolStrip EditToolStrip;
		public System.Windows.Forms.ToolStripComboBox FontStyleComboBox;
		public System.Windows.Forms.ToolStripComboBox FontFamilyComboBox;
		public System.Windows.Forms.ToolStripComboBox FontSizeComboBox;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		public System.Windows.Forms.ToolStripButton CutButtonEdit;
		public System.Windows.Forms.ToolStripButton CopyButtonEdit;
		public System.Windows.Forms.ToolStripButton PasteButtonEdit;
		public System.Windows.Forms.ToolStripButton UndoButtonEdit;
		public System.Windows.Forms.ToolStripButton RedoButtonEdit;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton ForeColorButton;
		private System.Windows.Forms.ToolStripButton BackColorButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		public System.Windows.Forms.ToolStripButton editBoldIcon;
		public System.Windows.Forms.ToolStripButton editItalicIcon;
		public System.Windows.Forms.ToolStripButton editUnderlineIcon;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		public System.Windows.Forms.ToolStripButton editNumberIcon;
		public System.Windows.Forms.ToolStripButton editBulletIcon;
		private System.Windows.Forms.ToolStripButton OutdentButton;
		private System.Windows.Forms.ToolStripButton IndentButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripButton LinkButton;
		private System.Windows.Forms.ToolStripButton NoLinkButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripDropDownButton TableDropDown;
		private System.Windows.Forms.ToolStripMenuItem insertTableToolStripMenuItem;
		public System.Windows.Forms.ToolStripMenuItem tablePropertiesToolStripMenuItem;
		public System.Windows.Forms.ToolStripMenuItem deleteTableToolStripMenuItem;
		public System.Windows.Forms.ToolStripMenuItem rowToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem insertRowAboveToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem insertRowBelowToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deleteRowToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem rowPropertiesToolStripMenuItem;
		public System.Windows.Forms.ToolStripMenuItem columnToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem insertColumnLeftToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem insertColumnRightToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deleteColumnToolStripMenuItem;
		public System.Windows.Forms.ToolStripMenuItem cellToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem cellPropertiesToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mergeCellsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem splitCellToolStripMenuItem;
		private System.Windows.Forms.ToolStripButton PictureButton;
		private System.Windows.Forms.ToolStripButton editWidget;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
		private System.Windows.Forms.ToolStripButton SimpleEditorButton;
		private Editor editor;
		private Compose compose;
	}
}
