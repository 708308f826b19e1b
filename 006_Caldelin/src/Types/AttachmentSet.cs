using System;
using System.Collections;

namespace Caldelin.Types
{
    /// <summary>
    /// Where an attachment came from.
    /// </summary>
    public enum AttachmentSource
    {
        SERVER,
        OUTLOOK,
        LocalDisk,
        Editor,
        Excel,
        WordOriginal,
        WordDocument,
        Publish,
        UserAdded,
        OriginalWebPage,
        Embedded
    }

    /// <summary>
    /// The attachments of one entry. Each attachment added without a number gets the next free
    /// one, never below MinAttachmentNumber, so new attachments do not clash with those already
    /// stored on the server.
    /// </summary>
    public class AttachmentSet : IEnumerable
    {
        private ArrayList attachments_ = new ArrayList();
        private int minNumber_ = 1;

        /// <summary>
        /// Raised after an attachment is added or removed, on the thread that changed the set.
        /// </summary>
        public event EventHandler Changed;

        public AttachmentSet()
        {
        }

        public int Count
        {
            get { return attachments_.Count; }
        }

        public int MinAttachmentNumber
        {
            get { return minNumber_; }
            set { minNumber_ = value; }
        }

        public Attachment Add(Attachment attachment)
        {
            if (attachment.Number == 0)
            {
                int next = minNumber_;
                foreach (Attachment a in attachments_)
                {
                    if (a.Number >= next) next = a.Number + 1;
                }
                attachment.Number = next;
            }
            attachments_.Add(attachment);
            if (Changed != null) Changed(this, EventArgs.Empty);
            return attachment;
        }

        public void Remove(Attachment attachment)
        {
            attachments_.Remove(attachment);
            if (Changed != null) Changed(this, EventArgs.Empty);
        }

        public Attachment Add(string path, AttachmentSource source)
        {
            return Add(new Attachment(path, source));
        }

        public void Add(string[] paths, AttachmentSource source)
        {
            foreach (string path in paths)
            {
                Add(path, source);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return attachments_.GetEnumerator();
        }
    }
}
