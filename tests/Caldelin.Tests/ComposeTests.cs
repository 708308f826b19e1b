using System;
using System.Windows.Forms;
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
            Server server = fixture.AddServer("alice", "wonderland");

            // as the tray program hands content to a new window
            Compose c = new Compose(server, null, null);
            c.pubData = new PublishData("<p>Quarterly <b>figures</b></p>", PublishSource.Excel);
            c.SCLoad();
            Application.DoEvents();
            c.Show();
            Application.DoEvents();

            Assert.Null(c.pubData);
            Assert.Equal("<p>Quarterly <b>figures</b></p>", c.Content, ignoreCase: true);
            Assert.Equal("news", c.Project.Name);
            c.Close();
        }

        [Fact]
        public void ContentPutInAfterSCLoadStaysWhenTheWindowIsShown()
        {
            // as Publish Selection cleans the selection in the editor before the window shows
            Compose c = new Compose(fixture.AddServer("alice", "wonderland"), null, null);
            c.SCLoad();
            Application.DoEvents();
            c.Content = "<p>Selected <b>text</b></p>";
            c.Show();
            Application.DoEvents();

            Assert.Equal("<p>Selected <b>text</b></p>", c.Content, ignoreCase: true);
            c.Close();
        }
    }
}
