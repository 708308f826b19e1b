// Part of the stand-in for csExWB (the Internet Explorer browser control): the document (with its
// selection and the states Undo and Redo go back to), its nodes and elements, collections and
// styles, as MSHTML objects over an AngleSharp DOM held in memory. Each node has one wrapper
// object, so identity holds. Strings that IE handed over as empty BSTRs (innerHTML, innerText, id,
// className of nothing) come back as null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using AngleSharp.Html.Parser;
using IfacesEnumsStructsClasses;

namespace csExWB
{
    class HtmlDoc : IfacesEnumsStructsClasses.IHTMLDocument2, IfacesEnumsStructsClasses.IHTMLDocument3, mshtml.IHTMLDocument2, mshtml.IHTMLDocument3
    {
        internal readonly IHtmlDocument Dom;
        internal readonly List<HTMLElementEvents> Sinks = new List<HTMLElementEvents>();
        /// <summary>
        /// The selection's ends as DOM points, so that they stay in their nodes while the document
        /// changes around them (an end whose node has left the document keeps its place in the
        /// text); Backward when Shift moved its start.
        /// </summary>
        internal DomPoint SelStart, SelEnd;
        internal bool Backward;
        // The states Undo and Redo go back to, the last one last; Undo keeps the last 100.
        internal readonly List<Snapshot> Undo = new List<Snapshot>(), Redo = new List<Snapshot>();
        readonly Dictionary<INode, DomNode> nodes = new Dictionary<INode, DomNode>();

        public HtmlDoc(string html, string url)
        {
            Dom = new HtmlParser().ParseDocument(html);
            Html.Tidy(Dom.DocumentElement);
            this.url = url;
            charset = Dom.CharacterSet.ToLowerInvariant();
        }

        internal DomNode Wrap(INode n)
        {
            if (n == null)
                return null;
            DomNode w;
            if (!nodes.TryGetValue(n, out w))
            {
                IElement e = n as IElement;
                if (e == null)
                    w = new DomNode(this, n);
                else
                    switch (e.LocalName)
                    {
                        case "body": w = new BodyElement(this, e); break;
                        case "table": w = new TableElement(this, e); break;
                        case "tr": w = new RowElement(this, e); break;
                        case "td":
                        case "th": w = new CellElement(this, e); break;
                        case "img": w = new ImgElement(this, e); break;
                        case "a":
                        case "base": w = new LinkElement(this, e); break;
                        case "font": w = new FontElement(this, e); break;
                        default: w = new DomElement(this, e); break;
                    }
                nodes[n] = w;
            }
            return w;
        }

        internal DomElement Elem(INode n)
        {
            return Wrap(n) as DomElement;
        }

        internal TxtRange Selected()
        {
            List<Unit> u = Stream.Units(Dom.Body);
            return new TxtRange(this, Position(u, SelStart), Position(u, SelEnd));
        }

        int Position(List<Unit> u, DomPoint p)
        {
            return p.Node != null && Dom.Body.Contains(p.Node) ? Stream.PositionOf(u, p.Node, p.Offset) : p.At;
        }

        /// <summary>The body and the selection at one moment, for Undo and Redo.</summary>
        internal class Snapshot
        {
            public IElement Body;
            public string Markup;
            public int Start, End;
        }

        internal Snapshot Snap()
        {
            TxtRange r = Editing.Selected(this);
            return new Snapshot { Body = (IElement)Dom.Body.Clone(true), Markup = Html.Inner(Dom.Body), Start = r.Start, End = r.End };
        }

        /// <summary>Keeps the state before an edit for Undo, when the edit changed the body.</summary>
        internal void Keep(Snapshot before)
        {
            if (before.Markup == Html.Inner(Dom.Body))
                return;
            if (Undo.Count == 0 || Undo[Undo.Count - 1].Markup != before.Markup)
                Undo.Add(before);
            if (Undo.Count > 100)
                Undo.RemoveAt(0);
            Redo.Clear();
        }

