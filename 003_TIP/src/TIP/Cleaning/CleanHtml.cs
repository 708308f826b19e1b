/*
 * Cleans an HTML document held in an editor before it is published. It turns paragraphs marked
 * with the "mso-list" style into real OL or UL lists, strips styles, classes, font and wrapper
 * tags, fully qualifies relative links, and collapses one-column tables into paragraphs.
 * HandleBeforePublish sets inPublish_ and pubType. ProcessPublish or ProcessDragDropPublish then
 * takes a lock, checks and clears that flag, and calls ProcessContent. ProcessContent runs the DOM
 * cleanup and the citation step on the calling thread, then starts a delegate asynchronously that
 * calls DownloadImages and, when PCTX.AttachOriginal is set, attaches a saved Word document or an
 * MHT copy of the source page. The addCite_ flag makes the citation go in at most once per
 * publish, and the list builders share PrevListType.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using IfacesEnumsStructsClasses;
using StringExt;
namespace TIP.Cleaning {
    public partial class CleanHtml {
        #region Fields (6)
        /// <summary>
        /// Set true by HandleBeforePublish and cleared by ProcessPublish or ProcessDragDropPublish,
        /// each of which does nothing unless it is set, so one publish is processed only once.
        /// </summary>
        public bool inPublish_;

        /// <summary>
        /// The editor whose Doc, PCTX (a Caldelin.PublishContext), progress panel and attachment
        /// control every step reads or changes.
        /// </summary>
        private TIP.UI.Editor browser;
        /// <summary>
        /// When true, addCite(false) inserts the source citation; addCite clears it after any
        /// attempt, so the citation is added at most once.
        /// </summary>
        private bool addCite_;
        /// <summary>
        /// Read only in HandleBeforePublish, where true stops the citation being armed; both
        /// publish paths reset it to false after ProcessContent.
        /// </summary>
        private bool skipCite_;
        private Caldelin.PublishType pubType;
        /// <summary>
        /// Filled on first use by the Progress property.
        /// </summary>
        private TIP.UI.IProgressDisplay progress_;
        /// <summary>
        /// Filled on first use by the ImageDownloader property.
        /// </summary>
        private TIP.UI.HtmlImageDownloader downloader_;
        /// <summary>
        /// Set by GetListTypeElement and GetListType and cleared at the start of CreateOrderedList;
        /// GetListType returns a bare "&lt;LI" whenever it is not empty.
        /// </summary>
        private string PrevListType = "";

        #endregion Fields

        #region Delegates and Events (2)

        /// <summary>
        /// Matches _ProcessWorkerThread_, so ProcessContent2 can run that method asynchronously
        /// through BeginInvoke.
        /// </summary>
        private delegate void ProcessDelegate(CleanupOptions options);

        #endregion Delegates and Events

        #region Constructors (1)

        /// <summary>
        /// All flags start false and pubType defaults to QuickPublish; the progress display and the
        /// image downloader are created only when first used.
        /// </summary>
        public CleanHtml(TIP.UI.Editor browser) {
            this.browser = browser;
            this.inPublish_ = false;
            this.addCite_ = false;
            this.skipCite_ = false;
            this.pubType = Caldelin.PublishType.QuickPublish;
            this.progress_ = null;
            this.downloader_ = null;
        }

        #endregion Constructors

        #region Methods (52)

        /// <summary>
        /// Finds a "key:value" line in CRLF-separated text. The key must follow a CRLF, so a key on
        /// the very first line is not found, and the value runs to the next CRLF. Example: data
        /// "A:1\r\nB:22\r\n" with key "B" searches for "\r\nB:", starts just past it and returns
        /// "22". Returns null when the key is absent.
        /// </summary>
        public string GetValueFromClipboardData(string data, string key) {
            string value = null;
            key = "\r\n" + key + ":";
            int i = data.IndexOf(key);
            if (i != -1) {
                i += key.Length;
                int j = data.IndexOf("\r\n", i);
                value = data.Substring(i, j - i);
            }
            return value;
        }
        /// <summary>
        /// Arms the citation unless skipCite_ is set and records the publish type. A selection
        /// publish appends PCTX.SourceSelection to the body before cleanup. Draft publish cleans
        /// the document as it stands. Every other type only calls DownloadImages, and inPublish_
        /// stays true, so a later ProcessPublish or ProcessDragDropPublish call still runs the
        /// cleanup.
        /// </summary>
        public void HandleBeforePublish(Caldelin.PublishType type) {
            this.inPublish_ = true;
            this.addCite_ = !skipCite_;
            this.pubType = type;
            switch (type) {
            case Caldelin.PublishType.SelectionPublish:
                browser.Doc.charset = "unicode";
                browser.Doc.defaultCharset = "unicode";
                // The += keeps the body's existing markup and places the selection after it.
                browser.Doc.body.innerHTML += browser.PCTX.SourceSelection;
                this.ProcessPublish();
                break;
            case Caldelin.PublishType.DraftPublish:
                this.ProcessPublish();
                break;
            default:
                this.DownloadImages();
                break;
            }
        }
        /// <summary>
        /// Walks from elem up through its ancestors and returns true at the first tagName equal to
        /// tag, either as given or upper-cased, including elem itself. Example: tag "td" matches an
        /// element whose tagName is "TD".
        /// </summary>
        public bool LoopParentElementsForTag(IHTMLElement elem, string tag) {
            if (elem.tagName == tag || elem.tagName == tag.ToUpper()) {
                return true;
            }
            if (elem.parentElement != null) {
                return LoopParentElementsForTag(elem.parentElement, tag);
            }
            return false;
        }
        /// <summary>
        /// Runs under a lock on this and only while a publish is pending and PCTX is set. Unlike
        /// ProcessPublish, it skips PlaceDivAroundList, so no list wrappers are built, and it
        /// clears inPublish_ only after ProcessContent has run. ProcessContent returns as soon as
        /// its worker has started, so CompletePublish is called while images may still be handled.
        /// </summary>
        public void ProcessDragDropPublish() {
            lock (this) {
                if (this.inPublish_) {
                    Caldelin.PublishContext context = browser.PCTX;
                    if (context != null) {
                        // The citation is forced on for drag-and-drop, whatever skipCite_ says,
                        // before the one cleanup that ProcessContent runs ahead of its image worker.
                        this.addCite_ = true;
                        this.ProcessContent(new CleanupOptions());
                        this.skipCite_ = false;
                        this.inPublish_ = false;
                        context.CompletePublish();
                    }
                }
            }
        }
        /// <summary>
        /// Clears inPublish_ before doing any work, so a repeated call made during the cleanup
        /// returns at once. PlaceDivAroundList must run before ProcessContent, because CheckForList
        /// in the cleanup only recognises the "UnorderedList" divs it creates.
        /// </summary>
        public void ProcessPublish() {
            lock (this) {
                if (this.inPublish_) {
                    this.inPublish_ = false;
                    Caldelin.PublishContext context = browser.PCTX;
                    if (context != null) {
                        //Test for Word 2007 Lists
                        this.PlaceDivAroundList(browser.Doc);
                        this.ProcessContent(new CleanupOptions());
                        this.skipCite_ = false;
                        context.CompletePublish();
                    }
                }
            }
        }
        /// <summary>
        /// Resets the second progress bar and labels it with PCTX.FrameUrl, runs the DOM cleanup,
        /// then calls addCite(false), which inserts the citation only if it is still armed.
        /// </summary>
        public void CleanupHtml(CleanupOptions cleanup) {

            IHTMLElement body = browser.Doc.body;
            IHTMLElement2 body2 = (IHTMLElement2)browser.Doc.body;
            IHTMLElement3 body3 = (IHTMLElement3)browser.Doc.body;

            this.Progress.Progress2.Value = 0;
            this.Progress.Progress2.SetText("Processing Content:", browser.PCTX.FrameUrl, "");
            this.CleanupHtml_IE(cleanup);
            this.addCite(false);
        }

        /// <summary>
        /// Works in two passes, and a failure in the first is swallowed so the second still runs.
        /// The first sets the progress maximum to the number of direct body children and cleans the
        /// whole tree. The second repeatedly gathers every table and replaces each one-column table
        /// that sits directly under body. It stops only after a full pass replaces nothing, because
        /// each replacement sets outerHTML and changes the document being scanned.
        /// </summary>
        private void CleanupHtml_IE(CleanupOptions cleanup) {
            IHTMLElement elem = browser.Doc.body;
            IHTMLElement2 elem2 = (IHTMLElement2)browser.Doc.body;
            IHTMLElement3 elem3 = (IHTMLElement3)browser.Doc.body;

            try {
                this.Progress.Progress2.Minimum = 0;
                IHTMLElementCollection collection = elem.children as IHTMLElementCollection;
                this.Progress.Progress2.Maximum = collection.length;
                CleanupChildren_IE(elem.children, 0, cleanup);
            } catch { }
            try {
                int tablesChanges = 0;
                do {
                    tablesChanges = 0;
                    IHTMLElementCollection list = elem2.getElementsByTagName("table");
                    foreach (IHTMLElement tableElem in list) {

                        if (tableElem.parentElement != null && tableElem.parentElement.tagName.ToLower() == "body" && this.ReplaceOneColumnTable(tableElem)) {
                            tablesChanges++;
                        }
                    }
                } while (tablesChanges > 0);
            } catch { }

        }

        /// <summary>
        /// Cleans depth first and bottom up: an element's children are simplified before the
        /// element itself. This way, when SimplifyHtml unwraps or removes a parent, its content is
        /// already clean. Each element has its own try block, so an error is logged and the
        /// remaining siblings are still processed.
        /// </summary>
        private void CleanupChildren_IE(object children, int depth, CleanupOptions cleanup) {
            if (children == null) {
                return;
            }
            foreach (IHTMLElement element in (IHTMLElementCollection)children) {
                try {
                    // CheckForList returns the element's own markup unless the element is a list
                    // wrapper, which is replaced by a real OL or UL. Setting outerHTML detaches the
                    // element, so only a wrapper is replaced, and nothing more is done on it.
                    string list = CheckForList(element);
                    if (list != element.outerHTML) {
                        element.outerHTML = list;
                        continue;
                    }
                    CleanupChildren_IE(element.children, depth + 1, cleanup);

                    this.Progress.Progress2.Increment(1);
                    // An anchor whose href has no "://" is rewritten to the absolute form returned
                    // by PCTX.FullyQualify. Any error here is ignored, so the element is still
                    // simplified.
                    if (element.tagName.ToLower() == "a") {
                        try {
                            IHTMLAnchorElement anchor = (IHTMLAnchorElement)element;

                            string href = anchor.href;

                            if (href.IndexOf("://") == -1) {
                                href = browser.PCTX.FullyQualify(href);
                                anchor.href = href;
                            }
                        } catch (Exception) { }
                    }
                    // Comes last for this element, because it may remove, unwrap or replace the
                    // element.
                    this.SimplifyHtml(element, cleanup);
                } catch (Exception e) {
                    Caldelin.DebugLog.Write("Error in TIP.Cleaning.CleanHtml.CleanupChildren_IE," + e);
                }
            }
        }

        /// <summary>
        /// Groups each run of consecutive body children whose markup contains "mso-list" into one
        /// div of class "UnorderedList". That div is inserted before the run's first element, and
        /// the originals are then removed. Existing OL or UL children neither start nor end a run.
        /// Example: P1(mso), P2(mso), P3, P4(mso) gives runs "P1P2" and "P4", so two divs. Errors
        /// are swallowed and the result is always true.
        /// </summary>
        private bool PlaceDivAroundList(IHTMLDocument2 doc) {
            try {
                List<IHTMLElement> begin = new List<IHTMLElement>();
                List<IHTMLElement> end = new List<IHTMLElement>();
                List<IHTMLElement> clean = new List<IHTMLElement>();
                List<string> elems = new List<string>();
                bool inList = false;

                // The longest pattern must go first. If "<o:p></o:p>" were removed first, the
                // namespace line would then leave a stray "</span>" behind. Each assignment
                // reparses the whole body.
                doc.body.innerHTML = doc.body.innerHTML.Replace("<?xml:namespace prefix = o /><o:p></o:p></span>", "");
                doc.body.innerHTML = doc.body.innerHTML.Replace("<?xml:namespace prefix = o /><o:p></o:p>", "");
                doc.body.innerHTML = doc.body.innerHTML.Replace("<?xml:namespace prefix = o />", "");
                doc.body.innerHTML = doc.body.innerHTML.Replace("<o:p></o:p>", "");
                
                
                IHTMLElementCollection children = doc.body.children as IHTMLElementCollection;
                foreach (IHTMLElement e in children) {
                    if (e.tagName != "ol" && e.tagName != "OL" && e.tagName != "ul" && e.tagName != "UL") {
                        // The first marked child of a run is recorded in begin and starts a new
                        // markup entry in elems. Later marked children are appended to that entry,
                        // so begin[i] and elems[i] always belong to the same run.
                        if (e.innerHTML.Contains("mso-list") && !inList) {
                            begin.Add(e);
                            clean.Add(e);
                            inList = true;
                            elems.Add(e.outerHTML);
                        } else if (e.innerHTML.Contains("mso-list") && inList != false) {
                            string elemstr = "";
                            clean.Add(e);
                            elemstr = elems[elems.Count - 1];
                            elemstr = elemstr + e.outerHTML;
                            elems[elems.Count - 1] = elemstr;
                        } else if (!e.innerHTML.Contains("mso-list")) {
                            if (inList) {
                                end.Add(e);
                                inList = false;
                            }
                        }
                    }
                }
                for (int i = 0; i < begin.Count; i++) {
                    // Every run gets the class "UnorderedList" whatever its markers are;
                    // CheckForList later chooses OL or UL from the first marker.
                    string div = "<div class=\"UnorderedList\">" + elems[i] + "</div>";
                    begin[i].insertAdjacentHTML("beforebegin", div);
                }
                // Runs only after all divs are inserted, since the divs carry copies of this
                // markup.
                foreach (IHTMLElement original in clean) {
                    original.outerHTML = "";
                }
            } catch(Exception e) {
                e.ToString();
            }
            return true;
        }

        
        /// <summary>
        /// Returns new list markup for a wrapper div and the element's own outerHTML for anything
        /// else; the caller detects a replacement by comparing the two. The marker is read from the
        /// first child's first descendant chain, three levels down. If a fourth level exists its
        /// text is used, otherwise the third level's text. Example: "b)" ends with ")", so an OL is
        /// built; "o" gives a UL. A failed lookup leaves "" and gives a UL.
        /// </summary>
        public string CheckForList(IHTMLElement e) {
            if (e.tagName.ToLower() == "div" && e.className != null && e.className == "UnorderedList") {
                IHTMLElementCollection children = e.children as IHTMLElementCollection;
                if (children != null && children.length != 0) {
                    string startValue = "";
                    IHTMLElement div = children.item(null, 0) as IHTMLElement;
                    IHTMLElement p = (div.children as IHTMLElementCollection).item(null, 0) as IHTMLElement;
                    IHTMLElement num_text = (p.children as IHTMLElementCollection).item(null, 0) as IHTMLElement; ;
                    try {
                        if (num_text != null) {
                            IHTMLElement number_text = (num_text.children as IHTMLElementCollection).item(null, 0) as IHTMLElement; ;
                            startValue = number_text.innerText.Trim();
                        }

                        if (startValue == "") {
                            startValue = num_text.innerText.Trim();
                        }
                    } catch { }
                    if (startValue.EndsWith(".") || startValue.EndsWith(")")) {
                        return CreateOrderedList(e);
                    } else {
                        return CreateUnorderedList(e);
                    }
                }
            } 
            return e.outerHTML;
        }

        /// <summary>
        /// Builds the OL's inner HTML as a string, one item per child paragraph. Each item is an
        /// "&lt;LI ...&gt;text&lt;/LI&gt;" at the level parsed from its mso-list style. A deeper
        /// item is capped at one level down, wrapped in a typed OL, and inserted just before a
        /// "&lt;/LI&gt;" chosen by counting from the end of the match list. Example: levels 1 then
        /// 2 give "&lt;LI&gt;A&lt;/LI&gt;" first, then loc has one entry, index 1-(2-1)=0,
        /// producing "&lt;LI&gt;A&lt;OL type=..&gt;&lt;LI&gt;B&lt;/LI&gt;&lt;/OL&gt;&lt;/LI&gt;".
        /// </summary>
        private string CreateOrderedList(IHTMLElement e) {

            IHTMLElement list = browser.Doc.createElement("OL");
            string listInnerHtml = "";
            this.PrevListType = "";
            int currLevel = 1;
            IHTMLElementCollection elemChildren = e.children as IHTMLElementCollection;
            int count = elemChildren.length;
            foreach (IHTMLElement p in e.children as IHTMLElementCollection) {
                int listLevel = this.GetLevel(p.style.getAttribute("mso-list", 0) as string);
                string listItem = GetInnerTextWordList(p, true);
                if (currLevel < listLevel) {

                    string listType = this.GetListTypeElement(p);
                    listLevel = currLevel + 1;
                    listItem = listItem.Insert(0, "<OL type=\"" + listType + "\">");
                    listItem = listItem.Insert(listItem.Length, "</OL>");
                    List<int> loc = listInnerHtml.GetAllOccurancesOf("</LI>");
                    listInnerHtml = listInnerHtml.Insert(loc[loc.Count - (listLevel - 1)], listItem);
                } else if (currLevel > listLevel) {
                    List<int> loc = listInnerHtml.GetAllOccurancesOf("</LI>");
                    listInnerHtml = listInnerHtml.Insert(loc[loc.Count - listLevel] + 5, listItem);
                } else {
                    // Used to add a list as the first child of
                    // an OL tag. Otherwise, they are after the
                    // range of the starting LI tag which is invalid.
                    if (listLevel == 1) {
                        listInnerHtml += listItem;
                    } else {
                        List<int> loc = listInnerHtml.GetAllOccurancesOf("</LI>");
                        listInnerHtml = listInnerHtml.Insert(loc[loc.Count - listLevel] + 5, listItem);
                    }
                }
                currLevel = listLevel;
            }
            list.innerHTML = listInnerHtml;
            list.innerHTML = listInnerHtml;
            return list.outerHTML;
        }

        /// <summary>
        /// Uses the same level and insertion rules as CreateOrderedList, but nested lists are plain
        /// UL with no type attribute.
        /// </summary>
        private string CreateUnorderedList(IHTMLElement e) {
            IHTMLElement list = browser.Doc.createElement("UL");
            IHTMLElement listItems = browser.Doc.createElement("LI");
            string listInnerHtml = "";

            int currLevel = 1;
            foreach (IHTMLElement p in e.children as IHTMLElementCollection) {
                int listLevel = this.GetLevel(p.style.getAttribute("mso-list", 0) as string);
                string listItem = this.GetInnerTextWordList(p, false);

                // Found from msword 12 generated end file that
                // we should only add a new list if the current 
                // iteration's list is one greater than the current
                // list level.
                if (currLevel < listLevel) {
                    listLevel = currLevel + 1;
                    listItem = listItem.Insert(0, "<UL>");
                    listItem = listItem.Insert(listItem.Length, "</UL>");
                    List<int> loc = listInnerHtml.GetAllOccurancesOf("</LI>");
                    listInnerHtml = listInnerHtml.Insert(loc[loc.Count - (listLevel - 1)], listItem);
                } else if (currLevel > listLevel) {
                    List<int> loc = listInnerHtml.GetAllOccurancesOf("</LI>");
                    listInnerHtml = listInnerHtml.Insert(loc[loc.Count - listLevel] + 5, listItem);
                } else {
                    // Used to add a list as the first child of
                    // an OL tag. Otherwise, they are after the
                    // range of the starting LI tag which is invalid.
                    if (listLevel == 1) {
                        listInnerHtml += listItem;
                    } else {
                        List<int> loc = listInnerHtml.GetAllOccurancesOf("</LI>");
                        listInnerHtml = listInnerHtml.Insert(loc[loc.Count - listLevel] + 5, listItem);
                    }
                }
                currLevel = listLevel;
            }
            list.innerHTML = listInnerHtml;
            return list.outerHTML;
        }


        /// <summary>
        /// Parses an mso-list style value: text up to the first space is dropped, then text from
        /// the last space on, then "level". Example: "l0 level2 lfo1" becomes " level2" and then "
        /// 2", which ToInteger converts. The value needs a space before and after the level token.
        /// </summary>
        private int GetLevel(string listNum) {
            listNum = listNum.Remove(0, listNum.IndexOf(" "));
            listNum = listNum.Remove(listNum.LastIndexOf(" "));
            listNum = listNum.Replace("level", "");
            return listNum.ToInteger();
        }

        /// <summary>
        /// If e has a second child, returns the text of that child's first child. Otherwise returns
        /// e's trimmed text from its first space on, which drops the marker. Example: "1. Apples"
        /// gives " Apples".
        /// </summary>
        private string GetListElementText(IHTMLElement e) {
            int i = 0;
            foreach (IHTMLElement span in e.children as IHTMLElementCollection) {
                if (i == 1) { //Contains tags
                    IHTMLElement textElement = (span.children as IHTMLElementCollection).item(null, 0) as IHTMLElement;
                    return textElement.innerText;
                }
                i++;

            }
            //If nothing else, add just the text.
            string inner = e.innerText.Trim();
            inner = inner.Remove(0, inner.IndexOf(" "));
            return inner;
        }
        /// <summary>
        /// Reads the marker from e's first child's first child, removes "." and ")" with
        /// RemoveLastOf, trims, and maps it to an OL type. The checks run in order: empty or
        /// starting with "i" gives "i", starting with "I" gives "I", integer gives "1", all upper
        /// case gives "A", all lower case gives "a", anything else gives "1". Example: "2." becomes
        /// "2" and then "1". The result is also stored in PrevListType.
        /// </summary>
        private string GetListTypeElement(IHTMLElement e) {
            IHTMLElement div = (e.children as IHTMLElementCollection).item(null, 0) as IHTMLElement;
            IHTMLElement p = (div.children as IHTMLElementCollection).item(null, 0) as IHTMLElement;
            IHTMLElement num_text = (p.children as IHTMLElementCollection).item(null, 0) as IHTMLElement;
            string marker = p.innerText;
            marker = marker.RemoveLastOf(".").Trim();
            marker = marker.RemoveLastOf(")").Trim();

            // i, I, 1, A, a
            if (marker == "" || marker.StartsWith("i")) {
                PrevListType = "i";
                return "i";
            }
            if (marker.StartsWith("I")) {
                PrevListType = "I";
                return "I";
            }
            if (marker.IsInteger()) {
                PrevListType = "1";
                return "1";
            }
            if (marker.IsAllUpperCase()) {
                PrevListType = "A";
                return "A";
            }
            if (marker.IsAllLowerCase()) {
                PrevListType = "a";
                return "a";
            }
            PrevListType = "1";
            return "1";

        }
        /// <summary>
        /// Uses the same marker mapping as GetListTypeElement, but returns an opening LI fragment
        /// with a type attribute. It does this only while PrevListType is empty and afterwards
        /// returns a bare "&lt;LI". A call made after GetListTypeElement therefore always gets
        /// "&lt;LI".
        /// </summary>
        private string GetListType(IHTMLElement e) {
            if (this.PrevListType == "") {
                IHTMLElement div = (e.children as IHTMLElementCollection).item(null, 0) as IHTMLElement;
                IHTMLElement p = (div.children as IHTMLElementCollection).item(null, 0) as IHTMLElement;
                IHTMLElement num_text = (p.children as IHTMLElementCollection).item(null, 0) as IHTMLElement;
                string marker = p.innerText;
                marker = marker.RemoveLastOf(".").Trim();
                marker = marker.RemoveLastOf(")").Trim();

                // i, I, 1, A, a
                if (marker == "" || marker.StartsWith("i")) {
                    this.PrevListType = "<LI type='i'";
                    return "<LI type='i'";
                }
                if (marker.StartsWith("I")) {
                    this.PrevListType = "<LI type='I'";
                    return "<LI type='I'";
                }
                if (marker.IsInteger()) {
                    this.PrevListType = "<LI type='1'";
                    return "<LI type='1'";
                }
                if (marker.IsAllUpperCase()) {
                    this.PrevListType = "<LI type='A'";
                    return "<LI type='A'";
                }
                if (marker.IsAllLowerCase()) {
                    this.PrevListType = "<LI type='a'";
                    return "<LI type='a'";
                }
                this.PrevListType = "<LI type='1'";
                return "<LI type='1'";
            } else {
                return "<LI";
            }
        }

        /// <summary>
        /// Produces one complete list item: the styled opening tag, then the text, then
        /// "&lt;/LI&gt;". When e has at least two children, the text is the innerText of the second
        /// child's first child. Otherwise it is e's trimmed text from its first space on. Example:
        /// a bold paragraph "1. Apples" gives "&lt;LI style=\"font-weight:bold; \"&gt;
        /// Apples&lt;/LI&gt;".
        /// </summary>
        private string GetInnerTextWordList(IHTMLElement e, bool ordered) {
            int i = 0;
            foreach (IHTMLElement span in e.children as IHTMLElementCollection) {
                if (i == 1) { //Contains tags
                    IHTMLElement textElement = (span.children as IHTMLElementCollection).item(null, 0) as IHTMLElement;
                    return GetStylesTextWordList(e, ordered) + textElement.innerText + "</LI>";
                }
                i++;

            }
            //If nothing else, add just the text.
            string inner = e.innerText.Trim();
            inner = inner.Remove(0, inner.IndexOf(" "));
            return GetStylesTextWordList(e, ordered) + inner + "</LI>";
        }

        /// <summary>
        /// Builds "&lt;LI style=\"...\"&gt;" from the bold, italic and underline tags found
        /// anywhere below e; with none it gives "&lt;LI style=\"\"&gt;".
        /// </summary>
        private string GetStylesTextWordList(IHTMLElement e, bool ordered) {
            string stylesList = " style=\"";

            stylesList = RecursiveFontFinder(e, stylesList);

            return "<LI" + stylesList + "\">";
        }

        /// <summary>
        /// Searches all descendants depth first and appends each declaration at most once, in the
        /// order its tag is first met. Example: &lt;B&gt;&lt;I&gt;x&lt;/I&gt;&lt;/B&gt; gives
        /// "font-weight:bold; font-style:italic; ".
        /// </summary>
        private string RecursiveFontFinder(IHTMLElement elem, string currentState) {
            foreach (IHTMLElement e in elem.children as IHTMLElementCollection) {

                if (e.tagName.ToLower() == "i" && !currentState.Contains("font-style:italic; ")) {
                    currentState += "font-style:italic; ";
                } else if (e.tagName.ToLower() == "b" && !currentState.Contains("font-weight:bold; ")) {
                    currentState += "font-weight:bold; ";
                } else if (e.tagName.ToLower() == "u" && !currentState.Contains("text-decoration:underline; ")) {
                    currentState += "text-decoration:underline; ";
                }
                currentState = RecursiveFontFinder(e, currentState);
            }
            return currentState;
        }

        /// <summary>
        /// Replaces a one-column table with its cell contents as paragraphs; a table with no text
        /// is replaced by nothing. Returning true tells CleanupHtml_IE to scan again.
        /// </summary>
        private bool ReplaceOneColumnTable(IHTMLElement table) {
            if (this.IsOneColumn(table)) {
                StringBuilder replacement = new StringBuilder();
                this.ConvertOneColumnTable(table.children, replacement, 0);
                table.outerHTML = replacement.ToString();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Styles are simplified first, then the element is judged by tag. Table parts and P are
        /// kept unless their only child is an item reference. Wrapper tags are unwrapped, spans
        /// become FONT, fonts without face or size may be unwrapped, and images are rebuilt.
        /// Attachment references and Office-namespace tags are unwrapped next. Empty elements are
        /// removed, and removal takes precedence over unwrapping. Elements that survive lose color
        /// attributes, unless colors are kept, and then lose their class.
        /// </summary>
        private void SimplifyHtml(IHTMLElement e, CleanupOptions cleanup) {
            this.SimplifyStyleAttribute(e, cleanup);

            bool done = false;
            bool unwrap = false;

            switch (e.tagName.ToLower()) {
            case "table":
            case "caption":
            case "colgroup":
            case "col":
            case "tbody":
            case "tfoot":
            case "thead":
            case "p":
                done = true;

                // Don't mark this as 'done' if the only child is an item reference.
                IHTMLElementCollection children = (IHTMLElementCollection)e.children;
                // With exactly one child that is an item reference, the container is unwrapped, so
                // the reference stays while the tags around it go.
                if (children != null && children.length == 1)
                    foreach (IHTMLElement child in children) {
                        if (IsItemID(child)) {
                            done = false;
                            unwrap = true;
                        }
                    }

                break;
            }

            if (!done) {
                switch (e.tagName.ToLower()) {
                case "head":
                case "html":
                case "body":
                case "center":
                case "right":
                case "left":
                case "flash":
                case "div":
                case "script":
                    // Unwrapping calls removeNode(false), which drops the tag but keeps its
                    // children in place.
                    unwrap = true;
                    break;

                case "span":
                case "font":
                    if (e.tagName.ToLower() == "span") {
                        // Spans that carry a caldelin reference are left alone.
                        if (e.outerHTML.IndexOf("caldelin:rs=\"[[") != -1) {
                            break;
                        }

                        IHTMLDOMNode node = (IHTMLDOMNode)e;

                        //Create a font element
                        IHTMLElement newElement = browser.Doc.createElement("FONT");
                        IHTMLDOMNode newNode = (IHTMLDOMNode)newElement;

                        //If the old element has style, copy it over to the new element
                        if (e.style.cssText != null) {
                            newElement.style.cssText = e.style.cssText;
                        }

                        //If the old element has a color, copy that over
                        if (e.getAttribute("color", 0) != null) {
                            newElement.setAttribute("color", e.getAttribute("color", 0), 0);
                        }


                        //Copy innerhtml to new element
                        foreach (IHTMLDOMNode child in node.childNodes) {
                            newNode.appendChild(child);
                        }

                        // swapNode puts the new FONT where the span was. From here e refers to the
                        // FONT, so the font checks below apply to converted spans too.
                        node.swapNode(newNode);
                        e = newElement;
                    }

                    mshtml.IHTMLFontElement font = e as mshtml.IHTMLFontElement;
                    // A converted span never has face or size, so it always enters this branch. It
                    // is unwrapped unless KeepColors is set and it still has a style or a color. A
                    // kept font has face and size removed. A FONT that has both face and size set
                    // is left unchanged here.
                    if (font.face == "" || font.face == null ||
                        font.size.ToString() == "" || font.size == null) {
                        if (!cleanup.KeepColors || (e.style.cssText == null && !this.hasAttribute(e, "color"))) {
                            unwrap = true;
                            break;
                        }
                        e.removeAttribute("face", 0);
                        e.removeAttribute("size", 0);
                    }
                    break;

                case "img":
                case "imagedata":
                    IHTMLDOMNode srcimg = (IHTMLDOMNode)e;
                    // Only an element with a src is rebuilt. The new IMG copies src, height and
                    // width, and every other attribute is dropped with the old node.
                    if (e.getAttribute("src", 0) != null) {
                        //Create a img element
                        IHTMLElement newElement = browser.Doc.createElement("IMG");
                        //Create a DOM node, use the new img element
                        IHTMLDOMNode newNode = (IHTMLDOMNode)newElement;

                        //Create a mshtml img element, for height and width set
                        IHTMLImgElement newImg = (IHTMLImgElement)newElement;

                        newElement.setAttribute("src", e.getAttribute("src", 0), 0);

                        //Create new image with the same height and width values
                        newImg.height = (e as IHTMLImgElement).height;
                        newImg.width = (e as IHTMLImgElement).width;

                        srcimg.swapNode(newNode);

                        e = newElement;


                    }

                    break;
                }
            }

            if (!unwrap) {
                // Attachment-reference anchors are unwrapped, keeping their text but losing the
                // link.
                unwrap = this.IsAttachmentReference(e);
            }

            if (!unwrap) {
                // Tags in a "urn:schemas-microsoft-com:" namespace are unwrapped, keeping their
                // content.
                unwrap = this.IsOfficeTag(e);
            }
            bool removeNode = false;
            // An element with no content apart from spaces or &nbsp; is removed. Void tags (hr,
            // img, br) and a td inside both a tr and a table are kept.
            if (this.IsInnerWhitespace(e) && !this.IsEmptyTag(e) && !this.AllowEmptyTag(e)) {
                removeNode = true;
            }

            // An element whose tagName begins with "</" is removed as well.
            if (e.tagName.StartsWith("</")) {
                removeNode = true;
            }

            if (removeNode) {
                // A blank element that contains &nbsp; becomes a single space, so the words on
                // either side do not run together.
                if (e.innerHTML != null && e.innerHTML.IndexOf("&nbsp;") != -1) {
                    e.outerText = " ";
                    return;
                }
                IHTMLDOMNode node = (IHTMLDOMNode)e;
                node.removeNode(true);
                return;
            }

            if (unwrap) {
                IHTMLDOMNode node = (IHTMLDOMNode)e;
                node.removeNode(false);
                return;
            }

            // Runs only for elements that were neither removed nor unwrapped.
            if (!cleanup.KeepColors) {
                e.removeAttribute("color", 0);
                e.removeAttribute("bgcolor", 0);
            }
            // Last, as it replaces the element through outerHTML, which detaches e.
            this.SimplifyClassName(e);
        }

        /// <summary>
        /// True only when the element's markup contains caldelin:rs="[[0; null gives false.
        /// </summary>
        private bool IsItemID(IHTMLElement e) {
            if (e == null || ((e.outerHTML.IndexOf("caldelin:rs=\"[[0") == -1))) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Elements that are item references are left untouched. For TD and TR, and for FONT or
        /// SPAN when KeepColors is set, the style keeps only border, background and color
        /// properties; any other element loses its style. tagName is compared in upper case only.
        /// Example: "COLOR: red; FONT-SIZE: 10pt; BORDER: 1px solid" becomes "COLOR: red; BORDER:
        /// 1px solid". If nothing is kept, the style attribute is removed. Errors are ignored.
        /// </summary>
        private void SimplifyStyleAttribute(IHTMLElement e, CleanupOptions cleanup) {

            try {
                Object style_obj = e.getAttribute("style", 0);
                if (style_obj != null && !IsItemID(e)) {
                    if (e.tagName.Equals("TD") || e.tagName.Equals("TR") ||
                        (cleanup.KeepColors && (e.tagName.Equals("FONT") || e.tagName.Equals("SPAN")))) {

                        //Cant do string replace, because replace is one operation.
                        //Keep only the border, background and color properties
                        //and set them in the css text all at once.
                        try {
                            IHTMLStyle currStyle = e.style;
                            if(currStyle != null && currStyle.cssText != null) {
                                string cssTxt = currStyle.cssText;
                                string newCssTxt = null;
                                // Each match is one "name: value" pair, and the trailing "; " is
                                // consumed so the next name starts cleanly.
                                foreach(Match m in Regex.Matches(cssTxt, "([^:]+):[ ]*([^;]+)[; ]*")) {
                                    string pn = m.Groups[1].Value;
                                    string pv = m.Groups[2].Value;
                                    switch(pn.ToLower()) {
                                        case "border":
                                        case "border-top":
                                        case "border-right":
                                        case "border-bottom":
                                        case "border-left":
                                        case "background":
                                        case "background-color":
                                        case "color":
                                            if (newCssTxt == null) {
                                                newCssTxt = pn + ": " + pv;
                                            } else {
                                                newCssTxt = newCssTxt + "; " + pn + ": " + pv;
                                            }
                                            break;
                                    }
                                }
                                if (newCssTxt != null && (newCssTxt.Length > 0)) {
                                    currStyle.cssText = newCssTxt;
                                } else {
                                    e.removeAttribute("style", 0);
                                }
                            }
                        }
                        catch {
                        }
                    } else {
                        e.removeAttribute("style", 0);
                    }
                }
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Only elements with a non-empty class are changed. The class is set to "none", then the
        /// exact text class=none is cut from the serialized markup, which is written back. Writing
        /// outerHTML detaches e. Errors are ignored.
        /// </summary>
        private void SimplifyClassName(IHTMLElement e) {
            try {
                string className = e.className;
                if (className != null && className.Length > 0) {
                    // Cleaning out "<SPAN" attributes without the use of attributes
                    e.className = "none";
                    e.outerHTML = e.outerHTML.Replace("class=none", "");
                }
            } catch { }
        }

        /// <summary>
        /// Void tags that carry meaning even with no content, so the empty-element removal skips
        /// them.
        /// </summary>
        private bool IsEmptyTag(IHTMLElement e) {
            switch (e.tagName.ToLower()) {
            case "hr":
            case "img":
            case "br":
                return true;
            }
            return false;
        }

        /// <summary>
        /// An empty td is kept only inside both a tr and a table, so the row keeps its cells.
        /// </summary>
        private bool AllowEmptyTag(IHTMLElement e) {
            string tagName = e.tagName.ToLower();
            switch (tagName) {
            case "td":
                return this.IsInsideTag(e, "tr") && this.IsInsideTag(e, "table");
            }
            return false;
        }

        /// <summary>
        /// Checks ancestors only, not e itself, and compares names case-insensitively.
        /// </summary>
        private bool IsInsideTag(IHTMLElement e, string tagname) {
            tagname = tagname.ToLower();
            IHTMLElement ancestor = e;
            while ((ancestor = ancestor.parentElement) != null) {
                if (tagname == ancestor.tagName.ToLower()) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when both innerHTML and innerText are null or reduce to nothing after
        /// TrimHTML. Example: "&lt;BR&gt;" has non-empty innerHTML, so its parent is not treated as
        /// blank.
        /// </summary>
        private bool IsInnerWhitespace(IHTMLElement e) {
            return ((e.innerHTML == null || TrimHTML(e.innerHTML).Length == 0) &&
                (e.innerText == null || TrimHTML(e.innerText).Length == 0));
        }

        /// <summary>
        /// Matches any tag whose namespace URN begins with "urn:schemas-microsoft-com:".
        /// </summary>
        private bool IsOfficeTag(IHTMLElement e) {
            IHTMLElement2 ee = (IHTMLElement2)e;
            return (ee.tagUrn != null && ee.tagUrn.StartsWith("urn:schemas-microsoft-com:"));
        }

        private bool IsAttachmentReference(IHTMLElement e) {
            bool rv = false;
            try {
                string tagName = e.tagName.ToLower();
                if (tagName == "a") {
                    IHTMLAnchorElement anchor = (IHTMLAnchorElement)e;

                    string href = anchor.href;
                    if (href.StartsWith("mailto:")) {
                        int index = href.IndexOf('@');
                        string afterAt = href.Substring(index + 1);
                        if (afterAt.IndexOf('.') == -1) {
                            int pid = int.Parse(afterAt);
                            rv = pid > 0;
                        }
                    }

                }
            } catch (Exception) {
                rv = false;
            }
            return rv;
        }

        /// <summary>
        /// Appends cell contents to result, recursing depth first and skipping nested tables
        /// entirely. The first element under a table-structure parent that has not yet contributed
        /// adds text. A structural element adds its own innerHTML; any other element adds its
        /// parent's whole innerHTML, wrapped in P unless it is a P. Later siblings are then
        /// skipped. Example: a TD holding "&lt;B&gt;x&lt;/B&gt; y" appends
        /// "&lt;P&gt;&lt;B&gt;x&lt;/B&gt; y&lt;/P&gt;" once. The return value tells callers that
        /// something below was taken.
        /// </summary>
        private bool ConvertOneColumnTable(object children, StringBuilder result, int depth) {
            if (children == null) {
                return false;
            }
            bool taken = false;
            foreach (IHTMLElement element in (IHTMLElementCollection)children) {
                try {
                    if (element.tagName.ToLower() == "table") {
                        continue;
                    }
                    bool childTaken = this.ConvertOneColumnTable(element.children, result, depth + 1);
                    if (element.parentElement != null) {
                        string parentTag = element.parentElement.tagName.ToLower();
                        switch (parentTag) {
                        case "caption":
                        case "colgroup":
                        case "col":
                        case "tbody":
                        case "tfoot":
                        case "thead":
                        case "td":
                        case "tr":
                            string text = null;
                            if (!(childTaken || taken)) {
                                switch (element.tagName.ToLower()) {
                                case "caption":
                                case "colgroup":
                                case "col":
                                case "tbody":
                                case "tfoot":
                                case "thead":
                                case "td":
                                case "tr":
                                    text = element.innerHTML;
                                    break;

                                default:
                                    text = element.parentElement.innerHTML;
                                    break;
                                }
                                if ((text != null) && (TrimHTML(text).Length > 0)) {
                                    switch (element.tagName.ToLower()) {
                                    case "p":
                                        break;

                                    default:
                                        text = "<P>" + text + "</P>";
                                        break;
                                    }
                                    result.Append(text);
                                }
                                // Set even when the text was blank, so later siblings do not add
                                // the same parent's markup again.
                                taken = true;
                            }
                            break;
                        }
                        if (childTaken) {
                            taken = true;
                        }
                    }
                } catch (Exception) {
                }
            }
            return taken;
        }

        /// <summary>
        /// A tr counts as one column when it has fewer than two element children; any other element
        /// counts when all its descendants do. Null counts as one column, and an exception counts
        /// as not. Example: a row with two TDs makes the whole table false.
        /// </summary>
        private bool IsOneColumn(IHTMLElement e) {
            if (e == null) {
                return true;
            }
            try {
                string tagName = e.tagName.ToLower();
                IHTMLElementCollection children = (IHTMLElementCollection)e.children;
                if (tagName == "tr") {
                    return (children == null || children.length < 2);
                }
                foreach (IHTMLElement child in children) {
                    if (!this.IsOneColumn(child)) {
                        return false;
                    }
                }
                return true;
            } catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Treats both null and DBNull as a missing attribute.
        /// </summary>
        private bool hasAttribute(IHTMLElement e, string attribute) {
            Object o = e.getAttribute(attribute, 0);
            if (o == null || o is System.DBNull) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Null input gives an empty string.
        /// </summary>
        private string TrimHTML(string html) {
            if (html != null) {
                // Text made only of spaces and &nbsp; gives "". Anything else returns the original
                // trimmed with &nbsp; kept. For example, "&nbsp; " gives "" and " a&nbsp;" gives
                // "a&nbsp;".
                string result = html.Replace("&nbsp;", " ").Trim();
                if (result.Length > 0) {
                    result = html.Trim();
                }
                return result;
            }
            return "";
        }
        #endregion Methods

        #region Properties (2)

        /// <summary>
        /// Returns the editor's ProgressPanel, fetched on first access and cached in progress_.
        /// </summary>
        public TIP.UI.IProgressDisplay Progress {
            get {
                if (this.progress_ == null) {
                    this.progress_ = new TIP.UI.ProgressDialog();
                    this.progress_ = this.browser.ProgressPanel;
                }

                return this.progress_;
            }
        }

        #endregion Properties

        #region Methods (52)

        /// <summary>
        /// Cleans the document, downloads images, saves the original (if needed)
        /// and hides the progress display.
        /// </summary>
        public void ProcessContent(CleanupOptions cleanup) {
            this.ProcessContent2(cleanup);
        }

        /// <summary>
        /// Clears and shows the progress display, then runs the DOM cleanup on the calling thread.
        /// It then starts _ProcessWorkerThread_ through the delegate's BeginInvoke and returns
        /// without waiting; the completion callback does nothing.
        /// </summary>
        public void ProcessContent2(CleanupOptions cleanup) {
            this.Progress.Clear();
            this.browser.ShowProgressPanel();
            this.Progress.ShowProgress(this.browser.PCTX.Form);

            this._ProcessUIThread_(cleanup);

            ProcessDelegate dlg = new ProcessDelegate(this._ProcessWorkerThread_);
            dlg.BeginInvoke(cleanup, new AsyncCallback(this._EndProcessWorker_), null);
        }

        /// <summary>
        /// Cancel is disabled while the document is being changed. DoEvents before and after lets
        /// the UI repaint. Any exception is swallowed, so the worker still starts.
        /// </summary>
        private void _ProcessUIThread_(CleanupOptions cleanup) {
            try {
                Application.DoEvents();
                this.Progress.AllowCancel = false;
                this.CleanupHtml(cleanup);
                Application.DoEvents();
            } catch { }
        }

        /// <summary>
        /// Created on first use with the shared progress display and the publish context's
        /// temporary files.
        /// </summary>
        private TIP.UI.HtmlImageDownloader ImageDownloader {
            get {
                if (this.downloader_ == null) {
                    this.downloader_ = new TIP.UI.HtmlImageDownloader(this.Progress, this.browser.PCTX.TempFiles);
                }
                return this.downloader_;
            }
        }

        /// <summary>
        /// Allows cancel while images are handled. When PCTX.AttachOriginal is set, it attaches the
        /// Word document if there is one, otherwise an MHT copy of the source page, then clears the
        /// flag so this happens once. An exception is logged and skips hiding the progress panel.
        /// </summary>
        private void _ProcessWorkerThread_(CleanupOptions cleanup) {
            try {
                Application.DoEvents();
                this.Progress.AllowCancel = true;
                this.DownloadImages();
                Application.DoEvents();
                //For Word Documents
                if (this.browser.PCTX.AttachOriginal) {
                    if (this.browser.PCTX.WordDocument != null) {
                        SaveAndAttachWordDoc();
                    } else {
                        SaveOriginalMHT();
                    }
                    this.browser.PCTX.AttachOriginal = false;
                }

                this.Progress.HideProgress();
                this.browser.HideProgressPanel();
            } catch (Exception e) {
                Caldelin.DebugLog.Write ("Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: "+ e.StackTrace);
            }
        }

        /// <summary>
        /// Builds a MIME-formatted MHTML body from url, with every resource embedded, and saves its
        /// stream to filePath, overwriting any existing file. It either returns true or throws,
        /// because the catch rethrows.
        /// </summary>
        public static bool SaveWebPageToMHTFile(string url, string filePath) {
            bool result = false;
            //Create the CDO message
            CDO.Message oMessage = (CDO.Message)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("CD000001-8B95-11D1-82DB-00C04FB1625D")));

            //Declare the Stream object
            ADODB.Stream adodbStream = null;

            try {
                //Base64 encode any attachments, images, etc.
                //This is necessary for the MHTML file to be consistent
                oMessage.MimeFormatted = true;

                //Create the MHTML representation of the HTTP request
                //Note that all attachments are flattened into the MHTML output
                //and are NOT external files
                oMessage.CreateMHTMLBody(url, CDO.CdoMHTMLFlags.cdoSuppressNone, "", "");

                //Get a reference to the Stream object
                adodbStream = oMessage.GetStream();

                //Save the file
                adodbStream.SaveToFile(filePath, ADODB.SaveOptionsEnum.adSaveCreateOverWrite);

                oMessage = null;

                adodbStream.Close();
                result = true;
            } catch {
                throw;
            }
            return result;
        }

        /// <summary>
        /// Saves PCTX.SourceDocument's url into a temporary "Copy of Original Webpage.mht" and
        /// attaches it as OriginalWebPage, described by the page title. It returns SUCCESS whenever
        /// it returns normally.
        /// </summary>
        private TIP.Mhtml.MhtmlResult SaveOriginalMHT() {
            this.Progress.AllowCancel = true;
            string mhtmlPath = this.browser.PCTX.TempFiles.CreatePath("Copy of Original Webpage.mht");

            mshtml.IHTMLDocument2 orig = this.browser.PCTX.SourceDocument;

            if (SaveWebPageToMHTFile(orig.url, mhtmlPath)) {
                Caldelin.Types.Attachment attachment = this.browser.AttachmentControl.Attachments.Add(mhtmlPath, Caldelin.Types.AttachmentSource.OriginalWebPage);
                attachment.Description = orig.title;
            }

        return TIP.Mhtml.MhtmlResult.SUCCESS;
    }

        /// <summary>
        /// Same as the private overload, but for the given document and without changing
        /// AllowCancel.
        /// </summary>
        public TIP.Mhtml.MhtmlResult SaveOriginalMHT(mshtml.IHTMLDocument2 doc) {
            string mhtmlPath = this.browser.PCTX.TempFiles.CreatePath("Copy of Original Webpage.mht");

            if (SaveWebPageToMHTFile(doc.url, mhtmlPath)) {
                Caldelin.Types.Attachment attachment = this.browser.AttachmentControl.Attachments.Add(mhtmlPath, Caldelin.Types.AttachmentSource.OriginalWebPage);
                attachment.Description = doc.title;
            }
            return TIP.Mhtml.MhtmlResult.SUCCESS;
        }

        /// <summary>
        /// Completion callback for the worker; it does nothing.
        /// </summary>
        private void _EndProcessWorker_(IAsyncResult result) {
        }

        /// <summary>
        /// Saves PCTX.WordDocument in Word document format under Caldelin.Paths.AutosavePath plus
        /// the document's Name, then adds that name with ".doc" appended as a WordDocument
        /// attachment.
        /// </summary>
        public void SaveAndAttachWordDoc() {
            object name = Caldelin.Paths.AutosavePath + browser.PCTX.WordDocument.Name;
            Object fileFormat = Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatDocument;
            Object lockComments = false;
            Object saveChanges = true;
            Object passwordDocument = false;
            Object passwordTemplate = false;
            Object readOnlyRecommended = true;
            Object createBackup = true;
            Object addToRecentFiles = false;
            Object encoding = Microsoft.Office.Core.MsoEncoding.msoEncodingUSASCII;
            Object insertLineBreaks = false;
            Object allowSubstitutions = false;
            Object lineEnding = Microsoft.Office.Interop.Word.WdLineEndingType.wdCRLF;
            Object addBiDiMarks = false;
            Object miss = System.Reflection.Missing.Value;

            // Arguments left as Missing take Word's defaults.
            browser.PCTX.WordDocument.SaveAs(
                ref name,
                ref fileFormat,
                ref lockComments,
                ref miss,
                ref saveChanges,
                ref miss,
                ref passwordDocument,
                ref passwordTemplate,
                ref readOnlyRecommended,
                ref createBackup,
                ref addToRecentFiles,
                ref encoding,
                ref insertLineBreaks,
                ref allowSubstitutions,
                ref lineEnding,
                ref addBiDiMarks);

            browser.AttachmentControl.Attachments.Add(name as String + ".doc", Caldelin.Types.AttachmentSource.WordDocument);
        }

        /// <summary>
        /// With append true, disarms the citation and returns its paragraph markup for the caller
        /// to place. With append false, it acts only while armed, when the document location is
        /// null or differs from PCTX.SourceUrl, and when the citation is not null. It pastes the
        /// paragraph at the end of the selection, falling back to appending it to the body. A null
        /// selection returns early with addCite_ still set.
        /// </summary>
        public string addCite(bool append) {
            string url = this.browser.PCTX.SourceUrl;
            string cite = browser.PCTX.SourceCitation;
            if (append) {
                this.addCite_ = false;
                return "<p>" + cite + "</p>";
            } else if (this.addCite_) {
                if (browser.Doc.location == null ||
                    url != browser.Doc.location.ToString()) {
                    if (cite != null) {
                        try {
                            IHTMLSelectionObject sel = browser.Doc.selection;
                            if (sel == null) {
                                return "";
                            }
                            IHTMLTxtRange rangeOfSel = sel.createRange() as IHTMLTxtRange;
                            rangeOfSel.collapse(false);//Put cursor at end
                            rangeOfSel.parentElement(); //Ensure range is in a node
                            if (rangeOfSel.htmlText != null) {
                                rangeOfSel.pasteHTML("<p>" + cite + "</p>");
                                rangeOfSel.select();
                                this.addCite_ = false;
                            } else {
                                this.addCite_ = true;
                            }
                        } catch (Exception) {
                        }
                        // Still true here when the range had no htmlText or the paste threw, so
                        // the citation goes at the end of the body instead.
                        if (this.addCite_) {
                            IHTMLElement body = browser.Doc.body;
                            body.innerHTML = body.innerHTML + "<p>" + cite + "</p>";
                        }
                    }
                }
                this.addCite_ = false;
                return "";
            }
            return "";
        }

        #endregion Methods
    }

}
