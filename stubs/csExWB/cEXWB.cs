// Stand-in for csExWB's cEXWB, the Internet Explorer browser control, with its event arguments,
// HTMLElementEvents (the element event sink) and HTMLEditHelper. It holds one HTML document in
// memory (see Dom.cs) and edits it; there is no layout, and it shows only the body's text.
// Keys and mouse buttons pressed on the control reach the document's connected event sinks as
// IE's element events, and typing edits the document at the caret; the keys move the caret and
// the selection as in IE's design mode.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IfacesEnumsStructsClasses;

namespace csExWB
{
    public delegate void DocumentCompleteEventHandler(object sender, DocumentCompleteEventArgs e);
    public delegate void AuthenticateEventHandler(object sender, AuthenticateEventArgs e);
    public delegate void WBDropEventHandler(object sender, WBDropEventArgs e);
    public delegate void WBDragEnterEventHandler(object sender, WBDragEnterEventArgs e);
    public delegate void HTMLElementEventHandler(object sender, HTMLElementEventArgs e);

    public class DocumentCompleteEventArgs : EventArgs
    {
    }

    public class DocumentCompleteExEventArgs : EventArgs
    {
    }

    public class AuthenticateEventArgs : EventArgs
    {
        /// <summary>The address whose server asks for credentials.</summary>
        public string url;
        public bool handled;
        public string username;
        public string password;
    }

    public class WBDragEnterEventArgs : EventArgs
    {
    }

    public class WBDropEventArgs : EventArgs
    {
        /// <summary>The drop point in screen coordinates.</summary>
        public Point pt;
        public DataObject dataobject;
        public bool handled;
    }

    public class HTMLElementEventArgs : EventArgs
    {
        public IHTMLEventObj EventObj;
        public bool AllowDefault = true;
    }

    class EventObj : IHTMLEventObj, IHTMLEventObj2
    {
        public IHTMLElement SrcElement { get; set; }
        public IHTMLElement ToElement { get { return null; } }
        public int keyCode { get; set; }
        public bool CtrlKey { get; set; }
        public bool ShiftKey { get; set; }
        public int Button { get; set; }
        public int X { get { return ClientX; } }
        public int Y { get { return ClientY; } }
        public int ClientX { get; set; }
        public int ClientY { get; set; }
        public int ScreenX { get; set; }
        public int ScreenY { get; set; }
        public object dataTransfer { get { return null; } }
    }

    /// <summary>The events of the elements under the one it is connected to.</summary>
    public class HTMLElementEvents
    {
        HtmlDoc doc;

        public event HTMLElementEventHandler elemonclick;
        public event HTMLElementEventHandler elemonkeyup;
        public event HTMLElementEventHandler elemonkeypress;
        public event HTMLElementEventHandler elemoncontextmenu;
        public event HTMLElementEventHandler elemonmousedown;
        public event HTMLElementEventHandler elemonmouseover;
        public event HTMLElementEventHandler elemonmousemove;
        public event HTMLElementEventHandler elemonpaste;
        public event HTMLElementEventHandler elemondragenter;
        public event HTMLElementEventHandler elemondragstart;
        public event HTMLElementEventHandler elemondragover;
        public event HTMLElementEventHandler elemondragleave;
        public event HTMLElementEventHandler elemondrop;

        public void ConnectToHtmlElementEvents(object element)
        {
            if (doc != null)
                doc.Sinks.Remove(this);
            doc = ((DomElement)element).Doc;
            doc.Sinks.Add(this);
        }

        /// <summary>
        /// Hands the event to the handlers and returns whether the default action stays allowed.
        /// A handler's exception goes back to the browser as a failed call, which the browser
        /// dropped; it is written to the error output.
        /// </summary>
        internal bool Fire(string type, IHTMLEventObj obj)
        {
            HTMLElementEventHandler handler = null;
            switch (type)
            {
                case "click": handler = elemonclick; break;
                case "keyup": handler = elemonkeyup; break;
                case "keypress": handler = elemonkeypress; break;
                case "contextmenu": handler = elemoncontextmenu; break;
                case "mousedown": handler = elemonmousedown; break;
                case "mousemove": handler = elemonmousemove; break;
                case "paste": handler = elemonpaste; break;
            }
            HTMLElementEventArgs e = new HTMLElementEventArgs { EventObj = obj };
            try
            {
                if (handler != null)
                    handler(this, e);
            }
            catch (Exception x)
            {
                Console.Error.WriteLine("csExWB: on" + type + " handler failed: " + x);
            }
            return e.AllowDefault;
        }
    }

    public class HTMLEditHelper
    {
        public object DOM { get; set; }
        public IHTMLDocument3 Document3 { get { return DOM as IHTMLDocument3; } }
    }

    class WebBrowser : IWebBrowser2
    {
        readonly cEXWB owner;

        public WebBrowser(cEXWB owner)
        {
            this.owner = owner;
        }

        public object Document { get { return owner.Doc; } }
    }

    public class cEXWB : Control
    {
        internal HtmlDoc Doc;
        bool designMode;
        // Shift and Ctrl as the last key-down had them: its key-press and key-up carry them, so a
        // quick Shift+Tab or Ctrl+S whose Shift or Ctrl comes up first keeps them.
        Keys held;

