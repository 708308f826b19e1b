using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml;
using Caldelin.Config;
using Caldelin.Types;
using Xunit;

// The configuration (servers, registry, remoting) is static, so test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Caldelin.Tests
{
    /// <summary>
    /// Runs the replacement Caldelin server (out/CaldelinServer.exe under mono) on a free loopback
    /// port with a fresh data folder, seeded with users alice/wonderland and bob/builder and the
    /// projects news and notes; stops it and removes the servers it registered.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        public readonly int Port;
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "caldelin-" + Guid.NewGuid().ToString("N"));
        Process process;
        System.Collections.ArrayList added = new System.Collections.ArrayList();

        public ServerFixture()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            ProcessStartInfo start = new ProcessStartInfo("mono",
                "\"" + OutFolder.Path("CaldelinServer.exe") + "\" --port " + Port + " --data \"" + DataDir + "\"");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            process = Process.Start(start);
            // It prints one line once it listens.
            Task<string> line = process.StandardOutput.ReadLineAsync();
            if (!line.Wait(30000) || line.Result == null)
                throw new Exception("CaldelinServer did not start");
        }

        /// <summary>
        /// Registers a server entry for this server, as the Settings dialog's Add does.
        /// </summary>
        public Server AddServer(string user, string password)
        {
            Server server = Server.CreateNew();
            ServerConfig config = server.Configuration.GetCopy();
            config.Name = "Test " + user + " " + Guid.NewGuid().ToString("N");
            config.Protocol = "http";
            config.Address = "127.0.0.1";
            config.Port = Port;
            config.Username = user;
            config.Password = password;
            config.Authentication = AuthenticationMethod.COOKIES;
            server.NewConfiguration = config;
            server.Register();
            added.Add(server);
            return server;
        }

        /// <summary>
        /// The entry with this title as the server has stored it.
        /// </summary>
        public XmlElement Entry(string title)
        {
            XmlDocument data = new XmlDocument();
            data.Load(Path.Combine(DataDir, "caldelin.xml"));
            return (XmlElement)data.SelectSingleNode("//entry[title='" + title + "']");
        }

        public void Dispose()
        {
            foreach (Server server in added)
                ConfigurationManager.RemoveServer(server);
            process.Kill();
            process.WaitForExit();
            Directory.Delete(DataDir, true);
        }
    }
}