        /// <summary>Undo (or Redo): puts back the last state of one list, keeping this one in the other.</summary>
        internal bool Restore(List<Snapshot> from, List<Snapshot> to)
        {
            if (from.Count == 0)
                return false;
            to.Add(Snap());
            Snapshot s = from[from.Count - 1];
            from.RemoveAt(from.Count - 1);
            while (Dom.Body.HasChildNodes)
                Dom.Body.RemoveChild(Dom.Body.FirstChild);
            while (s.Body.HasChildNodes)
                Dom.Body.AppendChild(s.Body.FirstChild);
            new TxtRange(this, s.Start, s.End).select();
            return true;
        }

        public string charset { get; set; }
        public string defaultCharset { get; set; }
        public string url { get; set; }
        public string title { get { return Dom.Title; } set { Dom.Title = value; } }
        public IfacesEnumsStructsClasses.IHTMLElement body { get { return Elem(Dom.Body); } }
        public IfacesEnumsStructsClasses.IHTMLElement documentElement { get { return Elem(Dom.DocumentElement); } }
        public IfacesEnumsStructsClasses.IHTMLSelectionObject selection { get { return new Selection(this); } }
        public IHTMLLocation location { get { return new Location(url); } }
        mshtml.IHTMLElement mshtml.IHTMLDocument2.body { get { return Elem(Dom.Body); } }
        mshtml.IHTMLElement mshtml.IHTMLDocument3.documentElement { get { return Elem(Dom.DocumentElement); } }
        mshtml.IHTMLSelectionObject mshtml.IHTMLDocument2.selection { get { return new Selection(this); } }
        /// <summary>
        /// A new empty collection is returned each time, whatever frames or iframes the markup
        /// holds, unlike IE, where frames lists the document's frame windows.
        /// </summary>
        mshtml.FramesCollection mshtml.IHTMLDocument2.frames { get { return new Frames(); } }

        /// <summary>Takes a tag name, or as IE did a whole start tag such as "&lt;link&gt;".</summary>
        public IfacesEnumsStructsClasses.IHTMLElement createElement(string eTag)
        {
            if (!eTag.StartsWith("<"))
                return Elem(Dom.CreateElement(eTag.ToLowerInvariant()));
            IElement holder = Dom.CreateElement("div");
            holder.InnerHtml = eTag;
            return Elem(holder.FirstElementChild);
        }

        /// <summary>
        /// Without layout every point is taken to be where the caret is, so this is the element
        /// holding the caret.
        /// </summary>
        public IfacesEnumsStructsClasses.IHTMLElement elementFromPoint(int x, int y)
        {
            TxtRange r = Selected();
            r.collapse(true);
            return r.parentElement();
        }

        /// <summary>
        /// bstrHref and lIndex are ignored, so the sheet is always a new empty STYLE element added
        /// at the end of the head. IE instead loads the sheet at bstrHref when one is given and
        /// places it at lIndex.
        /// </summary>
        public IHTMLStyleSheet createStyleSheet(string bstrHref, int lIndex)
        {
            IElement style = Dom.CreateElement("style");
            Dom.Head.AppendChild(style);
            return new StyleSheet(style);
        }

        /// <summary>
        /// showUI is ignored, so no dialog is ever shown, unlike IE, where a command such as
        /// CreateLink shows its dialog when showUI is true.
        /// </summary>
        public bool execCommand(string cmdID, bool showUI, object value)
        {
            return Editing.Exec(this, cmdID, value);
        }

        public bool queryCommandState(string cmdID)
        {
            return Editing.State(this, cmdID);
        }

        public bool queryCommandEnabled(string cmdID)
        {
            return Editing.Enabled(this, cmdID);
        }

        public object queryCommandValue(string cmdID)
        {
            return Editing.Value(this, cmdID);
        }
    }

    class Location : IHTMLLocation
    {
        readonly string href;

