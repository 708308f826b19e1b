/*
 * Tests the Excel add-in's HTML export and its publish-with-original buttons. The first three
 * tests open a CSV in ExcelHost, build ThisAddIn over it, and compare GetSheet, GetWorkBook or
 * GetSelection with exact HTML. That HTML is a bordered table with one row per used row and
 * escaped cells, with any chart saved as a PNG and linked after the table. The last two run the
 * host's buttons. One makes saving the copy fail and counts the error pages handed to the logged
 * browser. The other serves a remoting publisher in its own AppDomain and checks what the button
 * sends it.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Caldelin.Config;
using Caldelin.Props;
using Caldelin.Remote;
using Microsoft.Win32;
using TIPExcel2007;
using Xunit;

namespace Caldelin.Tests
{
    public class ExcelAddInTests
    {
        /// <summary>
        /// The GUID keeps each test's file distinct. The name without its extension also names the
        /// .xlsx copy that the publish buttons save under the instant-publish folder.
        /// </summary>
        static string Csv(string text)
        {
            string csv = Path.Combine(Path.GetTempPath(), "Budget" + Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllText(csv, text);
            return csv;
        }

        [Fact]
        public void SheetAndWorkbookAreTablesOfTheCellsWithChartsAsImages()
        {
            // The quoted field holds a comma and angle brackets. It must stay one cell and come
            // out as "Ink, &lt;black&gt;".
            ExcelHost.Application excel = ExcelHost.Application.Open(Csv("Item,Cost\nPaper,3\n\"Ink, <black>\",12\n"));
            ExcelHost.Worksheet sheet = excel.Workbook.Sheets[0];
            sheet.AddChart("Chart 1", sheet.get_Range("B2:B3", Missing.Value));
            ThisAddIn addIn = new ThisAddIn(new Microsoft.Office.Tools.Factory(), excel);

            string html = addIn.GetSheet();

            string image = Paths.InstantPubPath + "ExcelImages\\" + sheet.Name + " Chart 1.png";
            Assert.Equal("<table border=\"1\"><tr><td>Item</td><td>Cost</td></tr><tr><td>Paper</td><td>3</td></tr>"
                + "<tr><td>Ink, &lt;black&gt;</td><td>12</td></tr></table><p><img src=\"file:///" + image.Replace(" ", "%20") + "\"></p>", html);
            Assert.True(File.Exists(image));
            // A workbook with one sheet gives that sheet's HTML headed by its name in an h2.
            Assert.Equal("<h2>" + sheet.Name + "</h2>" + html, addIn.GetWorkBook());
            Directory.Delete(Paths.InstantPubPath + "ExcelImages", true);
        }

        [Fact]
        public void SheetIsTableOfTheCellsInUseWhereverTheyStart()
        {
            // The used block is B2:D4: the empty first row and column A are left out. "Total" in
            // column D makes the block three columns wide, so the shorter rows are padded with
            // empty cells.
            ExcelHost.Application excel = ExcelHost.Application.Open(Csv("\n,Item,Cost\n,Paper,3\n,,,Total\n"));

            string html = new ThisAddIn(new Microsoft.Office.Tools.Factory(), excel).GetSheet();

            Assert.Equal("<table border=\"1\"><tr><td>Item</td><td>Cost</td><td></td></tr><tr><td>Paper</td><td>3</td><td></td></tr>"
                + "<tr><td></td><td></td><td>Total</td></tr></table>", html);
        }

        [Fact]
        public void SelectionIsTableOfTheSelectedBlock()
        {
            ExcelHost.Application excel = ExcelHost.Application.Open(Csv("a,b,c\nd,e,f\ng,h,i\n"));
            // B2:C3 of the 3x3 grid covers e, f and h, i, so only those four cells appear.
            excel.Window.RangeSelection = excel.Workbook.Sheets[0].get_Range("B2:C3", Missing.Value);

            string html = new ThisAddIn(new Microsoft.Office.Tools.Factory(), excel).GetSelection();

            Assert.Equal("<table border=\"1\"><tr><td>e</td><td>f</td></tr><tr><td>h</td><td>i</td></tr></table>", html);
        }

        [Fact]
        public void WithOriginalReportsAFailedSave()
        {
            string browserLog = OutFolder.LogBrowser();
            string excelKey = ConfigurationManager.TIP3Key + "\\Excel";
            // Set ahead of time so that no confirmation question holds up the buttons.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(excelKey))
                key.SetValue("ShowSaveDialog", "True");
            string csv = Csv("Item,Cost\n");
            // A folder where the copy is to be saved.
            string copy = Paths.InstantPubPath + Path.GetFileNameWithoutExtension(csv) + ".xlsx";
            Directory.CreateDirectory(copy);
            try
            {
                // Each button runs the host's Main on the CSV. The failed save should make each
                // one open an error page, which gives one log line per button.
                foreach (string button in new[] { "Publish Workbook with Original", "Publish Sheet with Original", "Publish Selection with Original" })
                    ExcelHost.Program.Main(new[] { csv, button });
                // Polls up to 50 times at 100 ms, about 5 seconds, until the log has three lines,
                // since the browser is started as a separate process.
                for (int i = 0; i < 50 && !(File.Exists(browserLog) && File.ReadAllLines(browserLog).Length == 3); i++)
                    Thread.Sleep(100);
                Assert.Equal(3, File.ReadAllLines(browserLog).Count(l => l.EndsWith("error.htm")));
            }
            finally
            {
                // The directory is removed without recursion, as nothing was written into it.
                Directory.Delete(copy);
                Registry.CurrentUser.DeleteSubKey(excelKey);
            }
        }

        /// <summary>
        /// The publisher as the tray program serves it. It lives in an AppDomain of its own, and
        /// Excel's side in another, because RemoteManager keeps one server and one client per
        /// domain under the same channel name.
        /// </summary>
        public class Publisher : MarshalByRefObject, IRemoteHandler
        {
            /// <summary>
            /// Its handle is created on the thread Serve starts, and that thread then runs a
            /// message loop for it.
            /// </summary>
            Control control = new Control();
            public string Title, Content;
            public string[] Attachments;
            public bool WithOrig, SettingsShown;

            /// <summary>
            /// Writes the port to RemotePort and creates the control's handle on a background
            /// thread that goes on to run Application.Run. It blocks on the event until that handle
            /// exists, and only then registers this object as the remote server.
            /// </summary>
            public void Serve(int port)
            {
                new UserRegistryPropStore(ConfigurationManager.TIP3Key).PutProperty("RemotePort", port.ToString());
                ManualResetEvent ready = new ManualResetEvent(false);
                Thread ui = new Thread(() => {
                    IntPtr handle = control.Handle;
                    ready.Set();
                    System.Windows.Forms.Application.Run();
                });
                ui.IsBackground = true;
                ui.Start();
                ready.WaitOne();
                RemoteManager.SetupServer(this);
            }

            public Control Control { get { return control; } }
            public FromExcel FromExcel
            {
                // Records what the add-in sends instead of publishing it. The fields stay in the
                // publisher domain and are read back through the proxy.
                get { return delegate(string t, string c, string[] a, bool w) { Title = t; Content = c; Attachments = a; WithOrig = w; }; }
            }
            public ShowSettings ShowSettings { get { return delegate { SettingsShown = true; }; } }
            /// <summary>
            /// Handlers this test does not drive return null.
            /// </summary>
            public PublishHandler PublishHandler { get { return null; } }
            public UrlHandler UrlHandler { get { return null; } }
            public FromWord FromWord { get { return null; } }
            public FromOutlook FromOutlook { get { return null; } }
            public FromPowerPoint FromPowerPoint { get { return null; } }
            public FromIE FromIE { get { return null; } }
            public FromFile FromFile { get { return null; } }
            public FromFolder FromFolder { get { return null; } }
            public FromTIPFile FromTIPFile { get { return null; } }
            public OpenScreenCapture OpenScreenCapture { get { return null; } }
        }

        [Fact]
        public void WithOriginalAttachesTheSavedCopyAndSettingsAreShown()
        {
            // Port 0 lets the system choose a free port. The listener is stopped at once so the
            // publisher can bind that number.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Serve overwrites RemotePort, so the earlier value is kept here and put back in
            // finally.
            string oldPort = new UserRegistryPropStore(ConfigurationManager.TIP3Key).GetProperty("RemotePort");
            // Confirmed once before, so the click does not ask again.
            string excelKey = ConfigurationManager.TIP3Key + "\\Excel";
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(excelKey))
                key.SetValue("ShowSaveDialog", "True");
            // Not shadow copied as the runner's domain is: a second copy would be written over
            // the files that domain runs from.
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            setup.ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            AppDomain publisherDomain = AppDomain.CreateDomain("publisher", null, setup);
            AppDomain excelDomain = AppDomain.CreateDomain("excel", null, setup);
            string host = Path.Combine(setup.ApplicationBase, "ExcelHost.exe");
            string csv = Csv("Item,Cost\nPaper,3\n");
            try
            {
                // CreateInstanceAndUnwrap returns a proxy, so Serve runs, and the fields live, in
                // the publisher domain.
                Publisher publisher = (Publisher)publisherDomain.CreateInstanceAndUnwrap(typeof(Publisher).Assembly.FullName, typeof(Publisher).FullName);
                publisher.Serve(port);

                // ExecuteAssembly runs ExecuteAssembly's Main in the excel domain, once for each
                // button, with the CSV path and the button's name.
                excelDomain.ExecuteAssembly(host, new string[] { csv, "Publish Sheet with Original" });
                excelDomain.ExecuteAssembly(host, new string[] { csv, "ServerSettings" });

                // The copy is the CSV's name with .xlsx. Its file name becomes the title, and its
                // full path is the only attachment.
                string copy = Paths.InstantPubPath + Path.GetFileNameWithoutExtension(csv) + ".xlsx";
                Assert.Equal(Path.GetFileName(copy), publisher.Title);
                Assert.Contains("<td>Paper</td><td>3</td>", publisher.Content);
                Assert.Equal(new string[] { copy }, publisher.Attachments);
                Assert.True(publisher.WithOrig);
                Assert.True(File.Exists(copy));
                Assert.True(publisher.SettingsShown);
                File.Delete(copy);
            }
            finally
            {
                AppDomain.Unload(excelDomain);
                AppDomain.Unload(publisherDomain);
                Registry.CurrentUser.DeleteSubKey(excelKey);
                // The old port is restored only if one was stored. Otherwise the value Serve wrote
                // stays.
                if (oldPort != null)
                    new UserRegistryPropStore(ConfigurationManager.TIP3Key).PutProperty("RemotePort", oldPort);
            }
        }
    }
}
