using System.Windows.Forms;
using Caldelin.Types;
using TIP.UI;
using Xunit;

namespace Caldelin.Tests
{
    public class PublishLinkTests : IClassFixture<ServerFixture>
    {
        ServerFixture fixture;

        public PublishLinkTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void PublishCleaningResolvesLinksAgainstTheSourcePage()
        {
            Compose c = new Compose(fixture.AddServer("alice", "wonderland"), null, null);
            c.SCLoad();
            c.Show();
            c.Content = "<p><a href=\"../notes.html\">notes</a> <a href=\"../../../home.html\">home</a></p>";
            c.PublishContext.BeginPublish("http://web.example/docs/2024/page.html", PublishType.DraftPublish);
            Application.DoEvents();
            Assert.Contains("href=\"http://web.example/docs/notes.html\"", c.Content);
            Assert.Contains("href=\"http://web.example/home.html\"", c.Content);
            c.Close();
        }
    }
}
