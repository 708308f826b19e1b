using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using NHunspell;
using System.IO;
using TIP.UI;
using Caldelin;
using IfacesEnumsStructsClasses;

namespace TIP.Spell
{
    /// <summary>
    /// Wraps the Hunspell dictionary and thesaurus for both the live underlining pass and the
    /// dialog-driven full check. Misspelled words are marked in the document as SPAN elements with
    /// class "misspelled"; ignored ones are renamed to class "ignore-misspelled" so later passes
    /// skip them.
    /// </summary>
    public class AutoSpell
    {
        public Hunspell Dictionary;
        public MyThes Theasourus;
        private ThesResult TheasourusResult;
        public List<String> spellSuggestions;
        public List<String> ToIgnoreAll;
        public IHTMLElement curMisWordEl = null;
        public IHTMLElement MisspelledWordElem;
        private string[] seperatorTypes = new string[3];
        public int wordsFromEnd = 0;

        #region initialization functions

        public AutoSpell()
        {
            // The affix, dictionary and thesaurus files must sit in a SpellCheck folder beside the
            // executable; the constructor throws if they cannot be opened.
            this.Dictionary = new Hunspell(Application.StartupPath + "\\SpellCheck\\en_US.aff", Application.StartupPath + "\\SpellCheck\\en_US.dic");
            this.Theasourus = new MyThes(Application.StartupPath + "\\SpellCheck\\th_en_us_new.dat");
            ToIgnoreAll = new List<string>();
            // Personal words are loaded before any check so they are never reported as misspelled.
            initCustomDictionary();
            // Splitting on "&nbsp;" as well as a space matters because the editor's HTML uses it
            // between words; without it two words joined by it would be checked as one.
            seperatorTypes[0] = " ";
            seperatorTypes[1] = "&nbsp;";
            seperatorTypes[2] = "\r\n";
        }
        #endregion initialization functions

        #region spelling suggestions functions

        public void SetSpellingSuggestions(string word) {
            spellSuggestions = Dictionary.Suggest(word);
        }

        #endregion spelling suggestions functions

        #region Theasourus suggestions functions

        /// <summary>
        /// Returns at most seven synonyms with no duplicates. With fewer than five meanings, up to
        /// two synonyms are taken from each; with five or more, only the first of each of the first
        /// seven. For example three meanings give up to six words, and ten meanings give up to
        /// seven.
        /// </summary>
        public List<String> TheasourusSuggestions(string word) {
            List<String> synonyms = new List<string>();
            // Lookup receives the spelling dictionary so inflected forms can be stemmed; a null
            // result yields an empty list.
            TheasourusResult = Theasourus.Lookup(word, Dictionary);

            if (TheasourusResult != null) {
                for (int i = 0; i < TheasourusResult.Meanings.Count && i < 7; i++) {
                    if (TheasourusResult.Meanings.Count < 5) {
                        for (int j = 0; j < TheasourusResult.Meanings[i].Synonyms.Count && j < 2; j++) {
                            if (!synonyms.Contains(TheasourusResult.Meanings[i].Synonyms[j])) {
                                synonyms.Add(TheasourusResult.Meanings[i].Synonyms[j]);
                            }
                        }
                    }
                    else {
                        for (int j = 0; j < TheasourusResult.Meanings[i].Synonyms.Count && j < 1; j++) {
                            if (!synonyms.Contains(TheasourusResult.Meanings[i].Synonyms[j])) {
                                synonyms.Add(TheasourusResult.Meanings[i].Synonyms[j]);
                            }
                        }
                    }
                }
            }
            return synonyms;
        }

        #endregion theasourus suggestion functions

        #region add to dictionary functions

        /// <summary>
        /// Context menu handler: curMisWordEl must be set to the clicked span before this runs. The
        /// word is written one per line to the per-user file and added to the live dictionary so it
        /// takes effect without a restart.
        /// </summary>
        public void AddToDictionary(object sender, EventArgs e) {
            StreamWriter SW;
            if (System.IO.File.Exists(Application.UserAppDataPath + "\\CustomDictionary.txt")) {
                SW = File.AppendText(Application.UserAppDataPath + "\\CustomDictionary.txt");
                SW.WriteLine(curMisWordEl.innerText);
                SW.Close();
            }
            else {
                SW = File.CreateText(Application.UserAppDataPath + "\\CustomDictionary.txt");
                SW.WriteLine(curMisWordEl.innerText);
                SW.Close();
            }
            this.Dictionary.Add(curMisWordEl.innerText);
        }

