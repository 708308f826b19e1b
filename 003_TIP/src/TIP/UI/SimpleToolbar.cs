/*
 * A user control that shows a strip of text-formatting buttons for an HTML editor and routes each
 * click to one of two collaborators. The bold, italic, underline, list, indent and link buttons
 * send a command name to the editor's document through execCommand. The color, picture, widget and
 * advanced-editor buttons hand the click to the compose object. Callers must pass both
 * collaborators to init before any click, because the handlers use them directly. Public methods
 * switch buttons on or off, and properties expose the strip and several buttons.
 */
using System;
using System.Windows.Forms;
using TIP.Properties;

namespace TIP.UI
{
	public partial class SimpleToolbar : UserControl
	{
		/// <summary>
		/// Creates the toolbar and makes it visible.
		/// </summary>
		public SimpleToolbar()
		{
			// InitializeComponent creates the strip and its buttons and wires every Click handler;
			// it has to run first, because editToolStrip returns the EditToolStrip field, which is
			// null until then.
			InitializeComponent();
			this.Visible = true;
			this.editToolStrip.Visible = true;
		}

		/// <summary>
		/// Sets the editor and compose objects the toolbar works on.
		/// </summary>
		/// <param name="editor">An editor object.</param>
		/// <param name="compose">A compose object.</param>
		public void init(Editor editor, Compose compose)
		{
			// Both fields stay null until this runs, and the handlers below use them with no null
			// check, so a click before init throws a NullReferenceException.
			this.compose = compose;
			this.editor = editor;
		}

		/// <summary>
		/// Passing true disables the eleven text-formatting buttons and passing false enables them
		/// again; the picture, widget and advanced-editor buttons keep their current state in both
		/// cases.
		/// </summary>
		public void disableForImage(bool disable)
		{
			if (disable)
			{
				this.SimpleBullet.Enabled = false;
				this.SimpleNumber.Enabled = false;				
				this.SimpleBackColor.Enabled = false;
				this.SimpleBold.Enabled = false;
				this.SimpleForeColor.Enabled = false;			
                this.SimpleItalic.Enabled = false;
                this.SimpleLink.Enabled = false;
                this.SimpleNoLink.Enabled = false;
                this.SimpleUnderline.Enabled = false;
                this.SimpleIndent.Enabled = false;
                this.SimpleOutdent.Enabled = false;
			}
			else
			{
                this.SimpleBullet.Enabled = true;
                this.SimpleNumber.Enabled = true;
                this.SimpleBackColor.Enabled = true;
                this.SimpleBold.Enabled = true;
                this.SimpleForeColor.Enabled = true;
                this.SimpleItalic.Enabled = true;
                this.SimpleLink.Enabled = true;
                this.SimpleNoLink.Enabled = true;
                this.SimpleUnderline.Enabled = true;
                this.SimpleIndent.Enabled = true;
                this.SimpleOutdent.Enabled = true;
			}
		}

        #region Basic editor button clicks
		/// <summary>
		/// The two color buttons call compose rather than execCommand, so compose handles picking
		/// and applying the color.
		/// </summary>
		private void SimpleForeColor_Click(object sender, EventArgs e)
        {
            this.compose.FontColorClick();
        }

        private void SimpleBackColor_Click(object sender, EventArgs e)
        {
            this.compose.HighlightColorClick();
        }

		/// <summary>
		/// The second execCommand argument, false, asks for no browser dialog; Bold takes no value,
		/// so null is passed, and the command toggles bold on the current selection.
		/// </summary>
		private void SimpleBold_Click(object sender, EventArgs e)
		{
			this.editor.Doc.execCommand("Bold", false, null);
		}

		private void SimpleItalic_Click(object sender, EventArgs e)
		{
			this.editor.Doc.execCommand("Italic", false, null);
		}

		private void SimpleUnderline_Click(object sender, EventArgs e)
		{
			this.editor.Doc.execCommand("Underline", false, null);
		}

		/// <summary>
		/// InsertOrderedList and InsertUnorderedList each turn the selected paragraphs into a list
		/// of that kind, or back into plain paragraphs if they are already one.
		/// </summary>
		private void SimpleNumber_Click(object sender, EventArgs e)
		{
			this.editor.Doc.execCommand("InsertOrderedList", false, null);
		}