        public Location(string href)
        {
            this.href = href;
        }

        public override string ToString()
        {
            return href;
        }
    }

    /// <summary>A document held here has no frames.</summary>
    class Frames : mshtml.FramesCollection
    {
        public object item(ref object pvarIndex)
        {
            throw new ArgumentOutOfRangeException("pvarIndex");
        }

        public int length { get { return 0; } }
    }

    class StyleSheet : IHTMLStyleSheet
    {
        readonly IElement style;

        public StyleSheet(IElement style)
        {
            this.style = style;
        }

        public string cssText { get { return style.TextContent; } set { style.TextContent = value; } }
    }

    class Selection : IfacesEnumsStructsClasses.IHTMLSelectionObject, mshtml.IHTMLSelectionObject
    {
        readonly HtmlDoc doc;

        public Selection(HtmlDoc doc)
        {
            this.doc = doc;
        }

        public object createRange()
        {
            return doc.Selected();
        }

        public string EventType
        {
            get
            {
                TxtRange r = Editing.Selected(doc);
                return r.Start == r.End ? "None" : "Text";
            }
        }

        /// <summary>
        /// This only ever gives None or Text, chosen by whether the selection's start equals its
        /// end. IE also gives Control when an element such as an image is selected.
        /// </summary>
        public string type { get { return EventType; } }
    }

    class DomNode : IHTMLDOMNode
    {
        internal readonly HtmlDoc Doc;
        internal readonly INode Node;

        public DomNode(HtmlDoc doc, INode node)
        {
            Doc = doc;
            Node = node;
        }

        public IHTMLDOMNode appendChild(IHTMLDOMNode newChild)
        {
            Node.AppendChild(((DomNode)newChild).Node);
            return newChild;
        }

        /// <summary>Removes the node; without fDeep its children stay in its place.</summary>
        public IHTMLDOMNode removeNode(bool fDeep)
        {
            INode parent = Node.Parent;
            if (!fDeep)
                while (Node.HasChildNodes)
                    parent.InsertBefore(Node.FirstChild, Node);
            parent.RemoveChild(Node);
            return this;
        }

        public IHTMLDOMNode swapNode(IHTMLDOMNode otherNode)
        {
            INode other = ((DomNode)otherNode).Node;
            INode mark = Doc.Dom.CreateComment("");
            if (other.Parent != null)
                other.Parent.ReplaceChild(mark, other);
            Node.Parent.ReplaceChild(other, Node);
            if (mark.Parent != null)
                mark.Parent.ReplaceChild(Node, mark);
            return this;
        }

        public IHTMLDOMChildrenCollection childNodes { get { return new NodeList(Doc, Node); } }
        public IHTMLDOMNode nextSibling { get { return Doc.Wrap(Node.NextSibling); } }
        public IHTMLDOMNode previousSibling { get { return Doc.Wrap(Node.PreviousSibling); } }
    }

    /// <summary>Enumerates the children as they were when enumeration began.</summary>
    class NodeList : IHTMLDOMChildrenCollection
    {
        readonly HtmlDoc doc;
        readonly INode parent;

        public NodeList(HtmlDoc doc, INode parent)
        {
            this.doc = doc;
            this.parent = parent;
        }

        public IEnumerator GetEnumerator()
        {
            return parent.ChildNodes.Select(doc.Wrap).ToList().GetEnumerator();
        }
    }

    /// <summary>
    /// A live collection: length and item read the document each time; enumeration walks the
    /// elements as they were when it began.
    /// </summary>
    class ElementCollection : IfacesEnumsStructsClasses.IHTMLElementCollection, mshtml.IHTMLElementCollection
    {
        readonly HtmlDoc doc;
        readonly Func<IEnumerable<IElement>> source;

        public ElementCollection(HtmlDoc doc, Func<IEnumerable<IElement>> source)
        {
            this.doc = doc;
            this.source = source;
        }

        public int length { get { return source().Count(); } }

