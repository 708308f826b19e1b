/*
 * Drives the editor form against the shared server fixture. Each test opens a composer logged in
 * to a fixture server, sets its title, content or attachments, and triggers one operation: a draft
 * publish or an autosave. It then checks the HTML the form holds afterwards, or the saved file
 * read back from disk. Open puts the spell-check folder in place before the form is built, then
 * shows the form and pumps the message queue once so it can handle its pending messages.
 */
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Caldelin.Types;
using TIP.Save;
using TIP.UI;
using Xunit;

namespace Caldelin.Tests
{
    public class EditorLibraryTests : IClassFixture<ServerFixture>
    {
        ServerFixture fixture;

        public EditorLibraryTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// The folder copy has to come before the form is built and SCLoad runs, because the editor
        /// reads that folder from beside the running program rather than from the output folder.
        /// </summary>
        Compose Open()
        {
            OutFolder.BesideProgram("SpellCheck");
            Compose c = new Compose(fixture.AddServer("alice", "wonderland"), null, null);
            c.SCLoad();
            c.Show();
            Application.DoEvents();
            return c;
        }

        /// <summary>
        /// Matching ignores case, so "&lt;ol" counts "&lt;OL&gt;" and "&lt;ol start=2&gt;" alike,
        /// whichever case the cleaner writes its tags in.
        /// </summary>
        static int Count(string html, string pattern)
        {
            return Regex.Matches(html, pattern, RegexOptions.IgnoreCase).Count;
        }

        [Fact]
        public void PublishCleaningTurnsWordListsIntoLists()
        {
            Compose c = Open();
            // paragraphs as Word pastes a numbered and a bulleted list
            c.Content =
                "<p class=MsoListParagraphCxSpFirst style=\"TEXT-INDENT: -0.25in; mso-list: l0 level1 lfo1\"><span><span style=\"mso-list: Ignore\">1.<span style=\"FONT: 7pt 'Times New Roman'\">&nbsp;&nbsp; </span></span></span>Apples</p>" +
                "<p class=MsoListParagraphCxSpLast style=\"TEXT-INDENT: -0.25in; mso-list: l0 level1 lfo1\"><span><span style=\"mso-list: Ignore\">2.<span style=\"FONT: 7pt 'Times New Roman'\">&nbsp;&nbsp; </span></span></span>Pears</p>" +
                "<p>Between the lists</p>" +
                "<p class=MsoListParagraphCxSpFirst style=\"TEXT-INDENT: -0.25in; mso-list: l1 level1 lfo2\"><span><span style=\"mso-list: Ignore\">o<span style=\"FONT: 7pt 'Times New Roman'\">&nbsp;&nbsp; </span></span></span>Red</p>" +
                "<p class=MsoListParagraphCxSpLast style=\"TEXT-INDENT: -0.25in; mso-list: l1 level1 lfo2\"><span><span style=\"mso-list: Ignore\">o<span style=\"FONT: 7pt 'Times New Roman'\">&nbsp;&nbsp; </span></span></span>Green</p>";

            // The draft publish does the cleaning. DoEvents lets any work it posted to the form's
            // queue finish before Content is read back.
            c.PublishContext.BeginPublish("", PublishType.DraftPublish);
            Application.DoEvents();

            string html = c.Content;
            // Two Word lists, l0 and l1, must each become one list: 1 ordered and 1 unordered,
            // with 2 + 2 = 4 items in all. The numbered paragraphs give the <ol> and the "o"
            // markers give the <ul>.
            Assert.Equal(1, Count(html, "<ol"));
            Assert.Equal(1, Count(html, "<ul"));
            Assert.Equal(4, Count(html, "<li"));
            // The plain paragraph must stay between the two lists, so they may not be merged
            // across it.
            Assert.Matches("(?is)<ol.*Apples.*Pears.*</ol>.*Between the lists.*<ul.*Red.*Green.*</ul>", html);
            Assert.DoesNotContain("mso-list", html);
            c.Close();
        }

        [Fact]
        public void AutoSaveWritesATipFileThatReadsBack()
        {
            Compose c = Open();
            string picture = Path.Combine(Path.GetTempPath(), "tip-test-picture.png");
            File.WriteAllText(picture, "not really a picture");
            string notes = Path.Combine(Path.GetTempPath(), "tip-test-notes");
            File.WriteAllText(notes, "a name with no extension");
            c.Title = "Trip notes";
            c.Content = "<p>Day one</p>";
            c.AttachmentsControl.Attachments.Add(picture, AttachmentSource.UserAdded);
            c.AttachmentsControl.Attachments.Add(notes, AttachmentSource.UserAdded);

            // Called directly, so the .tip file and the copied attachments exist by the time the
            // next line reads them.
            c.autoSaveClass.AutoSave();

            TIPSavedFile file = new TIPSavedFile(c.autoSaveClass.AutoSaveTIPfilePath, false);
            Assert.Equal("Trip notes", file.Title);
            // Case is ignored because the saved markup may differ from what was set only in tag
            // case.
            Assert.Equal("<p>Day one</p>", file.Content, ignoreCase: true);
            Assert.Equal(c.Project.Name, file.ProjectName);
            Assert.Equal(c.Server.Name, file.ServerName);
            // the attachment was copied into the autosave folder and listed from there
            Assert.Equal(new[] { c.autoSaveClass.AutoSavePath + "tip-test-picture.png", c.autoSaveClass.AutoSavePath + "tip-test-notes" }, file.Attachments);
            Assert.True(File.Exists(file.Attachments[0]));
            Assert.True(File.Exists(file.Attachments[1]));
            c.Close();
            File.Delete(picture);
            File.Delete(notes);
            // A recursive delete, because the autosave folder also holds the copied attachments.
            Directory.Delete(c.autoSaveClass.AutoSavePath, true);
        }
    }
}
