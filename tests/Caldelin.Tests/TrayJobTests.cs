/*
 * Drives the Compose window, the tray program and their menus as a user would, against the shared
 * server process. Results are checked in the server's data file, in the folders that saving
 * writes, in the recent-files list, and in the log from OutFolder.LogBrowser, which records the
 * URLs sent to the browser. Shown creates a Compose window for a server, and Opened creates one
 * from a saved .tip file. SaveAs answers the modal save dialogs with a timer, and ForgetRecent
 * deletes the recent list that file-opening tests leave behind. Private fields and methods are
 * reached by reflection where a test needs them. The configuration, registry and recent list are
 * shared by the whole process, so each test registers its own server entry and cleans up the list
 * it changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Caldelin.Config;
using Caldelin.Types;
using Caldelin.UI;
using Caldelin.Util;
using InstantPublisher3;
using TIP.MenuItem;
using TIP.Save;
using TIP.UI;
using Xunit;

namespace Caldelin.Tests
{
    /// <summary>
    /// The jobs of the tray menu and of the Compose window, joined as the tray program joins them.
    /// </summary>
    public class TrayJobTests : IClassFixture<ServerFixture>
    {
        ServerFixture fixture;
        /// <summary>
        /// Path of the browser log. The tests poll this file because the URL appears in it some
        /// time after publishing returns.
        /// </summary>
        string browserLog = OutFolder.LogBrowser();

        public TrayJobTests(ServerFixture fixture)
        {
            this.fixture = fixture;
            // xUnit creates a new instance for each test, so this runs before every test, while
            // the server fixture stays shared.
            OutFolder.BesideProgram("SpellCheck");
        }

        static string TempFile(string name, string text)
        {
            // Each file gets a new folder of its own, so two files with the same name never
            // overwrite each other, and a caller can take the folder from the returned path.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, name), text);
            return Path.Combine(dir, name);
        }

        /// <summary>
        /// The recent list (and its backup) lives beside the running program, here the test
        /// host, so the tests that open files remove it.
        /// </summary>
        static void ForgetRecent()
        {
            // Both the list and its "~" backup are removed. File.Delete does nothing when a file
            // is missing, so calling this on a clean start is harmless.
            string list = Path.GetDirectoryName(Application.ExecutablePath) + "/recentFiles.xml";
            File.Delete(list);
            File.Delete(list + "~");
        }

        static Compose Shown(Server server)
        {
            Compose c = new Compose(server, null, null);
            c.Show();
            // DoEvents processes the messages queued by Show before the test sets any fields.
            Application.DoEvents();
            return c;
        }

        static Compose Opened(string tip)
        {
            Compose c = new Compose(null, null);
            // The window is loaded and its messages are processed before OpenFromFileClicked reads
            // the .tip into it. Only after that is it shown.
            c.SCLoad();
            Application.DoEvents();
            c.OpenFromFileClicked(tip);
            c.Show();
            Application.DoEvents();
            return c;
        }

        [Fact]
        public void NewEntryPublishedAsDraftArrivesWithAttachmentAndLabels()
        {
            Server server = fixture.AddServer("alice", "wonderland");
            Compose c = Shown(server);
            c.Title = "Harbour report";
            c.Content = "<p>The ferry runs at nine.</p>";
            c.Project = new Project(server, "news");
            // Labels use the group:label form, and the server stores this exact string.
            c.Labels = "Topic:Sales";
            c.AttachmentsControl.Attachments.Add(TempFile("tides.txt", "high water at six"), AttachmentSource.UserAdded);
            ((CheckBox)c.Controls.Find("DraftCheck", true)[0]).Checked = true;
            ((Button)c.Controls.Find("PublishButton", true)[0]).PerformClick();

            // A successful publish closes and disposes the window, so IsDisposed shows the click
            // ran all the way through publishing.
            Assert.True(c.IsDisposed);
            XmlElement entry = fixture.Entry("Harbour report");
            Assert.Equal("news", entry.GetAttribute("project"));
            // With DraftCheck ticked, the server records the entry with status "1".
            Assert.Equal("1", entry.GetAttribute("status"));
            Assert.Equal("Topic:Sales", entry["labels"].InnerText);
            Assert.Equal("tides.txt", ((XmlElement)entry.SelectSingleNode("attachment")).GetAttribute("filename"));
            // The server stores an attachment's content under files/<id>@1, where 1 is the number
            // of the first attachment.
            Assert.Equal("high water at six", File.ReadAllText(Path.Combine(fixture.DataDir, "files", entry.GetAttribute("id") + "@1")));
            string shown = "http://127.0.0.1:" + fixture.Port + "/rs/" + entry.GetAttribute("id");
            // Polls up to 50 times at 100 ms intervals, about five seconds, for the entry's /rs/
            // URL to appear in the browser log.
            for (int i = 0; i < 50 && !(File.Exists(browserLog) && File.ReadAllText(browserLog).Contains(shown)); i++)
                Thread.Sleep(100);
            Assert.Contains(shown, File.ReadAllText(browserLog));
        }

        [Fact]
        public void AutosavedEntryReopensThroughTheOpenPath()
        {
            Server server = fixture.AddServer("bob", "builder");
            Compose a = Shown(server);
            a.Title = "Minutes";
            a.Content = "<p>Agreed.</p>";
            a.Project = new Project(server, "notes");
            a.AttachmentsControl.Attachments.Add(TempFile("agenda.txt", "1. tides"), AttachmentSource.UserAdded);
            // what the editor's autosave timer calls
            a.autoSaveClass.AutoSave();
            // The path is read before Close because it names the autosaved .tip that the second
            // window opens.
            string tip = a.autoSaveClass.AutoSaveTIPfilePath;
            a.Close();

            // as the tray's Open and its recent files open a .tip
            Compose b = Opened(tip);

            Assert.Equal("Minutes", b.Title);
            // Case is ignored, so the tag case after the editor round trip is not pinned.
            Assert.Equal("<p>Agreed.</p>", b.Content, ignoreCase: true);
            // The reopened window must come back with the same registered server and project that
            // the first window used.
            Assert.Equal(server.Name, b.Server.Name);
            Assert.Equal("notes", b.Project.Name);
            Attachment att = b.AttachmentsControl.Attachments.Cast<Attachment>().Single();
            // Checks the attachment's content, not just its name, after the save and reopen.
            Assert.Equal("1. tides", File.ReadAllText(att.Path));
            ToolStripMenuItem open = new ToolStripMenuItem();
            OpenRecent.AddToContext(open);
            // Opening through the Open path adds the file to the recent list, and the newest file
            // is first in the menu that AddToContext builds.
            Assert.Equal(tip, ((OpenRecentMenuItem)open.DropDownItems[0]).Path);
            b.Close();
            ForgetRecent();
        }

        /// <summary>
        /// Compose's File, Save As..., with the file dialog answered with path and the question
        /// whether to replace a file answered OK.
        /// </summary>
        static void SaveAs(Compose c, string path)
        {
            // The list of answered forms makes sure each modal dialog is filled in and clicked
            // only once, even though the timer keeps ticking every 100 ms.
            List<Form> answered = new List<Form>();
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 100 };
            t.Tick += delegate
            {
                // Takes the most recently opened visible modal form that has not been answered
                // yet: first the file dialog, then the replace question if one follows.
                Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Visible && x.Modal && !answered.Contains(x));
                if (f == null)
                    return;
                answered.Add(f);
                // Only editable drop-down combo boxes get the path, so a form without one, such as
                // the question, is just clicked.
                foreach (ComboBox name in f.Controls.OfType<ComboBox>().Where(x => x.DropDownStyle == ComboBoxStyle.DropDown))
                    name.Text = path;
                // clicked from the message loop, so that the timer ticks on in the question's loop
                Button button = f.Controls.OfType<Button>().First(x => x.Text == "Save" || x.Text == "OK");
                f.BeginInvoke((MethodInvoker)button.PerformClick);
            };
            t.Start();
            try
            {
                ((ToolStripMenuItem)c.MainMenuStrip.Items["FileMenu"]).DropDownItems["SaveAsMenu"].PerformClick();
            }
            finally
            {
                // The timer is stopped in finally, so it stops answering forms once Save As
                // returns or throws.
                t.Stop();
            }
        }

        [Fact]
        public void PictureOfAnEntrySavedAsElsewhereIsPublishedAsItsAttachment()
        {
            Server server = fixture.AddServer("alice", "wonderland");
            // Only the folder of this temporary file is used; the empty file x stays in that
            // folder.
            string dir = Path.GetDirectoryName(TempFile("x", ""));
            string file = Path.Combine(dir, "mypic.png");
            using (Bitmap b = new Bitmap(4, 3))
                b.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            Compose c = Shown(server);
            c.Title = "SavedPic";
            // Reaches the private editor field and the private InsertImage method by reflection.
            // FileCopyAndAttach supplies the argument that InsertImage takes.
            Editor editor = (Editor)typeof(Compose).GetField("editor", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c);
            typeof(Compose).GetMethod("InsertImage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { editor.FileCopyAndAttach(file) });
            // A name containing a space is used. Saving as a .tip creates a folder named after the
            // file and puts the file inside it.
            SaveAs(c, dir + "/Saved Pic.tip");
            ((Button)c.Controls.Find("PublishButton", true)[0]).PerformClick();
            XmlElement entry = fixture.Entry("SavedPic");
            // Save As moved the picture into the new folder, and its src with it
            Assert.Contains("src=\"http://127.0.0.1:" + fixture.Port + "/rs/" + entry.GetAttribute("id") + "@1\"", entry["body"].InnerText);
            ForgetRecent();
        }

        [Fact]
        public void SaveAsOfAnOpenedFileKeepsItsFolderAndSavesOntoTheOpenFile()
        {
            Server server = fixture.AddServer("alice", "wonderland");
            string dir = Path.GetDirectoryName(TempFile("x", ""));
            Compose a = Shown(server);
            a.Title = "Minutes";
            a.Content = "<p>Agreed.</p>";
            a.Project = new Project(server, "notes");
            a.AttachmentsControl.Attachments.Add(TempFile("agenda.txt", "1. tides"), AttachmentSource.UserAdded);
            SaveAs(a, dir + "/Minutes.tip");
            a.Close();
            // Saving as dir/Minutes.tip wrote the file into a new folder named after it, at
            // dir/Minutes/Minutes.tip.
            string tip = dir + "/Minutes/Minutes.tip";
            // An unrelated file is placed in that folder so the test can check that later saves
            // leave it alone.
            File.WriteAllText(dir + "/Minutes/other.txt", "kept");

            // as the tray's Open opens a .tip
            Compose b = Opened(tip);
            b.Content = "<p>Agreed twice.</p>";
            // Saving onto the path of the open file rewrites that file in place instead of nesting
            // another Minutes folder.
            SaveAs(b, tip);
            Assert.Equal("<p>Agreed twice.</p>", new TIPSavedFile(tip, false).Content, ignoreCase: true);
            // A new name chosen inside the opened file's folder makes a Copy folder there, so both
            // the folder and the agenda.txt saved with Minutes are expected to remain.
            SaveAs(b, dir + "/Minutes/Copy.tip");

            Assert.True(File.Exists(dir + "/Minutes/Copy/Copy.tip"));
            Assert.Equal("kept", File.ReadAllText(dir + "/Minutes/other.txt"));
            Assert.Equal("1. tides", File.ReadAllText(dir + "/Minutes/agenda.txt"));
            b.Close();

            // another entry saved onto that file replaces the attachment of the same name
            Compose d = Shown(server);
            d.AttachmentsControl.Attachments.Add(TempFile("agenda.txt", "2. currents"), AttachmentSource.UserAdded);
            // A new entry saved onto the existing file overwrites agenda.txt with its own content.
            SaveAs(d, tip);
            Assert.Equal("2. currents", File.ReadAllText(dir + "/Minutes/agenda.txt"));
            d.Close();
            ForgetRecent();
        }

        [Fact]
        public void PublishSelectionOpensComposeThroughTheSelectionBranch()
        {
            // The default server is set to a newly registered entry before the tray object is
            // built.
            ConfigurationManager.DefaultServer = fixture.AddServer("alice", "wonderland");
            SplashScreen tray = new SplashScreen(new SplashScreenArgs(new string[] { "-nosplash" }));
            Form source = new Form();
            source.Show();
            // Records the Compose windows already open, so the one PublishWindow adds can be found
            // with Except.
            Compose[] before = Application.OpenForms.OfType<Compose>().ToArray();

            // as the hot keys' handler takes the window in the foreground
            typeof(SplashScreen).GetMethod("PublishWindow", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(tray, new object[] { new WindowInfo(source.Handle), false });
            Application.DoEvents();

            Compose c = Application.OpenForms.OfType<Compose>().Except(before).Single();
            // The source form is empty, yet the new window must report the selection branch as its
            // publish type.
            Assert.Equal(PublishType.SelectionPublish, c.PublishContext.PublishType);
            c.Close();
            source.Close();
        }

        [Fact]
        public void LanguageChosenInSettingsIsChosenAgainAfterANewStart()
        {
            // The starting culture is kept, so the finally block can restore both the thread's
            // culture and the stored Locale property for the tests that follow.
            CultureInfo system = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Settings settings = new Settings();
                ComboBox locale = (ComboBox)settings.Controls.Find("LocaleSelect", true)[0];
                // Choosing the item and then closing the dialog is all that happens; the test
                // expects this to be enough to store the locale.
                locale.SelectedIndex = locale.FindStringExact("Deutsch (Deutschland)");
                settings.Close();

                // a new start: the process begins in the system's language, the tray program
                // then reads the stored one
                Thread.CurrentThread.CurrentUICulture = system;
                // Building the tray object is expected to read the stored locale, so that the new
                // Settings dialog shows Deutsch again.
                new SplashScreen(new SplashScreenArgs(new string[] { "-nosplash" }));
                settings = new Settings();
                Assert.Equal("Deutsch (Deutschland)", ((ComboBox)settings.Controls.Find("LocaleSelect", true)[0]).Text);
                settings.Close();
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = system;
                ConfigurationManager.AppConfig.PutProperty("Locale", system.Name);
            }
        }

        [Fact]
        public void ChoosingAnotherServerMovesComposeAndItsCheckMark()
        {
            Server alice = fixture.AddServer("alice", "wonderland");
            Server bob = fixture.AddServer("bob", "builder");
            Compose c = Shown(alice);
            ToolStripMenuItem menu = (ToolStripMenuItem)c.MainMenuStrip.Items["ServerMenu"];
            // The items are collected once, before the click, so the check-mark assertion reads
            // these same objects and shows they were updated in place.
            NewServerMenuItem[] items = menu.DropDownItems.OfType<NewServerMenuItem>().ToArray();
            NewServerMenuItem bobItem = items.Single(i => i.Text == bob.Name);

            bobItem.PerformClick();

            Assert.Equal(bob.Name, c.Server.Name);
            // The window title follows the form "New Entry - " plus the server name.
            Assert.Equal("New Entry - " + bob.Name, c.Text);
            // Exactly one item is checked afterwards, and it is bob's.
            Assert.Equal(new[] { bob.Name }, items.Where(i => i.Checked).Select(i => i.Text));
            c.Close();
        }

        [Fact]
        public void ScreenCaptureRegionIsAttachedAndInsertedAndOtherWindowsStayUsable()
        {
            Server server = fixture.AddServer("alice", "wonderland");
            Form other = new Form();
            other.Show();
            // The window is built but not shown before the capture starts. The capture runs
            // modally, so the timer's tick fires inside its message loop.
            Compose c = new Compose(server, null, null);
            // the user drags a region over the capture, which runs modally
            System.Windows.Forms.Timer drag = new System.Windows.Forms.Timer();
            drag.Interval = 300;
            drag.Tick += delegate
            {
                drag.Stop();
                Form capture = Application.OpenForms.OfType<ScreenCapture>().Single();
                // The drag runs from (10,10) to (60,40), a span of 50 by 30. The saved image is
                // expected to be 49 by 29, one pixel less in each direction.
                Mouse(capture, "OnMouseDown", 10, 10);
                Mouse(capture, "OnMouseMove", 60, 40);
                Mouse(capture, "OnMouseUp", 60, 40);
            };
            drag.Start();
            // With true, the capture is expected to attach the image, which the asserts below
            // confirm. The call returns only after the timer's drag has finished.
            c.DoScreenCapture(Screen.PrimaryScreen, true);
            c.Show();
            Application.DoEvents();

            Attachment att = c.AttachmentsControl.Attachments.Cast<Attachment>().Single();
            using (Image image = Image.FromFile(att.Path))
                Assert.Equal(new Size(49, 29), image.Size);
            // The inserted image shows up in Content as markup containing caldelin_tokentype.
            Assert.Contains("caldelin_tokentype", c.Content);
            // The other form must still be enabled after the modal capture has ended.
            Assert.True(other.Enabled);
            c.Close();
            other.Close();

            // one left at its own path saves to "c:\screencapture" with ".jpg", which GDI+ here
            // takes as a file name in the working folder
            string was = Environment.CurrentDirectory;
            // The working folder is switched to a new empty folder, so the file the capture writes
            // is the only file listed there. The folder is restored before the assertion.
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            // Restarting the timer lets it drive this second capture's drag as well.
            drag.Start();
            Assert.True(new ScreenCapture().CaptureFrom(Screen.PrimaryScreen));
            string[] saved = Directory.GetFiles(".");
            Environment.CurrentDirectory = was;
            Assert.Equal(new[] { "./c:\\screencapture.jpg" }, saved);
        }

        static void Mouse(Control control, string method, int x, int y)
        {
            // Calls Control's protected mouse handlers by reflection with a left-button
            // MouseEventArgs, with no real input involved.
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        [Fact]
        public void RecentListMovesAReopenedFileUpKeepsFiveAndDropsAMissingOne()
        {
            ForgetRecent();
            // Trace: after adding six files, the list holds 6,5,4,3,2 and 1 has been dropped.
            // Adding 4 again gives 4,6,5,3,2. Removing 5 leaves 4,6,3,2. The menu shows only the
            // file names.
            for (int i = 1; i <= 6; i++)
                OpenRecent.Add("/docs/" + i + ".tip");
            OpenRecent.Add("/docs/4.tip");
            // the tray's answer to a recent file that no longer exists
            OpenRecent.RemoveFromList("/docs/5.tip");

            ToolStripMenuItem open = new ToolStripMenuItem();
            OpenRecent.AddToContext(open);
            Assert.Equal(new[] { "4.tip", "6.tip", "3.tip", "2.tip" }, open.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            ForgetRecent();
        }
    }
}
