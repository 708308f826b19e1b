using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IfacesEnumsStructsClasses;
using Caldelin;
using Caldelin.Config;
using Caldelin.Net;
using Caldelin.Types;
using TIP.Enums;
using TIP.MenuItem;
using TIP.Save;
using TIP.Spell;
using TIP.UI.Format;
using TIP.UI.Table;
using TIP.Widget;

namespace TIP.UI
{
	/// <summary>
	/// The window in which an entry is written and published: a new entry, a comment on a
	/// comment target, or an edit of an entry, on one server. It hosts the editor with its
	/// toolbars and context menu, the title, project and labels, the attachments, and publishes
	/// the result through the server's API.
	/// </summary>
	public partial class Compose : Form
	{
		/// <summary>
		/// Content to load; the editor takes it on its next DocumentComplete and sets this to null.
		/// </summary>
		public PublishData pubData;
		/// <summary>
		/// Set by callers when the content comes from the server for editing.
		/// </summary>
		public bool fromEdit;
		public AutoSaveClass autoSaveClass;
		/// <summary>
		/// The same object as PublishContext; the editor publishes pasted and dropped content
		/// through it.
		/// </summary>
		public PublishContext pctx;
		/// <summary>
		/// Whether the editor marks misspelt words as the user types; on when a speller is given.
		/// </summary>
		public bool AutoCheckMisspell;

		private ComposeType type_;
		private Server server_;
		private string commentTarget_;
		private string editTarget_;
		private NotifyIcon trayIcon_;
		private AutoSpell spell_;
		private NewServerMenu serverMenu_;
		private bool loaded_ = false;
		private string findWord_ = "";

		#region Constructors

		/// <summary>
		/// A new entry on the default server.
		/// </summary>
		public Compose(NotifyIcon trayIcon, AutoSpell spell)
			: this(null, null, null, null, trayIcon, spell)
		{
		}

		public Compose(Server server, NotifyIcon trayIcon, AutoSpell spell)
			: this(server, null, null, null, trayIcon, spell)
		{
		}

		/// <summary>
		/// A comment on commentTarget.
		/// </summary>
		public Compose(Server server, string commentTarget, NotifyIcon trayIcon, AutoSpell spell)
			: this(server, commentTarget, null, null, trayIcon, spell)
		{
		}

		/// <summary>
		/// An edit of editTarget, locked to its project; commentTarget is set when the entry is
		/// itself a comment. A null server means the default server.
		/// </summary>
		public Compose(Server server, string commentTarget, string editTarget, Project project, NotifyIcon trayIcon, AutoSpell spell)
		{
			InitializeComponent();
			this.server_ = (server != null) ? server : ConfigurationManager.DefaultServer;
			this.commentTarget_ = commentTarget;
			this.editTarget_ = editTarget;
			this.type_ = (editTarget != null) ? ComposeType.EDIT : (commentTarget != null) ? ComposeType.COMMENT : ComposeType.NEW;
			this.trayIcon_ = trayIcon;
			// The tray program hands over its speller only when misspelt words are to be marked as
			// the user types; the editor's context menu offers suggestions and synonyms either way.
			this.spell_ = (spell != null) ? spell : new AutoSpell();
			this.AutoCheckMisspell = (spell != null);

			// Callers fill the attachments, title, project, labels and publish context before the
			// window is shown, so these are joined here.
			this.autoSaveClass = new AutoSaveClass();
			this.pctx = new PublishContext(this);
			this.editor.PCTX = this.pctx;
			this.editor.InitPCTX();
			this.editor.AttachmentControl = this.AttachmentsView;
			this.editor.ProgressPanel = this.progressPanel;

			// The mode is set before the server, whose setter loads the projects for that mode.
			switch (this.type_)
			{
				case ComposeType.NEW:
					this.projectSelect.Initialize(ProjectPermission.Post, false);
					break;
				case ComposeType.COMMENT:
					this.projectSelect.InitializeForComment(commentTarget);
					break;
				case ComposeType.EDIT:
					this.projectSelect.InitializeForEdit(project);
					break;
			}
			this.projectSelect.ProjectSelectRefreshed += new ProjectSelectRefreshedHandler(HandleProjectsRefreshed);
			this.projectSelect.ProjectChanged += new ProjectChangedHandler(HandleProjectChanged);
			this.labelTargetText.Labels = this.pctx.Labels;
			this.labelTargetText.ProjectSelect = this.projectSelect;
			this.labelSource.Labels = this.pctx.Labels;

			this.serverMenu_ = new NewServerMenu(this.ServerMenu, 2);
			this.serverMenu_.ServerClicked += new NewServerClickedHandler(ChangeServer);
			this.serverMenu_.UpdateServers(ConfigurationManager.ServerConfigs, this.server_, "compose");
			this.ChangeServer(this.server_);

			if (ConfigurationManager.ToolbarStyle == "advanced")
			{
				this.AdvancedEditorButton_Click(null, null);
			}
		}