        int mshtml.IHTMLElementCollection.length { get { return length; } set { throw new NotSupportedException(); } }

        /// <summary>A number picks by position; a string picks by id or name, index choosing among equals.</summary>
        public object item(object name, object index)
        {
            List<IElement> list = source().ToList();
            if (name is string)
            {
                list = list.Where(e => e.Id == (string)name || e.GetAttribute("name") == (string)name).ToList();
                name = index is int ? index : 0;
            }
            int i = Convert.ToInt32(name ?? index);
            return i >= 0 && i < list.Count ? doc.Elem(list[i]) : null;
        }

        public IEnumerator GetEnumerator()
        {
            return source().Select(doc.Elem).ToList().GetEnumerator();
        }
    }

    class DomElement : DomNode, IfacesEnumsStructsClasses.IHTMLElement, IHTMLElement2, IHTMLElement3, mshtml.IHTMLElement
    {
        internal readonly IElement E;

        public DomElement(HtmlDoc doc, IElement e) : base(doc, e)
        {
            E = e;
        }

        internal string Attr(string name)
        {
            return E.GetAttribute(name);
        }

        internal void SetAttr(string name, object value)
        {
            string v = Convert.ToString(value);
            if (string.IsNullOrEmpty(v))
                E.RemoveAttribute(name);
            else
                E.SetAttribute(name, v);
        }

        internal int IntAttr(string name, int missing)
        {
            int i;
            return int.TryParse(Attr(name), out i) ? i : missing;
        }

        static string NullIfEmpty(string s)
        {
            return string.IsNullOrEmpty(s) ? null : s;
        }

        /// <summary>
        /// lFlags is ignored here and in getAttribute and removeAttribute, and the name is always
        /// lower-cased. In IE, the default lFlags of 1 makes the name case-sensitive.
        /// </summary>
        public void setAttribute(string strAttributeName, object AttributeValue, int lFlags = 1)
        {
            E.SetAttribute(strAttributeName.ToLowerInvariant(), Convert.ToString(AttributeValue));
        }

        public object getAttribute(string strAttributeName, int lFlags = 0)
        {
            return Attr(strAttributeName.ToLowerInvariant());
        }

        public bool removeAttribute(string strAttributeName, int lFlags = 1)
        {
            return E.RemoveAttribute(strAttributeName.ToLowerInvariant());
        }

        public string className { get { return NullIfEmpty(Attr("class")); } set { SetAttr("class", value); } }
        public string id { get { return NullIfEmpty(Attr("id")); } set { SetAttr("id", value); } }
        public string tagName { get { return Html.Tag(E); } }
        public IfacesEnumsStructsClasses.IHTMLElement parentElement { get { return Doc.Elem(E.ParentElement); } }
        public IHTMLStyle style { get { return new Style(this); } }
        public short tabIndex { get { return (short)IntAttr("tabindex", 0); } set { SetAttr("tabindex", value); } }

        /// <summary>
        /// Found from the tree alone, as no element is positioned: the nearest cell or table above,
        /// else the body; null for the body and for elements outside the document.
        /// </summary>
        public IfacesEnumsStructsClasses.IHTMLElement offsetParent
        {
            get
            {
                if (E == Doc.Dom.Body || !Doc.Dom.Body.Contains(E))
                    return null;
                IElement p = E.ParentElement;
                while (p != Doc.Dom.Body && p.LocalName != "td" && p.LocalName != "th" && p.LocalName != "table")
                    p = p.ParentElement;
                return Doc.Elem(p);
            }
        }

        /// <summary>The namespace of a prefixed tag such as o:p, from the xmlns attributes above it.</summary>
        public string tagUrn
        {
            get
            {
                int i = E.LocalName.IndexOf(':');
                if (i < 0)
                    return null;
                string attr = "xmlns:" + E.LocalName.Substring(0, i);
                for (IElement p = E; p != null; p = p.ParentElement)
                    if (p.HasAttribute(attr))
                        return p.GetAttribute(attr);
                return null;
            }
        }

