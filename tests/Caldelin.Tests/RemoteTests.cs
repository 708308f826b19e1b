/*
 * Tests the remote publishing entry points. It covers how caldelinpublish URLs parse into a path,
 * query values, an action target and the registered server they name, and it makes calls over .NET
 * remoting to a publisher served in this process. Serve runs once, while the static fields are set
 * up. It picks a free port, stores it as RemotePort, creates a Handler's control on a
 * message-pumping STA thread, and registers the handler with RemoteManager. The Publisher
 * fixture's Dispose clears the serving flag so that thread stops once the class's tests end.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using System.Windows.Forms;
using Caldelin.Config;
using Caldelin.Props;
using Caldelin.Remote;
using Caldelin.Types;
using Xunit;

namespace Caldelin.Tests
{
    public class RemoteTests : IClassFixture<RemoteTests.Publisher>
    {
        /// <summary>
        /// Registers an http server under the given host, port and user, and names it after the
        /// address.
        /// </summary>
        static Server RegisterServer(string address, int port, string user)
        {
            Server server = new Server();
            ServerConfig cfg = (ServerConfig)server.Configuration;
            cfg.Name = address;
            cfg.Protocol = "http";
            cfg.Address = address;
            cfg.Port = port;
            cfg.Username = user;
            cfg.Password = "pw";
            server.Register();
            return server;
        }

        [Fact]
        public void UrlGivesPathParametersAndConfiguredServer()
        {
            Server server = RegisterServer("remote.example", 8080, "Bob");

            // The host and the user value differ in case from the registered server, yet the URL
            // still resolves to it. %20 in the title is decoded to a space.
            RemoteUrl url = new RemoteUrl("caldelinpublish://REMOTE.example:8080/newentry?title=Hello%20world&proj=P1&user=bob");

            Assert.Equal("newentry", url.Path);
            Assert.Equal("Hello world", url["title"]);
            Assert.Equal("P1", url["proj"]);
            Assert.Equal(server, url.Server);
        }

        [Fact]
        public void ColonInQueryIsNoPortAndHttpsDefaultsTo443()
        {
            Server server = RegisterServer("secure.example", 443, "Ann");

            // With no port in the authority and https=true, the server registered on 443 is the
            // one found. The colon inside the url value is not read as a port.
            RemoteUrl url = new RemoteUrl("caldelinpublish://secure.example/publish?url=http://a.example:81/p&https=true");

            Assert.Equal("http://a.example:81/p", url["url"]);
            Assert.Equal(server, url.Server);
        }

        [Fact]
        public void ColonInPathIsNoPortAndUrlWithoutPathNamesTheServer()
        {
            Server server = RegisterServer("paths.example", 80, "Cy");

            // The colon in "tag:news" belongs to the path. A URL with no path or query still
            // resolves to the same server.
            RemoteUrl url = new RemoteUrl("caldelinpublish://paths.example/tag:news?user=Cy");

            Assert.Equal("tag:news", url.Path);
            Assert.Equal(server, url.Server);
            Assert.Equal(server, new RemoteUrl("caldelinpublish://paths.example").Server);
        }

        [Fact]
        public void ActionTargetPrefersCurentryThenFirstRec()
        {
            // With two rec values and no curentry, the first rec, 12, is the target. With
            // curentry=7 present, 7 wins over rec=12.
            Assert.Equal("12", new RemoteUrl("caldelinpublish://s/comment?rec=12&rec=34").ActionTarget);
            Assert.Equal("7", new RemoteUrl("caldelinpublish://s/comment?rec=12&curentry=7").ActionTarget);
        }

        class Handler : IRemoteHandler
        {
            public Control control = new Control();
            public int threadId;
            public string title, content, sourceUrl;
            public string[] files;
            public RemoteUrl url;
            /// <summary>
            /// Volatile so the pumping thread sees the false that Dispose writes from another
            /// thread.
            /// </summary>
            public volatile bool serving = true;

            public Control Control { get { return control; } }
            public PublishHandler PublishHandler
            {
                get
                {
                    // Records the thread it runs on, so the test can compare it with the control's
                    // thread.
                    return delegate(string t, string c, string s, string[] f) {
                        threadId = Thread.CurrentThread.ManagedThreadId;
                        title = t; content = c; sourceUrl = s; files = f;
                    };
                }
            }
            public UrlHandler UrlHandler { get { return delegate(RemoteUrl u) { url = u; }; } }
            public FromExcel FromExcel { get { return null; } }
            public FromWord FromWord { get { return null; } }
            public FromOutlook FromOutlook { get { return null; } }
            public FromPowerPoint FromPowerPoint { get { return null; } }
            public FromIE FromIE { get { return null; } }
            public FromFile FromFile { get { return null; } }
            public FromFolder FromFolder { get { return null; } }
            public FromTIPFile FromTIPFile { get { return null; } }
            public OpenScreenCapture OpenScreenCapture { get { return null; } }
            public ShowSettings ShowSettings { get { return null; } }
        }

        // One publisher serves this test process, as the tray program does: its control lives on
        // a thread of its own that pumps messages. Two threads pumping one display can take each
        // other's X events and hang, so that thread ends with this class's tests.
        public class Publisher : IDisposable
        {
            public void Dispose()
            {
                publisher.serving = false;
            }
        }

        static int port;
        static int uiThreadId;
        static readonly Handler publisher = Serve();

        static Handler Serve()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            new UserRegistryPropStore(ConfigurationManager.TIP3Key).PutProperty("RemotePort", port.ToString());

            Handler handler = new Handler();
            ManualResetEvent ready = new ManualResetEvent(false);
            // The thread touches no static of this class, which is still being initialized.
            Thread ui = new Thread(() => {
                IntPtr handle = handler.control.Handle;  // creates it on this thread
                ready.Set();
                // DoEvents every 10 ms rather than Application.Run, so the loop can end once
                // serving turns false.
                while (handler.serving)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
            });
            ui.IsBackground = true;
            // STA, the apartment model Windows Forms controls run in.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ready.WaitOne();
            uiThreadId = ui.ManagedThreadId;
            // Registered only after the handle exists on the ui thread.
            RemoteManager.SetupServer(handler);
            return handler;
        }

        [Fact]
        public void PublishOverTcpRunsHandlerOnControlThread()
        {
            // The publisher and its client share this process here, so the client gets its own
            // channel name.
            ChannelServices.RegisterChannel(new TcpClientChannel("remote-test-client", null), false);
            PublishAPI api = (PublishAPI)Activator.GetObject(typeof(PublishAPI),
                "tcp://127.0.0.1:" + port + "/Caldelin/PublishAPI.soap");
            // Checked so that the call below really goes through the channel rather than straight
            // to a local object.
            Assert.True(RemotingServices.IsTransparentProxy(api));

            // The three-argument Publish passes no source URL, so the handler should get null for
            // it.
            api.Publish("Title", "Body", new string[] { "a.txt", "b.txt" });

            // The handler ran on the pumping thread, not on the thread that took the remote call.
            Assert.Equal(uiThreadId, publisher.threadId);
            Assert.Equal("Title", publisher.title);
            Assert.Equal("Body", publisher.content);
            Assert.Null(publisher.sourceUrl);
            Assert.Equal(new string[] { "a.txt", "b.txt" }, publisher.files);
        }

        [Fact]
        public void LauncherHandsUrlToRunningPublisher()
        {
            // The launcher runs as a separate process. Port 1 in the URL is not where the
            // publisher listens; the URL is handed on to the running publisher.
            string exe = OutFolder.Path("NewCaldelinArticle.exe");
            ProcessStartInfo start = new ProcessStartInfo("mono",
                "\"" + exe + "\" -url \"caldelinpublish://127.0.0.1:1/new?title=From%20launcher\"");
            start.UseShellExecute = false;
            Process launcher = Process.Start(start);
            // Waits up to 60 seconds for the launcher to exit before reading what the handler
            // received.
            Assert.True(launcher.WaitForExit(60000));

            Assert.Equal("new", publisher.url.Path);
            Assert.Equal("From launcher", publisher.url["title"]);
        }
    }
}
