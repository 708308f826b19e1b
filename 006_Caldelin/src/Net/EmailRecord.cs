namespace Caldelin.Net
{
/// <summary>
/// Summary description for EmailRecord.
/// </summary>
public class EmailRecord
{
  /// <summary>
  /// All fields start null and are not checked here.
  /// </summary>
  public string entries=null;
  public string to = null;
  public string cc = null;
  public string bcc = null;
  public string from = null;
  public string subject = null;
  public string content = null;
}
}