		private void SimpleBullet_Click(object sender, EventArgs e)
		{
			this.editor.Doc.execCommand("InsertUnorderedList", false, null);
		}

		private void SimpleOutdent_Click(object sender, EventArgs e)
		{
			this.editor.Doc.execCommand("Outdent", false, null);
		}

		private void SimpleIndent_Click(object sender, EventArgs e)
		{
			this.editor.Doc.execCommand("Indent", false, null);
		}

		private void SimpleLink_Click(object sender, EventArgs e)
		{
			// The browser's link dialog asks for the URL the selection links to.
			this.editor.Doc.execCommand("CreateLink", true, null);
		}

		private void SimpleNoLink_Click(object sender, EventArgs e)
		{
			this.editor.Doc.execCommand("Unlink", false, null);
		}

        #endregion

		/// <summary>
		/// The original sender and event args go straight to compose, which handles the insert or
		/// edit.
		/// </summary>
		private void PictureButton_Click(object sender, EventArgs e)
		{
			compose.EditPictureButton_Click(sender, e);
		}

		private void editWidget_Click(object sender, EventArgs e)
		{
			compose.WidgetClick(sender, e);
		}

        #region properties
        /// <summary>
        /// Each property reads and writes the designer field directly, so the getter returns the
        /// same button instance the strip shows.
        /// </summary>
        public ToolStrip editToolStrip
        {
            get { return this.EditToolStrip; }
            set { this.EditToolStrip = value; }
        }

        public ToolStripButton BoldButtonEdit
        {
            get { return this.SimpleBold; }
            set { this.SimpleBold = value; }
        }

        public ToolStripButton ItalicButtonEdit
        {
            get { return this.SimpleItalic; }
            set { this.SimpleItalic = value; }
        }

        public ToolStripButton UnderlineButtonEdit
        {
            get { return this.SimpleUnderline; }
            set { this.SimpleUnderline = value; }
        }

        public ToolStripButton OrderedListEdit
        {
            get { return this.SimpleNumber; }
            set { this.SimpleNumber = value; }
        }

        public ToolStripButton UnorderedListEdit
        {
            get { return this.SimpleBullet; }
            set { this.SimpleBullet = value; }
        }
        #endregion

		/// <summary>
		/// Sets editWidget.Enabled to the argument; EnablePicture does the same for the picture
		/// button.
		/// </summary>
		public void EnableWidget(bool Enable)
		{
			if (!Enable)
			{
				this.editWidget.Enabled = false;
			}
			else
			{
				this.editWidget.Enabled = true;
			}
		}

		public void EnablePicture(bool Enable)
		{
			if (!Enable)
			{
				this.PictureButton.Enabled = false;
			}
			else
			{
				this.PictureButton.Enabled = true;
			}
		}

		private void AdvancedEditorButton_Click(object sender, EventArgs e)
		{
			compose.AdvancedEditorButton_Click(sender, e);
		}

        #region Simple button properties
        /// <summary>
        /// Duplicates BoldButtonEdit; both point at the same field.
        /// </summary>
        public ToolStripButton simpleBold
        {
            get { return this.SimpleBold; }
            set { this.SimpleBold = value; }
        }
        /// <summary>
        /// Like simpleBold, these read and write the same fields as ItalicButtonEdit,
        /// UnderlineButtonEdit, OrderedListEdit and UnorderedListEdit.
        /// </summary>
        public ToolStripButton simpleItalic
        {
            get { return this.SimpleItalic; }
            set { this.SimpleItalic = value; }
        }
        public ToolStripButton simpleUnderline
        {
            get { return this.SimpleUnderline; }
            set { this.SimpleUnderline = value; }
        }
        public ToolStripButton simpleNumber
        {
            get { return this.SimpleNumber; }
            set { this.SimpleNumber = value; }
        }
        public ToolStripButton simpleBullet
        {
            get { return this.SimpleBullet; }
            set { this.SimpleBullet = value; }
        }
        #endregion
	}
}