        public string innerHTML
        {
            get { return NullIfEmpty(Html.Inner(E)); }
            set
            {
                E.InnerHtml = value ?? "";
                Html.Tidy(E);
            }
        }

        public string outerHTML
        {
            get { return Html.Outer(E); }
            set
            {
                INode parent = E.Parent;
                E.OuterHtml = value ?? "";
                Html.Tidy(parent);
            }
        }

        public string innerText
        {
            get { return NullIfEmpty(Stream.Text(E)); }
            set { E.TextContent = value ?? ""; }
        }

        public string outerText
        {
            set { E.Parent.ReplaceChild(Doc.Dom.CreateTextNode(value ?? ""), E); }
        }

        public void insertAdjacentHTML(string where, string html)
        {
            IElement holder = Doc.Dom.CreateElement("div");
            holder.InnerHtml = html;
            Html.Tidy(holder);
            Insert(where, holder.ChildNodes.ToArray());
        }

        public void insertAdjacentText(string where, string text)
        {
            Insert(where, new INode[] { Doc.Dom.CreateTextNode(text) });
        }

        void Insert(string where, INode[] list)
        {
            foreach (INode n in list)
                switch (where.ToLowerInvariant())
                {
                    case "beforebegin": E.Parent.InsertBefore(n, E); break;
                    case "afterbegin": E.InsertBefore(n, E.FirstChild); break;
                    case "beforeend": E.AppendChild(n); break;
                    case "afterend": E.Parent.InsertBefore(n, E.NextSibling); break;
                    default: throw new ArgumentException(where);
                }
            if (list.Length > 0 && list[0].Parent != null)
                Html.Tidy(list[0].Parent);
        }

        public object children { get { return new ElementCollection(Doc, () => E.Children); } }
        public object all { get { return new ElementCollection(Doc, () => E.QuerySelectorAll("*")); } }

        public IfacesEnumsStructsClasses.IHTMLElementCollection getElementsByTagName(string v)
        {
            return new ElementCollection(Doc, () => E.GetElementsByTagName(v));
        }
    }

    class BodyElement : DomElement, IHTMLBodyElement
    {
        public BodyElement(HtmlDoc doc, IElement e) : base(doc, e)
        {
        }

        public IfacesEnumsStructsClasses.IHTMLTxtRange createTextRange()
        {
            TxtRange r = new TxtRange(Doc, 0, 0);
            r.moveToElementText(this);
            return r;
        }
    }

    class TableElement : DomElement, IHTMLTable
    {
        public TableElement(HtmlDoc doc, IElement e) : base(doc, e)
        {
        }

        internal List<IElement> Rows()
        {
            List<IElement> rows = new List<IElement>();
            foreach (IElement c in E.Children)
                if (c.LocalName == "tr")
                    rows.Add(c);
                else if (c.LocalName == "thead" || c.LocalName == "tbody" || c.LocalName == "tfoot")
                    rows.AddRange(c.Children.Where(r => r.LocalName == "tr"));
            return rows;
        }

        public int cols { get { return IntAttr("cols", 0); } set { SetAttr("cols", value); } }
        public object border { get { return Attr("border"); } set { SetAttr("border", value); } }
        public string align { get { return Attr("align"); } set { SetAttr("align", value); } }
        public object cellPadding { get { return Attr("cellpadding"); } set { SetAttr("cellpadding", value); } }
        public object cellSpacing { get { return Attr("cellspacing"); } set { SetAttr("cellspacing", value); } }
        public object width { get { return Attr("width"); } set { SetAttr("width", value); } }
        public IfacesEnumsStructsClasses.IHTMLElementCollection rows { get { return new ElementCollection(Doc, Rows); } }

