using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Caldelin.Types;
using TIP.Types;

namespace TIP.UI
{
    /// <summary>
    /// Lists the attachments of the entry by their display names and follows every change of the
    /// set. Delete or the menu's Remove drops the selected one, a double-click opens it, and an
    /// item dragged out carries an AttachmentDataObject, which the editor inserts when it is an
    /// image.
    /// </summary>
    public class AttachmentsListbox : ListBox, IAttachmentsControl
    {
        private AttachmentSet attachments_;
        private Rectangle dragBox_ = Rectangle.Empty;

        public AttachmentsListbox()
        {
            this.IntegralHeight = false;
            this.DisplayMember = "DisplayName";
            this.ContextMenuStrip = new ContextMenuStrip();
            this.ContextMenuStrip.Items.Add("Add...", null, delegate { ShowAddAttachmentDialog(); });
            this.ContextMenuStrip.Items.Add("Remove", null, delegate { RemoveSelected(); });
            this.Attachments = new AttachmentSet();
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AttachmentSet Attachments
        {
            get { return attachments_; }
            set
            {
                if (attachments_ != null)
                    attachments_.Changed -= HandleChanged;
                attachments_ = value;
                attachments_.Changed += HandleChanged;
                Sync();
            }
        }

        public void ShowAddAttachmentDialog()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = true;
            dialog.Title = "Add Attachments";
            if (dialog.ShowDialog(this) == DialogResult.OK)
                attachments_.Add(dialog.FileNames, AttachmentSource.UserAdded);
        }

        public void RemoveSelected()
        {
            Attachment att = SelectedItem as Attachment;
            if (att != null)
                attachments_.Remove(att);
        }

        private void HandleChanged(object sender, EventArgs e)
        {
            // Images downloaded while publishing are added on a worker thread.
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(Sync));
            else
                Sync();
        }

        private void Sync()
        {
            BeginUpdate();
            Items.Clear();
            foreach (Attachment att in attachments_)
                Items.Add(att);
            EndUpdate();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Delete)
                RemoveSelected();
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            Attachment att = SelectedItem as Attachment;
            if (att != null)
                att.Open();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // A drag starts once the mouse leaves this box around the press, so clicks and
            // double-clicks still reach the list.
            Size drag = SystemInformation.DragSize;
            if (IndexFromPoint(e.Location) != ListBox.NoMatches)
                dragBox_ = new Rectangle(e.X - drag.Width / 2, e.Y - drag.Height / 2, drag.Width, drag.Height);
            else
                dragBox_ = Rectangle.Empty;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if ((e.Button & MouseButtons.Left) != 0 && dragBox_ != Rectangle.Empty && !dragBox_.Contains(e.Location))
            {
                dragBox_ = Rectangle.Empty;
                Attachment att = SelectedItem as Attachment;
                if (att != null)
                    DoDragDrop(new DataObject("AttachmentDataObject", new AttachmentDataObject(att)), DragDropEffects.Copy);
            }
        }
    }
}
