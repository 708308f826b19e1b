/*
 * Checks the server API and the stored server settings against the server process that
 * ServerFixture starts once and shares across this class. Each test registers its own server entry
 * through fixture.AddServer, and the fixture removes these entries when it is disposed. The tests
 * cover login, listing projects and labels, publishing an entry with an attachment and reading it
 * back for edit, a refused login, and the cipher used for stored passwords. Test parallelization
 * is disabled for the assembly, so the static configuration and registry are only used by one test
 * at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Caldelin.Config;
using Caldelin.Net;
using Caldelin.Types;
using Caldelin.Util;
using Microsoft.Win32;
using Xunit;

namespace Caldelin.Tests
{
    /// <summary>
    /// xUnit builds one ServerFixture for every test in this class and disposes it after the last
    /// one, so the server's data file collects entries from all of them.
    /// </summary>
    public class ServerJobTests : IClassFixture<ServerFixture>
    {
        ServerFixture fixture;

        public ServerJobTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void AddedServerListsItsProjectsAndLabels()
        {
            Server server = fixture.AddServer("alice", "wonderland");
            // The config is reloaded only after VerifyLogin, so if the login fails the test stops
            // before any of the stored values are checked.
            server.Configuration.ServerAPI.VerifyLogin();

            // what the registry holds now, as the next start reads it
            ServerConfig loaded = new ServerConfig(server);
            Assert.Equal("http://127.0.0.1:" + fixture.Port, loaded.Url);
            Assert.Equal("wonderland", loaded.Password);
            // The value under password_encrypted must differ from the plain text, even though the
            // reloaded config above still yields the plain password.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ConfigurationManager.GetServerKey(server)))
                Assert.NotEqual("wonderland", key.GetValue("password_encrypted"));
            // Asks synchronously for the projects alice may post to. The fixture seeds news and
            // notes, and they are expected in that order.
            Project[] projects = loaded.GetProjects(ProjectPermission.Post, RefreshMode.SYNC, null);
            Assert.Equal(new[] { "news", "notes" }, projects.Select(p => p.Name));
            // The display name is separate from Name: the project named news is shown as Company
            // News.
            Assert.Equal("Company News", projects[0].ProjectName.displayName);

            ILabelGroup[] groups = loaded.GetLabelGroups(projects[0]);
            // Group order is not pinned, so the names are sorted before they are compared. The
            // labels below must come back in the server's order.
            Assert.Equal(new[] { "Region", "Topic" }, groups.Select(g => g.Name).OrderBy(n => n));
            Label[] labels = loaded.GetLabels(groups.First(g => g.Name == "Topic"));
            Assert.Equal(new[] { "Sales", "Support" }, labels.Select(l => l.Name));
        }

        [Fact]
        public void PublishedEntryWithAttachmentReadsBackForEdit()
        {
            Server server = fixture.AddServer("bob", "builder");
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "attached text");
            Entry entry = new Entry();
            entry.Project = new Project(server, "notes");
            entry.Title = "Minutes";
            entry.Body = "<p>one\ntwo</p>";
            entry.Labels = "Minutes";
            entry.Attachments = new AttachmentSet();
            // The local file is deleted straight after Publish, so the later download only
            // succeeds if the server kept its own copy.
            entry.Attachments.Add(file, AttachmentSource.LocalDisk).Description = "the notes";

            PublishResponse published = server.Configuration.ServerAPI.Publish(entry);
            File.Delete(file);
            string prefix = "http://127.0.0.1:" + fixture.Port + "/rs/";
            Assert.StartsWith(prefix, published.DisplayUrl);

            // The part of DisplayUrl after the /rs/ prefix is passed as the entry's id.
            Entry back = server.Configuration.ServerAPI.GetEntryForEdit(published.DisplayUrl.Substring(prefix.Length), EditFormat.Native);
            Assert.Equal("notes", back.Project.Name);
            Assert.Equal("Minutes", back.Title);
            // The body was sent with a bare \n and must come back with \r\n.
            Assert.Equal("<p>one\r\ntwo</p>", back.Body);
            Assert.Equal("Minutes", back.Labels);
            Attachment a = back.Attachments.Cast<Attachment>().Single();
            // Read back for edit, the attachment is a reference whose Path is a URL on the server,
            // which WebClient then fetches.
            Assert.True(a.IsReference);
            Assert.Equal(Path.GetFileName(file), a.Name);
            Assert.Equal("the notes", a.Description);
            // One attachment is stored, and the set read back is expected to report 2 as its
            // MinAttachmentNumber.
            Assert.Equal(2, back.Attachments.MinAttachmentNumber);
            Assert.Equal("attached text", new WebClient().DownloadString(a.Path));
        }

        [Fact]
        public void WrongPasswordFailsWithTheLoginMessage()
        {
            Server server = fixture.AddServer("alice", "not-her-password");
            // ThrowsAny accepts any exception type. Only the message text is pinned, so any change
            // to the server's wording fails here.
            Exception e = Assert.ThrowsAny<Exception>(() => server.Configuration.ServerAPI.VerifyLogin());
            Assert.Equal("username or password invalid", e.Message);
        }

        [Fact]
        public async Task CipherReadsStoredPasswordsAndCbcTextInAnotherInstance()
        {
            // "wonderland" as the settings have always stored it
            Assert.Equal("wonderland", new EncDec(EncDec.SymmProvEnum.DES3).Decrypting("FwmClxsRuwxAHSH5jZDY5A==", "YOUR_KEY"));
            // Rijndael is checked only as a round trip; the encrypted text itself is never
            // compared.
            string text = new EncDec(EncDec.SymmProvEnum.Rijndael).Encrypting("wonderland", "YOUR_KEY");
            Assert.Equal("wonderland", new EncDec(EncDec.SymmProvEnum.Rijndael).Decrypting(text, "YOUR_KEY"));
            // DES has one key size: a longer key is refused, not looped on
            Task des = Task.Run(() => new EncDec(EncDec.SymmProvEnum.DES).Encrypting("wonderland", "YOUR_LONG_KEY"));
            // WhenAny returns whichever task ends first. If the DES call were still running after
            // ten seconds, the delay task would win and Assert.Same would fail.
            Assert.Same(des, await Task.WhenAny(des, Task.Delay(10000)));
            // Ending in time is not enough: the task must also have ended with an exception.
            Assert.True(des.IsFaulted);
        }
    }
}
