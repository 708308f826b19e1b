/*
 * Plain holders for an outgoing email: a subject, a body and an array of attachments, each
 * attachment naming its file and giving a download URL and a local path.
 */
namespace Caldelin.Net
{
public class EmailAttachment
{
  public string filename = null;
  public string downloadUrl = null;
  public string localPath = null;
}
/// <summary>
/// Summary description for ContentForEmail.
/// </summary>
public class ContentForEmail
{
    public string Subject
    {
        get { return subject_;}
        set	{ subject_ = value; }
    }
    public string Content
    {
        get { return content_;}
        set	{ content_ = value; }
    }
    public EmailAttachment[] Attachments
    {
        get { return attachments_;}
        set { attachments_ = value; }
    }
  
    private string subject_ = null;
    private string content_ = null;
    private EmailAttachment[] attachments_ = null;

}
}
