/*
 * Drives the editor inside a Compose window through its own controls. Tests type through key and
 * mouse events raised on the cEXWB control by reflection, select text with text ranges, click
 * toolbar items or call private handlers, and then check the resulting HTML, elements or control
 * state. Each raised event is followed by Application.DoEvents, so posted work finishes before the
 * next step. Modal dialogs are answered by a timer that is started before the command that shows
 * them. Table tests build tables from a compact cell notation and read their layout back as ids
 * with spans.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Caldelin.Types;
using IfacesEnumsStructsClasses;
using TIP;
using TIP.Enums;
using TIP.UI;
using TIP.UI.Format;
using TIP.UI.Table;
using Xunit;

namespace Caldelin.Tests
{
    /// <summary>
    /// The editor's formatting, undo, table, picture, find and synonym commands, run from their
    /// buttons, menus and keys in a Compose window on a document typed into through the browser
    /// stand-in.
    /// </summary>
    public class EditorCommandTests : IClassFixture<ServerFixture>
    {
        ServerFixture fixture;

        public EditorCommandTests(ServerFixture fixture)
        {
            this.fixture = fixture;
            OutFolder.BesideProgram("SpellCheck");
        }

        Compose Open(string html)
        {
            // With html, the content arrives as comment publish data; null leaves the editor
            // empty. Show followed by DoEvents lets the load finish before the test types.
            Compose c = new Compose(fixture.AddServer("alice", "wonderland"), null, null);
            if (html != null)
                c.pubData = new PublishData(html, PublishSource.Comment);
            c.Show();
            Application.DoEvents();
            return c;
        }

        static object Field(object o, string name)
        {
            // Searches public and non-public instance fields alike, so the same helper reaches
            // designer fields and private members; a wrong name makes GetField return null, and
            // the GetValue call then throws.
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        static Editor EditorOf(Compose c)
        {
            return (Editor)Field(c, "editor");
        }

        static void Click(object owner, string item)
        {
            ((ToolStripItem)Field(owner, item)).PerformClick();
            Application.DoEvents();
        }

        /// <summary>Raises a protected event method of a control, as WinForms does.</summary>
        static void Raise(Control control, string method, EventArgs e)
        {
            // GetMethod on Control finds the protected virtual, and Invoke dispatches to the
            // override, so cEXWB's or the TextBox's own handling runs; DoEvents then runs anything
            // it posted.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
            Application.DoEvents();
        }

        static void Key(Compose c, Keys key, char ch)
        {
            Control browser = EditorOf(c).cEXWB1;
            // Key-down, then key-press only when the key gives a character, then key-up, the
            // window system's order; cEXWB records Shift and Ctrl at key-down and hands them to
            // the later two.
            Raise(browser, "OnKeyDown", new KeyEventArgs(key));
            if (ch != '\0')
                Raise(browser, "OnKeyPress", new KeyPressEventArgs(ch));
            Raise(browser, "OnKeyUp", new KeyEventArgs(key));
        }

        static void Type(Compose c, string text)
        {
            // Letters reach their key codes through upper case, as Keys.A equals 'A'; a space is
            // Keys.Space, and '\r' is sent as Enter, which the browser's key-press in design mode
            // turns into a new paragraph.
            foreach (char ch in text)
                Key(c, ch == '\r' ? Keys.Enter : (Keys)char.ToUpperInvariant(ch), ch);
        }

        /// <summary>A left click; without layout it lands where the caret is.</summary>
        static void ClickDocument(Compose c)
        {
            Raise(EditorOf(c).cEXWB1, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Raise(EditorOf(c).cEXWB1, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
        }

        /// <summary>Selects the first occurrence of the text, through a text range as the editor's own code does.</summary>
        static void Select(Compose c, string text)
        {
            // A range over the whole body, created as the editor's own code creates them.
            IHTMLTxtRange r = ((IHTMLBodyElement)EditorOf(c).Doc.body).createTextRange();
            // The range's text separates paragraphs with \r\n, while the caret's units hold a
            // paragraph break as one '\n', so the text is folded first. Example: after typing
            // Hello brave world, Enter, Second line, Second is found at 18, not 19.
            int at = r.text.Replace("\r\n", "\n").IndexOf(text);
            r.collapse(true);
            r.move("character", at);
            r.moveEnd("character", text.Length);
            r.select();
        }

        static IHTMLElement[] All(Compose c, string tag)
        {
            // Tag names are passed in upper case, as every caller here writes them.
            return ((IHTMLElement2)EditorOf(c).Doc.body).getElementsByTagName(tag).Cast<IHTMLElement>().ToArray();
        }

        /// <summary>Puts the caret in the cell and clicks there.</summary>
        static void ClickCell(Compose c, string id)
        {
            IHTMLTxtRange r = ((IHTMLBodyElement)EditorOf(c).Doc.body).createTextRange();
            // The first cell whose trimmed id matches; First throws if no cell does.
            r.moveToElementText(All(c, "TD").First(td => td.id.Trim() == id));
            // Collapsed to the cell's end, so the caret sits after the cell's text; the click then
            // lets the editor's click handling see the caret in that cell.
            r.collapse(false);
            r.select();
            ClickDocument(c);
        }

        /// <summary>Acts on the dialog once it shows, while its ShowDialog holds the test.</summary>
        static void WhenShown<T>(Action<T> act) where T : Form
        {
            // A Windows Forms timer ticks on the UI thread, and a modal ShowDialog keeps pumping
            // messages, so the tick runs while the dialog holds the test. It must therefore be
            // started before the command that opens the dialog.
            Timer t = new Timer { Interval = 50 };
            t.Tick += delegate
            {
                // Only a visible form of that type counts, so a form still being created is passed
                // over until a later tick.
                T f = Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible);
                if (f == null)
                    return;
                // Stopped before acting, so the action runs once; if the dialog never shows, the
                // timer keeps ticking.
                t.Stop();
                act(f);
            };
            t.Start();
        }

        [Fact]
        public void ToolbarButtonsFormatTheSelectionAndTheToolbarFollows()
        {
            Compose c = Open(null);
            Type(c, "Hello brave world\rSecond line");

            Select(c, "brave");
            // Bold goes on the selection; the click afterwards puts the caret in the document so
            // the toolbar reads the formatting there back.
            c.simpleToolbar.simpleBold.PerformClick();
            ClickDocument(c);
            Assert.True(c.advancedToolbar.editBoldIcon.Checked);

            Select(c, "world");
            Click(c.simpleToolbar, "SimpleLink");
            Select(c, "Second");
            c.simpleToolbar.simpleNumber.PerformClick();
            // The link's href is the selected text as written, and the numbered list takes the
            // whole second paragraph although only Second was selected.
            Assert.Equal("<P>Hello <STRONG>brave</STRONG> <A href=world>world</A></P>\r\n<OL>\r\n<LI>Second line</LI></OL>", c.Content);

            // The style box's "Big": Verdana, size 5, bold; the box then reads the caret's font back.
            Select(c, "Hello");
            // Setting SelectedIndex in code does not raise SelectionChangeCommitted, which Windows
            // Forms raises only for a user's choice, so the private handler is invoked by
            // reflection with null arguments.
            c.advancedToolbar.FontStyleComboBox.SelectedIndex = 3;
            typeof(AdvancedToolbar).GetMethod("FontStyleComboBox_SelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c.advancedToolbar, new object[] { null, null });
            Assert.StartsWith("<P><FONT face=Verdana size=5><STRONG>Hello</STRONG></FONT>", c.Content);
            ClickDocument(c);
            Assert.Equal("Big", c.advancedToolbar.FontStyleComboBox.Text);

            // A family alone keeps the size in effect, 3 where none is set.
            Select(c, "Second");
            c.advancedToolbar.FontFamilyComboBox.SelectedIndex = 0;
            typeof(AdvancedToolbar).GetMethod("FontFamilyComboBox_SelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c.advancedToolbar, new object[] { null, null });
            Assert.Contains(" size=3>Second</FONT>", c.Content);
            c.Close();
        }

        [Fact]
        public void TabIndentsAndShiftTabOutdents()
        {
            Compose c = Open(null);
            Type(c, "Quoted");
            // Tab reaches the document's event sinks only as keyup, since the browser's key-press
            // returns before firing for '\t'.
            Key(c, Keys.Tab, '\t');
            Key(c, Keys.Tab, '\t');
            Assert.Equal(2, All(c, "BLOCKQUOTE").Length);
            // KeyEventArgs splits Keys.Tab | Keys.Shift into key code and modifiers; the Shift
            // recorded at key-down travels with the keyup, so one outdent removes one of the two
            // quotes.
            Key(c, Keys.Tab | Keys.Shift, '\t');
            Assert.Single(All(c, "BLOCKQUOTE"));
            c.Close();
        }

        [Fact]
        public void KeysMoveAndSelectAndUndoRedoTakeBackAndGiveAgain()
        {
            Compose c = Open("<P>Agenda</P>");
            // Ctrl+End collapses the caret after the body's last unit. The first space typed next
            // follows the a of Agenda, not a space or a line's start, so it goes in as a plain
            // space rather than &nbsp;.
            Key(c, Keys.End | Keys.Control, '\0');
            Type(c, " one two");
            // Each Shift+Left keeps the anchor at the end and moves the other end one character
            // back; three steps select two, and the selection is marked backward.
            for (int i = 0; i < 3; i++)
                Key(c, Keys.Left | Keys.Shift, '\0');
            c.simpleToolbar.simpleBold.PerformClick();
            Assert.Equal("<P>Agenda one <STRONG>two</STRONG></P>", c.Content);

            c.advancedToolbar.UndoButtonEdit.PerformClick();
            Assert.Equal("<P>Agenda one two</P>", c.Content);
            ClickDocument(c);
            // The click lets the toolbar refresh before Redo's enabled state is read.
            Assert.True(c.advancedToolbar.RedoButtonEdit.Enabled);
            c.advancedToolbar.RedoButtonEdit.PerformClick();
            Assert.Equal("<P>Agenda one <STRONG>two</STRONG></P>", c.Content);

            Key(c, Keys.A | Keys.Control, '\0');
            // Ctrl+A selects everything, and Delete in design mode replaces the selection with
            // nothing; the editor then reports null content, not an empty string.
            Key(c, Keys.Delete, '\0');
            Assert.Null(c.Content);
            c.Close();
        }

        [Fact]
        public void CtrlVWithTextOnTheClipboardPastesItWithoutAFailure()
        {
            Compose c = Open("<P>Agenda</P>");
            Key(c, Keys.End | Keys.Control, '\0');
            // The clipboard needs text for the paste to insert.
            Clipboard.SetText("items");
            TextWriter was = Console.Error;
            StringWriter errors = new StringWriter();
            // HTMLElementEvents catches a failing handler and writes it to the error output, so
            // capturing that output is how a failure in the paste or key handlers is caught; the
            // output is restored before asserting.
            Console.SetError(errors);
            Key(c, Keys.V | Keys.Control, '\u0016');
            Console.SetError(was);
            Assert.Equal("", errors.ToString());
            Assert.Equal("<P>Agendaitems</P>", c.Content);
            c.Close();
        }

        /// <summary>A right-click on the element, as the browser reports it to the editor.</summary>
        static void RightClick(Compose c, IHTMLElement on)
        {
            // EventObj is internal to the browser library, so it is created with the non-public
            // flag. The handler is called directly because the control's own Fire would overwrite
            // SrcElement with the element under the point.
            object o = Activator.CreateInstance(typeof(csExWB.cEXWB).Assembly.GetType("csExWB.EventObj"), true);
            o.GetType().GetProperty("SrcElement").SetValue(o, on);
            typeof(Editor).GetMethod("m_docelemevents_elemoncontextmenu", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(EditorOf(c), new object[] { null, new csExWB.HTMLElementEventArgs { EventObj = (IHTMLEventObj)o } });
            // The browser's context menu is closed afterwards, so the next step starts with no
            // menu open.
            c.ctxmBrowser.Close();
        }

        [Fact]
        public void RightClickOnAPictureOrATableTakesItAsSelected()
        {
            Compose c = Open("<P><IMG src=\"a.png\"></P><TABLE id=CaldelinHTMLTable1><TBODY><TR><TD id=\"Row0 Col0\">a</TD></TR></TBODY></TABLE>");
            // a picture from elsewhere has no token type: it is a plain picture
            RightClick(c, All(c, "IMG")[0]);
            Assert.Equal(SelectedItem.Image, EditorOf(c).selectedItem);
            RightClick(c, All(c, "TABLE")[0]);
            // A right-click on the table must make it the current table, known by its id.
            Assert.Equal("CaldelinHTMLTable1", EditorOf(c).currentTable.TableName);
            c.Close();
        }

        [Fact]
        public void SynonymsAreOfferedForAParagraphsFirstWord()
        {
            Compose c = Open("<P>Agenda</P><P>happy days</P>");
            // appy lies inside happy, the second paragraph's first word, so the synonyms must come
            // from the word around the selection.
            Select(c, "appy");
            // A right button's mouse-up is fired to the sinks as contextmenu; the menu is then
            // closed before its synonym submenu is read from the item array.
            Raise(EditorOf(c).cEXWB1, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
            c.ctxmBrowser.Close();
            Assert.Contains("glad", c.ctxmItemArray[33].DropDown.Items.Cast<ToolStripItem>().Select(i => i.Text));
            c.Close();
        }

        [Fact]
        public void TableFromTheDialogTakesRowsColumnsAndTab()
        {
            Compose c = Open(null);
            // Set up before the menu click, whose ShowDialog would otherwise block; OK takes the
            // dialog's defaults, which give the four cells checked below.
            WhenShown<frmTable>(f => ((Button)Field(f, "okButton")).PerformClick());
            Click(c.advancedToolbar, "insertTableToolStripMenuItem");
            Assert.Equal(4, All(c, "TD").Length);

            ClickCell(c, "Row0 Col0");
            Assert.True(c.advancedToolbar.tablePropertiesToolStripMenuItem.Enabled);
            Click(c.advancedToolbar, "insertRowBelowToolStripMenuItem");
            Click(c.advancedToolbar, "insertColumnRightToolStripMenuItem");
            // From the default 2 by 2 table, one row below and one column to the right give 3 by
            // 3, with ids renumbered in order as Row r Col c.
            Assert.Equal(new[] { "Row0 Col0", "Row0 Col1", "Row0 Col2", "Row1 Col0", "Row1 Col1", "Row1 Col2", "Row2 Col0", "Row2 Col1", "Row2 Col2" },
                All(c, "TD").Select(td => td.id.Trim()));

            Click(c.advancedToolbar, "deleteColumnToolStripMenuItem");
            Assert.Equal(2, ((IHTMLTable)All(c, "TABLE")[0]).cols);
            // Tab moves on from the cell, and Tab in the last cell adds a row of as many cells.
            ClickCell(c, "Row0 Col0");
            // Tab from Row0 Col0 moves to Row0 Col1, the second cell, where x is typed.
            Key(c, Keys.Tab, '\t');
            Type(c, "x");
            Assert.Equal("x", All(c, "TD")[1].innerText);
            ClickCell(c, "Row2 Col1");
            // Row2 Col1 is the last cell of the 3 by 2 table left after the column was deleted;
            // Tab there appends a row of two cells, so 6 + 2 = 8.
            Key(c, Keys.Tab, '\t');
            Assert.Equal(8, All(c, "TD").Length);
            c.Close();
        }

        [Fact]
        public void ShiftTabGoesBackAndTheCaretStaysInItsCellOverARowAbove()
        {
            Compose c = Open(null);
            WhenShown<frmTable>(f => ((Button)Field(f, "okButton")).PerformClick());
            Click(c.advancedToolbar, "insertTableToolStripMenuItem");
            ClickCell(c, "Row0 Col1");
            // second is typed in Row0 Col1, Shift+Tab goes back to Row0 Col0 for first, and Home
            // then Right leave the caret after the f, inside that cell.
            Type(c, "second");
            Key(c, Keys.Tab | Keys.Shift, '\t');
            Type(c, "first");
            Key(c, Keys.Home, '\0');
            Key(c, Keys.Right, '\0');

            Click(c.advancedToolbar, "insertRowAboveToolStripMenuItem");
            ClickDocument(c);
            Click(c.advancedToolbar, "insertColumnRightToolStripMenuItem");
            // The row inserted above pushes the caret's row to index 1; the column inserted to the
            // right must then follow the caret still in first, so the new empty cell (null
            // innerHTML) sits between first and second.
            Assert.Equal(new[] { "first", null, "second" }, ((IHTMLTableRow)All(c, "TR")[1]).cells.Cast<IHTMLElement>().Select(td => td.innerHTML));
            c.Close();
        }

        /// <summary>A typed character as the window system hands it to a text box: KeyPress, then the edit.</summary>
        static void KeyChar(TextBox box, char ch)
        {
            // Reading Handle creates the box's window if it has none; 0x0102 is WM_CHAR with the
            // character in wParam, and the box's WndProc raises KeyPress and then makes the edit.
            Message m = Message.Create(box.Handle, 0x0102 /* WM_CHAR */, (IntPtr)ch, IntPtr.Zero);
            typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { m });
        }

        [Fact]
        public void PictureFromAFileIsAttachedAndResizesInProportion()
        {
            string file = Path.Combine(Path.GetTempPath(), "editor-" + Guid.NewGuid().ToString("N") + ".png");
            // 300 by 150, a 2:1 picture, so each size below keeps width twice the height.
            using (Bitmap b = new Bitmap(300, 150))
                b.Save(file, ImageFormat.Png);
            Compose c = Open("<P>See </P>");
            Editor editor = EditorOf(c);
            Select(c, "See");

            // What the picture button does once its file dialog gives the file.
            string copy = editor.FileCopyAndAttach(file);
            // InsertImage is private and takes the attached copy's path, as the picture button
            // passes it.
            typeof(Compose).GetMethod("InsertImage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { copy });
            Assert.Contains(c.AttachmentsControl.Attachments.Cast<Attachment>(), a => a.Path == copy);
            IHTMLImgElement img = (IHTMLImgElement)All(c, "IMG").Single();
            // The src is the copy's file URL: backslashes become slashes and spaces become %20.
            Assert.Equal("file:///" + copy.Replace("\\", "/").Replace(" ", "%20"), img.src);

            // A click on the picture selects it; the button then offers its size.
            editor.selectedItem = SelectedItem.Image;
            editor.SelectedImage = (IHTMLElement)img;
            // The first size choice gives 50 by 25, the 300:150 ratio kept.
            WhenShown<ImageSize>(f =>
            {
                ((ComboBox)Field(f, "sizeCombo")).SelectedIndex = 0;
                ((Button)Field(f, "okayButton")).PerformClick();
            });
            c.EditPictureButton_Click(null, null);
            Assert.Equal(50, img.width);
            Assert.Equal(25, img.height);

            // A key at the caret or over a selection sizes the other box from what the box then
            // holds; a box emptied and confirmed keeps the picture's size.
            string[] typed = new string[2];
            WhenShown<ImageSize>(f =>
            {
                TextBox width = (TextBox)Field(f, "widthBox"), height = (TextBox)Field(f, "HeightBox");
                width.Select(0, 0);
                // With the caret before the box's 50, typing 1 makes 150, and the height follows
                // as 150 × 150 / 300 = 75.
                KeyChar(width, '1');
                typed[0] = width.Text + "x" + height.Text;
                height.SelectAll();
                // Over the whole height, 5 replaces it, and the width becomes 5 × 300 / 150 = 10.
                KeyChar(height, '5');
                typed[1] = width.Text + "x" + height.Text;
                width.SelectAll();
                // Backspace over the whole width leaves the box empty; confirming then keeps the
                // picture at 50 by 25, as asserted below.
                KeyChar(width, '\b');
                ((Button)Field(f, "okayButton")).PerformClick();
            });
            c.EditPictureButton_Click(null, null);
            Assert.Equal(new[] { "150x75", "10x5" }, typed);
            Assert.Equal(50, img.width);
            Assert.Equal(25, img.height);
            c.Close();
            File.Delete(file);
        }

        [Fact]
        public void FindHighlightsEveryMatchAndSelectsTheNext()
        {
            Compose c = Open(null);
            Type(c, "The cat sat\rA cat ran");
            Key(c, Keys.F | Keys.Control, '\u0006');
            Assert.True(c.FindPanel.Visible);

            c.FindTextBox.Text = "cat";
            // Setting the text highlights each match. Yellow's ARGB value masked to its low 24
            // bits is ffff00, written as #ffff00 on a FONT around each cat.
            Assert.Equal(2, All(c, "FONT").Count(f => f.style.backgroundColor as string == "#ffff00" && f.innerText == "cat"));
            // Enter in the find box selects the next match after the current selection.
            Raise(c.FindTextBox, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Assert.Equal("cat", EditorOf(c).cEXWB1.GetSelectedText(false, false));

            c.FindTextBox.Text = "dog";
            // A text with no match turns the box red.
            Assert.Equal(Color.Red, c.FindTextBox.BackColor);
            c.Close();
        }

        /// <summary>A table of "r,c[ attributes][:text]" cells, ";" between cells and "|" between rows, with the ids AppendTable gives.</summary>
        CurrentTable Table(Compose c, string rows, string cell)
        {
            c.Content = "<TABLE id=CaldelinHTMLTable1><TBODY><TR>" + string.Join("</TR><TR>", rows.Split('|').Select(r => string.Concat(r.Split(';').Select(x =>
            {
                // Appending ':' gives cells written without text an empty p[1], and text stops at
                // its first colon. For 2,0 rowSpan=2, p[0][0] is 2 and p[0][2] is 0, and the rest,
                // rowSpan=2, becomes the cell's attributes; rows and columns are therefore single
                // digits.
                string[] p = (x + ":").Split(':');
                return "<TD id=\"Row" + p[0][0] + " Col" + p[0][2] + "\"" + p[0].Substring(3) + ">" + p[1] + "</TD>";
            })))) + "</TR></TBODY></TABLE>";
            // The cell chosen by its exact id, wrapped with its table and row in a CurrentTable as
            // the editor would hold them.
            IHTMLElement td = All(c, "TD").First(x => x.id == cell);
            return new CurrentTable("CaldelinHTMLTable1", (IHTMLTable)All(c, "TABLE")[0], (mshtml.IHTMLTableCell)td, (IHTMLTableRow)td.parentElement, EditorOf(c));
        }

        static string Cells(Compose c)
        {
            // Reads the layout back: rows joined by |, cells by spaces, each cell's id followed by
            // +n for a colSpan or ^n for a rowSpan above 1, as in Row0 Col0^3.
            return string.Join("|", All(c, "TR").Select(tr => string.Join(" ", ((IHTMLTableRow)tr).cells.Cast<IHTMLTableCell>()
                .Select(x => ((IHTMLElement)x).id + (x.colSpan > 1 ? "+" + x.colSpan : "") + (x.rowSpan > 1 ? "^" + x.rowSpan : "")))));
        }

        [Fact]
        public void SplitGivesBackTheCellsASpanCovered()
        {
            Compose c = Open(null);
            // A cell spanning the last two rows: the last row gets its cell back in that column.
            CurrentTable t = Table(c, "0,0;0,1|1,0;1,1|2,0 rowSpan=2;2,1|3,1", "Row2 Col0");
            // Row2 Col0 covers rows 2 and 3, so row 3 holds only Row3 Col1; splitting gives row 3
            // its column 0 cell back.
            t.SplitMergedTableCells(t.curTable);
            Assert.Equal("Row0 Col0 Row0 Col1|Row1 Col0 Row1 Col1|Row2 Col0 Row2 Col1|Row3 Col0 Row3 Col1", Cells(c));

            // A cell spanning two columns becomes two; the rows below keep their ids.
            t = Table(c, "0,0 colSpan=2:ab;0,2:c|1,0;1,1;1,2", "Row0 Col0");
            t.SplitMergedTableCells(t.curTable);
            Assert.Equal("Row0 Col0 Row0 Col1 Row0 Col2|Row1 Col0 Row1 Col1 Row1 Col2", Cells(c));
            // The text stays in the first cell; the cell split off gets &nbsp;, and c keeps its
            // own.
            Assert.Equal(new[] { "ab", "&nbsp;", "c" }, All(c, "TD").Take(3).Select(x => x.innerHTML));
            c.Close();
        }

        [Fact]
        public void InsertedRowWidensOnlyTheSpansItCrosses()
        {
            Compose c = Open(null);
            // Col0 of row 0 spans rows 0 and 1, and the current cell, Row1 Col1, lies inside that
            // span.
            CurrentTable t = Table(c, "0,0 rowSpan=2;0,1|1,1|2,0;2,1", "Row1 Col1");
            // Below the span's last row the span stays; within it, it grows.
            t.insertRowAfter();
            t.insertRowBefore();
            // The row added after Row1 falls below the span's last row and leaves it alone; the
            // row added before Row1 falls within it, so the span grows from 2 to 3 only once.
            Assert.Equal("Row0 Col0^3 Row0 Col1|Row1 Col0|Row2 Col1|Row3 Col0|Row4 Col0 Row4 Col1", Cells(c));
            c.Close();
        }

        [Fact]
        public void MergeJoinsOnlyNeighbouringCells()
        {
            Compose c = Open(null);
            CurrentTable t = Table(c, "0,0:a;0,1 colSpan=2:b;0,3:c|1,0:d;1,1;1,2;1,3|2,0:h;2,1;2,2;2,3", "Row0 Col0");
            IHTMLTableRow[] rows = All(c, "TR").Cast<IHTMLTableRow>().ToArray();

            // a and c have b between them.
            t.CtrlClicked();
            // CtrlClicked adds the current cell to the cells to merge; Row_GetCell takes a cell's
            // position within the row, so position 2 is c, which stands in column 3.
            t.AssignRowAndCell((mshtml.IHTMLTableCell)t.Row_GetCell(rows[0], 2), rows[0]);
            t.CtrlClicked();
            // a and c have b between them, so the merge is refused.
            Assert.False(t.MergeTableCells());

            // b starts where a ends, and c where b's two columns end.
            t.AssignRowAndCell((mshtml.IHTMLTableCell)t.Row_GetCell(rows[0], 1), rows[0]);
            t.CtrlClicked();
            // With b added, the three cells are contiguous and merge into one cell holding their
            // texts, spanning 1 + 2 + 1 = 4 columns (Row0 Col0+4 below).
            Assert.True(t.MergeTableCells());
            Assert.Equal("a b c", All(c, "TD")[0].innerText);

            // d over h: one column, the row below.
            t.AssignRowAndCell((mshtml.IHTMLTableCell)t.Row_GetCell(rows[1], 0), rows[1]);
            t.CtrlClicked();
            t.AssignRowAndCell((mshtml.IHTMLTableCell)t.Row_GetCell(rows[2], 0), rows[2]);
            t.CtrlClicked();
            // d and h share column 0 in consecutive rows, so they merge into one cell spanning two
            // rows, and row 2 keeps only its other three cells.
            Assert.True(t.MergeTableCells());
            Assert.Equal("Row0 Col0+4|Row1 Col0^2 Row1 Col1 Row1 Col2 Row1 Col3|Row2 Col1 Row2 Col2 Row2 Col3", Cells(c));
            c.Close();
        }
    }
}