        /// <summary>-1 appends; a table without rows gets a TBODY for the first one.</summary>
        public object insertRow(int index = -1)
        {
            List<IElement> rows = Rows();
            IElement tr = Doc.Dom.CreateElement("tr");
            if (rows.Count == 0)
            {
                IElement body = E.Children.LastOrDefault(c => c.LocalName == "tbody");
                if (body == null)
                    body = (IElement)E.AppendChild(Doc.Dom.CreateElement("tbody"));
                body.AppendChild(tr);
            }
            else if (index < 0 || index >= rows.Count)
                rows[rows.Count - 1].Parent.InsertBefore(tr, rows[rows.Count - 1].NextSibling);
            else
                rows[index].Parent.InsertBefore(tr, rows[index]);
            return Doc.Elem(tr);
        }

        public void deleteRow(int index = -1)
        {
            List<IElement> rows = Rows();
            rows[index < 0 ? rows.Count - 1 : index].Remove();
        }
    }

    class RowElement : DomElement, IfacesEnumsStructsClasses.IHTMLTableRow, mshtml.IHTMLTableRow
    {
        public RowElement(HtmlDoc doc, IElement e) : base(doc, e)
        {
        }

        internal List<IElement> Cells()
        {
            return E.Children.Where(c => c.LocalName == "td" || c.LocalName == "th").ToList();
        }

        public int rowIndex
        {
            get
            {
                IElement t = E.Closest("table");
                return t == null ? -1 : ((TableElement)Doc.Elem(t)).Rows().IndexOf(E);
            }
        }

        public IfacesEnumsStructsClasses.IHTMLElementCollection cells { get { return new ElementCollection(Doc, Cells); } }
        public string align { get { return Attr("align"); } set { SetAttr("align", value); } }
        public string vAlign { get { return Attr("valign"); } set { SetAttr("valign", value); } }

        public object insertCell(int index = -1)
        {
            List<IElement> cells = Cells();
            IElement td = Doc.Dom.CreateElement("td");
            E.InsertBefore(td, index < 0 || index >= cells.Count ? null : cells[index]);
            return Doc.Elem(td);
        }

        public void deleteCell(int index = -1)
        {
            List<IElement> cells = Cells();
            cells[index < 0 ? cells.Count - 1 : index].Remove();
        }
    }

    class CellElement : DomElement, IfacesEnumsStructsClasses.IHTMLTableCell, mshtml.IHTMLTableCell
    {
        public CellElement(HtmlDoc doc, IElement e) : base(doc, e)
        {
        }

        public int colSpan { get { return IntAttr("colspan", 1); } set { SetAttr("colspan", value == 1 ? null : (object)value); } }
        public int rowSpan { get { return IntAttr("rowspan", 1); } set { SetAttr("rowspan", value == 1 ? null : (object)value); } }
        public object width { get { return Attr("width"); } set { SetAttr("width", value); } }
        public string align { get { return Attr("align"); } set { SetAttr("align", value); } }
        public string vAlign { get { return Attr("valign"); } set { SetAttr("valign", value); } }

        public int cellIndex
        {
            get { return E.ParentElement is IHtmlTableRowElement ? ((RowElement)Doc.Elem(E.ParentElement)).Cells().IndexOf(E) : -1; }
        }

        /// <summary>A colour of six hex digits reads back as IE gave it: "#" and lower case.</summary>
        public object borderColor
        {
            get { return Attr("bordercolor"); }
            set
            {
                string v = Convert.ToString(value).TrimStart('#');
                SetAttr("bordercolor", v.Length == 6 && v.All(Uri.IsHexDigit) ? "#" + v.ToLowerInvariant() : Convert.ToString(value));
            }
        }
    }

    class ImgElement : DomElement, IfacesEnumsStructsClasses.IHTMLImgElement, mshtml.IHTMLImgElement
    {
        public ImgElement(HtmlDoc doc, IElement e) : base(doc, e)
        {
        }

