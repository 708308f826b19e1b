/*
 * Tests a Compose window's editor end to end. Each test opens a window on a server account from
 * the shared ServerFixture and drives the browser control by raising its protected key, mouse and
 * drag events through reflection. It then checks the window's Content HTML, or the attachments,
 * files and dictionary the window leaves behind. Modal dialogs block the test thread inside
 * ShowDialog, so a WinForms timer is armed beforehand to find and answer them from the dialog's
 * own message loop. Work the editor finishes later is awaited with Until, which pumps events for a
 * bounded time. A loopback TCP listener serves a generated PNG to the tests that need a fetched
 * image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Caldelin.Types;
using Caldelin.UI.Edit;
using IfacesEnumsStructsClasses;
using TIP;
using TIP.Enums;
using TIP.Mhtml;
using TIP.Spell;
using TIP.UI;
using TIP.Widget;
using Xunit;

namespace Caldelin.Tests
{
    /// <summary>
    /// Widgets, spelling, pasting, publish cleaning, MHTML and labels in a Compose window's
    /// document, typed into through the browser stand-in.
    /// </summary>
    public class EditorContentTests : IClassFixture<ServerFixture>, IDisposable
    {
        /// <summary>
        /// Supplies, through AddServer, the server account each Compose window is opened on.
        /// </summary>
        ServerFixture fixture;
        /// <summary>
        /// Set only when a test calls Picture, which is why Dispose checks it for null before
        /// stopping it.
        /// </summary>
        TcpListener web;
        /// <summary>
        /// The PNG bytes that Picture serves; xUnit builds a new instance per test, so each test
        /// starts with an empty stream.
        /// </summary>
        MemoryStream png = new MemoryStream();

        /// <summary>
        /// xUnit passes the fixture once per test class; the widget test later writes a sheet into
        /// Widget/XMLSheets under the startup path.
        /// </summary>
        public EditorContentTests(ServerFixture fixture)
        {
            this.fixture = fixture;
            OutFolder.BesideProgram("SpellCheck");
            OutFolder.BesideProgram("Widget/XMLSheets");
        }

        /// <summary>
        /// Stopping the listener makes the serving thread's blocked AcceptTcpClient throw, which
        /// ends that thread.
        /// </summary>
        public void Dispose()
        {
            if (web != null)
                web.Stop();
        }

        /// <summary>
        /// Show alone only queues the window's load messages; DoEvents processes them so the editor
        /// document exists before anything is typed into it.
        /// </summary>
        Compose Open(AutoSpell spell)
        {
            Compose c = new Compose(fixture.AddServer("alice", "wonderland"), null, spell);
            c.Show();
            Application.DoEvents();
            return c;
        }

        /// <summary>
        /// Every test reaches the editor through this private field named "editor", so renaming
        /// that field breaks all of them.
        /// </summary>
        static Editor EditorOf(Compose c)
        {
            return (Editor)typeof(Compose).GetField("editor", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c);
        }

        /// <summary>Raises a protected event method of the browser control, as WinForms does.</summary>
        static void Raise(Compose c, string method, EventArgs e)
        {
            // The On* methods are protected on Control, so they are looked up there with
            // NonPublic. MethodInfo.Invoke dispatches virtually, so the browser control's own
            // overrides and its subscribed handlers both run.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(EditorOf(c).cEXWB1, new object[] { e });
        }

        /// <summary>
        /// Each character becomes a KeyPress followed by a KeyUp whose key code is the character's
        /// upper-case code point. For example, 'w' gives KeyPress('w') and KeyUp(Keys.W), and '\r'
        /// (13) gives Keys.Enter.
        /// </summary>
        static void Type(Compose c, string text)
        {
            foreach (char ch in text)
            {
                Raise(c, "OnKeyPress", new KeyPressEventArgs(ch));
                Raise(c, "OnKeyUp", new KeyEventArgs((Keys)char.ToUpperInvariant(ch)));
            }
        }

        /// <summary>
        /// Polls at most 500 times, 10 ms apart, which is roughly five seconds. On timeout it
        /// returns silently, and the assertion that follows reports the failure.
        /// </summary>
        static void Until(Func<bool> done)
        {
            for (int i = 0; i < 500 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>Acts on the dialog once it shows, while its ShowDialog holds the test.</summary>
        static void WhenShown<T>(Action<T> act) where T : Form
        {
            // A WinForms timer ticks on the UI thread, and a dialog's modal loop keeps pumping
            // that thread. The tick therefore runs while ShowDialog blocks the test, so this must
            // be called before the call that shows the dialog.
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 50 };
            t.Tick += delegate
            {
                // Until a form of type T is visible, the tick does nothing and waits for the next
                // one.
                T f = Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible);
                if (f == null)
                    return;
                // Stopped before acting, because act can pump messages (for example by clicking
                // OK), and a later tick must not act on the same or a following form.
                t.Stop();
                // The finally closes a form that act left open, for instance after a failed
                // lookup, so that ShowDialog returns instead of hanging the test.
                try { act(f); }
                finally { if (f.Visible) f.Close(); }
            };
            t.Start();
        }

        static IHTMLElement First(Compose c, string tag)
        {
            // Searches only under the body. Index 0 is the first element with that tag in document
            // order.
            return (IHTMLElement)((IHTMLElement2)EditorOf(c).Doc.body).getElementsByTagName(tag).item(null, 0);
        }

        /// <summary>
        /// Serves a 4x3 PNG at a loopback URL, as a web page's image would be. (HttpListener
        /// fails here once AngleSharp has registered its code pages.)
        /// </summary>
        string Picture()
        {
            // Encodes a blank 4x3 bitmap. This must come before head is built, because the
            // Content-Length header is taken from png.Length.
            new Bitmap(4, 3).Save(png, ImageFormat.Png);
            byte[] head = System.Text.Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Type: image/png\r\nContent-Length: " + png.Length + "\r\n\r\n");
            // Port 0 lets the OS choose a free port, which is read back from LocalEndpoint to
            // build the returned URL.
            web = new TcpListener(IPAddress.Loopback, 0);
            web.Start();
            new Thread(delegate ()
            {
                try
                {
                    // Answers connections one after another for as long as the listener runs,
                    // sending the same image whatever path is asked. A "?framed" URL would also
                    // get the PNG.
                    while (true)
                        using (TcpClient client = web.AcceptTcpClient())
                        {
                            NetworkStream s = client.GetStream();
                            StreamReader request = new StreamReader(s);
                            // Reads and discards the request line and headers up to the blank line
                            // before answering.
                            while (request.ReadLine().Length > 0) { }
                            s.Write(head, 0, head.Length);
                            // WriteTo copies the whole stream whatever its Position, so every
                            // request gets the full image.
                            png.WriteTo(s);
                        }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            return "http://127.0.0.1:" + ((IPEndPoint)web.LocalEndpoint).Port + "/pic.png";
        }

        /// <summary>
        /// Returns the form's input panels in their Controls order. The tests index them by the
        /// sheet's panel order; for the video sheet that is text, dimensions, then choice.
        /// </summary>
        static PanelEx[] Panels(WidgetForm f)
        {
            return ((SplitContainer)f.Controls.Find("splitContainer1", false)[0]).Panel1.Controls.OfType<PanelEx>().ToArray();
        }

        /// <summary>
        /// Fills each panel by its Type. A null url leaves the text panel as loaded, which is how a
        /// re-edit keeps the read value. autoplay is the combo index: on the video sheet, 1 yields
        /// autoplay='true' and 0 yields autoplay='false'. Clicking OkayButton ends the form's
        /// ShowDialog.
        /// </summary>
        static void Fill(WidgetForm f, string url, string width, string height, int autoplay)
        {
            foreach (PanelEx p in Panels(f))
                if (p.Type == "RegularText" && url != null)
                    p.RegText.Text = url;
                else if (p.Type == "Dimensions")
                {
                    p.WidthDim.Text = width;
                    p.HeightDim.Text = height;
                }
                else if (p.Type == "Regular")
                    p.ComboRegular.SelectedIndex = autoplay;
            ((Button)f.Controls.Find("OkayButton", true)[0]).PerformClick();
        }

        [Fact]
        public void WidgetIsPlacedFromItsFormAndEditedAgain()
        {
            Compose c = Open(null);
            Type(c, "Watch this:\r");
            // what the item of the video sheet in WidgetClick's menu runs
            WhenShown<WidgetForm>(f => Fill(f, "http://example.com/clip.flv", "320", "240", 1));
            // The private ShowWidgetForm is invoked with the sheet file name and null; the
            // WhenShown armed just before fills and confirms the form. The width and height fields
            // are joined as 320x240 in caldelin_rs.
            typeof(Compose).GetMethod("ShowWidgetForm", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { "video.xml", null });
            IHTMLElement img = First(c, "img");
            Assert.Equal("video", img.getAttribute("caldelin_tokentype", 0));
            Assert.Equal("[[ /video  http://example.com/clip.flv 320x240 autoplay='true' ]]", img.getAttribute("caldelin_rs", 0));

            // selected, as a mouse-down on it does, the widget's values are read back for editing
            EditorOf(c).selectedItem = SelectedItem.Widget;
            EditorOf(c).SelectedImage = img;
            string read = null;
            WhenShown<WidgetForm>(f =>
            {
                PanelEx[] p = Panels(f);
                // Joins the loaded values as "url WxH choice"; combo index 1 from the first fill
                // reads back as the text "Yes".
                read = p[0].RegText.Text + " " + p[1].WidthDim.Text + "x" + p[1].HeightDim.Text + " " + p[2].ComboRegular.Text;
                Fill(f, null, "640", "480", 0);
            });
            // With a widget selected, WidgetClick reopens the form preloaded from the image's
            // caldelin_rs. The refill then replaces only the size and the choice.
            c.WidgetClick(null, null);
            Assert.Equal("http://example.com/clip.flv 320x240 Yes", read);
            Assert.Equal("[[ /video  http://example.com/clip.flv 640x480 autoplay='false' ]]", First(c, "img").getAttribute("caldelin_rs", 0));
            c.Close();
        }

        [Fact]
        public void WidgetWithNamedValuesOutOfQuotesIsEditedAgain()
        {
            // a sheet whose text and file panels are named, so the form writes both without quotes
            string sheet = Path.Combine(Application.StartupPath, "Widget", "XMLSheets", "caption.xml");
            string panels = "";
            // Each entry is split at '>' into type and TracRS. For example, "RegularText>text="
            // becomes <type>RegularText</type><TracRS>text=</TracRS>, with Quotes set to False.
            foreach (string p in new[] { "RegularText>text=", "ChooseFile>file=" })
                panels += "<Panel><Settings><type>" + p.Replace(">", "</type><TracRS>") + "</TracRS><Needed>False</Needed><Quotes>False</Quotes></Settings></Panel>";
            File.WriteAllText(sheet, "<Widget><CaldelinWidgetInfo><caldelin_rs>caption</caldelin_rs><caldelin_tokentype>caption</caldelin_tokentype>" +
                "</CaldelinWidgetInfo>" + panels + "</Widget>");
            Compose c = Open(null);
            // One attachment makes "@1" in the widget text refer to something, so the file panel's
            // combo can select it; index 0 reads back as "@1".
            c.AttachmentsControl.Attachments.Add(Path.GetTempFileName(), AttachmentSource.UserAdded);
            c.Content = "<P><IMG caldelin_tokentype=caption caldelin_rs=\"[[ /caption  text=Hello file=@1 ]]\"></P>";
            EditorOf(c).selectedItem = SelectedItem.Widget;
            EditorOf(c).SelectedImage = First(c, "img");
            string read = null;
            WhenShown<WidgetForm>(f => read = Panels(f)[0].RegText.Text + " @" + (Panels(f)[1].ComboAttachChoice.SelectedIndex + 1));
            // The sheet is deleted even when WidgetClick throws, so no other run finds this test's
            // caption sheet.
            try { c.WidgetClick(null, null); }
            finally { File.Delete(sheet); }
            Assert.Equal("Hello @1", read);
            c.Close();
        }

        static void ContextMenuClick(Compose c, IHTMLElement on, string item)
        {
            // Collapses a range to the element's start and moves one character in, so the caret
            // sits inside the marked word when the right click builds the menu.
            IHTMLTxtRange r = ((IHTMLBodyElement)EditorOf(c).Doc.body).createTextRange();
            r.moveToElementText(on);
            r.collapse(true);
            r.move("character", 1);
            r.select();
            Raise(c, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
            // The right click opens ctxmBrowser. Closing it first lets the chosen item run without
            // the strip staying open, and items are found by their display text.
            c.ctxmBrowser.Close();
            c.ctxmBrowser.Items.Cast<ToolStripItem>().First(i => i.Text == item).PerformClick();
        }

        [Fact]
        public void MisspeltWordsAreIgnoredOrAddedToTheDictionaryFromTheContextMenu()
        {
            AutoSpell spell = new AutoSpell();
            Compose c = Open(spell);
            // a word of this run only, as the dictionary of added words stays
            string word = "Zorb" + new string(Guid.NewGuid().ToString("N").Where(char.IsLetter).Take(4).ToArray());
            // each pause in typing marks one word
            Type(c, "A wrod ");
            // The editor's check runs after a pause and marks words asynchronously, so each wait
            // also pumps messages. Content serializes the class attribute unquoted.
            Until(() => c.Content.Contains("class=misspelled"));
            Type(c, "about " + word + ".");
            Until(() => c.Content.Contains("class=misspelled>" + word));
            IHTMLElementCollection spans = (IHTMLElementCollection)((IHTMLElement2)EditorOf(c).Doc.body).getElementsByTagName("span");

            // Spans are in document order: span 0 is "wrod", and span 1 is the random word typed
            // after it.
            ContextMenuClick(c, (IHTMLElement)spans.item(null, 0), "Ignore");
            ContextMenuClick(c, (IHTMLElement)spans.item(null, 1), "Add to Dictionary");
            Assert.True(spell.Dictionary.Spell(word));
            // The added word must reach both the in-memory dictionary and CustomDictionary.txt
            // under UserAppDataPath.
            Assert.Contains(word, File.ReadAllLines(Application.UserAppDataPath + "\\CustomDictionary.txt"));

            // typed on at the end, the next pause unmarks the added word and keeps the ignored one
            IHTMLTxtRange end = ((IHTMLBodyElement)EditorOf(c).Doc.body).createTextRange();
            // Collapsing to the end puts the caret after the last text, so the typing is appended.
            end.collapse(false);
            end.select();
            Type(c, " Done.");
            Until(() => !c.Content.Contains("class=misspelled"));
            // The ignored word keeps its ignore-misspelled span. The added word's span is removed,
            // leaving plain text.
            Assert.Equal("A <SPAN class=ignore-misspelled>wrod</SPAN> about " + word + ". Done.", c.Content);
            c.Close();
        }

        /// <summary>
        /// Runs the spelling menu's check, answering each dialog in turn with a button, after
        /// picking the suggestion given after it ("Change word"), and with Cancel once the answers
        /// run out (then Ignore All, so that a check Cancel does not end still ends). Gives the
        /// word each dialog asked about, then the title of any closing message.
        /// </summary>
        static List<string> CheckSpelling(Compose c, params string[] answers)
        {
            List<string> asked = new List<string>();
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 50 };
            t.Tick += delegate
            {
                // The last visible modal form is the topmost dialog, whether it is the spell form
                // or a message raised after it.
                Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Visible && x.Modal);
                if (f is SpellCheckForm)
                {
                    // Answer i is used while i is below answers.Length; the next three dialogs get
                    // Cancel, and any after that get IgnoreAll. With three answers, dialogs 0 to 2
                    // use them, 3 to 5 get Cancel, and 6 on get IgnoreAll.
                    string[] answer = (asked.Count < answers.Length ? answers[asked.Count] : asked.Count < answers.Length + 3 ? "Cancel" : "IgnoreAll").Split(' ');
                    // The asked word is recorded before clicking, since the click can move the
                    // form on to the next word.
                    asked.Add(((SpellCheckForm)f).word.innerText);
                    if (answer.Length > 1)
                        ((ListBox)f.Controls.Find("SuggestionListBox", false)[0]).SelectedItem = answer[1];
                    ((Button)f.Controls.Find(answer[0] + "Button", false)[0]).PerformClick();
                }
                else if (f != null)
                {
                    // Any other modal form, such as the completion message, is recorded by its
                    // title and dismissed.
                    asked.Add(f.Text);
                    f.Close();
                }
            };
            t.Start();
            ((ToolStripMenuItem)c.MainMenuStrip.Items["FileMenu"]).DropDownItems["SpellingMenu"].PerformClick();
            t.Stop();
            return asked;
        }

        [Fact]
        public void SpellingMenuAsksForEachMisspeltWordAndTheChosenCorrectionsLand()
        {
            Compose c = Open(null);
            Type(c, "A blorfq, a wrod and a sentance here.");
            // Three misspellings are asked in order, followed by the title of the closing message.
            Assert.Equal(new[] { "blorfq", "wrod", "sentance", "Spell Check Complete" }, CheckSpelling(c, "IgnoreOnce", "Change word", "Change sentence"));
            Assert.Equal("A <SPAN class=ignore-misspelled>blorfq</SPAN>, a word and a sentence here.", c.Content);

            // a word with no suggestion is asked again after each change, until Cancel ends the check
            c.Content = "";
            Type(c, "A qxzvbk here.");
            // A word with no suggestion is asked again after Change, ChangeAll and AutoCorrect.
            // The fourth dialog gets the first Cancel, which ends the check without a closing
            // message, and the word stays marked.
            Assert.Equal(new[] { "qxzvbk", "qxzvbk", "qxzvbk", "qxzvbk" }, CheckSpelling(c, "Change", "ChangeAll", "AutoCorrect"));
            Assert.Equal("A <SPAN class=misspelled>qxzvbk</SPAN> here.", c.Content);
            c.Close();
        }

        [Fact]
        public void SpellingMenuWalksParagraphsUntilCancel()
        {
            Compose c = Open(null);
            // Each '\r' typed starts a new paragraph, giving five paragraphs.
            Type(c, "A blorfq and wrod here\rA wrod and sentance here\rA qxzvbk and sentance here\rA wrod and blorfq here\rA wrod here");
            // The sixth dialog gets Cancel and ends the walk. ChangeAll also fixed the third
            // paragraph's "sentance" without asking, so the walk moved straight to qxzvbk.
            Assert.Equal(new[] { "blorfq", "wrod", "wrod", "sentance", "qxzvbk", "wrod" },
                CheckSpelling(c, "IgnoreAll", "Change word", "Change word", "ChangeAll sentence", "Change"));
            Assert.Equal("<P>A <SPAN class=ignore-misspelled>blorfq</SPAN> and word here</P>\r\n<P>A word and sentence here</P>\r\n" +
                "<P>A <SPAN class=misspelled>qxzvbk</SPAN> and sentence here</P>\r\n<P>A <SPAN class=misspelled>wrod</SPAN> and <SPAN class=misspelled>blorfq</SPAN> here</P>\r\n" +
                "<P>A <SPAN class=misspelled>wrod</SPAN> here</P>", c.Content);
            c.Close();
        }

        [Fact]
        public void PastedTextGoesInOnceAndTypingGoesOnInANewParagraph()
        {
            Compose c = Open(null);
            Type(c, "Quote: ");
            Clipboard.SetText("words from elsewhere");
            EditorOf(c).cEXWB1.Paste();
            Type(c, "More");
            // The pasted text joins the first paragraph once, and the text typed afterwards lands
            // in a new P.
            Assert.Equal("Quote: words from elsewhere\r\n<P>More</P>", c.Content);
            c.Close();
        }

        [Fact]
        public void WordHtmlPastedFromTheClipboardIsCleaned()
        {
            Compose c = Open(null);
            string word = Path.GetTempFileName();
            File.WriteAllText(word, "<html xmlns:o=\"urn:schemas-microsoft-com:office:office\" xmlns:w=\"urn:schemas-microsoft-com:office:word\">" +
                "<head><title>Report</title><style><!-- p.MsoNormal {margin:0in;} --></style></head><body lang=EN-US style='tab-interval:.5in'>" +
                "<p class=MsoNormal><b><span style='font-size:14.0pt'>Quarterly “results”<o:p></o:p></span></b></p>\r\n" +
                "<p class=MsoNormal>Sales rose – again.</p>\r\n<p class=MsoNormal><o:p>&nbsp;</o:p></p></body></html>");
            // as Word's HTML reaches the X clipboard; xclip answers for it until the clipboard is cleared
            System.Diagnostics.Process.Start("xclip", "-selection clipboard -t text/html " + word).WaitForExit();
            // The pasted HTML arrives through the X clipboard's text/html target. Clearing the
            // clipboard afterwards releases xclip.
            EditorOf(c).cEXWB1.Paste();
            Clipboard.Clear();
            File.Delete(word);
            // The namespace elements, styles, classes and the title are removed, bold is kept, and
            // the paragraph holding only a non-breaking space becomes an empty P.
            Assert.Equal("<P><B>Quarterly “results”</B></P>\r\n<P>Sales rose – again.</P>\r\n<P></P>", c.Content);
            c.Close();
        }

        [Fact]
        public void OfficeContentKeepsAPictureWhoseFileIsNotCopied()
        {
            // as the tray program hands Excel's content, whose picture is no file here, to a new window
            Compose c = new Compose(fixture.AddServer("alice", "wonderland"), null, null);
            // pubData is set before Show, so the window loads this content as it opens.
            c.pubData = new PublishData("<P>Chart <IMG src=\"http://127.0.0.1/chart.png\" width=4 height=3></P>", PublishSource.Excel);
            c.Show();
            Application.DoEvents();
            // The src is kept as given; only the attribute order changes, as the browser
            // serializes height before width.
            Assert.Equal("<P>Chart <IMG src=\"http://127.0.0.1/chart.png\" height=3 width=4></P>", c.Content);
            c.Close();
        }

        [Fact]
        public void PublishCleaningDownloadsAndAttachesTheImages()
        {
            Compose c = Open(null);
            Type(c, "Seen on the web");
            // The image comes from the loopback server, so publishing has to fetch it over HTTP.
            c.Content += "<P><IMG src=\"" + Picture() + "\" width=4 height=3></P>";
            c.PublishContext.BeginPublish("", PublishType.DraftPublish);
            // Waits until both an attachment exists and no http: URL is left in the content.
            Until(() => c.AttachmentsControl.Attachments.Count > 0 && !c.Content.Contains("http:"));

            Attachment a = c.AttachmentsControl.Attachments.Cast<Attachment>().First();
            Assert.Equal(AttachmentSource.Embedded, a.Source);
            // The attachment holds exactly the served bytes.
            Assert.Equal(png.ToArray(), File.ReadAllBytes(a.Path));
            // The img now points at the attachment through a file URL, with the path's backslashes
            // turned into forward slashes.
            Assert.Contains("<IMG src=\"file:///" + a.Path.Replace("\\", "/") + "\" height=3 width=4>", c.Content);
            c.Close();
        }

        [Fact]
        public void PublishCleaningSimplifiesSpansEmptyElementsAndOneColumnTables()
        {
            Compose c = Open(null);
            c.Content = "<p class=intro style=\"font-size: 12pt; color: red\"><span class=x style=\"font-family: Arial\">Spanned</span> text</p>" +
                "<p>&nbsp;</p><p></p><div><span></span></div><table><tr><td>Cell one</td></tr><tr><td><p>cell two</p></td></tr></table>" +
                "<table><tr><td style=\"color: blue; width: 10px\">a</td><td class=c>b</td></tr></table>";
            c.PublishContext.BeginPublish("", PublishType.DraftPublish);
            Application.DoEvents();
            // Classes and most styles are dropped, spans are unwrapped, and empty paragraphs and
            // divs disappear. One-column tables become paragraphs, while the two-column table
            // stays and keeps only the cell's color.
            Assert.Equal("<P>Spanned text</P>\r\n<P>Cell one</P>\r\n<P>cell two</P>\r\n<TABLE>\r\n<TBODY>\r\n<TR>\r\n<TD style=\"COLOR: blue\">a</TD>\r\n<TD>b</TD></TR></TBODY></TABLE>", c.Content);
            c.Close();
        }

        [Fact]
        public void DragAndDropPublishCleansOnceAndCitesTheSourceOnce()
        {
            Compose c = Open(null);
            Type(c, "Dropped from the web");
            // A Web publish carries a source URL; ProcessDragDropPublish runs its cleaning after
            // BeginPublish has started.
            c.PublishContext.BeginPublish("http://example.com/page", PublishType.Web);
            EditorOf(c).cleanHtml.ProcessDragDropPublish();
            Application.DoEvents();
            // The "original source" citation must appear exactly once.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(c.Content, "original source"));
            c.Close();
        }

        [Fact]
        public void MhtmlHoldsThePageAndItsPicture()
        {
            Compose c = Open(null);
            Type(c, "Saved page");
            string picture = Picture();
            c.Content += "<P><IMG src=\"" + picture + "\"></P>";
            string path = Path.GetTempFileName();
            Editor ed = EditorOf(c);
            // a frame's page is left out, as the default ExcludeTags says
            IHTMLElement frame = ed.Doc.createElement("FRAME");
            // The "?framed" query gives the frame's page a URL distinct from the picture's, so
            // leaving it out can be checked on its own.
            frame.setAttribute("src", picture + "?framed", 0);
            ((IHTMLDOMNode)ed.Doc.body).appendChild((IHTMLDOMNode)frame);

            Assert.Equal(MhtmlResult.SUCCESS, MhtmlBuilder.Build((mshtml.IHTMLDocument2)ed.Doc, path, ed.ProgressPanel, 1, c.PublishContext));
            string mht = File.ReadAllText(path);
            // The multipart header and its boundary are expected as literal text.
            Assert.Contains("Content-Type: multipart/related;\r\n\tboundary=\"----=_MimeBoundary_43556_96753_0\"", mht);
            Assert.Matches("(?s)Content-Type: text/html\r\nContent-Transfer-Encoding: quoted-printable\r\n\r\n<HTML>.*Saved page.*</HTML>", mht);
            // The picture's part is base64 encoded, and its Content-Location is the same URL the
            // img used.
            Assert.Contains("Content-Type: image/png\r\nContent-Location: " + picture + "\r\nContent-Transfer-Encoding: base64\r\n\r\niVBORw0KGgo", mht);
            Assert.DoesNotContain("Content-Location: " + picture + "?framed", mht);
            Assert.EndsWith("------=_MimeBoundary_43556_96753_0--\r\n", mht);
            c.Close();
            File.Delete(path);
        }

        [Fact]
        public void DroppedLabelGoesInAndLabelsAreRestoredOnEdit()
        {
            Compose c = Open(null);
            Type(c, "See the figures");
            foreach (string group in new[] { "+", "Topic" })
            {
                Caldelin.Types.Label label = new Caldelin.Types.Label(new ManualLabelGroup(c.Project, group), "Sales");
                // Each label is dropped as a LabelDataObject with Copy allowed and chosen, just as
                // a real drag-and-drop delivers it.
                Raise(c, "OnDragDrop", new DragEventArgs(new LabelDataObject(label), 0, 5, 5, DragDropEffects.Copy, DragDropEffects.Copy));
            }
            // only links ("+:" and "::" labels) go into the text
            Assert.Equal("See the figures<SPAN caldelin:rs=\"[[+:Sales]]\" contentEditable=false style=\"COLOR: #0046d6\">&nbsp;[[+:Sales]]</SPAN>", c.Content);
            c.Close();

            // an edit whose paragraphs carry their labels in caldelin_rs
            Compose e = new Compose(c.Server, null, "1", c.Project, null, null);
            e.pubData = new PublishData("<P>Plain</P><P caldelin_rs=\"[[+:Topic]][[+:Sales]]\">See <SPAN></SPAN> and <SPAN></SPAN></P>", PublishSource.Edit, "http://127.0.0.1/rs/1");
            e.Show();
            // The window clears pubData once it has taken the content in, which is what this waits
            // for.
            Until(() => e.pubData == null);
            // The Sales link moves from the paragraph's caldelin_rs into its first empty span as
            // non-editable text. Topic stays in caldelin_rs, and the second span is left as it
            // was.
            Assert.Equal("<P>Plain</P>\r\n<P caldelin_rs=\"[[+:Topic]]\">See <SPAN contentEditable=false>[[+:Sales]]</SPAN> and <SPAN></SPAN></P>", e.Content);
            e.Close();
        }
    }
}
