/*
 * Holds the result of a publish: a CaldelinId and a display URL, both null until set.
 */
namespace Caldelin.Net
{
/// <summary>
/// Summary description for PublishResponse.
/// </summary>
public class PublishResponse
{
    public CaldelinId CaldelinId
    {
        get { return caldelinId_;}
        set	{ caldelinId_ = value; }
    }
  
    public string DisplayUrl
    {
        get { return displayUrl_;}
        set { displayUrl_ = value; }
    }
  
    private CaldelinId caldelinId_ = null;
    private string displayUrl_ = null;
}
}