        /// <summary>
        /// Each line of the file becomes one accepted word; duplicate lines are just added again.
        /// </summary>
        public void initCustomDictionary() {
            if (System.IO.File.Exists(Application.UserAppDataPath + "\\CustomDictionary.txt")) {
                StreamReader sr = new StreamReader(Application.UserAppDataPath + "\\CustomDictionary.txt"); 
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    Dictionary.Add(line);
                }
                sr.Close();
            }
        }

        #endregion add to dictionary functions

        #region autoSpell functions

        /// <summary>
        /// Full check: first repeats the live pass until it reports a stable document, then walks
        /// the misspelled spans and shows the dialog for each.
        /// </summary>
        public void CheckSpelling(Editor browser) {
            IHTMLSelectionObject selection = browser.Doc.selection as IHTMLSelectionObject;
            selection.createRange();

            while (!AutoFindMisspelledWords(true, browser)) { };

            SpellCheckForm SCF = new SpellCheckForm(Dictionary);
            IHTMLElement currentPara = browser.Doc.body;
            bool first = true, checkForMisspell = false;
            // Each dialog may rewrite the paragraph's HTML, which invalidates the child collection
            // being enumerated, so the walk restarts from the top until a full pass shows no
            // dialog.
            while (first) {
                first = false;
                foreach (IHTMLElement childEl in (browser.Doc.body.children as IHTMLElementCollection)) {
                    if (childEl.className == "misspelled" && childEl.innerText != null) {
                        if (SCF.ToChangeAll.Contains(childEl.innerText))
                            childEl.outerHTML = SCF.ChangeAllTo[SCF.ToChangeAll.IndexOf(childEl.innerText)].ToString();
                        else if (ToIgnoreAll.Contains(childEl.innerText))
                            childEl.className = "ignore-misspelled";
                        else {
                            checkForMisspell = true;
                            first = true;
                            SCF.parent = childEl.parentElement;
                            string misspelledWord = childEl.innerText;
                            SCF.word = childEl; //word that is misspelled
                            SCF.ParagraphText = childEl.parentElement.innerText;
                            string[] par = childEl.parentElement.innerText.Split(' ');
                            SCF.htmlText = childEl.parentElement.innerHTML;
                            SCF.setColorToRed(childEl.innerText, par);
                            List<string> suggestions = Dictionary.Suggest(childEl.innerText);
                            SCF.InitSuggestionList(suggestions);
                            SCF.ShowDialog();

                            // Cancel leaves the inner foreach and the outer loop; first was set for
                            // this word above, so without resetting it the same word came back.
                            if (SCF.DialogResult == DialogResult.Cancel) {
                                first = false;
                                break;
                            }
                            // The dialog's buttons change the page themselves; writing SCF.htmlText
                            // back into the body (after Ignore Once only the word's own markup)
                            // replaced the text and left the rest of this walk on detached spans.
                            // The flag is cleared here so the next word's dialog does not inherit
                            // it.
                            if (SCF.IgAllOccured) {
                                SCF.IgAllOccured = false;
                                if (!ToIgnoreAll.Contains(misspelledWord))
                                    ToIgnoreAll.Add(misspelledWord);
                            }
                        }
                    }
                }
            }
            //This function is the same as auto spell except instead of placing spans around the misspelled words it takes from prior spans 
            checkForMisspell = SortChildrenForParagraph(browser.Doc.body.children as IHTMLElementCollection, SCF);
            // Cancel, in either walk, ends the check without the closing message.
            if (SCF.DialogResult == DialogResult.Cancel)
                return;
            // The result of the recursive pass replaces the flag set by the first loop, so only
            // spans found there decide the message.
            if (!checkForMisspell)
                MessageBox.Show("Spell Check did not find any misspelled words.", "Spell Check Complete");
            else
                MessageBox.Show("Spell Check is complete", "Spell Check Complete");
        }

