using Caldelin.Types;

namespace TIP.Types
{
    /// <summary>
    /// What an attachment dragged from the attachments list carries, under the data format
    /// "AttachmentDataObject".
    /// </summary>
    public interface IAttachmentDataObject
    {
        Attachment Att { get; }
    }

    public class AttachmentDataObject : IAttachmentDataObject
    {
        private Attachment att_;

        public AttachmentDataObject(Attachment att)
        {
            att_ = att;
        }

        public Attachment Att
        {
            get { return att_; }
        }
    }
}