        public event DocumentCompleteEventHandler DocumentComplete;
        public event AuthenticateEventHandler WBAuthenticate;
        public event WBDropEventHandler WBDragDrop;
        public event WBDragEnterEventHandler WBDragEnter;

        public cEXWB()
        {
            Doc = new HtmlDoc("", "about:blank");
            BackColor = Color.White;
        }

        // Designer settings of the IE control; they change nothing here.
        public bool Border3DEnabled { get; set; }
        public string DocumentSource { get; set; }
        public string DocumentTitle { get; set; }
        public bool DownloadActiveX { get; set; }
        public bool DownloadFrames { get; set; }
        public bool DownloadImages { get; set; }
        public bool DownloadJava { get; set; }
        public bool DownloadScripts { get; set; }
        public bool DownloadSounds { get; set; }
        public bool DownloadVideo { get; set; }
        public string FileDownloadDirectory { get; set; }
        public string LocationUrl { get; set; }
        public object ObjectForScripting { get; set; }
        public bool OffLine { get; set; }
        public bool RegisterAsBrowser { get; set; }
        public bool RegisterAsDropTarget { get; set; }
        public bool RegisterForInternalDragDrop { get; set; }
        public bool ScrollBarsEnabled { get; set; }
        public bool SendSourceOnDocumentCompleteWBEx { get; set; }
        public bool Silent { get; set; }
        public TextSizeWB TextSize { get; set; }
        public bool UseInternalDownloadManager { get; set; }
        public int WBDOCDOWNLOADCTLFLAG { get; set; }
        public DOCHOSTUIDBLCLK WBDOCHOSTUIDBLCLK { get; set; }
        public int WBDOCHOSTUIFLAG { get; set; }

        public IWebBrowser2 WebbrowserObject { get { return new WebBrowser(this); } }

        public void NavToBlank()
        {
            Load("", "about:blank");
        }

        /// <summary>Loads a local file (a path or a file: URL).</summary>
        public void LoadUrlIntoBrowser(string url)
        {
            string path = url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
            Load(File.ReadAllText(path), url);
        }

        /// <summary>
        /// The new document is in place at once; DocumentComplete follows through the message
        /// loop, as the browser's did.
        /// </summary>
        void Load(string html, string url)
        {
            Doc = new HtmlDoc(html, url);
            Invalidate();
            if (!IsHandleCreated)
                CreateHandle();
            BeginInvoke(new MethodInvoker(OnDocumentComplete));
        }

        void OnDocumentComplete()
        {
            if (DocumentComplete != null)
                DocumentComplete(this, new DocumentCompleteEventArgs());
        }

        public void SetDesignMode(string mode)
        {
            designMode = mode.ToLowerInvariant() == "on";
        }

        /// <summary>The selection's text; null when nothing is selected.</summary>
        public string GetSelectedText(bool asHtml, bool unused)
        {
            TxtRange r = Doc.Selected();
            return asHtml ? r.htmlText : r.text;
        }

        /// <summary>Selects the next match after the selection, or with downward false the one before it.</summary>
        public bool FindInPage(string sFind, bool downward, bool matchWholeWord, bool matchCase, bool scrollIntoView)
        {
            TxtRange found = null, sel = Editing.Selected(Doc);
            foreach (TxtRange r in Editing.Find(Doc, sFind, matchWholeWord, matchCase))
                if (downward ? r.Start >= sel.End && found == null : r.End <= sel.Start)
                    found = r;
            if (found != null)
                found.select();
            return found != null;
        }

        /// <summary>Colours every match as BackColor and ForeColor would; returns how many there were.</summary>
        public int FindAndHightAllInPage(string sFind, bool matchWholeWord, bool matchCase, Color backColor, Color foreColor)
        {
            int count = 0;
            foreach (TxtRange r in Editing.Find(Doc, sFind, matchWholeWord, matchCase))
            {
                Editing.Colour(r, "#" + (backColor.ToArgb() & 0xffffff).ToString("x6"), "#" + (foreColor.ToArgb() & 0xffffff).ToString("x6"));
                count++;
            }
            Invalidate();
            return count;
        }

        /// <summary>
        /// The user's paste: onpaste first, then the clipboard, unless a handler cancelled it; what
        /// either put in can be undone.
        /// </summary>
        public void Paste()
        {
            HtmlDoc.Snapshot before = Doc.Snap();
            if (Fire("paste", new EventObj(), ModifierKeys))
                Editing.Paste(Doc.Selected());
            Doc.Keep(before);
            Invalidate();
        }

        /// <summary>Shift and Ctrl as the key went down, or for the mouse as the keyboard has them now.</summary>
        bool Fire(string type, EventObj obj, Keys modifiers)
        {
            obj.SrcElement = Doc.elementFromPoint(obj.ClientX, obj.ClientY);
            obj.CtrlKey = (modifiers & Keys.Control) != 0;
            obj.ShiftKey = (modifiers & Keys.Shift) != 0;
            obj.ScreenX = MousePosition.X;
            obj.ScreenY = MousePosition.Y;
            bool allow = true;
            foreach (HTMLElementEvents sink in Doc.Sinks.ToArray())
                allow &= sink.Fire(type, obj);
            return allow;
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return true;
        }

