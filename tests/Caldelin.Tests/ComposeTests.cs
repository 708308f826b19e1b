/*
 * Runs Compose windows against a server that the shared ServerFixture provides. The tests cover
 * publish data and content reaching the editor, credentials given only to the server's own host,
 * project matching by whole name, a published picture served as the entry's attachment, and links
 * resolved against a source page. Most tests open a window, pump the message loop with
 * Application.DoEvents so posted work has run, then assert on the window's state.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Caldelin.Types;
using TIP;
using TIP.UI;
using Xunit;

namespace Caldelin.Tests
{
    public class ComposeTests : IClassFixture<ServerFixture>
    {
        ServerFixture fixture;

        public ComposeTests(ServerFixture fixture)
        {
            this.fixture = fixture;
            // Compose makes its own speller, which reads SpellCheck beside the program.
            OutFolder.BesideProgram("SpellCheck");
        }

        [Fact]
        public void NewEntryLoadsPublishDataIntoTheEditor()
        {
            // Each server is added with the fixture's user name and password; the authentication
            // test below expects exactly this pair back.
            Server server = fixture.AddServer("alice", "wonderland");

            // as the tray program hands content to a new window
            Compose c = new Compose(server, null, null);
            // Handed over before SCLoad and Show; once the window is shown, the editor must hold
            // the content and pubData must be cleared.
            c.pubData = new PublishData("<p>Quarterly <b>figures</b></p>", PublishSource.Excel);
            c.SCLoad();
            // DoEvents runs what was posted to the message loop: cEXWB raises DocumentComplete
            // only through BeginInvoke, so without it, work that follows a load would not yet have
            // run.
            Application.DoEvents();
            c.Show();
            Application.DoEvents();

            Assert.Null(c.pubData);
            Assert.Equal("<p>Quarterly <b>figures</b></p>", c.Content, ignoreCase: true);
            Assert.Equal("news", c.Project.Name);
            c.Close();

            // a file's content is loaded through a reload of its own, once
            c = new Compose(server, null, null);
            // Here SCLoad is not called first; Show with a single DoEvents must bring the file's
            // content in unchanged, case included.
            c.pubData = new PublishData("<P>From a file</P>", PublishSource.File);
            c.Show();
            Application.DoEvents();
            Assert.Equal("<P>From a file</P>", c.Content);
            c.Close();
        }

        [Fact]
        public void OnlyTheServersHostIsGivenItsCredentials()
        {
            Compose c = new Compose(fixture.AddServer("alice", "wonderland"), null, null);
            c.Show();
            Application.DoEvents();
            // The editor is private to Compose, so reflection reaches it, and its WBAuthenticate
            // handler is called directly with arguments shaped as the browser raises them.
            Editor editor = (Editor)typeof(Compose).GetField("editor", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c);
            csExWB.AuthenticateEventArgs e = new csExWB.AuthenticateEventArgs { url = "http://pictures.example.com/a.png" };
            editor.browser_WBAuthenticate(editor.cEXWB1, e);
            // A host other than the server's must stay unhandled, with no password filled in.
            Assert.False(e.handled);
            Assert.Null(e.password);

            // The same arguments, now for an address on the fixture's port, must receive the
            // server's user name and password.
            e.url = "http://127.0.0.1:" + fixture.Port + "/rs/1@1";
            editor.browser_WBAuthenticate(editor.cEXWB1, e);
            Assert.Equal("alice:wonderland", e.username + ":" + e.password);
            c.Close();
        }

        [Fact]
        public void ProjectIsChosenByItsWholeName()
        {
            Server server = fixture.AddServer("alice", "wonderland");
            Compose c = new Compose(server, null, null);
            ProjectSelect select = (ProjectSelect)typeof(Compose).GetField("projectSelect", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c);
            // a list as the server hands it, then the project a caldelinpublish: URL names
            select.Projects = new[] { new Project(server, "newsroom"), new Project(server, "news") };
            // The list has newsroom first, and it starts with news, so matching by prefix would
            // pick it instead of news.
            c.Project = new Project(server, "news");
            Assert.Equal("news", c.Project.Name);
        }

        [Fact]
        public void LabelBoxJoinedToAnEditsProjectSelectTakesItsProject()
        {
            // as an edit window locks its project before it joins the label box to the selector
            Project news = new Project(fixture.AddServer("alice", "wonderland"), "news");
            ProjectSelect select = new ProjectSelect();
            select.InitializeForEdit(news);
            TIP.UI.Labels.LabelTargetText labels = new TIP.UI.Labels.LabelTargetText();
            labels.ProjectSelect = select;
            // The label box must take as its default the project the selector was locked to for
            // the edit.
            Assert.Equal(news, labels.DefaultProject);
        }

        [Fact]
        public void PublishedPictureIsServedAsTheEntrysAttachment()
        {
            Server server = fixture.AddServer("alice", "wonderland");
            // A unique temporary name, so repeated runs never share one picture file.
            string file = Path.Combine(Path.GetTempPath(), "picture-" + Guid.NewGuid().ToString("N") + ".png");
            using (Bitmap b = new Bitmap(4, 3))
                b.Save(file, ImageFormat.Png);
            Compose c = new Compose(server, null, null);
            c.Show();
            Application.DoEvents();
            c.Title = "Pictured";

            // what the picture button does once its file dialog gives the file
            Editor editor = (Editor)typeof(Compose).GetField("editor", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c);
            // InsertImage is private; it is handed the attached copy's path, as the picture button
            // passes it.
            typeof(Compose).GetMethod("InsertImage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { editor.FileCopyAndAttach(file) });
            ((Button)c.Controls.Find("PublishButton", true)[0]).PerformClick();

            XmlElement entry = fixture.Entry("Pictured");
            // Takes the first src in the published body; with none, the group is empty and the
            // next assert fails.
            string src = Regex.Match(entry["body"].InnerText, "src=\"([^\"]*)\"").Groups[1].Value;
            // The picture must point at the entry's own resource on the test server, found by the
            // entry's id, and must serve back the very bytes that were saved.
            Assert.Equal("http://127.0.0.1:" + fixture.Port + "/rs/" + entry.GetAttribute("id") + "@1", src);
            Assert.Equal(File.ReadAllBytes(file), new WebClient().DownloadData(src));
        }

        [Fact]
        public void ContentPutInAfterSCLoadStaysWhenTheWindowIsShown()
        {
            // as Publish Selection cleans the selection in the editor before the window shows
            Compose c = new Compose(fixture.AddServer("alice", "wonderland"), null, null);
            c.SCLoad();
            Application.DoEvents();
            // Set between SCLoad and Show, this content must survive the window being shown.
            c.Content = "<p>Selected <b>text</b></p>";
            c.Show();
            Application.DoEvents();

            Assert.Equal("<p>Selected <b>text</b></p>", c.Content, ignoreCase: true);
            c.Close();
        }

        [Fact]
        public void LabelChooserKeepsAProjectWhenAnEarlierProjectsNameStartsWithIt()
        {
            // filled as the labels field opens it: with the window's projects, then its chosen project
            Server server = fixture.AddServer("alice", "wonderland");
            TIP.UI.Labels.LabelChooser lc = new TIP.UI.Labels.LabelChooser();
            lc.Projects = new Project[] { new Project(server, "newsletter"), new Project(server, "news") };
            // newsletter comes first and starts with news; the chooser must still keep news and
            // must not add a third project to its list.
            lc.Project = new Project(server, "news");

            Assert.Equal("news", lc.Project.Name);
            Assert.Equal(2, lc.Projects.Length);
            lc.Close();
        }

        [Fact]
        public void PublishCleaningResolvesLinksAgainstTheSourcePage()
        {
            Compose c = new Compose(fixture.AddServer("alice", "wonderland"), null, null);
            c.SCLoad();
            c.Show();
            c.Content = "<p><a href=\"../notes.html\">notes</a> <a href=\"../../../home.html\">home</a></p>";
            // The page sits two folders below the root: one ../ climbs to the docs folder, and
            // three ../ would go above the root, where resolution stops, giving the root's home
            // page.
            c.PublishContext.BeginPublish("http://web.example/docs/2024/page.html", PublishType.DraftPublish);
            Application.DoEvents();
            Assert.Contains("href=\"http://web.example/docs/notes.html\"", c.Content);
            Assert.Contains("href=\"http://web.example/home.html\"", c.Content);
            c.Close();
        }
    }
}
