using System;

namespace Caldelin.Remote
{
    /// <summary>
    /// The object the publisher serves over remoting. Each call runs the matching handler of
    /// RemoteManager.Remote on its control's thread and returns when the handler has finished.
    /// </summary>
    public class PublishAPI : MarshalByRefObject
    {
        /// <summary>
        /// A null lease never expires, so the served singleton lives as long as the publisher.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Does nothing but answer, so a client can test the connection.
        /// </summary>
        public bool isValid()
        {
            return true;
        }

        public void Url(string url)
        {
            Run(RemoteManager.Remote.UrlHandler, new RemoteUrl(url));
        }

        public void Publish(string title, string content, string[] files)
        {
            Run(RemoteManager.Remote.PublishHandler, title, content, null, files);
        }

        public void FromExcel(string title, string content, string[] attachments, bool withOrig)
        {
            Run(RemoteManager.Remote.FromExcel, title, content, attachments, withOrig);
        }

        public void FromWord(string title, string content, string[] paths, bool withOrig, bool fromSelection)
        {
            Run(RemoteManager.Remote.FromWord, title, content, paths, withOrig, fromSelection);
        }

        public void FromOutlook(string title, string content, string[] attachments, bool withOrig)
        {
            Run(RemoteManager.Remote.FromOutlook, title, content, attachments, withOrig);
        }

        public void FromPowerPoint(string title, int slideNum, string folderPath, bool withOrig)
        {
            Run(RemoteManager.Remote.FromPowerPoint, title, slideNum, folderPath, withOrig);
        }

        public void FromIE(string title, string url, string body, bool attachOrig)
        {
            Run(RemoteManager.Remote.FromIE, title, url, body, attachOrig);
        }

        public void FromFile(string file)
        {
            Run(RemoteManager.Remote.FromFile, file);
        }

        public void FromFolder(string folder)
        {
            Run(RemoteManager.Remote.FromFolder, folder);
        }

        public void FromTIPFile(string file)
        {
            Run(RemoteManager.Remote.FromTIPFile, file);
        }

        public void OpenScreenCapture()
        {
            Run(RemoteManager.Remote.OpenScreenCapture);
        }

        public void ShowSettings()
        {
            Run(RemoteManager.Remote.ShowSettings);
        }

        /// <summary>
        /// A handler's exception reaches the caller as it was thrown; Mono's Invoke wraps it in a
        /// TargetInvocationException, which is taken off here.
        /// </summary>
        private static void Run(Delegate handler, params object[] args)
        {
            try
            {
                RemoteManager.Remote.Control.Invoke(handler, args);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }
}
