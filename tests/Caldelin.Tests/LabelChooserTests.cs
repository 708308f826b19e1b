using Caldelin.Types;
using TIP.UI.Labels;
using Xunit;

namespace Caldelin.Tests
{
    /// <summary>
    /// The label chooser, filled as the labels field opens it: with the window's projects, then
    /// its chosen project.
    /// </summary>
    public class LabelChooserTests : IClassFixture<ServerFixture>
    {
        ServerFixture fixture;

        public LabelChooserTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ChosenProjectStaysWhenAnEarlierProjectsNameStartsWithIt()
        {
            Server server = fixture.AddServer("alice", "wonderland");
            LabelChooser lc = new LabelChooser();
            lc.Projects = new Project[] { new Project(server, "newsletter"), new Project(server, "news") };
            lc.Project = new Project(server, "news");

            Assert.Equal("news", lc.Project.Name);
            Assert.Equal(2, lc.Projects.Length);
            lc.Close();
        }
    }
}
