// Part of the stand-in for csExWB (the Internet Explorer browser control): IE's text ranges,
// selection and editing commands over the AngleSharp DOM. A position is a place between two
// units of the body's rendered text, where a unit is a character, a line break (BR or the break
// between two blocks, read back as "\r\n") or an image; so, as in IE, moving by "character"
// steps over one unit and a position survives markup being rewritten around the same text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AngleSharp.Dom;
using IfacesEnumsStructsClasses;

namespace csExWB
{
    /// <summary>
    /// One unit of rendered text: the node it comes from and the DOM points just before (B) and
    /// just after (A) it. Ch is the character, '\n' for a line break, '\uFFFC' for an image or
    /// other object. Empty marks the break of a block that holds nothing, whose B point is inside
    /// that block.
    /// </summary>
    class Unit
    {
        public char Ch;
        public bool Empty;
        public INode Node, BNode, ANode;
        public int BOff, AOff;
        public bool IsChar { get { return Ch != '\n' && Ch != '\uFFFC'; } }
    }

    static class Stream
    {
        static readonly HashSet<string> Hidden = new HashSet<string> { "head", "script", "style", "title", "meta", "link", "base" };
        static readonly HashSet<string> Objects = new HashSet<string> { "img", "input", "select", "textarea", "iframe", "object", "embed" };
        internal static readonly HashSet<string> Containers = new HashSet<string> { "html", "body", "table", "tbody", "thead", "tfoot", "tr", "ul", "ol", "dl", "colgroup" };

        public static List<Unit> Units(INode root)
        {
            List<Unit> list = new List<Unit>();
            Walk(root, list);
            return list;
        }

        /// <summary>
        /// White space collapses as rendered. Entering a block after text gives a break; a block
        /// that gives nothing (an empty paragraph or cell) gives a break of its own, so the caret
        /// can stand in it.
        /// </summary>
        static void Walk(INode n, List<Unit> list)
        {
            for (int i = 0; i < n.ChildNodes.Length; i++)
            {
                INode c = n.ChildNodes[i];
                IText t = c as IText;
                if (t != null)
                {
                    for (int j = 0; j < t.Data.Length; j++)
                    {
                        char ch = t.Data[j];
                        if (ch == ' ' || ch == '\t' || ch == '\r' || ch == '\n')
                        {
                            if (list.Count == 0 || list[list.Count - 1].Ch == ' ' || list[list.Count - 1].Ch == '\n')
                                continue;
                            ch = ' ';
                        }
                        list.Add(new Unit { Ch = ch, Node = t, BNode = t, BOff = j, ANode = t, AOff = j + 1 });
                    }
                    continue;
                }
                IElement e = c as IElement;
                if (e == null || Hidden.Contains(e.LocalName))
                    continue;
                if (e.LocalName == "br" || Objects.Contains(e.LocalName))
                {
                    list.Add(new Unit { Ch = e.LocalName == "br" ? '\n' : '\uFFFC', Node = e, BNode = n, BOff = i, ANode = n, AOff = i + 1 });
                    continue;
                }
                bool block = Html.IsBlock(e);
                if (block && list.Count > 0 && list[list.Count - 1].Ch != '\n')
                    list.Add(new Unit { Ch = '\n', Node = e, BNode = n, BOff = i, ANode = e, AOff = 0 });
                int count = list.Count;
                Walk(e, list);
                if (block && list.Count == count && !Containers.Contains(e.LocalName))
                    list.Add(new Unit { Ch = '\n', Empty = true, Node = e, BNode = e, BOff = 0, ANode = n, AOff = i + 1 });
            }
        }