        /// <summary>
        /// Finds all misspelled words in an element's inner text and put's a span around it if it is truly and mispelled word.
        /// </summary>
        /// <param name="TurnedOn">is auto spell turned on</param>
        /// <param name="browser">current TIPbrowser</param>
        /// <returns></returns>
        public bool AutoFindMisspelledWords(bool TurnedOn, Editor browser) {
            //the cmdspellcheck selection is different when it is turned on
            if (TurnedOn) {
                IHTMLSelectionObject selection = browser.Doc.selection as IHTMLSelectionObject;
                if (selection == null)
                    return true;
                IHTMLTxtRange range = selection.createRange() as IHTMLTxtRange;
                if (range == null)
                    return true;
                else
                    return AutoFindMisspelledWords(browser.Doc.body, range, browser);
            }
            else
                return true;
        }

        /// <summary>
        /// cool interesting function to find the suggestions 
/// this being that we add a space to the end of every misspelled word even if its part of a larger word which splits up the larger word
/// but the dictionary.spell function will find the word and its suggestions so then the entire word is a new misspell word we add a context menu to so we can add the suggestions to it(Ln41).
        /// </summary>
        /// <param name="el"></param>
        /// <param name="range"></param>
        /// <returns></returns>
        public bool AutoFindMisspelledWords(IHTMLElement el, IHTMLTxtRange range, Editor browser) {
            // Any false return means "changed something, call again"; true means nothing was left
            // to fix in this element.
            wordsFromEnd = 0;
            try {
                // This method only ever returns false, so this branch is never taken; it is called
                // for its side effect of unwrapping one span.
                if (RemoveMisspellSpansAroundMoreThanText(el)) {
                    return false;
                }
                if (el.innerText != null) {
                    if ((el.tagName.ToLower() == "p" && el.innerHTML != null) || el.tagName.ToLower() == "body" || el.tagName.ToLower() == "font" || el.tagName.ToLower() == "strong") {
                        // The fix-ups run before new spans are placed so that merged or split
                        // spans from earlier typing are gone before words are checked again.
                        if (!FixAdjacentHtmlTags(el))
                            return false;
                        //check if a misspelled word was split into two
                        if (!FixMispellHalfWord(el))
                            return false;
                        // Spans are placed for the first word of this list found in the HTML; only
                        // one is added per call.
                        List<string> paragraphMisspells = FindMisspelledWords(el.innerText.Split(seperatorTypes, StringSplitOptions.None));
                        if (!PlaceSpanAroundMisspelledWords(paragraphMisspells, el, browser))
                            return false;
                        return true;
                    }
                }
                /* this will check if the span is not truly misspelled after the element was taken out.
                 * In other words if we put a span around a misspelled word and then type a space after that
                 * word that word is not missplled anymore we have to take out that span
                 */
                if (el.tagName.ToLower() == "span" && el.className != null && el.className == "misspelled" && el.innerHTML != null) {
                    string[] words;
                    string replacement;
                    // Two adjacent misspelled spans are merged by dropping the boundary tags, so
                    // the joined text is checked again as one word. This relies on MSHTML writing
                    // tags in upper case with an unquoted class value.
                    if (el.parentElement.innerHTML.Contains("</SPAN><SPAN class=misspelled>")) {
                        el.parentElement.innerHTML = el.parentElement.innerHTML.Replace("</SPAN><SPAN class=misspelled>", "");
                        return false;
                    }
                    // A misspelled span that has come to wrap an image or formatting element is
                    // unwrapped, leaving its content in place.
                    if (el.parentElement.innerHTML.ToLower().StartsWith("<span class=misspelled><img") || el.parentElement.innerHTML.ToLower().StartsWith("<span class=misspelled><font") || el.parentElement.innerHTML.ToLower().StartsWith("<span class=misspelled><strong")) {
                        replacement = el.outerHTML.Replace("<SPAN class=misspelled>", "").Replace("</SPAN>", "");
                        el.outerHTML = replacement;
                        return false;
                    }
                    words = el.innerHTML.Split(' ');
                    // Once a space is typed inside the span it holds more than one word, so the
                    // span is replaced by its plain text and the words are checked again on the
                    // next pass.
                    if (words.Length > 1) {
                        el.insertAdjacentText("beforeBegin", el.innerText);
                        el.outerHTML = "";
                        return false;
                    }
                    // A word that now spells correctly, such as after further typing, loses its
                    // span.
                    if (this.Dictionary.Spell(el.innerHTML)) {
                        el.insertAdjacentText("beforeBegin", el.innerText);
                        el.outerHTML = "";
                        return false;
                    }
                }
            }
            catch (Exception e) {
                // Errors are only logged; the method then returns true so the caller's loop does
                // not spin on an element that keeps throwing.
                DebugLog.Write("Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace);
            }
            return true;
        }

        /// <summary>
        /// When you place a space between the spans of a misspelled word you cannot set the range of the 
        /// spell check since the second span will always be past the single space I created this function 
        /// to take from that prior span and add it to that next span 
        /// so if we had "she cannot go<SPAN class=misspelled>good</SPAN> over there" this function will result in
        /// "she cannot <SPAN class=misspelled>goodover</SPAN> there".
        /// this function also then forgets about the end span to that split word.
        /// As you can see when we run the spell check on "goodover" it will actually find the words good and over
        /// so the space is somewhat still there.
        /// </summary>
        /// <param name="col"></param>
        /// <param name="SCF"></param>
        /// <returns></returns>
        public bool SortChildrenForParagraph(IHTMLElementCollection col, SpellCheckForm SCF) {
            // Recurses into children of every element that is not a misspelled span, so spans
            // nested in formatting are also reached. Returns true if any dialog was shown.
            bool checkForMisspell = false;
            //we are spell checking every misspell span
            foreach (IHTMLElement childEl in col) {
                // A Cancel here or in a nested call stops the walk at every level.
                if (SCF.DialogResult == DialogResult.Cancel)
                    break;
                // Spans with id "ignore" are skipped as well as those whose class was changed to
                // ignore-misspelled.
                if (childEl.className == "misspelled" && childEl.id != "ignore") {
                    if (SCF.ToChangeAll.Contains(childEl.innerText))
                        childEl.outerHTML = SCF.ChangeAllTo[SCF.ToChangeAll.IndexOf(childEl.innerText)].ToString();
                    else if (ToIgnoreAll.Contains(childEl.innerText))
                        childEl.className = "ignore-misspelled";
                    else {
                        checkForMisspell = true;
                        SCF.parent = childEl.parentElement;
                        SCF.word = childEl; //word that is misspelled
                        string misspelledWord = childEl.innerText;
                        string[] par = childEl.parentElement.innerText.Split(' ');
                        SCF.ParagraphText = childEl.parentElement.innerText;
                        SCF.htmlText = childEl.parentElement.innerHTML;
                        SCF.setColorToRed(childEl.innerText, par);
                        List<string> suggestions = Dictionary.Suggest(childEl.innerText);
                        SCF.InitSuggestionList(suggestions);
                        SCF.ShowDialog();
                        if (SCF.DialogResult == DialogResult.Cancel)
                            break;
                        // The flag is cleared here so the next word's dialog does not inherit it.
                        if (SCF.IgAllOccured) {
                            SCF.IgAllOccured = false;
                            if (!ToIgnoreAll.Contains(misspelledWord))
                                ToIgnoreAll.Add(misspelledWord);
                        }
                        // The dialog's buttons change the page themselves; SCF.htmlText, the
                        // paragraph's HTML, is not written back into the span.
                    }
                }
                else if (SortChildrenForParagraph(childEl.children as IHTMLElementCollection, SCF))
                    checkForMisspell = true;
            }
            return checkForMisspell;
        }

        public bool FixAdjacentHtmlTags(IHTMLElement currentElem) {
            // Merges adjacent spans as in AutoFindMisspelledWords; false tells the caller the HTML
            // changed.
            if (currentElem.innerHTML.Contains("</SPAN><SPAN class=misspelled>")) {
                currentElem.innerHTML = currentElem.innerHTML.Replace("</SPAN><SPAN class=misspelled>", "");
                return false;
            }
            foreach (IHTMLElement el in (currentElem.children as IHTMLElementCollection)) {
                if (el.className == "misspelled") {
                    //if it finds the error
                    if (this.Dictionary.Spell(el.innerText)) {
                        el.insertAdjacentHTML("beforeBegin", el.innerText);
                        el.outerHTML = "";
                        return false;
                    }
                }
            }
            return true;
        }
       
        /// <summary>
        /// Reads tag text out of innerText, so it only acts when tag markup appears in the visible
        /// text. Removes at most one span per call and returns false when it did.
        /// </summary>
        public bool FixMispellHalfWord(IHTMLElement currentElem) {
            string[] words = currentElem.innerText.Split(seperatorTypes, StringSplitOptions.None);
            foreach (string word in words) {
                //if it has an end span we have to find the misspelled word hidden by an indexof since it comes before the beggining span
                if (word.Contains("</SPAN>")) {
                    // A closing tag followed only by a space or one of . ? ! , ) is the normal end
                    // of a span; anything else means letters were typed right after it and the
                    // word was split.
                    if (!word.EndsWith("</SPAN>") && !word.EndsWith("</SPAN>.") && !word.EndsWith("</SPAN>?") && !word.EndsWith("</SPAN>!") && !word.EndsWith("</SPAN>,") && !word.EndsWith("</SPAN>)")) {
                        string fixedWord = word;
                        fixedWord = fixedWord.Replace("class=misspelled>", "");
                        int index = fixedWord.IndexOf("</SPAN>");
                        // Keeps the text before the closing tag, which is the part the span still
                        // wraps.
                        fixedWord = fixedWord.Remove(index);
                        foreach (IHTMLElement el in (currentElem.children as IHTMLElementCollection)) {
                            if (el.innerText == fixedWord) {
                                el.insertAdjacentText("beforeBegin", fixedWord);
                                el.outerHTML = "";
                                return false;
                            }
                        }
                    }
                }
                //if it has a beggining span but it is never terminated we need to get rid of it
                else if (word.Contains("<SPAN") && !word.StartsWith("<SPAN")) {
                    string endWord = word;
                    endWord = endWord.Replace("<SPAN", "");
                    foreach (IHTMLElement el in (currentElem.children as IHTMLElementCollection))
                    {
                        if (el.parentElement.innerText.Contains(endWord + el.innerText) && el.outerHTML.Contains("<SPAN class=misspelled>"))
                        {
                            el.insertAdjacentText("beforeBegin", el.innerText);
                            el.outerHTML = "";
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Trailing ! . ? , " ; : ) ” and leading " ' ( are stripped repeatedly, so "(word)." is
        /// checked as "word". Empty tokens and lone dashes are skipped; a token made only of
        /// punctuation is reduced to an empty string before checking.
        /// </summary>
        public List<string> FindMisspelledWords(string[] paragraph) {
            List<string> toSpanAround = new List<string>();
            foreach (string word in paragraph) {
                if (word == "" || word == "—" || word == "-")
                    continue;
                string current = word;
                bool still = true;
                while (still) {//Get rid of the characters on the word prior to it being checked
                    if (current.Length != 0) {
                        if (current[current.Length - 1] == '!' || current[current.Length - 1] == '.' || current[current.Length - 1] == '?' || current[current.Length - 1] == ',' || current[current.Length - 1] == '"' || current[current.Length - 1] == ';' || current[current.Length - 1] == ':' || current[current.Length - 1] == ')' || current[current.Length - 1] == '”') {
                            current = current.Remove(current.Length - 1);
                        }
                        else if (current[0] == '"' || current[0] == '\'' || current[0] == '(') {
                            current = current.Remove(0, 1);
                        }
                        else {
                            still = false;
                        }
                    }
                    else {
                        still = false;
                    }
                }
                if (!Dictionary.Spell(current)) {
                    toSpanAround.Add(current);
                }
            }
            return toSpanAround;
        }

        /// <summary>
        /// Wraps only the first token of the element's HTML that matches one of the misspelled
        /// words, then returns false so the caller repeats; true means none matched.
        /// </summary>
        public bool PlaceSpanAroundMisspelledWords(List<string> misspelledWords, IHTMLElement el, Editor browser) {
            bool foundPreOrPost = false;
            //the failsafe on this is using the word not the found word
            MisspelledWordElem = browser.Doc.createElement("SPAN");
            foreach (string misspelledWord in misspelledWords) {
                // Re-split per word because the HTML is rebuilt from these tokens only when a
                // match is found.
                string[] words = el.innerHTML.Split(seperatorTypes, StringSplitOptions.None);
                int spot = 0;
                string endPunc = "";//holds an extra punctuation if there is one
                string testWord = "";
                foreach (string word in words) {
                    if (word != "" && word != "-" && word != "—") {
                        // Only one trailing punctuation mark is split off here and kept after the
                        // closing tag, so "word," becomes the span followed by ",".
                        if (word[word.Length - 1] == '!' || word[word.Length - 1] == '.' || word[word.Length - 1] == '?' || word[word.Length - 1] == ',' || word[word.Length - 1] == '"' || word[word.Length - 1] == ';' || word[word.Length - 1] == ':' || word[word.Length - 1] == ')') {
                            endPunc = word[word.Length - 1].ToString();
                            testWord = word.Remove(word.Length - 1);
                        }
                        else {
                            //if any of the spans are not displaying</span> because it is nested end tag.
                            if (word.Length >= 2 && (word.Substring(word.Length - 2) == "[[" || word == "contentEditable=false>[[")) {//if it is an uneditiable span we dont want to mission
                                testWord = "";
                            }
                            else {
                                testWord = word;
                                endPunc = "";
                            }
                        }
                        if (testWord == misspelledWord) {
                            MisspelledWordElem.className = "misspelled";
                            MisspelledWordElem.innerText = misspelledWord;
                            words[spot] = MisspelledWordElem.outerHTML + endPunc;
                            foundPreOrPost = true;
                            break;
                        }
                    }
                    spot++;
                }
                if (foundPreOrPost == true) {//this is a failsafe to get around incoming exceptions
                    // Tokens are rejoined with plain spaces, so any "&nbsp;" or line break used as
                    // a separator is replaced by a space.
                    string replace = String.Join(" ", words);
                    // After a non-editable span the separator is put back as "&nbsp;" instead of a
                    // space.
                    replace = replace.Replace("]]\"> ", "]]\">&nbsp;");//If we encounter an uneditabled span we have to be carefull to not put a space after its character.
                    el.innerHTML = replace;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// This is the counter method for when its adding the span to the paragraph. some times when its adding the span
        /// its seperated by more than just space but a tags or other tags so we go through and remove the spans 
        /// so we have more control over the insertion of the spans
        /// </summary>
        /// <param name="currentElem"></param>
        /// <returns></returns>
        public bool RemoveMisspellSpansAroundMoreThanText(IHTMLElement currentElem) {
            // Unwraps the first misspelled span in the enclosing paragraph that contains child
            // elements, keeping its inner HTML. Always returns false.
            IHTMLElement par = GetParentParagraphElem(currentElem);
            if (par != null) {
                foreach (IHTMLElement curEl in par.children as IHTMLElementCollection) {
                    if (curEl.tagName.ToLower() == "span" && curEl.className == "misspelled" && curEl.children is IHTMLElementCollection && (curEl.children as IHTMLElementCollection).length != 0) {
                        curEl.outerHTML = curEl.innerHTML;
                        return false;
                    }
                }
            }
            return false;
        }

        #endregion autoSpell functions

        #region context menu functions

        /// <summary>
        /// Replaces the span under the menu with the chosen suggestion as plain text; curMisWordEl
        /// must be the clicked span.
        /// </summary>
        public void CorrectWordCTM(object sender, EventArgs e) {
            ToolStripItem tsi = sender as ToolStripItem;
            curMisWordEl.insertAdjacentText("beforeBegin", tsi.Text);
            curMisWordEl.outerHTML = "";
        }

        public void ingnoreClicked(object sender, EventArgs e) {
            curMisWordEl.className = "ignore-misspelled";
        }

        /// <summary>
        /// Gets the parent paragraph element of a child element
        /// </summary>
        /// <param name="elem"></param>
        /// <returns></returns>
        public IHTMLElement GetParentParagraphElem(IHTMLElement elem) {
            if (elem.tagName.ToLower() == "p") {
                return elem;
            }
            else if (elem.parentElement != null) {
                return GetParentParagraphElem(elem.parentElement);
            }
            return null;
        }

        #endregion context menu functions
    }
}
