namespace TIP.UI
{
	partial class Compose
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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.menuStrip = new System.Windows.Forms.MenuStrip();
			this.FileMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.NewMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.OpenMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.SaveMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.SaveAsMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.SpellingMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.fileSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.CloseMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.ServerMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.SettingsMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.serverSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.headerPanel = new System.Windows.Forms.Panel();
			this.TitleLabel = new System.Windows.Forms.Label();
			this.TitleText = new System.Windows.Forms.TextBox();
			this.PublishButton = new System.Windows.Forms.Button();
			this.ProjectLabel = new System.Windows.Forms.Label();
			this.projectSelect = new TIP.UI.ProjectSelect();
			this.LabelsLabel = new System.Windows.Forms.Label();
			this.labelTargetText = new TIP.UI.Labels.LabelTargetText();
			this.DraftCheck = new System.Windows.Forms.CheckBox();
			this.FontColorBox = new System.Windows.Forms.PictureBox();
			this.HighlightColorBox = new System.Windows.Forms.PictureBox();
			this.simpleToolbar = new TIP.UI.SimpleToolbar();
			this.advancedToolbar = new TIP.UI.AdvancedToolbar();
			this.editorPanel = new System.Windows.Forms.Panel();
			this.editor = new TIP.UI.Editor();
			this.FindPanel = new System.Windows.Forms.Panel();
			this.FindLabel = new System.Windows.Forms.Label();
			this.FindTextBox = new System.Windows.Forms.TextBox();
			this.FindCloseButton = new System.Windows.Forms.Button();
			this.FontColPalette = new TIP.UI.ColorPalette();
			this.HighlightColPalette = new TIP.UI.ColorPalette();
			this.progressPanel = new TIP.UI.ProgressPanel();
			this.labelSource = new TIP.UI.Labels.LabelSource();
			this.AttachmentsView = new TIP.UI.AttachmentsListbox();
			this.statusStrip = new System.Windows.Forms.StatusStrip();
			this.StatusStripText = new System.Windows.Forms.ToolStripStatusLabel();
			this.ctxmBrowser = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.ctxmSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.ctxmSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.ctxmSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripSeparator33 = new System.Windows.Forms.ToolStripSeparator();
			this.TablePropertiesItem = new System.Windows.Forms.ToolStripMenuItem();
			// The editor shows and enables these by index; see Editor's context menu handler.
			this.ctxmItemArray = new System.Windows.Forms.ToolStripMenuItem[36];
			for (int i = 0; i < this.ctxmItemArray.Length; i++)
			{
				this.ctxmItemArray[i] = new System.Windows.Forms.ToolStripMenuItem();
				this.ctxmItemArray[i].Click += new System.EventHandler(this.ctxmItem_Click);
			}
			this.menuStrip.SuspendLayout();
			this.headerPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.FontColorBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.HighlightColorBox)).BeginInit();
			this.editorPanel.SuspendLayout();
			this.FindPanel.SuspendLayout();
			this.statusStrip.SuspendLayout();
			this.ctxmBrowser.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuStrip
			// 
			this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.FileMenu,
            this.ServerMenu});
			this.menuStrip.Location = new System.Drawing.Point(0, 0);
			this.menuStrip.Name = "menuStrip";
			this.menuStrip.Size = new System.Drawing.Size(760, 24);
			this.menuStrip.TabIndex = 0;
			// 
			// FileMenu
			// 
			this.FileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.NewMenu,
            this.OpenMenu,
            this.SaveMenu,
            this.SaveAsMenu,
            this.SpellingMenu,
            this.fileSeparator,
            this.CloseMenu});
			this.FileMenu.Name = "FileMenu";
			this.FileMenu.Text = "&File";
			this.NewMenu.Name = "NewMenu";
			this.NewMenu.Text = "&New Entry";
			this.NewMenu.Click += new System.EventHandler(this.NewMenu_Click);
			this.OpenMenu.Name = "OpenMenu";
			this.OpenMenu.Text = "&Open...";
			this.OpenMenu.Click += new System.EventHandler(this.OpenMenu_Click);
			this.SaveMenu.Name = "SaveMenu";
			this.SaveMenu.Text = "&Save";
			this.SaveMenu.Click += new System.EventHandler(this.SaveMenu_Click);
			this.SaveAsMenu.Name = "SaveAsMenu";
			this.SaveAsMenu.Text = "Save &As...";
			this.SaveAsMenu.Click += new System.EventHandler(this.SaveAsMenu_Click);
			this.SpellingMenu.Name = "SpellingMenu";
			this.SpellingMenu.Text = "Check S&pelling...";
			this.SpellingMenu.Click += new System.EventHandler(this.SpellingMenu_Click);
			this.CloseMenu.Name = "CloseMenu";
			this.CloseMenu.Text = "&Close";
			this.CloseMenu.Click += new System.EventHandler(this.CloseMenu_Click);
			// 
			// ServerMenu
			// 
			// The servers go in after the separator, at index 2.
			this.ServerMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SettingsMenu,
            this.serverSeparator});
			this.ServerMenu.Name = "ServerMenu";
			this.ServerMenu.Text = "S&erver";
			this.SettingsMenu.Name = "SettingsMenu";
			this.SettingsMenu.Text = "&Settings...";
			this.SettingsMenu.Click += new System.EventHandler(this.SettingsMenu_Click);
			// 
			// headerPanel
			// 
			this.headerPanel.Controls.Add(this.TitleLabel);
			this.headerPanel.Controls.Add(this.TitleText);
			this.headerPanel.Controls.Add(this.PublishButton);
			this.headerPanel.Controls.Add(this.ProjectLabel);
			this.headerPanel.Controls.Add(this.projectSelect);
			this.headerPanel.Controls.Add(this.LabelsLabel);
			this.headerPanel.Controls.Add(this.labelTargetText);
			this.headerPanel.Controls.Add(this.DraftCheck);
			this.headerPanel.Controls.Add(this.FontColorBox);
			this.headerPanel.Controls.Add(this.HighlightColorBox);
			this.headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.headerPanel.Name = "headerPanel";
			this.headerPanel.Size = new System.Drawing.Size(760, 60);
			this.headerPanel.TabIndex = 1;
			// 
			// TitleLabel
			// 
			this.TitleLabel.Location = new System.Drawing.Point(8, 10);
			this.TitleLabel.Name = "TitleLabel";
			this.TitleLabel.Size = new System.Drawing.Size(52, 16);
			this.TitleLabel.Text = "&Title:";
			// 
			// TitleText
			// 
			this.TitleText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.TitleText.Location = new System.Drawing.Point(64, 7);
			this.TitleText.Name = "TitleText";
			this.TitleText.Size = new System.Drawing.Size(584, 20);
			this.TitleText.TabIndex = 0;
			// 
			// PublishButton
			// 
			this.PublishButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.PublishButton.Location = new System.Drawing.Point(656, 6);
			this.PublishButton.Name = "PublishButton";
			this.PublishButton.Size = new System.Drawing.Size(96, 23);
			this.PublishButton.TabIndex = 3;
			this.PublishButton.Text = "&Publish";
			this.PublishButton.Click += new System.EventHandler(this.PublishButton_Click);
			// 
			// ProjectLabel
			// 
			this.ProjectLabel.Location = new System.Drawing.Point(8, 36);
			this.ProjectLabel.Name = "ProjectLabel";
			this.ProjectLabel.Size = new System.Drawing.Size(52, 16);
			this.ProjectLabel.Text = "P&roject:";
			// 
			// projectSelect
			// 
			this.projectSelect.Location = new System.Drawing.Point(64, 33);
			this.projectSelect.Name = "projectSelect";
			this.projectSelect.Size = new System.Drawing.Size(188, 21);
			this.projectSelect.TabIndex = 1;
			// 
			// LabelsLabel
			// 
			this.LabelsLabel.Location = new System.Drawing.Point(260, 36);
			this.LabelsLabel.Name = "LabelsLabel";
			this.LabelsLabel.Size = new System.Drawing.Size(44, 16);
			this.LabelsLabel.Text = "&Labels:";
			// 
			// labelTargetText
			// 
			this.labelTargetText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.labelTargetText.Location = new System.Drawing.Point(308, 34);
			this.labelTargetText.Name = "labelTargetText";
			this.labelTargetText.Size = new System.Drawing.Size(340, 20);
			this.labelTargetText.TabIndex = 2;
			// 
			// DraftCheck
			// 
			this.DraftCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.DraftCheck.Location = new System.Drawing.Point(656, 34);
			this.DraftCheck.Name = "DraftCheck";
			this.DraftCheck.Size = new System.Drawing.Size(56, 20);
			this.DraftCheck.TabIndex = 4;
			this.DraftCheck.Text = "&Draft";
			// 
			// FontColorBox
			// 
			this.FontColorBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.FontColorBox.BackColor = System.Drawing.Color.Black;
			this.FontColorBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.FontColorBox.Cursor = System.Windows.Forms.Cursors.Hand;
			this.FontColorBox.Location = new System.Drawing.Point(716, 37);
			this.FontColorBox.Name = "FontColorBox";
			this.FontColorBox.Size = new System.Drawing.Size(14, 14);
			this.FontColorBox.TabStop = false;
			this.FontColorBox.Click += new System.EventHandler(this.FontColorBox_Click);
			// 
			// HighlightColorBox
			// 
			this.HighlightColorBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.HighlightColorBox.BackColor = System.Drawing.Color.White;
			this.HighlightColorBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.HighlightColorBox.Cursor = System.Windows.Forms.Cursors.Hand;
			this.HighlightColorBox.Location = new System.Drawing.Point(736, 37);
			this.HighlightColorBox.Name = "HighlightColorBox";
			this.HighlightColorBox.Size = new System.Drawing.Size(14, 14);
			this.HighlightColorBox.TabStop = false;
			this.HighlightColorBox.Click += new System.EventHandler(this.HighlightColorBox_Click);
			// 
			// simpleToolbar
			// 
			this.simpleToolbar.Dock = System.Windows.Forms.DockStyle.Top;
			this.simpleToolbar.Name = "simpleToolbar";
			this.simpleToolbar.Size = new System.Drawing.Size(760, 26);
			this.simpleToolbar.TabIndex = 2;
			// 
			// advancedToolbar
			// 
			this.advancedToolbar.Dock = System.Windows.Forms.DockStyle.Top;
			this.advancedToolbar.Name = "advancedToolbar";
			this.advancedToolbar.TabIndex = 3;
			this.advancedToolbar.Visible = false;
			// 
			// editorPanel
			// 
			this.editorPanel.Controls.Add(this.FindPanel);
			this.editorPanel.Controls.Add(this.FontColPalette);
			this.editorPanel.Controls.Add(this.HighlightColPalette);
			this.editorPanel.Controls.Add(this.progressPanel);
			this.editorPanel.Controls.Add(this.editor);
			this.editorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.editorPanel.Name = "editorPanel";
			this.editorPanel.TabIndex = 4;
			// 
			// editor
			// 
			this.editor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.editor.Name = "editor";
			this.editor.TabIndex = 0;
			// 
			// FindPanel
			// 
			this.FindPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.FindPanel.Controls.Add(this.FindLabel);
			this.FindPanel.Controls.Add(this.FindTextBox);
			this.FindPanel.Controls.Add(this.FindCloseButton);
			this.FindPanel.Name = "FindPanel";
			this.FindPanel.Size = new System.Drawing.Size(232, 28);
			this.FindPanel.Visible = false;
			this.FindPanel.VisibleChanged += new System.EventHandler(this.FindPanel_VisibleChanged);
			this.FindLabel.Location = new System.Drawing.Point(4, 6);
			this.FindLabel.Name = "FindLabel";
			this.FindLabel.Size = new System.Drawing.Size(32, 16);
			this.FindLabel.Text = "Find:";
			this.FindTextBox.Location = new System.Drawing.Point(38, 3);
			this.FindTextBox.Name = "FindTextBox";
			this.FindTextBox.Size = new System.Drawing.Size(160, 20);
			this.FindTextBox.TabIndex = 0;
			this.FindTextBox.TextChanged += new System.EventHandler(this.FindTextBox_TextChanged);
			this.FindTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FindTextBox_KeyDown);
			this.FindCloseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.FindCloseButton.Location = new System.Drawing.Point(202, 2);
			this.FindCloseButton.Name = "FindCloseButton";
			this.FindCloseButton.Size = new System.Drawing.Size(24, 22);
			this.FindCloseButton.TabIndex = 1;
			this.FindCloseButton.Text = "X";
			this.FindCloseButton.Click += new System.EventHandler(this.FindCloseButton_Click);
			// 
			// FontColPalette
			// 
			this.FontColPalette.Name = "FontColPalette";
			this.FontColPalette.PicBox = this.FontColorBox;
			this.FontColPalette.Visible = false;
			this.FontColPalette.Leave += new System.EventHandler(this.Palette_Leave);
			// 
			// HighlightColPalette
			// 
			this.HighlightColPalette.Command = "BackColor";
			this.HighlightColPalette.DefaultCol = System.Drawing.Color.White;
			this.HighlightColPalette.Name = "HighlightColPalette";
			this.HighlightColPalette.PicBox = this.HighlightColorBox;
			this.HighlightColPalette.Visible = false;
			this.HighlightColPalette.Leave += new System.EventHandler(this.Palette_Leave);
			// 
			// progressPanel
			// 
			this.progressPanel.Name = "progressPanel";
			this.progressPanel.Visible = false;
			// 
			// labelSource
			// 
			this.labelSource.Dock = System.Windows.Forms.DockStyle.Right;
			this.labelSource.Name = "labelSource";
			this.labelSource.Size = new System.Drawing.Size(216, 400);
			this.labelSource.TabIndex = 5;
			// 
			// AttachmentsView
			// 
			this.AttachmentsView.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.AttachmentsView.Name = "AttachmentsView";
			this.AttachmentsView.Size = new System.Drawing.Size(760, 56);
			this.AttachmentsView.TabIndex = 6;
			// 
			// statusStrip
			// 
			this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StatusStripText});
			this.statusStrip.Name = "statusStrip";
			this.statusStrip.Size = new System.Drawing.Size(760, 22);
			this.statusStrip.TabIndex = 7;
			this.StatusStripText.Name = "StatusStripText";
			// 
			// ctxmBrowser
			// 
			this.ctxmItemArray[0].Text = "New Entry";
			this.ctxmItemArray[1].Text = "Table";
			this.ctxmItemArray[1].DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TablePropertiesItem,
            this.ctxmItemArray[19],
            this.ctxmItemArray[20],
            this.ctxmItemArray[15],
            this.ctxmItemArray[21],
            this.ctxmItemArray[2],
            this.ctxmItemArray[3],
            this.ctxmItemArray[4]});
			this.TablePropertiesItem.Text = "Table Properties...";
			this.TablePropertiesItem.Click += new System.EventHandler(this.TableProperties_Click);
			this.ctxmItemArray[2].Text = "Cut Row";
			this.ctxmItemArray[3].Text = "Copy Row";
			// The copied row goes in above or below the current one.
			this.ctxmItemArray[4].Text = "Paste Row";
			this.ctxmItemArray[4].DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxmItemArray[17],
            this.ctxmItemArray[18]});
			this.ctxmItemArray[5].Text = "Paste Special";
			this.ctxmItemArray[6].Text = "Insert Picture...";
			this.ctxmItemArray[7].Text = "Insert Link";
			this.ctxmItemArray[8].Text = "Attach File...";
			this.ctxmItemArray[9].Text = "Insert Label...";
			this.ctxmItemArray[10].Text = "Articles...";
			this.ctxmItemArray[11].Text = "Insert Table...";
			this.ctxmItemArray[15].Text = "Merge Cells";
			this.ctxmItemArray[17].Text = "Insert Row Above";
			this.ctxmItemArray[18].Text = "Insert Row Below";
			this.ctxmItemArray[19].Text = "Insert Column Left";
			this.ctxmItemArray[20].Text = "Insert Column Right";
			this.ctxmItemArray[21].Text = "Split Cell";
			this.ctxmItemArray[22].Tag = "JustifyLeft";
			this.ctxmItemArray[22].Text = "Align Left";
			this.ctxmItemArray[23].Tag = "JustifyCenter";
			this.ctxmItemArray[23].Text = "Center";
			this.ctxmItemArray[24].Tag = "JustifyRight";
			this.ctxmItemArray[24].Text = "Align Right";
			this.ctxmItemArray[25].Tag = "JustifyFull";
			this.ctxmItemArray[25].Text = "Justify";
			this.ctxmItemArray[26].Text = "Delete Column";
			this.ctxmItemArray[27].Tag = "Indent";
			this.ctxmItemArray[27].Text = "Increase Indent";
			this.ctxmItemArray[28].Tag = "Outdent";
			this.ctxmItemArray[28].Text = "Decrease Indent";
			this.ctxmItemArray[29].Text = "Delete Row";
			this.ctxmItemArray[30].Tag = "Copy";
			this.ctxmItemArray[30].Text = "Copy";
			this.ctxmItemArray[31].Tag = "Cut";
			this.ctxmItemArray[31].Text = "Cut";
			this.ctxmItemArray[32].Tag = "Paste";
			this.ctxmItemArray[32].Text = "Paste";
			this.ctxmItemArray[33].Text = "Synonyms";
			this.ctxmItemArray[34].Text = "Picture...";
			this.ctxmItemArray[35].Text = "Widget...";
			this.ctxmBrowser.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxmItemArray[34],
            this.ctxmItemArray[35],
            this.ctxmItemArray[33],
            this.ctxmSeparator1,
            this.ctxmItemArray[31],
            this.ctxmItemArray[30],
            this.ctxmItemArray[32],
            this.ctxmItemArray[5],
            this.ctxmSeparator2,
            this.ctxmItemArray[0],
            this.ctxmItemArray[6],
            this.ctxmItemArray[7],
            this.ctxmItemArray[8],
            this.ctxmItemArray[9],
            this.ctxmItemArray[10],
            this.ctxmItemArray[11],
            this.ctxmSeparator3,
            this.ctxmItemArray[22],
            this.ctxmItemArray[23],
            this.ctxmItemArray[24],
            this.ctxmItemArray[25],
            this.ctxmItemArray[27],
            this.ctxmItemArray[28],
            this.toolStripSeparator33,
            this.ctxmItemArray[1],
            this.ctxmItemArray[26],
            this.ctxmItemArray[29]});
			this.ctxmBrowser.Name = "ctxmBrowser";
			// 
			// Compose
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(760, 560);
			// Docked from the last added inwards: menu and status outermost, the document last.
			this.Controls.Add(this.editorPanel);
			this.Controls.Add(this.labelSource);
			this.Controls.Add(this.AttachmentsView);
			this.Controls.Add(this.advancedToolbar);
			this.Controls.Add(this.simpleToolbar);
			this.Controls.Add(this.headerPanel);
			this.Controls.Add(this.statusStrip);
			this.Controls.Add(this.menuStrip);
			this.MainMenuStrip = this.menuStrip;
			this.Name = "Compose";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "New Entry";
			this.menuStrip.ResumeLayout(false);
			this.menuStrip.PerformLayout();
			this.headerPanel.ResumeLayout(false);
			this.headerPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.FontColorBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.HighlightColorBox)).EndInit();
			this.editorPanel.ResumeLayout(false);
			this.FindPanel.ResumeLayout(false);
			this.FindPanel.PerformLayout();
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			this.ctxmBrowser.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.MenuStrip menuStrip;
		private System.Windows.Forms.ToolStripMenuItem FileMenu;
		private System.Windows.Forms.ToolStripMenuItem NewMenu;
		private System.Windows.Forms.ToolStripMenuItem OpenMenu;
		private System.Windows.Forms.ToolStripMenuItem SaveMenu;
		private System.Windows.Forms.ToolStripMenuItem SaveAsMenu;
		private System.Windows.Forms.ToolStripMenuItem SpellingMenu;
		private System.Windows.Forms.ToolStripSeparator fileSeparator;
		private System.Windows.Forms.ToolStripMenuItem CloseMenu;
		private System.Windows.Forms.ToolStripMenuItem ServerMenu;
		private System.Windows.Forms.ToolStripMenuItem SettingsMenu;
		private System.Windows.Forms.ToolStripSeparator serverSeparator;
		private System.Windows.Forms.Panel headerPanel;
		private System.Windows.Forms.Label TitleLabel;
		private System.Windows.Forms.TextBox TitleText;
		private System.Windows.Forms.Button PublishButton;
		private System.Windows.Forms.Label ProjectLabel;
		private TIP.UI.ProjectSelect projectSelect;
		private System.Windows.Forms.Label LabelsLabel;
		private TIP.UI.Labels.LabelTargetText labelTargetText;
		private System.Windows.Forms.CheckBox DraftCheck;
		private System.Windows.Forms.PictureBox FontColorBox;
		private System.Windows.Forms.PictureBox HighlightColorBox;
		public TIP.UI.SimpleToolbar simpleToolbar;
		public TIP.UI.AdvancedToolbar advancedToolbar;
		private System.Windows.Forms.Panel editorPanel;
		private TIP.UI.Editor editor;
		public System.Windows.Forms.Panel FindPanel;
		private System.Windows.Forms.Label FindLabel;
		public System.Windows.Forms.TextBox FindTextBox;
		private System.Windows.Forms.Button FindCloseButton;
		public TIP.UI.ColorPalette FontColPalette;
		public TIP.UI.ColorPalette HighlightColPalette;
		private TIP.UI.ProgressPanel progressPanel;
		private TIP.UI.Labels.LabelSource labelSource;
		public TIP.UI.AttachmentsListbox AttachmentsView;
		private System.Windows.Forms.StatusStrip statusStrip;
		public System.Windows.Forms.ToolStripStatusLabel StatusStripText;
		public System.Windows.Forms.ContextMenuStrip ctxmBrowser;
		public System.Windows.Forms.ToolStripMenuItem[] ctxmItemArray;
		private System.Windows.Forms.ToolStripSeparator ctxmSeparator1;
		private System.Windows.Forms.ToolStripSeparator ctxmSeparator2;
		private System.Windows.Forms.ToolStripSeparator ctxmSeparator3;
		public System.Windows.Forms.ToolStripSeparator toolStripSeparator33;
		private System.Windows.Forms.ToolStripMenuItem TablePropertiesItem;
	}
}
