/*
 * Declares the handlers the application offers to remote callers. PublishAPI reads each delegate
 * from RemoteManager.Remote and passes it with its arguments to Control.Invoke, which binds them
 * by position at run time. A delegate's parameter list must therefore match what PublishAPI passes
 * in count, order and type.
 */
using System.Windows.Forms;

namespace Caldelin.Remote
{
    /// <summary>
    /// The application side of PublishAPI: each handler is run on Control's thread.
    /// </summary>
    public interface IRemoteHandler
    {
        /// <summary>
        /// Invoke runs each handler on the thread that created this control and throws if the
        /// control has no handle yet.
        /// </summary>
        Control Control { get; }
        PublishHandler PublishHandler { get; }
        UrlHandler UrlHandler { get; }
        FromExcel FromExcel { get; }
        FromWord FromWord { get; }
        FromOutlook FromOutlook { get; }
        FromPowerPoint FromPowerPoint { get; }
        FromIE FromIE { get; }
        FromFile FromFile { get; }
        FromFolder FromFolder { get; }
        FromTIPFile FromTIPFile { get; }
        OpenScreenCapture OpenScreenCapture { get; }
        ShowSettings ShowSettings { get; }
    }

    /// <summary>
    /// PublishAPI.Publish always passes null for sourceUrl.
    /// </summary>
    public delegate void PublishHandler(string title, string content, string sourceUrl, string[] files);
    public delegate void UrlHandler(RemoteUrl url);
    public delegate void FromExcel(string title, string content, string[] attachments, bool withOrig);
    public delegate void FromWord(string title, string content, string[] paths, bool withOrig, bool fromSelection);
    public delegate void FromOutlook(string title, string content, string[] attachments, bool withOrig);
    public delegate void FromPowerPoint(string title, int slideNum, string folderPath, bool withOrig);
    public delegate void FromIE(string title, string url, string body, bool attachOrig);
    public delegate void FromFile(string file);
    public delegate void FromFolder(string folder);
    public delegate void FromTIPFile(string file);
    public delegate void OpenScreenCapture();
    public delegate void ShowSettings();
}
