// Part of the stand-in for csExWB (the Internet Explorer browser control): writes the AngleSharp
// DOM back as HTML the way Internet Explorer's innerHTML/outerHTML did (upper-case tag names,
// simple attribute values unquoted, style as "NAME: value; ...", a line break before block
// tags), and reads style attributes.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using AngleSharp.Dom;

namespace csExWB
{
    static class Html
    {
        static readonly HashSet<string> Void = new HashSet<string> { "area", "base", "basefont", "br", "col", "embed", "frame", "hr", "img", "input", "isindex", "link", "meta", "param", "wbr" };
        static readonly HashSet<string> BlockTags = new HashSet<string> { "address", "blockquote", "body", "caption", "center", "col", "colgroup", "dd", "dir", "div", "dl", "dt", "form", "h1", "h2", "h3", "h4", "h5", "h6", "head", "hr", "html", "li", "link", "menu", "meta", "ol", "p", "pre", "style", "table", "tbody", "td", "tfoot", "th", "thead", "title", "tr", "ul", "base", "script" };
        static readonly Dictionary<string, string> AttrNames = new Dictionary<string, string> { { "contenteditable", "contentEditable" }, { "colspan", "colSpan" }, { "rowspan", "rowSpan" }, { "cellpadding", "cellPadding" }, { "cellspacing", "cellSpacing" }, { "tabindex", "tabIndex" }, { "valign", "vAlign" }, { "bordercolor", "borderColor" }, { "bgcolor", "bgColor" } };
        static readonly Regex Unquoted = new Regex(@"^[\w\-\.#]+$");

        public static string Name(IElement e)
        {
            string n = e.LocalName;
            return n.IndexOf(':') >= 0 ? n : n.ToUpperInvariant();
        }

        /// <summary>The tag name as IE gives it: upper case, without a namespace prefix.</summary>
        public static string Tag(IElement e)
        {
            string n = e.LocalName;
            return n.Substring(n.IndexOf(':') + 1).ToUpperInvariant();
        }

        public static bool IsBlock(INode n)
        {
            IElement e = n as IElement;
            return e != null && BlockTags.Contains(e.LocalName);
        }

        public static bool IsVoid(IElement e)
        {
            return Void.Contains(e.LocalName);
        }

        public static string Outer(INode n)
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, n);
            return sb.ToString();
        }

        public static string Inner(INode n)
        {
            return Outer(n.ChildNodes);
        }

        /// <summary>Nodes written as one piece of HTML, so a line break comes before each block but the first.</summary>
        public static string Outer(IEnumerable<INode> nodes)
        {
            StringBuilder sb = new StringBuilder();
            foreach (INode c in nodes)
                Write(sb, c);
            return sb.ToString();
        }

        static void Write(StringBuilder sb, INode n)
        {
            IElement e = n as IElement;
            if (e != null)
            {
                string name = Name(e);
                if (IsBlock(e) && sb.Length > 0)
                    sb.Append("\r\n");
                sb.Append('<').Append(name);
                foreach (IAttr a in e.Attributes)
                {
                    string v = a.Name == "style" ? FormatStyle(ParseStyle(a.Value)) : a.Value;
                    if (a.Name == "style" && v.Length == 0)
                        continue;
                    string an;
                    sb.Append(' ').Append(AttrNames.TryGetValue(a.Name, out an) ? an : a.Name);
                    if (Unquoted.IsMatch(v))
                        sb.Append('=').Append(v);
                    else
                        sb.Append("=\"").Append(v.Replace("&", "&amp;").Replace("\"", "&quot;")).Append('"');
                }
                sb.Append('>');
                if (IsVoid(e))
                    return;
                if (e.LocalName == "script" || e.LocalName == "style")
                    sb.Append(e.TextContent);
                else
                    foreach (INode c in e.ChildNodes)
                        Write(sb, c);
                sb.Append("</").Append(name).Append('>');
            }
            else if (n is IComment)
            {
                // IE kept <?xml:namespace ...> declarations as such; the HTML parser reads them as
                // comments beginning with '?'.
                string d = ((IComment)n).Data;
                sb.Append(d.StartsWith("?") ? "<" + d + ">" : "<!--" + d + "-->");
            }
            else if (n is IText)
            {
                IElement p = n.ParentElement;
                string d = ((IText)n).Data;
                if (p != null && (p.LocalName == "script" || p.LocalName == "style"))
                    sb.Append(d);
                else
                    sb.Append(d.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\u00a0", "&nbsp;"));
            }
        }

        /// <summary>
        /// Drops the white space IE did not keep: text of spaces and line breaks beside a block
        /// element or directly inside table structure, and the line breaks ending a text before a
        /// block (such as the one written before each block tag).
        /// </summary>
        public static void Tidy(INode n)
        {
            foreach (INode c in n.ChildNodes.ToArray())
            {
                IText t = c as IText;
                if (t != null)
                {
                    IElement p = c.ParentElement;
                    if (IsBlock(c.NextSibling))
                        t.Data = t.Data.TrimEnd('\r', '\n');
                    if (t.Data.Trim(' ', '\t', '\r', '\n').Length == 0 && (IsBlock(c.PreviousSibling) || IsBlock(c.NextSibling)
                        || (p != null && (p.LocalName == "table" || p.LocalName == "tbody" || p.LocalName == "thead" || p.LocalName == "tfoot" || p.LocalName == "tr"))))
                        n.RemoveChild(c);
                }
                else
                    Tidy(c);
            }
        }

        public static List<KeyValuePair<string, string>> ParseStyle(string css)
        {
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            foreach (string decl in (css ?? "").Split(';'))
            {
                int i = decl.IndexOf(':');
                if (i > 0 && decl.Substring(i + 1).Trim().Length > 0)
                    list.Add(new KeyValuePair<string, string>(decl.Substring(0, i).Trim().ToLowerInvariant(), decl.Substring(i + 1).Trim()));
            }
            return list;
        }

        /// <summary>IE wrote the properties it knew in upper case and Office's own (mso-) as they came.</summary>
        public static string FormatStyle(List<KeyValuePair<string, string>> list)
        {
            return string.Join("; ", list.Select(p => (p.Key.StartsWith("mso-") ? p.Key : p.Key.ToUpperInvariant()) + ": " + p.Value));
        }
    }
}
