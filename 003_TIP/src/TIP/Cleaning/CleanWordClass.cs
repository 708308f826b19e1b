/*
 * Walks every element under the editor document's body, depth-first, and rewrites Word-derived
 * content in place. Each image element is replaced by a fresh IMG node, whose source may point at
 * a copy in the autosave folder that is also registered as an attachment. Tables, rows and cells
 * get sequential ids. The table, row and column counters live in instance fields and advance in
 * document order, so a table must be visited before its rows and a row before its cells. Two
 * separate string helpers strip Word markup with regular expressions and turn curly quotes and
 * dashes into named entities.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using IfacesEnumsStructsClasses;
using StringExt;
using TIP.UI;

namespace TIP.Cleaning
{
    public class CleanWordClass
    {
        private Editor browser;

        /// <summary>
        /// Column and row start at -1 so that the first cell or row increment yields 0; the table
        /// counter starts at 0 and numbers the next table.
        /// </summary>
        private int WordColNum;
        private int WordRowNum;
        private int WordTableNum;

        public CleanWordClass(Editor browser)
        {
            this.browser = browser;
            WordColNum = -1;
            WordRowNum = -1;
            WordTableNum = 0;
        }

        /// <summary>
        /// Starts the recursive walk from the direct children of the editor document's body.
        /// </summary>
        public void CleanWord(string folderpath, bool FromSelection)
        {
            IHTMLElement body = browser.Doc.body;
            IHTMLElementCollection children = body.children as IHTMLElementCollection;

            CleanWordChildren(children, folderpath, FromSelection);
        }

        /// <summary>
        /// Each element is processed before its descendants, so a table resets the row and column
        /// counters before its rows are reached, and each row resets the column before its cells.
        /// Recursion uses the loop's own reference, not any replacement made by CleanWordImages.
        /// </summary>
        public void CleanWordChildren(IHTMLElementCollection children, string folderpath, bool FromSelection)
        {
            foreach (IHTMLElement childelement in children)
            {
                CleanWordImages(childelement, folderpath, FromSelection);

                if (childelement.children is IHTMLElementCollection)
                    CleanWordChildren(childelement.children as IHTMLElementCollection, folderpath, FromSelection);
            }
        }

        /// <summary>
        /// Every exception inside is logged and swallowed, so one failing element does not stop the
        /// walk.
        /// </summary>
        public void CleanWordImages(IHTMLElement e, string folderpath, bool FromSelection)
        {
            try
            {
                // Elements without a usable tag name return early and leave the counters
                // untouched.
                if (e == null)
                    return;
                if (e.tagName == null)
                    return;
                if (e.tagName == "")
                    return;

                switch (e.tagName.ToLower())
                {
                    case "img":
                    case "imagedata":
                        IHTMLDOMNode currentdomnode = (IHTMLDOMNode)e;

                        // Image elements without a src attribute are left unchanged.
                        if (e.getAttribute("src", 0) != null)
                        {
                            IHTMLElement newelement = browser.Doc.createElement("IMG");
                            IHTMLDOMNode newdomnode = (IHTMLDOMNode)newelement;

                            IHTMLImgElement newimgelement = newelement as IHTMLImgElement;
                            string origpath;
                            // The original source stays unless a copied file replaces it below.
                            newelement.setAttribute("src", e.getAttribute("src", 0), 0);

                            if (FromSelection == true)
                            {
                                //word pasted from within the app
                                origpath = e.getAttribute("src", 0) as string;
                                if (origpath.StartsWith("http:///“,”file:///"))
                                    origpath = origpath.Replace("http:///“,”file:///", "");
                                if (origpath.StartsWith("file:///"))
                                    origpath = origpath.Remove(0, 8);
                                if (origpath.EndsWith("“,”"))
                                    origpath = origpath.Remove(origpath.Length - 3);
                                if (origpath.Contains("%20"))
                                    origpath = origpath.Replace("%20", " ");


                                if (File.Exists(origpath))
                                {
                                    // The copy overwrites any file of the same name. The autosave
                                    // path is concatenated directly, so it has to end with a
                                    // separator.
                                    File.Copy(origpath, browser.AutoSave.AutoSavePath + Path.GetFileName(origpath), true);
                                    browser.AttachmentControl.Attachments.Add(new Caldelin.Types.Attachment(browser.AutoSave.AutoSavePath + Path.GetFileName(origpath), Caldelin.Types.AttachmentSource.LocalDisk));
                                    newelement.setAttribute("src", "file:///" + (browser.AutoSave.AutoSavePath + Path.GetFileName(origpath)).Replace("\\", "/").Replace(" ", "%20"), 0);
                                }
                            }
                            else
                            {
                                if (browser.compose.pubData.Source == PublishSource.Word)
                                {
                                    // The first 19 characters of src are dropped and the rest is
                                    // treated as relative to folderpath. It is copied only when
                                    // IsRelativeInsideFolder accepts it.
                                    origpath = (e.getAttribute("src", 0) as string).Remove(0, 19);
                                    if (IsRelativeInsideFolder(origpath))
                                    {
                                        File.Copy(folderpath + origpath, browser.AutoSave.AutoSavePath + origpath, true);
                                        browser.AttachmentControl.Attachments.Add(new Caldelin.Types.Attachment(browser.AutoSave.AutoSavePath + origpath, Caldelin.Types.AttachmentSource.LocalDisk));
                                        newelement.setAttribute("src", browser.AutoSave.AutoSavePath + origpath, 0);
                                    }
                                }
                                else if (browser.compose.pubData.Source == PublishSource.Outlook)
                                {
                                    // The first 8 characters are dropped and %20 is decoded, with
                                    // no existence check. If File.Copy throws, the outer catch
                                    // logs it and the element is not swapped.
                                    origpath = (e.getAttribute("src", 0) as string).Remove(0, 8).Replace("%20", " ");
                                    File.Copy(origpath, browser.AutoSave.AutoSavePath + Path.GetFileName(origpath), true);
                                    browser.AttachmentControl.Attachments.Add(new Caldelin.Types.Attachment(browser.AutoSave.AutoSavePath + Path.GetFileName(origpath), Caldelin.Types.AttachmentSource.Embedded));
                                    newelement.setAttribute("src", browser.AutoSave.AutoSavePath + Path.GetFileName(origpath), 0);
                                }
                            }

                            // Height and width are each copied in their own try block, so a failed
                            // read of one leaves that dimension unset without losing the other.
                            try
                            {
                                newimgelement.height = (e as IHTMLImgElement).height;
                            }
                            catch { }

                            try
                            {
                                newimgelement.width = (e as IHTMLImgElement).width;
                            }
                            catch { }

                            try
                            {
                                // Looks two levels up for an element whose markup contains a VML
                                // shape. Its style height and width are trimmed with DeleteAfter
                                // at "." and "pt" and parsed as integers to override the size. If
                                // several match, the last one wins; a parse failure keeps the
                                // earlier size.
                                IHTMLElement grandparent = e.parentElement.parentElement;

                                foreach (IHTMLElement subelement in (grandparent.children as IHTMLElementCollection))
                                {
                                    if (subelement.outerHTML.Contains("<v:shape"))
                                    {
                                        try
                                        {
                                            var style = subelement.style;

                                            var height = (style.height as string).DeleteAfter(".");
                                            height = height.DeleteAfter("pt");

                                            newimgelement.height = height.ToInteger();
                                            newimgelement.width = (style.width as string).DeleteAfter(".").DeleteAfter("pt").ToInteger();
                                        }
                                        catch { }
                                    }
                                }
                            }
                            catch (Exception)
                            {

                            }

                            // swapNode puts the new image where the old one stood; the
                            // reassignment of e affects only this method.
                            currentdomnode.swapNode(newdomnode);
                            e = newelement;
                        }
                        break;
                    case "td":
                        if (e.outerHTML.Contains("IMG"))
                            e.id = "Row" + WordRowNum.ToString() + " Col" + WordColNum.ToString();

                        if (e.innerHTML != null)
                        {
                            // Only a cell that is one paragraph and nothing more is unwrapped.
                            if ((e.innerHTML.StartsWith("<p>") || e.innerHTML.StartsWith("<P>")) && e.innerHTML.ToLower().EndsWith("</p>") && e.innerHTML.ToLower().IndexOf("</p>") == e.innerHTML.Length - 4)
                            {
                                // A cell "<p>text</p>" becomes "text". A cell "<p>a</p><p>b</p>"
                                // is kept, because its first closing tag is not at the end.
                                string newinnerhtml = e.innerHTML.Remove(0, 3);
                                e.innerHTML = newinnerhtml.Remove(newinnerhtml.Length - 4);
                            }
                        }

                        // For example, the third cell of a table's second row is given the id
                        // "Row1 Col2".
                        WordColNum++;
                        e.id = "Row" + WordRowNum.ToString() + " Col" + WordColNum.ToString();


                        break;
                    // A new row resets the column to -1 so its first cell gets Col0.
                    case "tr":
                        WordColNum = -1;
                        WordRowNum++;
                        break;
                    case "table":
                        // Makes this table the browser's current table and sets its column count
                        // from the first row's cells. It then names the table "CaldelinHTMLTable"
                        // plus the counter and resets the row and column counters.
                        browser.currentTable = new UI.Table.CurrentTable(e as IHTMLTable, browser);
                        IHTMLTableRow firstRow = browser.currentTable.GetRow(browser.currentTable.curTable, 0);
                        browser.currentTable.curTable.cols = firstRow.cells.length;
                        e.id = "CaldelinHTMLTable" + WordTableNum.ToString();
                        WordRowNum = -1;
                        WordColNum = -1;
                        WordTableNum++;
                        break;
                }
            }
            catch (Exception ex)
            {
                Caldelin.DebugLog.Write("Exception thrown: " + ex.ToString() + " Message is: " + ex.Message + " StackTrace is: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns false for null, empty or rooted paths. Otherwise returns true only when no
        /// segment split on either slash trims to "..", so "img/a.png" passes and "img/../a.png"
        /// fails.
        /// </summary>
        private static bool IsRelativeInsideFolder(string relativePath)
        {
            if (string.IsNullOrEmpty(relativePath) || Path.IsPathRooted(relativePath))
                return false;
            return !relativePath.Split('/', '\\').Any(part => part.Trim() == "..");
        }

        public string FixEntities(string html)
        {
            NameValueCollection dic = new NameValueCollection();
            dic.Add("“", "&ldquo;");
            dic.Add("”", "&rdquo;");
            dic.Add("–", "&ndash;");

            // Every occurrence of each character is replaced. Order does not matter, because no
            // replacement contains a key.
            foreach (string key in dic.Keys)
                html = html.Replace(key, dic[key]);

            return html;
        }

        public string CleanWordHtml(string html)
        {
            StringCollection regs = new StringCollection();
            regs.Add(@"<!--(\w|\W)+?-->");
            regs.Add(@"<title>(\w|\W)+?</title>");
            regs.Add(@"\s?class=\w+");
            regs.Add(@"\s+style='[^']+'");
            regs.Add(@"<(meta|link|/?o:|/?style|/?div|/?st\d|/?head|/?html|body|/?body|/?span|!\[)[^>]*?>");
            regs.Add(@"(<[^>]+>)+&nbsp;(</\w+>)+");
            regs.Add(@"\s+v:\w+=""[^""]+""");
            regs.Add(@"(\n\r){2,}");

            // Patterns run in list order and each match is deleted outright. Attribute stripping
            // precedes tag removal. The &nbsp; pattern drops tag runs that wrap only a space, such
            // as "<p><b>&nbsp;</b></p>". The last one deletes runs of two or more "\n\r" pairs
            // rather than shortening them.
            foreach (string reg in regs)
                html = Regex.Replace(html, reg, "", RegexOptions.IgnoreCase);

            return html;
        }
    }
}
