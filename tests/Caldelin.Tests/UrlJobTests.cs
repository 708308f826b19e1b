/*
 * Calls the tray program's IRemoteHandler methods, the URL handler and the From... entry points,
 * in-process. It checks the Compose window each call opens and, after publishing, the data the
 * server has stored. One SplashScreen is made on first use and kept in a static field, while each
 * test instance registers a new alice entry and makes it the default server. Opened finds the
 * window a call adds by comparing the open Compose forms before and after the call.
 * PublishOnServer and OnServer create and read entries directly through the server API and the
 * data file.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Caldelin.Config;
using Caldelin.Net;
using Caldelin.Remote;
using Caldelin.Types;
using TIP.UI;
using Xunit;

namespace Caldelin.Tests
{
    /// <summary>
    /// caldelinpublish: URLs and the other PublishAPI calls, made on the tray program's own
    /// handlers as PublishAPI makes them (through IRemoteHandler), against the server fixture.
    /// </summary>
    public class UrlJobTests : IClassFixture<ServerFixture>
    {
        ServerFixture fixture;
        Server server;
        string browserLog = OutFolder.LogBrowser();

        public UrlJobTests(ServerFixture fixture)
        {
            this.fixture = fixture;
            OutFolder.BesideProgram("SpellCheck");
            // The constructor runs once for each test, so every test gets a new server entry for
            // alice.
            server = fixture.AddServer("alice", "wonderland");
            ConfigurationManager.DefaultServer = server;
        }

        // The tray program made as its Main makes it, once for the class.
        static IRemoteHandler tray;
        static IRemoteHandler Tray
        {
            get
            {
                // The tray object is built on first use and reused afterwards, because the field
                // is static.
                if (tray == null)
                    tray = new InstantPublisher3.SplashScreen(new InstantPublisher3.SplashScreenArgs(new string[] { "-nosplash" }));
                return tray;
            }
        }

        /// <summary>
        /// Runs a call and answers the Compose window it opened, its document loaded.
        /// </summary>
        static Compose Opened(Action call)
        {
            Compose[] before = Application.OpenForms.OfType<Compose>().ToArray();
            call();
            Application.DoEvents();
            // Single fails if the call opened no window or more than one.
            return Application.OpenForms.OfType<Compose>().Except(before).Single();
        }

        string Url(string pathAndQuery)
        {
            return "caldelinpublish://127.0.0.1:" + fixture.Port + "/" + pathAndQuery;
        }

        string PublishOnServer(string title, string body, string labels, string attachment)
        {
            Entry entry = new Entry();
            entry.Project = new Project(server, "news");
            entry.Title = title;
            entry.Body = body;
            entry.Labels = labels;
            entry.Attachments = new AttachmentSet();
            if (attachment != null)
                entry.Attachments.Add(attachment, AttachmentSource.UserAdded);
            string shown = server.Configuration.ServerAPI.Publish(entry).DisplayUrl;
            // The id is whatever follows the last '/' of DisplayUrl, so .../rs/7 gives "7".
            return shown.Substring(shown.LastIndexOf('/') + 1);
        }

        XmlElement OnServer(string id)
        {
            XmlDocument data = new XmlDocument();
            data.Load(Path.Combine(fixture.DataDir, "caldelin.xml"));
            // Looks an entry up by its id attribute, while fixture.Entry looks one up by its
            // title.
            return (XmlElement)data.SelectSingleNode("//entry[@id='" + id + "']");
        }

        static void Publish(Compose c)
        {
            ((Button)c.Controls.Find("PublishButton", true)[0]).PerformClick();
            // The window must be disposed after the click, which is how a successful publish ends.
            Assert.True(c.IsDisposed);
        }

        static string TempFile(string name, string text)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, name), text);
            return Path.Combine(dir, name);
        }

        [Fact]
        public void EditUrlReopensTheEntryAndItsPublishReplacesIt()
        {
            string id = PublishOnServer("Tide table", "<p>High water at six.</p>", "Topic:Sales", TempFile("tides.txt", "6:00"));

            // The edit URL names the record and the user, and the window must come back with the
            // title, body, labels and attachment that were stored.
            Compose c = Opened(() => Tray.UrlHandler(new RemoteUrl(Url("edit?rec=" + id + "&user=alice"))));
            Assert.Equal("Tide table", c.Title);
            Assert.Contains("High water at six.", c.Content);
            Assert.Equal("Topic:Sales", c.Labels);
            Assert.Equal("tides.txt", c.AttachmentsControl.Attachments.Cast<Attachment>().Single().Name);
            c.Title = "Tide table (corrected)";
            Publish(c);

            // The entry is read back under the same id, so publishing from the edit URL replaced
            // it instead of creating a new one, and the attachment stayed.
            XmlElement entry = OnServer(id);
            Assert.Equal("Tide table (corrected)", entry["title"].InnerText);
            Assert.Equal("tides.txt", ((XmlElement)entry.SelectSingleNode("attachment")).GetAttribute("filename"));
        }

        [Fact]
        public void CommentUrlTakesItsTitleFromTheTargetAndLandsOnIt()
        {
            string id = PublishOnServer("Ferry times", "<p>Nine and five.</p>", "", null);

            // The content parameter is percent-encoded; it decodes to <p>And at noon?</p>. The
            // title is built as "re: " plus the target entry's title.
            Compose c = Opened(() => Tray.UrlHandler(new RemoteUrl(Url("comment?rec=" + id + "&content=%3Cp%3EAnd%20at%20noon%3F%3C%2Fp%3E"))));
            Assert.Equal("re: Ferry times", c.Title);
            Assert.Contains("And at noon?", c.Content);
            Publish(c);

            XmlElement comment = fixture.Entry("re: Ferry times");
            // The comment records its target in commentTarget, and the target entry gains a
            // comment child with the comment's id.
            Assert.Equal(id, comment.GetAttribute("commentTarget"));
            Assert.NotNull(OnServer(id).SelectSingleNode("comment[@id='" + comment.GetAttribute("id") + "']"));
        }

        [Fact]
        public void FromExcelOpensComposeWithTheSheetAndTheWorkbookAttached()
        {
            string workbook = TempFile("Budget.xlsx", "cells");

            // Passes the sheet's title, its HTML table, the workbook's path and true.
            Compose c = Opened(() => Tray.FromExcel("Budget", "<table><tr><td>Q1</td><td>100</td></tr></table>", new string[] { workbook }, true));

            Assert.Equal("Budget", c.Title);
            Assert.Contains(">Q1<", c.Content);
            Attachment att = c.AttachmentsControl.Attachments.Cast<Attachment>().Single();
            Assert.Equal("Budget.xlsx", att.Name);
            Assert.Equal("cells", File.ReadAllText(att.Path));
            // The attachment holds the workbook's content while the original path no longer
            // exists, so the workbook was moved rather than copied.
            Assert.False(File.Exists(workbook));
            c.Close();
        }

        [Fact]
        public void FileFromTheTrayIsPublishedWithNoBodyAndArrivesAttached()
        {
            string file = TempFile("minutes.txt", "all agreed");

            // FromFile opens a window with the file attached and no body; only a title is added
            // before publishing.
            Compose c = Opened(() => Tray.FromFile(file));
            c.Title = "Minutes";
            Publish(c);

            XmlElement entry = fixture.Entry("Minutes");
            Assert.Equal("minutes.txt", ((XmlElement)entry.SelectSingleNode("attachment")).GetAttribute("filename"));
            Assert.Equal("all agreed", File.ReadAllText(Path.Combine(fixture.DataDir, "files", entry.GetAttribute("id") + "@1")));
        }

        [Fact]
        public void FolderIsAttachedWithFilesOfTheSameNameInItsSubfolders()
        {
            string folder = Path.GetDirectoryName(TempFile("notes.txt", "top"));
            Directory.CreateDirectory(Path.Combine(folder, "old"));
            File.WriteAllText(Path.Combine(folder, "old", "notes.txt"), "older");

            Compose c = Opened(() => Tray.FromFolder(folder));

            // Both files named notes.txt are attached, from the folder and from its subfolder.
            // Their texts are sorted because the order is not pinned.
            Assert.Equal(new[] { "older", "top" }, c.AttachmentsControl.Attachments.Cast<Attachment>().Select(a => File.ReadAllText(a.Path)).OrderBy(t => t));
            c.Close();
        }

        [Fact]
        public void FromIEOpensComposeWithThePageBodyAndItsSource()
        {
            string page = "http://127.0.0.1:" + fixture.Port + "/rs/1";

            Compose c = Opened(() => Tray.FromIE("Harbour news", page, "<p>Boats leave at <b>nine</b>.</p>", false));

            Assert.Equal("Harbour news", c.Title);
            Assert.Contains("<b>nine</b>", c.Content, StringComparison.OrdinalIgnoreCase);
            // The page's URL is kept in the publish context as the entry's source.
            Assert.Equal(page, c.PublishContext.SourceUrl);
            c.Close();
        }

        [Fact]
        public void ErrorReportIsWrittenAndOpened()
        {
            // Reporting the exception is expected to write error.htm and open it, which leaves its
            // path in the browser log.
            RuntimeContext.ReportException(new Exception("the ferry sank"));

            // Waits up to about five seconds for the log file to appear.
            for (int i = 0; i < 50 && !File.Exists(browserLog); i++)
                Thread.Sleep(100);
            // After trimming, the whole log is taken as the report's path.
            string report = File.ReadAllText(browserLog).Trim();
            Assert.Equal("error.htm", Path.GetFileName(report));
            Assert.Contains("the ferry sank", File.ReadAllText(report));
        }
    }
}