		#endregion Constructors

		/// <summary>
		/// Joins the editor, the toolbars and autosave to this window. It must run before the
		/// browser loads its first document, since DocumentComplete reads what it sets up; it runs
		/// at most once, and Show runs it when the caller did not. The editor then has the
		/// browser's document, as the control has one once created, so content can go in before
		/// the window is shown.
		/// </summary>
		public void SCLoad()
		{
			if (this.loaded_)
				return;
			this.loaded_ = true;
			this.editor.initEditor(this, this.spell_, this.autoSaveClass);
			this.editor.Doc = (IHTMLDocument2)this.editor.cEXWB1.WebbrowserObject.Document;
			this.simpleToolbar.init(this.editor, this);
			this.advancedToolbar.init(this.editor, this);
			this.autoSaveClass.InitLocals(this.editor.Doc, this.StatusStripText, this.AttachmentsControl, this);
		}

		/// <summary>
		/// The window's handle is made before its controls load, so the editor is joined in time
		/// also when Show comes without SCLoad. When the editor loads its page, what went into
		/// its document before (a selection published from the tray) is loaded with it.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			SCLoad();
			if (!this.editor.Created && this.pubData == null && !String.IsNullOrEmpty(this.Content))
				this.pubData = new PublishData(this.Content, PublishSource.Comment);
			base.OnHandleCreated(e);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// The editor's spelling and autosave timers would go on ticking on a closed document.
			this.editor.autoSaveTimer.Stop();
			this.editor.spellTimer.Stop();
			base.OnFormClosed(e);
		}

		#region Properties

		public string Title
		{
			get { return this.TitleText.Text; }
			set { this.TitleText.Text = value; }
		}

		/// <summary>
		/// The HTML of the document's body. Set before the document has loaded, it is loaded with
		/// it.
		/// </summary>
		public string Content
		{
			get { return this.editor.Doc.body.innerHTML; }
			set
			{
				if (this.editor.Doc != null)
					this.editor.Doc.body.innerHTML = value;
				else
					this.pubData = new PublishData(value, PublishSource.Comment);
			}
		}

		public Project Project
		{
			get { return this.projectSelect.Project; }
			set { this.projectSelect.Project = value; }
		}

		/// <summary>
		/// The chosen labels as the server writes them, "group:label, group:label".
		/// </summary>
		public string Labels
		{
			get { return Caldelin.Types.Label.Labels2String(this.pctx.Labels.SelectedLabels); }
			set { this.pctx.Labels.SelectedLabels = Caldelin.Types.Label.String2Labels(this.Project, value); }
		}

		public PublishContext PublishContext
		{
			get { return this.pctx; }
		}

		public IAttachmentsControl AttachmentsControl
		{
			get { return this.AttachmentsView; }
		}

		public Server Server
		{
			get { return this.server_; }
		}

		/// <summary>
		/// The context menu's Cut, Copy and Paste, kept in line with the document by IconStatus.
		/// </summary>
		public ToolStripMenuItem CutCMTX
		{
			get { return this.ctxmItemArray[31]; }
		}

		public ToolStripMenuItem CopyCMTX
		{
			get { return this.ctxmItemArray[30]; }
		}