        public static string Text(IList<Unit> units, int start, int end)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = start; i < end; i++)
                if (units[i].Ch == '\n')
                    sb.Append("\r\n");
                else if (units[i].Ch != '\uFFFC')
                    sb.Append(units[i].Ch);
            return sb.ToString();
        }

        /// <summary>The element's text as IE's innerText gave it.</summary>
        public static string Text(INode n)
        {
            List<Unit> u = Units(n);
            return Text(u, 0, u.Count);
        }

        public static int Index(INode n)
        {
            int i = 0;
            for (INode s = n.PreviousSibling; s != null; s = s.PreviousSibling)
                i++;
            return i;
        }

        static List<int> Path(INode n, int offset)
        {
            List<int> p = new List<int> { offset };
            for (; n.Parent != null; n = n.Parent)
                p.Add(Index(n));
            p.Reverse();
            return p;
        }

        /// <summary>Orders two DOM points in the document: negative when a comes first.</summary>
        public static int Compare(INode a, int ao, INode b, int bo)
        {
            List<int> pa = Path(a, ao), pb = Path(b, bo);
            for (int i = 0; i < pa.Count && i < pb.Count; i++)
                if (pa[i] != pb[i])
                    return pa[i] - pb[i];
            return pa.Count - pb.Count;
        }

        /// <summary>The position of a DOM point: the number of units that end at or before it.</summary>
        public static int PositionOf(List<Unit> units, INode n, int offset)
        {
            int lo = 0, hi = units.Count;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                if (Compare(units[mid].ANode, units[mid].AOff, n, offset) <= 0)
                    lo = mid + 1;
                else
                    hi = mid;
            }
            return lo;
        }
    }

    /// <summary>A DOM point: a node and an offset in it; At is its position when taken for the selection.</summary>
    struct DomPoint
    {
        public INode Node;
        public int Offset, At;

        public DomPoint(INode node, int offset)
        {
            Node = node;
            Offset = offset;
            At = 0;
        }
    }

    class TxtRange : IfacesEnumsStructsClasses.IHTMLTxtRange, mshtml.IHTMLTxtRange
    {
        internal readonly HtmlDoc Doc;
        internal int Start, End;

        public TxtRange(HtmlDoc doc, int start, int end)
        {
            Doc = doc;
            Start = start;
            End = end;
        }

        /// <summary>The units of the body now, with the range kept inside them.</summary>
        internal List<Unit> Units()
        {
            List<Unit> u = Stream.Units(Doc.Dom.Body);
            Start = Math.Max(0, Math.Min(Start, u.Count));
            End = Math.Max(Start, Math.Min(End, u.Count));
            return u;
        }

        /// <summary>
        /// The DOM point of a position: inside the text before it, else inside the text after it,
        /// else inside the empty block after it, else inside the empty block before it when that
        /// stands in table or list structure (where text cannot), else after the unit before it
        /// (so into a block just entered).
        /// </summary>
        internal DomPoint Caret(List<Unit> u, int k)
        {
            bool after = k < u.Count && (u[k].IsChar || u[k].Empty);
            IElement structure = k > 0 && !after && u[k - 1].Empty ? u[k - 1].ANode as IElement : null;
            if (structure != null && structure.LocalName != "body" && Stream.Containers.Contains(structure.LocalName))
                return new DomPoint(u[k - 1].BNode, u[k - 1].BOff);
            if (k > 0 && (u[k - 1].IsChar || !after))
                return new DomPoint(u[k - 1].ANode, u[k - 1].AOff);
            if (k < u.Count)
                return new DomPoint(u[k].BNode, u[k].BOff);
            return new DomPoint(Doc.Dom.Body, 0);
        }

        internal DomPoint StartPoint(List<Unit> u)
        {
            return Start < End && u[Start].IsChar ? new DomPoint(u[Start].BNode, u[Start].BOff) : Caret(u, Start);
        }

        internal DomPoint EndPoint(List<Unit> u)
        {
            return Start < End && u[End - 1].IsChar ? new DomPoint(u[End - 1].ANode, u[End - 1].AOff) : Caret(u, End);
        }

        public string text
        {
            get
            {
                List<Unit> u = Units();
                string s = Stream.Text(u, Start, End);
                return s.Length == 0 ? null : s;
            }
        }

        public string htmlText
        {
            get
            {
                List<Unit> u = Units();
                if (Start == End)
                    return null;
                return Html.Outer(Editing.Clone(StartPoint(u), EndPoint(u)));
            }
        }

        /// <summary>The element holding the whole range.</summary>
        public IfacesEnumsStructsClasses.IHTMLElement parentElement()
        {
            List<Unit> u = Units();
            DomPoint s = StartPoint(u), e = EndPoint(u);
            INode n = s.Node;
            while (n != e.Node && !n.Contains(e.Node))
                n = n.Parent;
            return Doc.Elem(n as IElement ?? n.ParentElement);
        }

        /// <summary>
        /// Replaces the range with the HTML and leaves the range after it. A range over the whole
        /// body takes all of it, leaving no empty paragraph behind.
        /// </summary>
        public void pasteHTML(string html)
        {
            HtmlDoc.Snapshot before = Doc.Snap();
            List<Unit> u = Units();
            IElement body = Doc.Dom.Body;
            DomPoint at = Start == 0 && End == u.Count && End > 0 ? Editing.Delete(new DomPoint(body, 0), new DomPoint(body, body.ChildNodes.Length))
                : Editing.Delete(StartPoint(u), EndPoint(u));
            INode[] nodes = Editing.Insert(Doc, at, html);
            u = Units();
            // The caret goes after the new content: inside the last of it when that is a block.
            INode last = nodes.LastOrDefault();
            if (last is IElement && Html.IsBlock(last) && !Html.IsVoid((IElement)last))
                Start = End = Stream.PositionOf(u, last, last.ChildNodes.Length);
            else if (last != null)
                Start = End = Stream.PositionOf(u, last.Parent, Stream.Index(last) + 1);
            Doc.Keep(before);
        }

        public void collapse(bool Start)
        {
            if (Start)
                End = this.Start;
            else
                this.Start = End;
        }

        public void select()
        {
            List<Unit> u = Units();
            Doc.SelStart = StartPoint(u);
            Doc.SelStart.At = Start;
            Doc.SelEnd = EndPoint(u);
            Doc.SelEnd.At = End;
            Doc.Backward = false;
        }

        /// <summary>"character" moves by units, "textedit" to the start or end of the body.</summary>
        int Moved(List<Unit> u, string unit, int from, int count)
        {
            switch (unit.ToLowerInvariant())
            {
                case "character": return Math.Max(0, Math.Min(u.Count, from + count)) - from;
                case "textedit": return count < 0 ? (from > 0 ? -1 : 0) : (from < u.Count ? 1 : 0);
                default: throw new ArgumentException(unit);
            }
        }

        static int Target(List<Unit> u, string unit, int from, int moved)
        {
            return unit.ToLowerInvariant() == "textedit" ? (moved < 0 ? 0 : moved > 0 ? u.Count : from) : from + moved;
        }

        public int move(string Unit, int Count)
        {
            List<Unit> u = Units();
            int moved = Moved(u, Unit, Start, Count);
            this.Start = End = Target(u, Unit, Start, moved);
            return moved;
        }

        public int moveStart(string Unit, int Count)
        {
            List<Unit> u = Units();
            int moved = Moved(u, Unit, Start, Count);
            this.Start = Target(u, Unit, Start, moved);
            End = Math.Max(End, this.Start);
            return moved;
        }

        public int moveEnd(string Unit, int Count)
        {
            List<Unit> u = Units();
            int moved = Moved(u, Unit, End, Count);
            End = Target(u, Unit, End, moved);
            this.Start = Math.Min(this.Start, End);
            return moved;
        }

        public void moveToElementText(IfacesEnumsStructsClasses.IHTMLElement element)
        {
            IElement e = ((DomElement)element).E;
            List<Unit> u = Stream.Units(Doc.Dom.Body);
            Start = Stream.PositionOf(u, e, 0);
            End = Math.Max(Start, Stream.PositionOf(u, e, e.ChildNodes.Length));
        }

        /// <summary>Without layout every point is taken to be where the caret is.</summary>
        public void moveToPoint(int x, int y)
        {
            Start = End = Doc.Selected().Start;
        }

        public bool inRange(IfacesEnumsStructsClasses.IHTMLTxtRange Range)
        {
            TxtRange r = (TxtRange)Range;
            return r.Start >= Start && r.End <= End;
        }
    }

    /// <summary>The editing commands and the DOM surgery under them.</summary>
    static class Editing
    {
        static readonly HashSet<string> Flow = new HashSet<string> { "body", "td", "th", "div", "li", "blockquote", "dd", "form", "center" };
        static readonly HashSet<string> Paragraphs = new HashSet<string> { "p", "h1", "h2", "h3", "h4", "h5", "h6", "li", "pre", "div", "address", "dd", "dt", "center" };
        static readonly string[] Plain = { "b", "strong", "i", "em", "u", "font", "strike", "s", "sub", "sup", "big", "small", "tt", "code" };

        internal static IElement Closest(INode n, ICollection<string> tags, INode stop)
        {
            for (; n != null && n != stop; n = n.Parent)
            {
                IElement e = n as IElement;
                if (e != null && tags.Contains(e.LocalName))
                    return e;
            }
            return null;
        }

        /// <summary>Makes an element-level point of a text point, splitting the text there.</summary>
        static DomPoint Unsplit(DomPoint p)
        {
            IText t = p.Node as IText;
            if (t == null)
                return p;
            if (p.Offset > 0 && p.Offset < t.Length)
                t.Split(p.Offset);
            return new DomPoint(t.Parent, Stream.Index(t) + (p.Offset > 0 ? 1 : 0));
        }

        /// <summary>Makes element-level points of both ends, the end kept in place while the start splits.</summary>
        static void Unsplit(ref DomPoint s, ref DomPoint e)
        {
            e = Unsplit(e);
            INode after = e.Offset < e.Node.ChildNodes.Length ? e.Node.ChildNodes[e.Offset] : null;
            s = Unsplit(s);
            e.Offset = after == null ? e.Node.ChildNodes.Length : Stream.Index(after);
        }

        /// <summary>
        /// Splits top at the point inside it; the part after the point becomes a copy of top
        /// placed right after it, which is returned.
        /// </summary>
        static IElement SplitAt(IElement top, DomPoint p)
        {
            p = Unsplit(p);
            while (true)
            {
                IElement c = (IElement)p.Node;
                IElement right = (IElement)c.Clone(false);
                right.RemoveAttribute("id");
                while (c.ChildNodes.Length > p.Offset)
                    right.AppendChild(c.ChildNodes[p.Offset]);
                c.Parent.InsertBefore(right, c.NextSibling);
                if (c == top)
                {
                    Prune(top, false);
                    Prune(right, true);
                    return right;
                }
                p = new DomPoint(c.Parent, Stream.Index(c) + 1);
            }
        }

        /// <summary>Removes the empty inline elements a split leaves along one edge.</summary>
        static void Prune(INode n, bool first)
        {
            IElement c = (first ? n.FirstChild : n.LastChild) as IElement;
            if (c == null || Html.IsVoid(c) || Html.IsBlock(c))
                return;
            Prune(c, first);
            if (!c.HasChildNodes)
                c.Remove();
        }

        static bool IsEmpty(INode n)
        {
            return n == null || Stream.Units(n).Count == 0;
        }

        /// <summary>Deletes what lies between two points, joining the two paragraphs it spanned; returns where it was.</summary>
        internal static DomPoint Delete(DomPoint s, DomPoint e)
        {
            if (s.Node == e.Node && s.Offset == e.Offset)
                return s;
            if (s.Node == e.Node && s.Node is IText)
            {
                ((IText)s.Node).Data = ((IText)s.Node).Data.Remove(s.Offset, e.Offset - s.Offset);
                return s;
            }
            IElement sPara = Closest(s.Node, Paragraphs, null), ePara = Closest(e.Node, Paragraphs, null);
            Unsplit(ref s, ref e);
            INode common = s.Node;
            while (common != e.Node && !common.Contains(e.Node))
                common = common.Parent;
            List<INode> gone = new List<INode>();
            Collect(common, s, e, gone);
            foreach (INode n in gone)
                n.Parent.RemoveChild(n);
            if (sPara != null && ePara != null && sPara != ePara && !sPara.Contains(ePara) && !ePara.Contains(sPara) && ePara.Parent != null)
            {
                while (ePara.HasChildNodes)
                    sPara.AppendChild(ePara.FirstChild);
                INode up = ePara.Parent;
                ePara.Remove();
                while (up.ChildNodes.Length == 0 && up is IElement && !Flow.Contains(((IElement)up).LocalName))
                {
                    INode next = up.Parent;
                    next.RemoveChild(up);
                    up = next;
                }
            }
            return s;
        }

        static void Collect(INode n, DomPoint s, DomPoint e, List<INode> gone)
        {
            for (int i = 0; i < n.ChildNodes.Length; i++)
            {
                INode c = n.ChildNodes[i];
                if (Stream.Compare(n, i + 1, s.Node, s.Offset) <= 0 || Stream.Compare(n, i, e.Node, e.Offset) >= 0)
                    continue;
                if (Stream.Compare(s.Node, s.Offset, n, i) <= 0 && Stream.Compare(n, i + 1, e.Node, e.Offset) <= 0)
                    gone.Add(c);
                else
                    Collect(c, s, e, gone);
            }
        }

        /// <summary>Copies what lies between two points, with the elements it is partly inside.</summary>
        internal static List<INode> Clone(DomPoint s, DomPoint e)
        {
            INode common = s.Node;
            while (common != e.Node && !common.Contains(e.Node))
                common = common.Parent;
            if (common is IText)
                return new List<INode> { ((IText)common).Owner.CreateTextNode(((IText)common).Data.Substring(s.Offset, e.Offset - s.Offset)) };
            INode copy = common.Clone(true);
            DomPoint cs = Map(common, copy, s), ce = Map(common, copy, e);
            Delete(ce, new DomPoint(copy, copy.ChildNodes.Length));
            Delete(new DomPoint(copy, 0), cs);
            return copy.ChildNodes.ToList();
        }

        static DomPoint Map(INode from, INode to, DomPoint p)
        {
            List<int> path = new List<int>();
            for (INode n = p.Node; n != from; n = n.Parent)
                path.Add(Stream.Index(n));
            path.Reverse();
            foreach (int i in path)
                to = to.ChildNodes[i];
            return new DomPoint(to, p.Offset);
        }

        /// <summary>
        /// Puts the HTML in at the point. Blocks cannot stand inside a paragraph or inline
        /// element, so that is split around them, as IE did.
        /// </summary>
        internal static INode[] Insert(HtmlDoc doc, DomPoint at, string html)
        {
            IElement holder = doc.Dom.CreateElement("div");
            holder.InnerHtml = html ?? "";
            Html.Tidy(holder);
            INode[] nodes = holder.ChildNodes.ToArray();
            IElement flow = (IElement)(Closest(at.Node, Flow, null) ?? doc.Dom.Body);
            if (nodes.Any(Html.IsBlock) && at.Node != flow)
            {
                INode top = at.Node;
                while (top.Parent != flow)
                    top = top.Parent;
                IElement topElement = top as IElement;
                if (topElement != null)
                {
                    IElement right = SplitAt(topElement, at);
                    if (IsEmpty(right))
                        right.Remove();
                    at = new DomPoint(flow, Stream.Index(topElement) + 1);
                    if (IsEmpty(topElement))
                    {
                        at.Offset--;
                        topElement.Remove();
                    }
                }
            }
            at = Unsplit(at);
            INode before = at.Offset < at.Node.ChildNodes.Length ? at.Node.ChildNodes[at.Offset] : null;
            foreach (INode n in nodes)
                at.Node.InsertBefore(n, before);
            return nodes;
        }

        /// <summary>
        /// Enter: splits the paragraph at the caret (loose text first becomes one); the caret goes
        /// to the start of the second part.
        /// </summary>
        internal static void Enter(TxtRange r)
        {
            r.pasteHTML("");
            Blocks(r);
            DomPoint at = r.Caret(r.Units(), r.Start);
            IElement para = Closest(at.Node, Paragraphs, null);
            if (para == null)
            {
                r.pasteHTML("<P></P><P></P>");
                return;
            }
            IElement right = SplitAt(para, at);
            r.Start = r.End = Stream.PositionOf(Stream.Units(r.Doc.Dom.Body), right, 0);
        }

        /// <summary>The text nodes that lie inside the range, split out at its ends.</summary>
        static List<IText> Texts(TxtRange r)
        {
            List<Unit> u = r.Units();
            List<IText> list = new List<IText>();
            if (r.Start == r.End)
                return list;
            DomPoint s = r.StartPoint(u), e = r.EndPoint(u);
            Unsplit(ref s, ref e);
            INode common = s.Node;
            while (common != e.Node && !common.Contains(e.Node))
                common = common.Parent;
            List<INode> inside = new List<INode>();
            Collect(common, s, e, inside);
            foreach (INode n in inside)
                if (n is IText)
                    list.Add((IText)n);
                else
                    list.AddRange(n.GetDescendants().OfType<IText>());
            return list;
        }

        /// <summary>Wraps each text node in the element, or sets the attribute on a wrapper it alone fills, then joins equal neighbours.</summary>
        static void Wrap(HtmlDoc doc, List<IText> texts, string tag, string attr, string value)
        {
            foreach (IText t in texts)
            {
                IElement w = t.ParentElement;
                if (!(attr != null && w.LocalName == tag && w.ChildNodes.Length == 1))
                {
                    w = doc.Dom.CreateElement(tag);
                    t.Parent.InsertBefore(w, t);
                    w.AppendChild(t);
                }
                if (attr == "style")
                    new Style(doc.Elem(w)).backgroundColor = value;
                else if (attr != null)
                    w.SetAttribute(attr, value);
            }
            foreach (IText t in texts)
            {
                IElement w = t.ParentElement, prev = w.PreviousSibling as IElement;
                if (prev != null && w.Parent != null && prev.LocalName == tag && Html.Outer(prev.Clone(false)) == Html.Outer(w.Clone(false)))
                {
                    while (w.HasChildNodes)
                        prev.AppendChild(w.FirstChild);
                    w.Remove();
                }
            }
        }

        /// <summary>Takes each text node out of the listed inline elements around it, splitting them.</summary>
        static void Unwrap(List<IText> texts, ICollection<string> tags)
        {
            foreach (IText t in texts)
            {
                IElement a;
                while ((a = Closest(t.Parent, tags, Closest(t, Paragraphs.Concat(Flow).ToList(), null))) != null)
                {
                    INode top = t;
                    while (top.Parent != a)
                        top = top.Parent;
                    Lift(Isolate(top));
                }
            }
        }

        /// <summary>
        /// The paragraphs the range touches. Text standing loose in the body or a cell is first
        /// put in a P of its own.
        /// </summary>
        static List<IElement> Blocks(TxtRange r)
        {
            List<Unit> u = r.Units();
            List<IElement> list = new List<IElement>();
            List<INode> at = new List<INode>();
            for (int i = r.Start; i < r.End; i++)
                at.Add(u[i].Node);
            if (r.Start == r.End)
                at.Add(r.Caret(u, r.Start).Node);
            foreach (INode n in at)
            {
                IElement p = Closest(n, Paragraphs, null);
                IElement flow = (IElement)Closest(n, Flow.Except(new[] { "div", "li" }).ToList(), null);
                if (p == null || (flow != null && !flow.Contains(p) && flow != p))
                {
                    if (flow == null || n == flow)
                        continue;
                    INode top = n;
                    while (top.Parent != flow)
                        top = top.Parent;
                    INode first = top, last = top;
                    while (first.PreviousSibling != null && !Html.IsBlock(first.PreviousSibling))
                        first = first.PreviousSibling;
                    while (last.NextSibling != null && !Html.IsBlock(last.NextSibling))
                        last = last.NextSibling;
                    p = r.Doc.Dom.CreateElement("p");
                    flow.InsertBefore(p, first);
                    INode stop = last.NextSibling;
                    while (p.NextSibling != stop)
                        p.AppendChild(p.NextSibling);
                }
                if (!list.Contains(p))
                    list.Add(p);
            }
            return list;
        }

        static IElement Rename(HtmlDoc doc, IElement e, string tag)
        {
            IElement n = doc.Dom.CreateElement(tag);
            foreach (IAttr a in e.Attributes)
                n.SetAttribute(a.Name, a.Value);
            while (e.HasChildNodes)
                n.AppendChild(e.FirstChild);
            e.Parent.ReplaceChild(n, e);
            return n;
        }

        /// <summary>Puts the element's children in its place.</summary>
        static void Lift(IElement e)
        {
            while (e.HasChildNodes)
                e.Parent.InsertBefore(e.FirstChild, e);
            e.Remove();
        }

        /// <summary>Splits the parent around the node; returns the part of it holding the node alone.</summary>
        static IElement Isolate(INode e)
        {
            IElement parent = e.ParentElement;
            IElement right = SplitAt(parent, new DomPoint(parent, Stream.Index(e) + 1));
            if (!right.HasChildNodes)
                right.Remove();
            IElement mid = SplitAt(parent, new DomPoint(parent, Stream.Index(e)));
            if (!parent.HasChildNodes)
                parent.Remove();
            return mid;
        }

        /// <summary>Moves a list item one level out: into the outer list, or out as a paragraph.</summary>
        static void ListOut(HtmlDoc doc, IElement li)
        {
            IElement list = Isolate(li);
            IElement outer = list.ParentElement;
            if (outer.LocalName == "ol" || outer.LocalName == "ul")
                outer.ReplaceChild(li, list);
            else if (outer.LocalName == "li")
            {
                outer.Parent.InsertBefore(li, outer.NextSibling);
                list.Remove();
            }
            else
                list.Parent.ReplaceChild(Rename(doc, li, "p"), list);
        }

        static void List(HtmlDoc doc, List<IElement> blocks, string tag)
        {
            if (blocks.All(b => b.LocalName == "li" && b.ParentElement.LocalName == tag))
            {
                foreach (IElement li in blocks)
                    ListOut(doc, li);
                return;
            }
            IElement list = null;
            foreach (IElement b in blocks)
                if (b.LocalName == "li")
                {
                    if (b.ParentElement.LocalName != tag)
                        Rename(doc, b.ParentElement, tag);
                }
                else
                {
                    if (list == null || b.PreviousElementSibling != list)
                    {
                        list = doc.Dom.CreateElement(tag);
                        b.Parent.InsertBefore(list, b);
                    }
                    list.AppendChild(Rename(doc, b, "li"));
                }
        }

        static void Indent(HtmlDoc doc, List<IElement> blocks)
        {
            IElement wrap = null;
            foreach (IElement b in blocks)
            {
                string tag = b.LocalName == "li" ? b.ParentElement.LocalName : "blockquote";
                if (wrap == null || b.PreviousElementSibling != wrap)
                {
                    wrap = doc.Dom.CreateElement(tag);
                    if (tag == "blockquote")
                    {
                        wrap.SetAttribute("dir", "ltr");
                        wrap.SetAttribute("style", "MARGIN-RIGHT: 0px");
                    }
                    b.Parent.InsertBefore(wrap, b);
                }
                wrap.AppendChild(b);
            }
        }

        static void Outdent(HtmlDoc doc, List<IElement> blocks)
        {
            foreach (IElement b in blocks)
                if (b.LocalName == "li")
                    ListOut(doc, b);
                else
                {
                    IElement quote = Closest(b.Parent, new[] { "blockquote" }, doc.Dom.Body);
                    if (quote == null)
                        continue;
                    INode top = b;
                    while (top.Parent != quote)
                        top = top.Parent;
                    Lift(Isolate(top));
                }
        }

        static string Tag(string cmd)
        {
            switch (cmd)
            {
                case "bold": return "strong";
                case "italic": return "em";
                case "underline": return "u";
                default: return null;
            }
        }

        static string[] Tags(string cmd)
        {
            switch (cmd)
            {
                case "bold": return new[] { "b", "strong" };
                case "italic": return new[] { "i", "em" };
                case "underline": return new[] { "u" };
                default: return new string[0];
            }
        }

        /// <summary>The selection, kept inside the body's units.</summary>
        internal static TxtRange Selected(HtmlDoc doc)
        {
            TxtRange r = doc.Selected();
            r.Units();
            return r;
        }

        /// <summary>
        /// The project's commands on the selection. A collapsed selection changes nothing for the
        /// inline ones, since no typing is pending here. Each command that changes the body can be
        /// undone.
        /// </summary>
        public static bool Exec(HtmlDoc doc, string cmdID, object value)
        {
            string cmd = cmdID.ToLowerInvariant();
            if (cmd == "undo" || cmd == "redo")
                return cmd == "undo" ? doc.Restore(doc.Undo, doc.Redo) : doc.Restore(doc.Redo, doc.Undo);
            HtmlDoc.Snapshot before = doc.Snap();
            TxtRange r = Selected(doc);
            switch (cmd)
            {
                case "bold":
                case "italic":
                case "underline":
                    if (State(doc, cmd))
                        Unwrap(Texts(r), Tags(cmd));
                    else
                        Wrap(doc, Texts(r).Where(t => Closest(t, Tags(cmd), null) == null).ToList(), Tag(cmd), null, null);
                    break;
                case "createlink":
                    string href = Convert.ToString(value);
                    Wrap(doc, Texts(r), "a", "href", href.Length > 0 ? href : r.text);
                    break;
                case "unlink":
                    INode at = r.Caret(r.Units(), r.Start).Node;
                    foreach (IElement a in Texts(r).Select(t => (INode)t).Concat(new[] { at }).Select(n => Closest(n, new[] { "a" }, null)).Where(a => a != null).Distinct().ToList())
                        Lift(a);
                    break;
                case "fontname":
                case "fontsize":
                case "forecolor":
                case "backcolor":
                    Wrap(doc, Texts(r), "font", cmd == "fontname" ? "face" : cmd == "fontsize" ? "size" : cmd == "forecolor" ? "color" : "style", Convert.ToString(value));
                    break;
                case "removeformat":
                    Unwrap(Texts(r), Plain);
                    break;
                case "insertorderedlist":
                case "insertunorderedlist":
                    List(doc, Blocks(r), cmd == "insertorderedlist" ? "ol" : "ul");
                    break;
                case "justifyleft":
                case "justifycenter":
                case "justifyright":
                case "justifyfull":
                    foreach (IElement b in Blocks(r))
                        b.SetAttribute("align", cmd == "justifyfull" ? "justify" : cmd.Substring(7));
                    break;
                case "indent":
                    Indent(doc, Blocks(r));
                    break;
                case "outdent":
                    Outdent(doc, Blocks(r));
                    break;
                case "selectall":
                    r.Start = 0;
                    r.End = r.Units().Count;
                    break;
                case "unselect":
                    r.End = r.Start;
                    break;
                case "copy":
                    Copy(r);
                    return true;
                case "cut":
                    Copy(r);
                    r.pasteHTML("");
                    break;
                case "paste":
                    Paste(r);
                    break;
                default:
                    return false;
            }
            r.select();
            doc.Keep(before);
            return true;
        }

        static void Copy(TxtRange r)
        {
            if (r.Start == r.End)
                return;
            DataObject data = new DataObject();
            data.SetData(DataFormats.Html, "<!--StartFragment-->" + r.htmlText + "<!--EndFragment-->");
            data.SetData(DataFormats.UnicodeText, r.text);
            Clipboard.SetDataObject(data, true);
        }

        /// <summary>Puts the clipboard's HTML fragment, else its text, in place of the range.</summary>
        internal static void Paste(TxtRange r)
        {
            string html = Clipboard.ContainsData(DataFormats.Html) ? Convert.ToString(Clipboard.GetData(DataFormats.Html)) : null;
            if (html != null)
            {
                int s = html.IndexOf("<!--StartFragment-->"), e = html.IndexOf("<!--EndFragment-->");
                if (s >= 0 && e > s)
                    html = html.Substring(s + 20, e - s - 20);
            }
            else if (Clipboard.ContainsText())
                html = Clipboard.GetText().Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\r\n", "<BR>").Replace("\n", "<BR>");
            if (html != null)
                r.pasteHTML(html);
        }

        public static bool State(HtmlDoc doc, string cmdID)
        {
            TxtRange r = Selected(doc);
            List<Unit> u = r.Units();
            List<INode> at = u.Skip(r.Start).Take(r.End - r.Start).Where(x => x.IsChar).Select(x => x.Node).ToList();
            if (at.Count == 0)
                at.Add(r.Caret(u, r.Start).Node);
            string cmd = cmdID.ToLowerInvariant();
            if (cmd == "insertorderedlist" || cmd == "insertunorderedlist")
            {
                string tag = cmd == "insertorderedlist" ? "ol" : "ul";
                return at.All(n => { IElement li = Closest(n, new[] { "li" }, null); return li != null && li.ParentElement.LocalName == tag; });
            }
            string[] tags = Tags(cmd);
            return tags.Length > 0 && at.All(n => Closest(n, tags, null) != null);
        }

        public static bool Enabled(HtmlDoc doc, string cmdID)
        {
            TxtRange r = Selected(doc);
            switch (cmdID.ToLowerInvariant())
            {
                case "cut":
                case "copy": return r.Start != r.End;
                case "paste": return Clipboard.ContainsText() || Clipboard.ContainsData(DataFormats.Html);
                case "undo": return doc.Undo.Count > 0;
                case "redo": return doc.Redo.Count > 0;
                default: return true;
            }
        }

        /// <summary>
        /// FontName, FontSize, ForeColor and BackColor as set by the nearest FONT at the caret, else
        /// null; the size is then the default, 3.
        /// </summary>
        public static object Value(HtmlDoc doc, string cmdID)
        {
            TxtRange r = Selected(doc);
            string cmd = cmdID.ToLowerInvariant();
            for (IElement e = Closest(r.StartPoint(r.Units()).Node, new[] { "font" }, null); e != null; e = Closest(e.Parent, new[] { "font" }, null))
            {
                string v = cmd == "fontname" ? e.GetAttribute("face") : cmd == "fontsize" ? e.GetAttribute("size") : cmd == "forecolor" ? e.GetAttribute("color")
                    : cmd == "backcolor" ? (string)new Style(doc.Elem(e)).backgroundColor : null;
                int size;
                if (v != null)
                    return cmd == "fontsize" && int.TryParse(v, out size) ? (object)size : v;
            }
            return cmd == "fontsize" ? (object)3 : null;
        }

        /// <summary>The positions of each match of the words in the body's text.</summary>
        internal static List<TxtRange> Find(HtmlDoc doc, string find, bool wholeWord, bool matchCase)
        {
            List<TxtRange> found = new List<TxtRange>();
            if (string.IsNullOrEmpty(find))
                return found;
            List<Unit> u = Stream.Units(doc.Dom.Body);
            string text = new string(u.Select(x => x.Ch).ToArray());
            string pattern = Regex.Escape(find);
            if (wholeWord)
                pattern = @"\b" + pattern + @"\b";
            foreach (Match m in Regex.Matches(text, pattern, matchCase ? RegexOptions.None : RegexOptions.IgnoreCase))
                found.Add(new TxtRange(doc, m.Index, m.Index + m.Length));
            return found;
        }

        /// <summary>Colours the range's text as BackColor and ForeColor do.</summary>
        internal static void Colour(TxtRange r, string back, string fore)
        {
            List<IText> texts = Texts(r);
            Wrap(r.Doc, texts, "font", "style", back);
            Wrap(r.Doc, texts, "font", "color", fore);
        }
    }
}