        /// <summary>Typed characters are text for the page, not mnemonics of the form's menus.</summary>
        protected override bool IsInputChar(char charCode)
        {
            return true;
        }

        /// <summary>
        /// Left/Right move by a character, Home/End to the ends of the caret's paragraph (or line),
        /// Ctrl+Home/Ctrl+End to the ends of the body; with Shift the selection's moving end goes
        /// and the other stays.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            held = e.Modifiers;
            TxtRange r = Doc.Selected();
            List<Unit> u = r.Units();
            if (e.Control && e.KeyCode == Keys.V)
                Paste();
            else if (e.Control && (e.KeyCode == Keys.C || e.KeyCode == Keys.X || e.KeyCode == Keys.A))
                Doc.execCommand(e.KeyCode == Keys.C ? "Copy" : e.KeyCode == Keys.X ? "Cut" : "SelectAll", false, null);
            else if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Home || e.KeyCode == Keys.End)
            {
                int anchor = Doc.Backward ? r.End : r.Start, to = Doc.Backward ? r.Start : r.End;
                if (e.Control && (e.KeyCode == Keys.Home || e.KeyCode == Keys.End))
                    to = e.KeyCode == Keys.Home ? 0 : u.Count;
                else if (e.KeyCode == Keys.Home)
                    while (to > 0 && u[to - 1].Ch != '\n')
                        to--;
                else if (e.KeyCode == Keys.End)
                    while (to < u.Count && u[to].Ch != '\n')
                        to++;
                else if (e.Shift || r.Start == r.End)
                    to = Math.Max(0, Math.Min(u.Count, to + (e.KeyCode == Keys.Left ? -1 : 1)));
                else
                    to = e.KeyCode == Keys.Left ? r.Start : r.End;
                if (!e.Shift)
                    anchor = to;
                new TxtRange(Doc, Math.Min(anchor, to), Math.Max(anchor, to)).select();
                Doc.Backward = to < anchor;
            }
            else if (e.KeyCode == Keys.Delete && designMode)
            {
                if (r.Start == r.End)
                    r.moveEnd("character", 1);
                r.pasteHTML("");
                r.select();
            }
            Invalidate();
        }

        /// <summary>
        /// Keys that give a character reach onkeypress (Tab does not, as in IE); then, in design
        /// mode, the character is typed at the caret, Enter starts a paragraph and Backspace
        /// deletes, each a change that can be undone.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.KeyChar == '\t' || !Fire("keypress", new EventObj { keyCode = e.KeyChar }, held) || !designMode)
                return;
            HtmlDoc.Snapshot was = Doc.Snap();
            TxtRange r = Editing.Selected(Doc);
            if (e.KeyChar == '\b')
            {
                if (r.Start == r.End)
                    r.moveStart("character", -1);
                r.pasteHTML("");
            }
            else if (e.KeyChar == '\r')
                Editing.Enter(r);
            else if (e.KeyChar >= ' ')
            {
                // A space after a space or at a line's start would collapse, so IE typed &nbsp;.
                string before = r.Start > 0 ? new TxtRange(Doc, r.Start - 1, r.Start).text : null;
                bool hard = e.KeyChar == ' ' && (before == null || before == " " || before == "\r\n");
                r.pasteHTML(hard ? "&nbsp;" : e.KeyChar.ToString().Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;"));
            }
            // Typed text joins the text beside it, as IE kept one text node per run of text.
            Doc.Dom.Body.Normalize();
            r.select();
            Doc.Keep(was);
            Invalidate();
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            Fire("keyup", new EventObj { keyCode = (int)e.KeyCode }, held);
        }

        static int ButtonOf(MouseButtons b)
        {
            return b == MouseButtons.Right ? 2 : b == MouseButtons.Middle ? 4 : 1;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            Fire("mousedown", new EventObj { Button = ButtonOf(e.Button), ClientX = e.X, ClientY = e.Y }, ModifierKeys);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            EventObj obj = new EventObj { Button = ButtonOf(e.Button), ClientX = e.X, ClientY = e.Y };
            Fire(e.Button == MouseButtons.Right ? "contextmenu" : "click", obj, ModifierKeys);
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Fire("mousemove", new EventObj { ClientX = e.X, ClientY = e.Y }, ModifierKeys);
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
            drgevent.Effect = DragDropEffects.Copy;
            if (WBDragEnter != null)
                WBDragEnter(this, new WBDragEnterEventArgs());
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            if (WBDragDrop != null)
                WBDragDrop(this, new WBDropEventArgs { pt = new Point(drgevent.X, drgevent.Y), dataobject = drgevent.Data as DataObject ?? new DataObject(drgevent.Data) });
            Invalidate();
        }

        /// <summary>Shows the body's text, as there is no renderer.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Stream.Text(Doc.Dom.Body), Font, ClientRectangle, ForeColor, TextFormatFlags.WordBreak);
        }
    }
}