        public string src { get { return Attr("src"); } set { SetAttr("src", value); } }
        public string name { get { return Attr("name"); } set { SetAttr("name", value); } }
        public int height { get { return IntAttr("height", Natural().Height); } set { SetAttr("height", value); } }
        public int width { get { return IntAttr("width", Natural().Width); } set { SetAttr("width", value); } }

        /// <summary>Without a size attribute IE gave the picture's own size; read here from a local file, else 0.</summary>
        System.Drawing.Size Natural()
        {
            try
            {
                string s = src ?? "";
                s = s.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? new Uri(s).LocalPath : s;
                using (System.Drawing.Image i = System.Drawing.Image.FromFile(s.Replace('\\', System.IO.Path.DirectorySeparatorChar)))
                    return i.Size;
            }
            catch (Exception)
            {
                return System.Drawing.Size.Empty;
            }
        }

        /// <summary>The file part of src.</summary>
        public string nameProp
        {
            get
            {
                string s = src ?? "";
                return s.Substring(s.LastIndexOfAny(new char[] { '/', '\\' }) + 1);
            }
        }
    }

    class LinkElement : DomElement, IHTMLAnchorElement, IHTMLBaseElement
    {
        public LinkElement(HtmlDoc doc, IElement e) : base(doc, e)
        {
        }

        public string href { get { return Attr("href"); } set { SetAttr("href", value); } }
    }

    class FontElement : DomElement, mshtml.IHTMLFontElement
    {
        public FontElement(HtmlDoc doc, IElement e) : base(doc, e)
        {
        }

        public string face { get { return Attr("face"); } set { SetAttr("face", value); } }
        public object size { get { return Attr("size") ?? ""; } set { SetAttr("size", value); } }
    }

    /// <summary>The style attribute of an element, read and written as IE's cssText.</summary>
    class Style : IHTMLStyle
    {
        readonly DomElement owner;

        public Style(DomElement owner)
        {
            this.owner = owner;
        }

        string Get(string name)
        {
            return Html.ParseStyle(owner.Attr("style")).Where(p => p.Key == name).Select(p => p.Value).LastOrDefault();
        }

        void Set(string name, object value)
        {
            List<KeyValuePair<string, string>> list = Html.ParseStyle(owner.Attr("style"));
            int i = list.FindIndex(p => p.Key == name);
            KeyValuePair<string, string> decl = new KeyValuePair<string, string>(name, Convert.ToString(value));
            list.RemoveAll(p => p.Key == name);
            if (decl.Value.Length > 0)
                list.Insert(i < 0 ? list.Count : i, decl);
            owner.SetAttr("style", Html.FormatStyle(list));
        }

        public string cssText
        {
            get
            {
                string s = Html.FormatStyle(Html.ParseStyle(owner.Attr("style")));
                return s.Length == 0 ? null : s;
            }
            set { owner.SetAttr("style", Html.FormatStyle(Html.ParseStyle(value))); }
        }

        public object color { get { return Get("color"); } set { Set("color", value); } }
        public object backgroundColor { get { return Get("background-color"); } set { Set("background-color", value); } }
        public string borderColor { get { return Get("border-color"); } set { Set("border-color", value); } }
        public string borderStyle { get { return Get("border-style"); } set { Set("border-style", value); } }
        public string borderWidth { get { return Get("border-width"); } set { Set("border-width", value); } }
        public object paddingTop { get { return Get("padding-top"); } set { Set("padding-top", value); } }
        public object paddingRight { get { return Get("padding-right"); } set { Set("padding-right", value); } }
        public object paddingBottom { get { return Get("padding-bottom"); } set { Set("padding-bottom", value); } }
        public object paddingLeft { get { return Get("padding-left"); } set { Set("padding-left", value); } }
        public object height { get { return Get("height"); } set { Set("height", value); } }
        public object width { get { return Get("width"); } set { Set("width", value); } }

        public object getAttribute(string strAttributeName, int lFlags = 0)
        {
            return Get(strAttributeName.ToLowerInvariant());
        }
    }
}