		public ToolStripMenuItem PasteCMTX
		{
			get { return this.ctxmItemArray[32]; }
		}

		#endregion Properties

		#region Servers and projects

		private void ChangeServer(Server server)
		{
			this.server_ = server;
			this.projectSelect.Server = server;
			this.labelSource.AsyncRefresh(server);
			this.serverMenu_.UpdateState(server);
			string[] names = { "New Entry", "Edit Entry", "Comment" };
			this.Text = names[(int)this.type_] + " - " + server.Name;
		}

		private void HandleProjectsRefreshed(IProjectSelect select)
		{
			this.labelSource.Projects = select.Projects;
		}

		private void HandleProjectChanged(IProjectSelect select, Project project)
		{
			this.labelSource.Project = project;
		}

		private void SettingsMenu_Click(object sender, EventArgs e)
		{
			RuntimeContext.ShowSettingsDialog();
		}

		#endregion Servers and projects

		#region Publish

		/// <summary>
		/// Sends the entry to the server, opens the page the server shows it on and closes the
		/// window; a failure is shown and the window stays open.
		/// </summary>
		private void PublishButton_Click(object sender, EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				// A manual publish downloads and attaches the images the body links to.
				this.pctx.BeginPublish((string)null, PublishType.MANUAL);
				Entry entry = new Entry();
				entry.Project = this.Project;
				entry.Title = this.Title;
				entry.Body = this.Content;
				entry.Labels = this.Labels;
				entry.Attachments = this.AttachmentsControl.Attachments;
				entry.CommentTarget = this.commentTarget_;
				entry.EditTarget = this.editTarget_;
				entry.pubAsDraft = this.DraftCheck.Checked;
				PublishResponse response = this.server_.Configuration.ServerAPI.Publish(entry);
				this.pctx.CompletePublish();
				RuntimeContext.LaunchInBrowser(response.DisplayUrl);
				this.Close();
			}
			catch (Exception ex)
			{
				DebugLog.Write("Error in TIP.UI.Compose.PublishButton_Click " + ex.ToString());
				MessageBox.Show(this, ex.Message, "Publish Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		#endregion Publish

		#region Files

		private void NewMenu_Click(object sender, EventArgs e)
		{
			new Compose(this.server_, this.trayIcon_, this.AutoCheckMisspell ? this.spell_ : null).Show();
		}

		private void OpenMenu_Click(object sender, EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = "tip files (*.tip)|*.tip";
			if (dialog.ShowDialog(this) == DialogResult.OK)
				OpenFromFileClicked(dialog.FileName);
		}

		private void SaveMenu_Click(object sender, EventArgs e)
		{
			this.autoSaveClass.saveToolStripMenuItem_Click(sender, e);
		}

		private void SaveAsMenu_Click(object sender, EventArgs e)
		{
			this.autoSaveClass.FileMenuSaveAs_Click(sender, e);
		}

		private void CloseMenu_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// The full spelling check, which asks about each misspelt word in its dialog.
		/// </summary>
		private void SpellingMenu_Click(object sender, EventArgs e)
		{
			this.editor.autoSpell.CheckSpelling(this.editor);
		}

		/// <summary>
		/// Loads a .tip file: its title, server, project, attachments and body. Saving then goes
		/// on into the file and its folder.
		/// </summary>
		public void OpenFromFileClicked(string path)
		{
			TIPSavedFile file = new TIPSavedFile(path, false);
			this.autoSaveClass = new AutoSaveClass(Path.GetDirectoryName(path), path);
			this.autoSaveClass.HasBeenSavedAs = true;
			this.autoSaveClass.InitLocals(this.editor.Doc, this.StatusStripText, this.AttachmentsControl, this);
			this.editor.AutoSave = this.autoSaveClass;

			foreach (Server server in ConfigurationManager.Servers)
			{
				if (server.Name == file.ServerName)
					ChangeServer(server);
			}
			this.Title = file.Title;
			this.Project = new Project(this.server_, file.ProjectName);
			this.AttachmentsControl.Attachments = new AttachmentSet();
			foreach (string attachment in file.Attachments)
				this.AttachmentsControl.Attachments.Add(attachment, AttachmentSource.LocalDisk);

			// LoadHTMLFix loads a new document and waits for it, so from inside the first
			// DocumentComplete it would run again; before the editor has loaded its page (the
			// window not shown yet) the body goes in with that page as it stands.
			if (this.editor.Created)
				this.editor.LoadHTMLFix(file.Content);
			else
				this.pubData = new PublishData(file.Content, PublishSource.Comment);
			OpenClass.addOpenRecent(path);
		}

		#endregion Files

		#region Pictures, widgets, tables

		/// <summary>
		/// Captures a region of the screen into the autosave folder and attaches it. For a new
		/// window (not shown yet) the picture is loaded with the document; otherwise the window
		/// hides while the screen is captured and the picture goes in at the caret.
		/// </summary>
		public void DoScreenCapture(Screen screen, bool isNew)
		{
			ScreenCapture capture = new ScreenCapture();
			// GDI+ writes the picture and takes the path as it stands, so it gets this system's
			// separators.
			string name = this.autoSaveClass.AutoSavePath.Replace('\\', Path.DirectorySeparatorChar) + "ScreenCapture";
			for (int i = 1; File.Exists(name + "." + capture.Ext); i++)
				name = this.autoSaveClass.AutoSavePath + "ScreenCapture[" + i + "]";
			capture.FilePath = name;

			if (!isNew)
				this.Hide();
			if (capture.CaptureFrom(screen))
			{
				Attachment att = this.AttachmentsControl.Attachments.Add(name + "." + capture.Ext, AttachmentSource.UserAdded);
				if (isNew)
					this.pubData = new PublishData(PublishSource.ScreenCapture, att);
				else
					InsertImage(att.Path);
			}
			if (!isNew)
				this.Show();
		}

		/// <summary>
		/// Resizes the selected picture, or inserts one from a file when none is selected.
		/// </summary>
		public void EditPictureButton_Click(object sender, EventArgs e)
		{
			if (this.editor.selectedItem == SelectedItem.Image && this.editor.SelectedImage != null)
			{
				IHTMLImgElement img = (IHTMLImgElement)this.editor.SelectedImage;
				ImageSize size = new ImageSize(img.height, img.width);
				if (size.ShowDialog(this) == DialogResult.OK)
				{
					img.height = (int)size.ImageHeight;
					img.width = (int)size.ImageWidth;
				}
			}
			else
			{
				InsertPicture();
			}
		}

		private void InsertPicture()
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = "Pictures|*.gif;*.jpg;*.jpeg;*.png;*.bmp";
			if (dialog.ShowDialog(this) == DialogResult.OK)
				InsertImage(this.editor.FileCopyAndAttach(dialog.FileName));
		}

		/// <summary>
		/// Puts an attached picture in at the caret, marked as the editor marks its images.
		/// </summary>
		private void InsertImage(string path)
		{
			IHTMLElement img = this.editor.Doc.createElement("IMG");
			((IHTMLImgElement)img).src = "file:///" + path.Replace("\\", "/").Replace(" ", "%20");
			img.setAttribute("caldelin_tokentype", "image", 0);
			img.id = path;
			this.editor.PasteIntoSelection(img.outerHTML, img);
		}

		/// <summary>
		/// Edits the selected widget with the definition named by its token type, or offers the
		/// widget definitions to insert a new one at the caret.
		/// </summary>
		public void WidgetClick(object sender, EventArgs e)
		{
			IHTMLElement selected = this.editor.SelectedImage;
			if (this.editor.selectedItem == SelectedItem.Widget && selected != null)
			{
				ShowWidgetForm(selected.getAttribute("caldelin_tokentype", 0).ToString(), selected);
				return;
			}
			ContextMenuStrip menu = new ContextMenuStrip();
			foreach (string sheet in Directory.GetFiles(Application.StartupPath + @"\Widget\XMLSheets"))
			{
				string type = Path.GetFileName(sheet);
				menu.Items.Add(Path.GetFileNameWithoutExtension(sheet), null, delegate { ShowWidgetForm(type, null); });
			}
			menu.Show(Cursor.Position);
		}

		/// <summary>
		/// A new widget is read from its sheet's file name; one being edited from its token type
		/// (WidgetForm adds ".xml") and the values between "[[ /type" and " ]]".
		/// </summary>
		private void ShowWidgetForm(string type, IHTMLElement selected)
		{
			string values = null;
			if (selected != null)
			{
				values = (string)selected.getAttribute("caldelin_rs", 0);
				int start = values.IndexOf("/" + type) + type.Length + 1;
				values = values.Substring(start, values.LastIndexOf(" ]]") - start);
			}
			WidgetForm form = new WidgetForm(this.editor.Doc, this.AttachmentsControl.Attachments, type, selected == null, values);
			if (!form.needClose && form.ShowDialog(this) == DialogResult.OK)
			{
				if (selected != null)
					selected.outerHTML = form.returnElem.outerHTML;
				else
					this.editor.PasteIntoSelection(form.returnElem.outerHTML, form.returnElem);
			}
		}

		/// <summary>
		/// Inserts the table the dialog describes at the caret. Its number is the first one no id
		/// in the document uses yet.
		/// </summary>
		public void InsertTable()
		{
			frmTable props = new frmTable();
			props.ShowDialog(this);
			if (props.m_Result == DialogResult.OK)
			{
				int id = 1;
				while ((this.editor.Doc.body.innerHTML ?? "").Contains("CaldelinHTMLTable" + id))
					id++;
				this.editor.currentTable.AppendTable(props.m_Cols, props.m_Rows, props.m_BorderSize, props.m_Alignment, props.m_CellPadding,
					props.m_CellSpacing, props.m_WidthPercent, props.m_WidthPixels, props.m_BackColor, props.m_BorderColor, id);
			}
		}

		#endregion Pictures, widgets, tables

		#region Toolbars and colours

		/// <summary>
		/// Switches between the simple and the advanced toolbar; later windows open with the one
		/// chosen last.
		/// </summary>
		public void AdvancedEditorButton_Click(object sender, EventArgs e)
		{
			bool advanced = !this.advancedToolbar.Visible;
			this.advancedToolbar.Visible = advanced;
			this.simpleToolbar.Visible = !advanced;
			ConfigurationManager.ToolbarStyle = advanced ? "advanced" : "simple";
		}

		/// <summary>
		/// The text formatting buttons are off while a picture or widget is selected.
		/// </summary>
		public void DisableButtonsOnImgSelect(bool disable)
		{
			this.simpleToolbar.disableForImage(disable);
		}

		public void FontColorClick()
		{
			ShowPalette(this.FontColPalette);
		}

		public void HighlightColorClick()
		{
			ShowPalette(this.HighlightColPalette);
		}

		/// <summary>
		/// Shows a palette over the top of the document; choosing a colour, or leaving it, hides it.
		/// </summary>
		private void ShowPalette(ColorPalette palette)
		{
			palette.Location = new Point(this.editor.Left + 4, this.editor.Top + 4);
			palette.Show();
			palette.BringToFront();
			palette.Focus();
		}

		private void FontColorBox_Click(object sender, EventArgs e)
		{
			FontColorClick();
		}

		private void HighlightColorBox_Click(object sender, EventArgs e)
		{
			HighlightColorClick();
		}

		private void Palette_Leave(object sender, EventArgs e)
		{
			((Control)sender).Hide();
		}

		/// <summary>
		/// Shows the text and highlight colours at the caret in the colour boxes.
		/// </summary>
		public void ChangeColorBoxes()
		{
			this.FontColorBox.BackColor = DocumentColor("ForeColor", this.FontColPalette);
			this.HighlightColorBox.BackColor = DocumentColor("BackColor", this.HighlightColPalette);
		}

		/// <summary>
		/// The document gives a colour as a BGR number or as a "#rrggbb" string.
		/// </summary>
		private Color DocumentColor(string command, ColorPalette palette)
		{
			object value = this.editor.Doc.queryCommandValue(command);
			if (value is int)
				return ColorTranslator.FromWin32((int)value);
			return palette.HexStringToColor(Convert.ToString(value));
		}

		#endregion Toolbars and colours

		#region Find

		/// <summary>
		/// Keeps the find box at the top right of the document.
		/// </summary>
		public void MoveFindLocation()
		{
			this.FindPanel.Location = new Point(this.editor.Right - this.FindPanel.Width - SystemInformation.VerticalScrollBarWidth, this.editor.Top);
			this.FindPanel.BringToFront();
		}

		private void FindPanel_VisibleChanged(object sender, EventArgs e)
		{
			MoveFindLocation();
		}

		/// <summary>
		/// Every occurrence of the typed word is highlighted; the box turns red when there is none.
		/// </summary>
		private void FindTextBox_TextChanged(object sender, EventArgs e)
		{
			this.editor.UnHighlightWord(this.findWord_);
			this.findWord_ = this.FindTextBox.Text;
			this.editor.HighlightWord(this.findWord_);
		}

		/// <summary>
		/// Enter selects the next occurrence, Escape closes the box.
		/// </summary>
		private void FindTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				this.editor.SearchForWord(this.FindTextBox.Text);
				e.SuppressKeyPress = true;
			}
			else if (e.KeyCode == Keys.Escape)
			{
				FindCloseButton_Click(sender, e);
			}
		}

		private void FindCloseButton_Click(object sender, EventArgs e)
		{
			this.editor.UnHighlightWord(this.findWord_);
			this.FindPanel.Visible = false;
		}

		#endregion Find

		#region Progress

		/// <summary>
		/// Shows the progress panel over the middle of the document; callable from any thread.
		/// </summary>
		public void ShowProgressPanel()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new VoidDelegate(ShowProgressPanel));
				return;
			}
			this.progressPanel.Location = new Point(this.editor.Left + (this.editor.Width - this.progressPanel.Width) / 2,
				this.editor.Top + (this.editor.Height - this.progressPanel.Height) / 2);
			this.progressPanel.Visible = true;
			this.progressPanel.BringToFront();
		}

		/// <summary>
		/// Callable from any thread.
		/// </summary>
		public void HideProgressPanel()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new VoidDelegate(HideProgressPanel));
				return;
			}
			this.progressPanel.Visible = false;
		}

		#endregion Progress

		#region Context menu

		/// <summary>
		/// Runs the clicked context menu item; the editor decides which items show. Items with a
		/// Tag run it as a document command.
		/// </summary>
		private void ctxmItem_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem item = (ToolStripMenuItem)sender;
			if (item.Tag != null)
			{
				this.editor.Doc.execCommand((string)item.Tag, false, null);
				return;
			}
			CurrentTable table = this.editor.currentTable;
			switch (Array.IndexOf(this.ctxmItemArray, item))
			{
				case 0: NewMenu_Click(sender, e); break;
				case 2: table.cutTableRow(); break;
				case 3: table.copyTableRow(); break;
				// A paste without an event pastes the clipboard's picture.
				case 5: this.editor.m_docelemevents_elemonpaste(null, null); break;
				case 6: InsertPicture(); break;
				case 7: this.editor.LinkWord(); break;
				case 8: this.AttachmentsControl.ShowAddAttachmentDialog(); break;
				case 9: this.labelSource.Visible = true; break;
				case 10: RuntimeContext.LaunchInBrowser(this.server_.Configuration.Url + "/rs/search"); break;
				case 11: InsertTable(); break;
				case 15: table.MergeTableCells(); break;
				case 17: table.pasteTableRowBefore(); break;
				case 18: table.pasteTableRowAfter(); break;
				case 19: table.insertColumnBefore(); break;
				case 20: table.insertColumnAfter(); break;
				case 21: table.splitMergedTableCells(); break;
				case 26: table.removeColumn(); break;
				case 29: table.deleteRow(); break;
				case 34: EditPictureButton_Click(sender, e); break;
				case 35: WidgetClick(sender, e); break;
			}
		}

		private void TableProperties_Click(object sender, EventArgs e)
		{
			this.editor.currentTable.tableProperties();
		}

		#endregion Context menu
	}
}
