/*
 * Tests the social provider against the fixture's server. It covers logon, friends drawn from the
 * other users, lookup by hashed address, parsing of person XML, loading of stored servers, and the
 * AddMoreServers dialog that gathers extra server logins. Session builds a provider and session
 * pointed at the fixture's base URL. Collect walks a form's control tree to find the server panels
 * and the OK button, which the dialog tests then fill in and click.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using Caldelin.Config;
using Caldelin.Types;
using LordeVik;
using Microsoft.Win32;
using OutlookSocialProvider;
using Xunit;

namespace Caldelin.Tests
{
    /// <summary>
    /// The Outlook provider against the replacement server (users alice and bob, bob with a picture).
    /// </summary>
    public class LordeVikTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture server;
        readonly string url;

        public LordeVikTests(ServerFixture server)
        {
            this.server = server;
            // The base URL has no path. The dialog tests expect url + "/rpc" as each server's
            // address.
            url = "http://127.0.0.1:" + server.Port;
        }

        /// <summary>
        /// initLogin is set before GetSession is called. With true, the first Logon brings up
        /// AddMoreServers, which the joining test relies on.
        /// </summary>
        ISocialSession Session(bool initLogin = false)
        {
            CaldelinProvider provider = new CaldelinProvider();
            provider.initLogin = initLogin;
            ISocialSession session = provider.GetSession();
            session.SiteUrl = url;
            return session;
        }

        [Fact]
        public void LogonGivesTheOtherUsersAsFriends()
        {
            ISocialSession session = Session();
            session.Logon("alice", "wonderland");

            ISocialProfile me = session.GetLoggedOnUser();
            Assert.Equal("alice", session.LoggedOnUserID);
            // Friends are the other users only: the logged-on user is not in its own list, hence
            // false for it.
            Assert.Equal(new[] { "bob" }, me.GetFriendsAndColleaguesIDs());
            Assert.Equal(new[] { true, false }, me.AreFriendsOrColleagues(new[] { "bob", "alice" }));
            Assert.Contains("<userID>bob</userID>", me.GetFriendsAndColleagues());
            Assert.Contains("<userID>bob</userID>", session.GetPerson("bob").GetDetails());
        }

        [Fact]
        public void PeopleDetailsFindsAFriendByHashedAddress()
        {
            // The cast is needed because GetPeopleDetails is reached through CaldelinSession.
            CaldelinSession session = (CaldelinSession)Session();
            session.Logon("alice", "wonderland");

            // bob's address in the seed is Bob@Example.com; base64 SHA-1 of "bob@example.com", as Outlook hashes it.
            string details = session.GetPeopleDetails("<hashedAddresses xmlns=\"http://schemas.microsoft.com/office/outlook/2010/06/socialprovider.xsd\">"
                + "<personAddresses><index>3</index><hashedAddress>pGDje/TY6JP4/TlTaZfV2o0h7r4=</hashedAddress></personAddresses></hashedAddresses>");
            Assert.Contains("<userID>bob</userID>", details);
            // The index sent with the hash comes back in the answer beside the matched user.
            Assert.Contains("<index>3</index>", details);
        }

        [Fact]
        public void PeopleAfterOneWithAnEmptyPictureAreRead()
        {
            CaldelinSession session = new CaldelinSession(new CaldelinProvider());
            // ParseXML is reached by reflection through the assembly. The first person's empty
            // ProfilePic must not stop the second person from being read, and it must leave no
            // ProfilePic in the details.
            typeof(CaldelinSession).Assembly.GetType("LordeVik.CaldelinHelper").GetMethod("ParseXML").Invoke(null, new object[] { session,
                "<person><userID>carol</userID><ProfilePic/></person><person><userID>dave</userID></person>", null });
            Assert.Equal(new[] { "carol", "dave" }, session.Friends.Keys);
            Assert.DoesNotContain("ProfilePic", session.Friends["carol"].Details);
        }

        [Fact]
        public void StoredServerWhoseUrlEndsInRpcIsAskedItsVersion()
        {
            Server stored = server.AddServer("bob", "builder");
            ServerConfig config = stored.Configuration.GetCopy();
            config.Address = "127.0.0.1:" + server.Port + "/rpc";
            config.Port = 80;
            stored.NewConfiguration = config;
            string key = ConfigurationManager.GetServerKey(stored);
            using (RegistryKey values = Registry.CurrentUser.OpenSubKey(key, true))
                values.DeleteValue("soapver");

            // Loaded as the provider loads a stored server.
            Assert.Equal(url + "/rpc", ((LordeVik.TIPServerSetup.ServerConfig)new LordeVik.TIPServerSetup.Server(stored.GUID).Configuration).Url);
            using (RegistryKey values = Registry.CurrentUser.OpenSubKey(key))
                Assert.Equal(3, values.GetValue("soapver"));
        }

        [Fact]
        public void FirstLogonJoinsTheServersOfAddMoreServersAndThoseEnabledForOsc()
        {
            Server osc = server.AddServer("bob", "builder");
            ServerConfig config = osc.Configuration.GetCopy();
            config.OSCEnabled = true;
            osc.NewConfiguration = config;
            // Not enabled for OSC; asked, it would refuse the logon.
            server.AddServer("alice", "wrong");
            // The dialog is accepted once it shows, with its second server filled in.
            AddMoreServers shown = null;
            EventHandler accept = null;
            // Runs on each idle until the dialog is open, then unhooks itself first so it acts
            // only once. It copies the first panel's URL into the second, fills in the second
            // login, and clicks OK.
            accept = delegate
            {
                shown = (AddMoreServers)Application.OpenForms["AddMoreServers"];
                if (shown == null)
                    return;
                Application.Idle -= accept;
                List<PanelEx> panels = new List<PanelEx>();
                Button ok = null;
                Collect(shown, panels, ref ok);
                panels[1].URL = panels[0].URL;
                panels[1].Username = "bob";
                panels[1].Password = "builder";
                ok.PerformClick();
            };
            Application.Idle += accept;

            ISocialSession session = Session(true);
            session.Logon("alice", "wonderland");

            // Both entries are the base plus /rpc: the dialog's own server and the one filled in.
            Assert.Equal(new[] { url + "/rpc", url + "/rpc" }, shown.URLS);
            CaldelinPerson bob = (CaldelinPerson)session.GetPerson("bob");
            // The person is tied to the OSC-enabled stored server, and its picture bytes must
            // equal the file in the output folder.
            Assert.Equal(osc.Name, bob._server.Name);
            Assert.Equal(File.ReadAllBytes(OutFolder.Path("bob.png")), bob.GetPicture());
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            // A refused logon surfaces as a SoapException that carries the server's message text.
            SoapException e = Assert.Throws<SoapException>(() => Session().Logon("alice", "nope"));
            Assert.Contains("username or password invalid", e.Message);
        }

        [Fact]
        public void AddMoreServersMarksTheRefusedLogin()
        {
            using (AddMoreServers form = new AddMoreServers(url + "/rpc", "alice", "wonderland"))
            {
                List<PanelEx> panels = new List<PanelEx>();
                Button ok = null;
                Collect(form, panels, ref ok);
                panels[1].URL = url + "/rpc";
                panels[1].Username = "bob";
                panels[1].Password = "wrong";

                form.Show();
                ok.PerformClick();

                // Only the refused panel is marked. URLS keeps just the accepted server, and the
                // dialog is not closed with OK.
                Assert.False(panels[0].Error);
                Assert.True(panels[1].Error);
                Assert.Equal(new[] { url + "/rpc" }, form.URLS);
                Assert.NotEqual(DialogResult.OK, form.DialogResult);

                // Put right and accepted: each server once.
                panels[1].Password = "builder";
                ok.PerformClick();
                Assert.Equal(new[] { url + "/rpc", url + "/rpc" }, form.URLS);
                // userpw holds "user:password" for each server, in panel order.
                Assert.Equal(new[] { "alice:wonderland", "bob:builder" }, form.userpw);
            }
        }

        [Fact]
        public void AddMoreServersAddsAfterTheLastPanelWhenOneBetweenIsDeleted()
        {
            using (AddMoreServers form = new AddMoreServers(url + "/rpc", "alice", "wonderland"))
            {
                // One click on Add gives three panels.
                Button add = (Button)form.Controls.Find("AddButton", true)[0], ok = null;
                form.Show();
                add.PerformClick();
                List<PanelEx> panels = new List<PanelEx>();
                Collect(form, panels, ref ok);
                // The Delete link of the second of three.
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panels[1].Delete, new object[] { EventArgs.Empty });
                // The new panel must go below the last one, not into the gap left by the deletion.
                // Hence the remaining second and third panels must not overlap and must have
                // different PanelNum values.
                add.PerformClick();

                panels.Clear();
                Collect(form, panels, ref ok);
                Assert.Equal(3, panels.Count);
                Assert.False(panels[1].Bounds.IntersectsWith(panels[2].Bounds));
                Assert.NotEqual(panels[1].PanelNum, panels[2].PanelNum);
            }
        }

        /// <summary>
        /// A depth-first walk. PanelEx controls are gathered in Controls order, and the last button
        /// whose text is "OK" is kept. The walk also descends into matched controls, so nested
        /// panels are found too.
        /// </summary>
        static void Collect(Control parent, List<PanelEx> panels, ref Button ok)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is PanelEx)
                    panels.Add((PanelEx)c);
                else if (c is Button && c.Text == "OK")
                    ok = (Button)c;
                Collect(c, panels, ref ok);
            }
        }
    }
}
