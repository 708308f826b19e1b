/*
 * Hosts a cEXWB browser in design mode as the rich text editor of a compose window and turns the
 * browser's DOM events into editing behaviour. Editor_Load attaches the handlers and switches the
 * blank page into design mode. initEditor must also run, with the Compose, AutoSpell and AutoSave
 * objects, before any event arrives, because every handler reaches through compose, iconStatus and
 * the two timers. Each DocumentComplete takes a fresh Doc and display services, connects the event
 * sink to the new document element and fills the body from compose.pubData according to its
 * source. Key and mouse handlers keep selectedItem and currentTable current and restart the spell
 * and autosave timers, while the paste and drop handlers turn clipboard and drag data into HTML
 * inserted through PasteIntoSelection.
 */
using csExWB;
using IfacesEnumsStructsClasses;
using StringExt;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Caldelin;
using Caldelin.UI.Edit;
using Caldelin.Types;
using Caldelin.Util;
using TIP.Types;
using TIP.Cleaning;
using TIP.Enums;

namespace TIP.UI
{
    /// <summary>
    /// Most public members are plain fields shared with Compose and the table, spell and cleaning
    /// helpers. Doc and the two services stay null until the first DocumentComplete.
    /// AttachmentControl and PCTX are never assigned in this class, so the owner has to set them
    /// before a paste, drop or publish reaches code that uses them.
    /// </summary>
    public class Editor : UserControl
    {
        #region Member Variables

        /// <summary>
        /// Sink for the DOM events of the loaded document. Editor_Load attaches the handlers to it,
        /// but it only receives events once DocumentComplete connects it to the document element,
        /// and it has to be reconnected for every new document.
        /// </summary>
        private HTMLElementEvents m_docelemevents = new HTMLElementEvents();
        public cEXWB cEXWB1;
        public Compose compose;
        /// <summary>
        /// True from a dragstart inside the document until a dragleave or a drop. It decides
        /// whether a drop is a move of content already in the editor (cut and paste at the drop
        /// point) or data arriving from outside.
        /// </summary>
        private bool InternalDrag = false;
        /// <summary>
        /// The document being edited, replaced on every DocumentComplete. It is null before the
        /// first load, and nearly every method here dereferences it.
        /// </summary>
        public IHTMLDocument2 Doc;
        /// <summary>
        /// Last image or widget element that was clicked or right-clicked. The bitmap paste path
        /// inserts its new image in a paragraph after this element when selectedItem is Image.
        /// </summary>
        public IHTMLElement SelectedImage;
        /// <summary>
        /// What the caret or the last click is on. Key up, key press and mouse down recompute it,
        /// and the paste path uses it to pick between the table paste, the paste next to an image
        /// and the plain selection paste.
        /// </summary>
        public SelectedItem selectedItem;
        /// <summary>
        /// The table the user is working in. Handlers build a new CurrentTable only when the
        /// clicked table's id differs from TableName, otherwise they just move its current row and
        /// cell, so its cell selection state survives clicks within one table.
        /// </summary>
        public Table.CurrentTable currentTable;
        /// <summary>
        /// Autosave timer with a 10 second interval; it is restarted on each input, so it fires
        /// only after typing has paused that long.
        /// </summary>
        public Timer autoSaveTimer;
        public TIP.Spell.AutoSpell autoSpell;
        public TIP.Save.AutoSaveClass AutoSave;
        /// <summary>
        /// Spell check timer with a 250 millisecond interval, restarted on each input and stopped
        /// after each check it completes.
        /// </summary>
        public Timer spellTimer;
        /// <summary>
        /// Dirty flag: set on every key up and cleared after the autosave tick has saved, so an
        /// idle document is not saved again.
        /// </summary>
        public bool mustAutoSave;
        public ProgressPanel proPanel;
        /// <summary>
        /// Display and markup services of the current document, taken in DocumentComplete. While
        /// they are null GetCaretPosition and GetPosFromCharIndex return the point (-1, -1).
        /// </summary>
        public IDisplayServices m_pDisplayServices;
        public IMarkupServices m_pMarkupServices;
        /// <summary>
        /// Wraps the browser's DOM so that its Document3.documentElement can be handed to the event
        /// sink.
        /// </summary>
        private HTMLEditHelper htmledit = new HTMLEditHelper();
        public CleanHtml cleanHtml;
        public CleanWordClass cleanWord;
        public PublishContext PCTX;
        private string m_wordunder = string.Empty;
        public IconStatus iconStatus;
        public bool readyToPublish = false;
        /// <summary>
        /// Set by a Ctrl or Shift mouse down on a cell of a tagged table. The mouse over handler
        /// only extends the cell selection while it is true. A normal click, a plain mouse down and
        /// releasing Ctrl clear it.
        /// </summary>
        public bool ClickAndDragStarted;
        /// <summary>
        /// Foreground window captured when a drag enters the browser or the document. A drop of
        /// HTML uses it as the window the content came from.
        /// </summary>
        private WindowInfo lastKnownWindow;
        public IAttachmentsControl AttachmentControl;
        public AttachmentsListbox AttachmentsView;
        /// <summary>
        /// Set by FontStyleChanged. Browser_GotFocus reads the document's current font back into
        /// fontInfo only while it is true.
        /// </summary>
        public bool FromFontComboBox;
        public FontInfo fontInfo;
        /// <summary>
        /// These three flags gate the font handlers: a style, family or size choice runs its exec
        /// commands only when the matching flag is true.
        /// </summary>
        public bool FontStyleSelectionCommitted;
        public bool FontFamilySelectionCommitted;
        public bool FontSizeSelectionCommitted;
        /// <summary>
        /// Makes the IE branch of DocumentComplete run only once for the life of the control, even
        /// when a later load sees the same pubData source.
        /// </summary>
        private bool PubFromIEComplete = false;
        /// <summary>
        /// Set after HTML has been dropped in. The next mouse move inside the document appends the
        /// source citation and clears it, and while it is set PasteIntoSelection collapses the
        /// range to its end before pasting.
        /// </summary>
        private bool AfterDrop = false;
        /// <summary>
        /// Element that held the caret just before LoadHTMLFix reloaded the page.
        /// </summary>
        public IHTMLElement parentLoadHtml;
        private IContainer components;

        #endregion Member Variables

        #region Constructor

        public Editor()
        {
            // Creates the browser child control, which has to exist before anything below touches
            // cEXWB1.
            InitializeComponent();
            // Created here as well as on demand in the paste handler, so the paste path and
            // InitPCTX have a cleaner before initEditor runs.
            this.cleanHtml = new CleanHtml(this);
            // The remaining wiring waits for Load, when the control is on a form and the browser
            // can navigate.
            this.Load += new EventHandler(Editor_Load);
        }

        public void initEditor(Compose c, TIP.Spell.AutoSpell spell, TIP.Save.AutoSaveClass save)
        {
            // Subscribes with +=, so calling initEditor a second time would make every
            // DocumentComplete run twice; it is meant to be called once per editor.
            cEXWB1.DocumentComplete += cEXWB1_DocumentComplete;             
            // compose is assigned before the objects below because IconStatus and the attachments
            // view are read from it.
            this.compose = c;
            this.cEXWB1.Resize += new EventHandler(Browser_Resize);            
            this.GotFocus += new EventHandler(Browser_GotFocus);            
            this.cEXWB1.WBAuthenticate += new csExWB.AuthenticateEventHandler(browser_WBAuthenticate);
            // The timers are created and configured here but not started; the first
            // StartStopTimers call from an input handler starts them.
            this.autoSaveTimer = new Timer();
            this.spellTimer = new Timer();
            this.initTimer();
            this.autoSpell = spell;
            this.AutoSave = save;
            this.iconStatus = new IconStatus(this, compose.advancedToolbar, compose.simpleToolbar);
            this.cleanWord = new CleanWordClass(this);
            // Gives currentTable an object with a TableName before any table is touched, so the
            // name comparisons in the handlers have something to read.
            this.currentTable = new Table.CurrentTable(this);
            this.selectedItem = SelectedItem.None;
            this.mustAutoSave = false;
            this.ClickAndDragStarted = false;
            this.AttachmentsView = c.AttachmentsView;
            this.m_pDisplayServices = null;
            this.m_pMarkupServices = null;
            this.InternalDrag = false;
        }

        #endregion Constructor

        #region Editor Selection Event Handlers

        /// <summary>
        /// This is attached to the contextMenuStrip on the page,
        /// it gets the location the user right clicked, and then builds
        /// the context menu to correspond with the item under the mouse
        /// </summary>
        private void m_docelemevents_elemoncontextmenu(object sender, HTMLElementEventArgs e)
        {
            // Suppresses the browser's own context menu, so only compose.ctxmBrowser appears.
            e.AllowDefault = false;
            // Restarting the spell timer keeps the background check from running, and moving the
            // caret, while the menu is being built.
            spellTimer.Stop();
            spellTimer.Start();
            bool formattingEnabled = false;
            IHTMLEventObj elemEvent = e.EventObj;

            // Spelling entries left over from the previous opening are recognised by the name
            // "spelling", which PopulateContextWithWordCorrections gives every item it adds. They
            // are collected first and removed afterwards, so the item collection is not changed
            // while it is being indexed.
            List<ToolStripItem> spellingItems = new List<ToolStripItem>();
            for (int i = 0; i < compose.ctxmBrowser.Items.Count - 1; i++)
            {
                if (compose.ctxmBrowser.Items[i].Name != null)
                {
                    if (compose.ctxmBrowser.Items[i].Name == "spelling")
                        spellingItems.Add(compose.ctxmBrowser.Items[i]);
                }
            }

            // The synonyms entry stays hidden unless the lookup further down returns a list.
            compose.ctxmItemArray[33].Visible = false;

            foreach (var item in spellingItems)
            {
                compose.ctxmBrowser.Items.Remove(item);
            }
            spellingItems.Clear();

            bool spellElem = false;

            //CTXM Stuff Initialize all to visable
            compose.ctxmItemArray[0].Visible = true; //new
            // Every opening starts from the same visibility and enabled states; the branches below
            // then show or enable only what fits the element under the mouse.
            compose.ctxmItemArray[1].Visible = false; //table       
            compose.ctxmItemArray[2].Enabled = false; //cut       
            compose.ctxmItemArray[3].Enabled = false; //copy
            compose.ctxmItemArray[4].Visible = true; //paste       
            compose.ctxmItemArray[5].Visible = false; //paste special    
            compose.ctxmItemArray[6].Visible = true; //insert picture       
            compose.ctxmItemArray[7].Visible = true; //insert link 
            compose.ctxmItemArray[8].Visible = true; //attach file 
            compose.ctxmItemArray[9].Visible = true; //insert label        
            compose.ctxmItemArray[10].Visible = true; //articles       
            compose.ctxmItemArray[11].Visible = true; //tables
            compose.ctxmItemArray[15].Enabled = false; //merge
            compose.ctxmItemArray[17].Enabled = false; //insert row above
            compose.ctxmItemArray[18].Enabled = false; //insert row below
            compose.ctxmItemArray[19].Visible = true; //insert col left
            compose.ctxmItemArray[20].Visible = false; //insert col right
            compose.ctxmItemArray[21].Enabled = false; //split cell
            compose.ctxmItemArray[22].Visible = true; //align left
            compose.ctxmItemArray[23].Visible = true; //center
            compose.ctxmItemArray[24].Visible = true; //align right
            compose.ctxmItemArray[25].Visible = true; //justify
            compose.ctxmItemArray[26].Visible = false; //delete column
            compose.ctxmItemArray[27].Visible = true; //indent inc
            compose.ctxmItemArray[28].Visible = true; //indent dec
            compose.ctxmItemArray[29].Visible = false; //delete row          
            compose.ctxmItemArray[30].Visible = true; //copy –Copy the selection to the Clipboard.
            compose.ctxmItemArray[31].Visible = true; //cut –Cut the selection to the Clipboard.
            compose.ctxmItemArray[32].Visible = true; //paste -Paste the contents of the Clipboard into the selection. 
            compose.toolStripSeparator33.Visible = false; //Separator for DELETE ROW
            compose.ctxmItemArray[34].Visible = true;
            compose.ctxmItemArray[35].Visible = true;

            // Without an event object nothing is shown at all.
            if (elemEvent != null)
            {
                if (elemEvent.SrcElement != null)
                {
                    // Elements with class "misspelled" are the words marked by the automatic spell
                    // check. Their suggestions are loaded and the element is kept so that the
                    // correction handlers know which word to replace.
                    if (elemEvent.SrcElement.className == "misspelled")
                    {
                        autoSpell.SetSpellingSuggestions(elemEvent.SrcElement.innerText);
                        spellElem = true;
                        autoSpell.curMisWordEl = elemEvent.SrcElement;
                    }

                    //Table Element
                    else if (elemEvent.SrcElement.tagName == "TD")
                    {
                        // The table is the offsetParent of the cell's row. A different table id
                        // creates a new CurrentTable for this cell and row; the same id only
                        // reassigns the row and cell, keeping the table's state.
                        if (elemEvent.SrcElement.parentElement.offsetParent.id != currentTable.TableName)
                            currentTable = new Table.CurrentTable(elemEvent.SrcElement.parentElement.offsetParent.id, elemEvent.SrcElement.parentElement.offsetParent as IHTMLTable, (mshtml.IHTMLTableCell)elemEvent.SrcElement, (IHTMLTableRow)elemEvent.SrcElement.parentElement, this);
                        else
                            currentTable.AssignRowAndCell((mshtml.IHTMLTableCell)elemEvent.SrcElement, (IHTMLTableRow)elemEvent.SrcElement.parentElement);

                        compose.ctxmItemArray[20].Visible = true;
                        compose.ctxmItemArray[29].Visible = true;
                        compose.ctxmItemArray[1].Visible = true;
                        compose.ctxmItemArray[5].Visible = true;
                        compose.ctxmItemArray[26].Visible = true;
                        iconStatus.UpdateTablePaste(compose.ctxmItemArray[17]);
                        iconStatus.UpdateTablePaste(compose.ctxmItemArray[18]);
                        compose.ctxmItemArray[2].Enabled = true;
                        compose.ctxmItemArray[3].Enabled = true;
                        compose.toolStripSeparator33.Visible = true;
                        // Merge is offered only when the right-clicked cell's border colour reads
                        // #1d7cf2, the colour that Ctrl or Shift cell selection in the mouse
                        // handlers gives marked cells.
                        if ((currentTable.Curcell.borderColor != null) && (currentTable.Curcell.borderColor.ToString() == ("#1d7cf2")))
                            compose.ctxmItemArray[15].Enabled = true;

                        iconStatus.UpdateSplitMerge(compose.ctxmItemArray[21]);
                    }

                    else if (elemEvent.SrcElement.tagName == "TABLE")
                    {
                        // A right-click on the table element itself, rather than a cell, builds
                        // the table with no current cell or row.
                        if (elemEvent.SrcElement.id != currentTable.TableName)
                            currentTable = new Table.CurrentTable(elemEvent.SrcElement.id, elemEvent.SrcElement as IHTMLTable, null, null, this);

                        compose.ctxmItemArray[5].Visible = true;
                        compose.ctxmItemArray[26].Visible = true;

                        iconStatus.UpdateTablePaste(compose.ctxmItemArray[17]);
                        iconStatus.UpdateTablePaste(compose.ctxmItemArray[18]);
                        compose.ctxmItemArray[2].Enabled = true;
                        compose.ctxmItemArray[3].Enabled = true;
                        compose.toolStripSeparator33.Visible = true;
                    }

                    //Regular Text
                    else if (elemEvent.SrcElement.tagName == "P" || elemEvent.SrcElement.tagName == "BODY" || elemEvent.SrcElement.tagName == "FONT"
                || elemEvent.SrcElement.tagName == "SUP" || elemEvent.SrcElement.tagName == "SUB" || elemEvent.SrcElement.tagName == "U"
                            || elemEvent.SrcElement.tagName == "STRIKE" || elemEvent.SrcElement.tagName == "STRONG" || elemEvent.SrcElement.tagName == "EM" || elemEvent.SrcElement.tagName == "LI")
                    {
                        // Text elements and their inline formatting tags get the alignment, indent
                        // and clipboard entries plus the synonym lookup below. If the document has
                        // no selection or text range the handler returns here and no menu is
                        // shown.
                        compose.ctxmItemArray[28].Visible = true;
                        compose.ctxmItemArray[24].Visible = true;
                        compose.ctxmItemArray[23].Visible = true;
                        compose.ctxmItemArray[22].Visible = true;
                        iconStatus.UpdateMenuItems(compose.ctxmItemArray[32], "Paste");
                        iconStatus.UpdateMenuItems(compose.ctxmItemArray[31], "Cut");
                        iconStatus.UpdateMenuItems(compose.ctxmItemArray[30], "Copy");

                        IHTMLDOMNode fromNode = elemEvent.ToElement as IHTMLDOMNode;
                        IHTMLSelectionObject selectObj = Doc.selection;
                        if (selectObj == null) return;

                        IHTMLTxtRange htxt = selectObj.createRange() as IHTMLTxtRange;
                        if (htxt == null) return;

                        IHTMLElement el = htxt.parentElement();
                        string tne = el.innerText;

                        formattingEnabled = true;
                    }

                    //Images and Widgets
                    else if (elemEvent.SrcElement.tagName.ToLower() == "img")
                    {
                        // Both images and widgets are remembered in SelectedImage, and the toolbar
                        // buttons that do not apply to a selected image are disabled.
                        IHTMLElement image = elemEvent.SrcElement;

                        // caldelin_tokentype separates plain images ("image" or empty) from
                        // widgets (any other value); without the attribute it is an image. Item 34
                        // is hidden for widgets and item 35 for images.
                        var caldelinType = image.getAttribute("caldelin_tokentype", 0) ?? "";

                        if (caldelinType.ToString() != "image" && caldelinType.ToString() != "")
                        {
                            selectedItem = SelectedItem.Widget;
                            SelectedImage = elemEvent.SrcElement;
                            compose.ctxmItemArray[34].Visible = false;
                        }
                        else
                        {
                            selectedItem = SelectedItem.Image;
                            SelectedImage = elemEvent.SrcElement;
                            compose.ctxmItemArray[35].Visible = false;
                        }

                        compose.DisableButtonsOnImgSelect(true);
                    }

                    //Get Spelling
                    if (formattingEnabled == true)
                    {
                        // The word is taken from the client point of the click. GetWordUnderMouse
                        // returns an empty string when the point is not inside the text of the
                        // element there, and then no synonyms are looked up.
                        string selectedW = GetWordUnderMouse(elemEvent.ClientX, elemEvent.ClientY);
                        if (selectedW != null && selectedW != "")
                        {
                            compose.ctxmItemArray[33].DropDown.Items.Clear();
                            compose.ctxmItemArray[33].Text = "Synonyms";
                            List<string> synonyms = new List<string>();
                            // One trailing punctuation mark is stripped before the lookup, so
                            // "word," is looked up as "word". Only one character goes: "word)."
                            // becomes "word)".
                            if (selectedW[selectedW.Length - 1] == '!' || selectedW[selectedW.Length - 1] == '.'
                            || selectedW[selectedW.Length - 1] == '?' || selectedW[selectedW.Length - 1] == ','
                            || selectedW[selectedW.Length - 1] == '"' || selectedW[selectedW.Length - 1] == ';'
                            || selectedW[selectedW.Length - 1] == ':' || selectedW[selectedW.Length - 1] == ')')
                            {
                                selectedW = selectedW.Remove(selectedW.Length - 1);
                            }

                            // A null result leaves the synonyms entry hidden; any list, even an
                            // empty one, shows it.
                            synonyms = autoSpell.TheasourusSuggestions(selectedW);
                            if (synonyms != null)
                            {
                                compose.ctxmItemArray[33].Visible = true;
                                foreach (string s in synonyms)
                                {
                                    ToolStripMenuItem synonymItem = new ToolStripMenuItem();
                                    synonymItem.Text = s;
                                    // Synonyms are added disabled, so the submenu lists them but
                                    // clicking one does nothing.
                                    synonymItem.Enabled = false;
                                    compose.ctxmItemArray[33].DropDown.Items.Add(synonymItem);
                                }
                            }
                        }
                    }
                }

                // The spelling entries are inserted last and at index 0, so they appear above all
                // the defaults.
                if (spellElem == true)
                {
                    PopulateContextWithWordCorrections();
                }

                // The menu opens at the screen coordinates of the right-click.
                compose.ctxmBrowser.Show(elemEvent.ScreenX, elemEvent.ScreenY);                
            }
        }

        /// <summary>
        /// On Key Up Handler which deals with checking keyboard shortcuts
        /// as well as updating toolbar statuses
        /// </summary>
        private void m_docelemevents_elemonkeyup(object sender, HTMLElementEventArgs e)
        {
            // Key up does the state updates, because it follows the browser's own handling of the
            // key and sees the caret where the key left it.
            IHTMLEventObj elemEvent = e.EventObj;

            // Any key restarts both timers, so the spell check and the autosave wait until typing
            // pauses.
            StartStopTimers();
            iconStatus.UpdateFontComboBoxes();
            // Marks the document dirty for the next autosave tick.
            this.mustAutoSave = true;

            // Releasing Ctrl ends a Ctrl click-drag cell selection.
            if (elemEvent.keyCode == (int)Keys.ControlKey)
                ClickAndDragStarted = false;

            // With no selection object the handler stops before the Tab and Ctrl+S handling below.
            IHTMLSelectionObject selectObj = Doc.selection;
            if (selectObj == null) return;

            IHTMLTxtRange txtRange = selectObj.createRange() as IHTMLTxtRange;
            IHTMLElement indElem = txtRange.parentElement();
            IHTMLElement p = txtRange.parentElement();

            // The caret counts as in a table when any ancestor of the range's parent element is a
            // td.
            if (LoopParentElementsForTag(p, "td"))
                selectedItem = SelectedItem.Table;
            else
                selectedItem = SelectedItem.None;
            
            // An element whose id contains "Row" is taken to be a table cell. The table is reached
            // three levels up from the cell, through its row and the body section; the cell and
            // its row become the current ones.
            if (indElem != null && indElem.id != null && indElem.id.Contains("Row"))
            {
                selectedItem = SelectedItem.Table;
                if (indElem.parentElement.offsetParent.id != currentTable.TableName)
                    currentTable = new Table.CurrentTable(indElem.parentElement.parentElement.parentElement.id, indElem.parentElement.parentElement.parentElement as IHTMLTable, (mshtml.IHTMLTableCell)indElem, (IHTMLTableRow)indElem.parentElement, this);
                else
                    currentTable.AssignRowAndCell((mshtml.IHTMLTableCell)indElem, ((IHTMLTableRow)indElem.parentElement));
                    
            }
            // Not chained to the cell branch above: the caret in a cell's own text has that cell
            // as its parent, and Tab must still move from it (keypress never sees Tab).
            if (elemEvent.keyCode == (int)Keys.Tab)
            {
                // Tab in a table moves between cells through CurrentTable; elsewhere Tab indents
                // and Shift+Tab outdents.
                if (selectedItem == SelectedItem.Table) {
                    // CurrentTable moves to the next cell, or to the previous one when Shift is
                    // down.
                    currentTable.TabPressed(elemEvent.ShiftKey);
                }
                else
                    Doc.execCommand(elemEvent.ShiftKey ? "Outdent" : "Indent", false, null);
            }

            else if (elemEvent.keyCode == (int)Keys.S && elemEvent.CtrlKey) //Save Backup
            {
                // Ctrl+S runs the same save as the menu entry, with no sender or arguments.
                compose.autoSaveClass.saveToolStripMenuItem_Click(null, null);
            }
        }

        /// <summary>
        /// Key Press Handler for Keyboard shortcuts
        /// </summary>
        private void m_docelemevents_elemonkeypress(object sender, HTMLElementEventArgs e)
        {
            // Key press handles Ctrl shortcuts and Tab before the browser acts on them.
            IHTMLEventObj elemEvent = e.EventObj;

            // Same timer restart as key up, so holding a key keeps postponing the spell check and
            // the autosave.
            StartStopTimers(); 

            // GetParentElementAndRange fills the static parEl and range; when it fails nothing
            // else is done for this key.
            if (!ParentElementAndRange.GetParentElementAndRange(Doc))
                return;

            // selectedItem is recomputed from the caret's ancestors, just as key up does.
            if (LoopParentElementsForTag(ParentElementAndRange.parEl, "td"))
                selectedItem = SelectedItem.Table;
            else
                selectedItem = SelectedItem.None;

            if (elemEvent.CtrlKey)
            {
                // With Ctrl held a letter arrives as its position in the alphabet: F is the sixth
                // letter, so Ctrl+F has code 6 and opens the find panel with focus in its text
                // box.
                if (elemEvent.keyCode == 6) //Ctrl F
                {
                    compose.FindPanel.Visible = true;

                    compose.FindTextBox.Focus();
                }
                // V is the 22nd letter. A null event sends the paste handler down its bitmap path;
                // text and HTML still reach it through the browser's own paste event.
                if (elemEvent.keyCode == 22) //Ctrl V
                {
                    m_docelemevents_elemonpaste(null, null);
                }
            }

            // Code 9 is Tab. Shift+Tab moves back a cell in a table and outdents elsewhere; the
            // Shift case is checked first because plain Tab shares the code.
            if (elemEvent.ShiftKey && elemEvent.keyCode == 9)
            {
                if (selectedItem == SelectedItem.Table)
                    currentTable.TabPressed(elemEvent.ShiftKey);
                else
                    Doc.execCommand("Outdent", false, null);
            }
            else if (elemEvent.keyCode == 9)
            {
                if (selectedItem == SelectedItem.Table)
                    currentTable.TabPressed(elemEvent.ShiftKey);
                else
                    Doc.execCommand("Indent", false, null);
            }
        }

        /// <summary>
        /// Handles Mouse Clicks to update the toolbar statuses
        /// </summary>
        private void m_docelemevents_elemonclick(object sender, HTMLElementEventArgs e)
        {
            // A click restarts the timers, refreshes the toolbar icons and ends any Ctrl drag
            // selection.
            StartStopTimers(); 
            this.iconStatus.UpdateIconStates();            
            ClickAndDragStarted = false;
        }

        /// <summary>
        /// Handles When the user clicks (ie, selects an image),
        /// or clicks and ctrl over a table cell
        /// </summary>
        private void m_docelemevents_elemonmousedown(object sender, HTMLElementEventArgs e)
        {
            // The icon states are refreshed for every button, the right button included.
            this.iconStatus.UpdateIconStates();

            // Button 2 is the right button in the browser's event model. Right-clicks leave the
            // selection state alone, because the context menu handler sets it for the element
            // under the mouse.
            if (e.EventObj.Button != 2)
            {
                StartStopTimers();
                IHTMLEventObj elemEvent = e.EventObj;
                // State is reset first and rebuilt below from what was clicked.
                selectedItem = SelectedItem.None;
                ClickAndDragStarted = false;

                //For Widgets and Images
                if (elemEvent.SrcElement != null)
                {
                    // An image with no caldelin_tokentype attribute counts as a widget here, while
                    // an empty value counts as a plain image.
                    if (elemEvent.SrcElement.tagName.ToLower() == "img")
                    {
                        // The attribute is read raw here, so a missing attribute (null) and an
                        // empty one end up in different branches.
                        var caldelinType = elemEvent.SrcElement.getAttribute("caldelin_tokentype", 0);

                        if (caldelinType != null)
                        {
                            if (caldelinType.ToString().ToLower() == "image" || caldelinType.ToString() == "")
                            {
                                selectedItem = SelectedItem.Image;
                                compose.simpleToolbar.EnableWidget(false);
                                compose.advancedToolbar.EnableWidget(false);
                            }
                            else
                            {
                                selectedItem = SelectedItem.Widget;
                                compose.advancedToolbar.EnablePicture(false);
                                compose.simpleToolbar.EnablePicture(false);
                            }
                        }
                        else
                        {
                            selectedItem = SelectedItem.Widget;
                            compose.advancedToolbar.EnablePicture(false);
                            compose.simpleToolbar.EnablePicture(false);
                        }
                        SelectedImage = elemEvent.SrcElement;
                        compose.DisableButtonsOnImgSelect(true);
                    }

                    else
                    {
                        // Clicking any element other than an image restores the picture and widget
                        // buttons that an image selection had disabled.
                        selectedItem = SelectedItem.None;
                        compose.simpleToolbar.EnablePicture(true);
                        compose.advancedToolbar.EnablePicture(true);
                        compose.simpleToolbar.EnableWidget(true);
                        compose.advancedToolbar.EnableWidget(true);
                        compose.DisableButtonsOnImgSelect(false);
                    }

                }
                else
                    selectedItem = SelectedItem.None;

                //Clicking on a row within a table and/or starting drag select
                if(elemEvent.SrcElement.id != null && elemEvent.SrcElement.parentElement.offsetParent.id.Contains("CaldelinHTMLTable")) {
                    // Only tables whose id contains "CaldelinHTMLTable" take part in cell
                    // selection. With Ctrl or Shift the click starts a drag selection: the text
                    // selection is cleared and the cell is marked with the 1D7CF2 border. The
                    // handler then returns so the plain-click code below does not clear the marks.
                    if (elemEvent.CtrlKey || elemEvent.ShiftKey)
                    {
                        // The drag state lets mouse over keep adding cells while the modifier is
                        // held. Unselect drops the browser's text selection so that only the
                        // marked cells count.
                        ClickAndDragStarted = true;
                        Doc.execCommand("Unselect", false, null);
                        if (elemEvent.SrcElement.parentElement.offsetParent.id != currentTable.TableName)
                            currentTable = new Table.CurrentTable(elemEvent.SrcElement.parentElement.offsetParent.id, elemEvent.SrcElement.parentElement.offsetParent as IHTMLTable, (mshtml.IHTMLTableCell)elemEvent.SrcElement, (IHTMLTableRow)elemEvent.SrcElement.parentElement, this);
                        else
                            currentTable.AssignRowAndCell((mshtml.IHTMLTableCell)elemEvent.SrcElement, (IHTMLTableRow)elemEvent.SrcElement.parentElement);

                        selectedItem = SelectedItem.Table;
                        // The marking colour here is the one the context menu checks before it
                        // enables Merge.
                        currentTable.Curcell.borderColor = "1D7CF2";
                        currentTable.CtrlClicked();
                        return;
                    }
                }

                // A plain click inside a tagged table makes the table current and clears any cells
                // marked by an earlier Ctrl or Shift selection.
                if (elemEvent.SrcElement.id != null && elemEvent.SrcElement.offsetParent.id.Contains("CaldelinHTMLTable"))
                {
                    if (elemEvent.SrcElement.parentElement.offsetParent.id != currentTable.TableName)
                        currentTable = new Table.CurrentTable(elemEvent.SrcElement.parentElement.offsetParent.id, elemEvent.SrcElement.parentElement.offsetParent as IHTMLTable, (mshtml.IHTMLTableCell)elemEvent.SrcElement, (IHTMLTableRow)elemEvent.SrcElement.parentElement, this);
                    else
                        currentTable.AssignRowAndCell((mshtml.IHTMLTableCell)elemEvent.SrcElement, (IHTMLTableRow)elemEvent.SrcElement.parentElement);

                    selectedItem = SelectedItem.Table;
                    currentTable.ClearSelectedCells();
                }
            }
        }


        #endregion Editor Selection Event Handlers

        #region Editor Events

        /// <summary>
        /// Runs when the control has loaded onto the form,
        /// used to assign events to actions
        /// </summary>
        private void Editor_Load(object sender, EventArgs e)
        {
            // Everything in Load runs inside one try, so a failure is only logged and leaves the
            // editor without its handlers or design mode.
            try
            {
                // The browser raises its own drag and drop events, in screen coordinates,
                // alongside the DOM drop events of the document.
                cEXWB1.WBDragDrop += new WBDropEventHandler(cEXWB1_WBDragDrop);
                cEXWB1.RegisterAsBrowser = true;
                cEXWB1.RegisterForInternalDragDrop = true;
                // These handlers only start firing after DocumentComplete connects the sink to the
                // document element.
                m_docelemevents.elemonclick += new HTMLElementEventHandler(m_docelemevents_elemonclick);
                m_docelemevents.elemonkeyup += new HTMLElementEventHandler(m_docelemevents_elemonkeyup);
                m_docelemevents.elemoncontextmenu += new HTMLElementEventHandler(m_docelemevents_elemoncontextmenu);
                m_docelemevents.elemonkeypress += new HTMLElementEventHandler(m_docelemevents_elemonkeypress);
                m_docelemevents.elemonmousedown += new HTMLElementEventHandler(m_docelemevents_elemonmousedown);
                m_docelemevents.elemonmouseover += new HTMLElementEventHandler(m_docelemevents_elemonmouseover);
                m_docelemevents.elemonpaste += new HTMLElementEventHandler(m_docelemevents_elemonpaste);
                m_docelemevents.elemondragenter += new HTMLElementEventHandler(m_docelemevents_elemondragenter);                
                m_docelemevents.elemondragstart += new HTMLElementEventHandler(m_docelemevents_elemondragstart);
                m_docelemevents.elemondrop += new HTMLElementEventHandler(m_docelemevents_elemondrop);
                m_docelemevents.elemondragover += new HTMLElementEventHandler(m_docelemevents_elemondragover);
                m_docelemevents.elemondragleave += new HTMLElementEventHandler(m_docelemevents_elemondragleave);
                m_docelemevents.elemonmousemove +=new HTMLElementEventHandler(m_docelemevents_elemonmousemove);

                // Both this and the DOM dragenter handler capture the foreground window, so
                // whichever sees the drag first records where it came from.
                cEXWB1.WBDragEnter += new WBDragEnterEventHandler(cEXWB1_WBDragEnter);
                this.AllowDrop = true;
                this.DragLeave += new EventHandler(Editor_DragLeave);
                this.DragOver += new DragEventHandler(Editor_DragOver);

                // The control sits at the top left corner of its parent.
                this.Left = 0;
                this.Top = 0;
                // The blank page has to be loaded before design mode can be switched on; DoEvents
                // pumps messages so that the navigation and the mode change take effect before
                // Load returns.
                cEXWB1.NavToBlank();
                cEXWB1.SetDesignMode("on");
                Application.DoEvents();
            }
            catch (Exception x)
            {
                Caldelin.DebugLog.Write("Error in Editor_Load\r\n" + x.ToString());
            }
        }

        private void m_docelemevents_elemonmousemove(object sender, HTMLElementEventArgs e)
        {
            // An HTML drop leaves AfterDrop set. The first mouse move inside the document
            // afterwards adds the publish context's source citation as a paragraph and clears the
            // flag, so the citation goes in only once.
            if (AfterDrop)
            {
                // With AfterDrop still true, PasteIntoSelection first collapses the range to its
                // end, so the citation follows the dropped content instead of replacing it.
                PasteIntoSelection("<p>" + compose.pctx.SourceCitation + "</P>", null);
                AfterDrop = false;
            }
        }

        private void m_docelemevents_elemondragstart(object sender, HTMLElementEventArgs e)
        {
            // Marks the drag as coming from inside the editor, so the drop handlers treat it as a
            // move.
            InternalDrag = true;
        }

        private void m_docelemevents_elemondragleave(object sender, HTMLElementEventArgs e)
        {
            // Leaving the document turns an internal drag into an external one; dropping it back
            // in later takes the outside data path.
            InternalDrag = false;
        }

        private void m_docelemevents_elemondragover(object sender, HTMLElementEventArgs e)
        {
                     
        }

        private void m_docelemevents_elemondrop(object sender, HTMLElementEventArgs e)
        {
            // Drops that started inside the document are left to the browser's own move, apart
            // from the flag reset at the end.
            if (!this.InternalDrag)
            {
                // The dataTransfer object only exposes the underlying COM data object through
                // IServiceProvider; it is asked for IDataObject and wrapped as a Windows Forms
                // DataObject so that the custom formats can be read.
                IHTMLEventObj2 evt = e.EventObj as IHTMLEventObj2;

                IfacesEnumsStructsClasses.IServiceProvider svc = evt.dataTransfer as IfacesEnumsStructsClasses.IServiceProvider;
                if (svc != null)
                {
                    IntPtr ptr = IntPtr.Zero;
                    svc.QueryService(ref Iid_Clsids.IID_IDataObject, ref Iid_Clsids.IID_IDataObject, out ptr);
                    object comObject = System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(ptr);
                    System.Runtime.InteropServices.ComTypes.IDataObject comDataObject = comObject as System.Runtime.InteropServices.ComTypes.IDataObject;
                    DataObject dataObj = new DataObject(comDataObject);

                    // The format names decide the branch below, checked in this order: label,
                    // attachment, HTML, then a file list.
                    string[] Formats = dataObj.GetFormats(false);
                    String text = string.Empty;

                    // The caret is moved to the drop point first, so that anything inserted
                    // through the selection lands where the mouse was released.
                    IHTMLTxtRange htxt = ((IHTMLBodyElement)this.Doc.body).createTextRange();

                    htxt.moveToPoint(e.EventObj.X, e.EventObj.Y);
                    htxt.select();

                    if (Formats.Contains("LabelDataObject"))
                    {
                        // The browser's default drop is cancelled for labels, whether or not
                        // anything is inserted for them.
                        e.AllowDefault = false;
                        var labelData = dataObj.GetData("LabelDataObject") as LabelDataObject;
                        String labelName = labelData.Label.FullName;

                        // The label's full name is trimmed and wrapped in double brackets; a name
                        // starting with "::" or "+:" becomes "[[::…]]" or "[[+:…]]" and is
                        // inserted as a link span. Names starting otherwise match neither test,
                        // and nothing is inserted.
                        labelName = labelName.Trim();
                        labelName = "[[" + labelName + "]]";
                        bool foundMatch = false;
                        bool publishLink = false;
                        bool published = false;
                        if (labelName.StartsWith("[[::") || labelName.StartsWith("[[+:"))
                        {
                            if (labelName.EndsWith("]]"))
                            {
                                foundMatch = true;
                                publishLink = true;
                            }
                        }

                        if (labelName.StartsWith("<span caldelin:rs=\"[[::") || labelName.StartsWith("<span caldelin:rs=\"[[+:"))
                        {
                            if (labelName.EndsWith("</span>"))
                            {
                                foundMatch = true;
                                publishLink = false;
                            }
                        }

                        // The walk starts at the element under the drop point and climbs through
                        // its ancestors, remembering SPAN and FONT wrappers, until it reaches the
                        // first block-level P, DIV, LI or BODY, where the label goes.
                        if (foundMatch)
                        {
                            IHTMLElement myParent = Doc.elementFromPoint(e.EventObj.X, e.EventObj.Y);
                            IHTMLElement spanEl = null;
                            IHTMLElement fontEl = null;

                            while (myParent != null && !published)
                            {
                                switch (myParent.tagName.ToUpper())
                                {
                                    case "SPAN":
                                        spanEl = myParent;
                                        break;

                                    case "FONT":
                                        fontEl = myParent;
                                        break;

                                    case "P":
                                    case "DIV":
                                    case "LI":
                                    case "BODY":
                                        {
                                            String dataToPaste = labelName;

                                            if (publishLink)
                                            {
                                                // The link target is the label after
                                                // StringUtil.RemoveChars with a quote and a space;
                                                // the visible text keeps the label as it was. The
                                                // blue colour set here is the one
                                                // CursorChildrenObjects counts as a label span.
                                                String href = StringUtil.RemoveChars(labelName, "\" ");

                                                dataToPaste = "<span caldelin:rs=\"" + href
                                                    + "\" contentEditable=false style=\"color: #0046d6;\">&nbsp;" + labelName + "</span>";
                                            }
                                            // With a FONT wrapper, the label is only inserted when
                                            // that font's outer HTML is as long as the block's
                                            // inner HTML, that is, when the font wraps the whole
                                            // block; otherwise nothing goes in. With a SPAN as
                                            // well, the label goes at the end of the span.
                                            if (spanEl != null && fontEl != null)
                                            {
                                                if (fontEl.outerHTML.Length == myParent.innerHTML.Length)
                                                    spanEl.insertAdjacentHTML("beforeEnd", dataToPaste);
                                            }
                                            else if (fontEl != null)
                                            {
                                                if (fontEl.outerHTML.Length == myParent.innerHTML.Length)
                                                fontEl.insertAdjacentHTML("beforeEnd", dataToPaste);   
                                        
                                            }
                                            else
                                                myParent.insertAdjacentHTML("beforeEnd", dataToPaste);
                                            // Setting published ends the walk after the first
                                            // block element, whether or not the length test let
                                            // the label in.
                                            published = true;
                                        }                                 
                                        break;
                                }

                                myParent = myParent.parentElement;
                            }
                        }
                    }
                    else if (Formats.Contains("AttachmentDataObject"))
                    {
                        // Attachments dragged from the attachments list are already attached, so
                        // an image one is only inserted; any other type only gets a status
                        // message.
                        var attachmentData = dataObj.GetData("AttachmentDataObject") as TIP.Types.IAttachmentDataObject;

                        if (CheckFileIsImage(attachmentData.Att.Path))
                        {
                            insertImage(attachmentData.Att.Path);
                        }
                        else
                        {
                            compose.StatusStripText.Text = "The file you selected was not an image";
                        }

                        e.AllowDefault = false;
                    }
                    else if (Formats.Contains(DataFormats.Html))
                    {
                        // HTML from outside is published as an IE publish from the window captured
                        // at drag enter. The default drop is not cancelled here, so the browser
                        // still inserts the dropped HTML itself.
                        WindowInfo lastwindow = this.lastKnownWindow;
                        String html = (String)dataObj.GetData("HTML Format");
                        
                        string url = cleanHtml.GetValueFromClipboardData(html, "SourceURL");
                               
                        compose.pctx.BeginPublish(lastwindow, Caldelin.PublishType.IE);

                        compose.pctx.CompletePublish();
                        Application.DoEvents();
                        // Setting AfterDrop makes the next mouse move add the source citation
                        // after the dropped content.
                        AfterDrop = true;
                    }
                    else if (dataObj.ContainsFileDropList())
                    {
                        // Only the first dropped file is copied into the autosave folder and
                        // attached, whatever its type; it is inserted only when its extension is
                        // an image one.
                        StringCollection droppedFiles = dataObj.GetFileDropList();
                        var path = FileCopyAndAttach(droppedFiles[0]);

                        if (CheckFileIsImage(path))
                        {
                            insertImage(path);
                        }

                        e.AllowDefault = false;
                    }
                }
            }

            // Reset after every drop, internal or not, so the next drag starts clean.
            this.InternalDrag = false;
        }

        private void m_docelemevents_elemondragenter(object sender, HTMLElementEventArgs e)
        {
            // At drag enter the foreground window is still the application the drag came from; a
            // drop of HTML later uses it to find the source.
            this.lastKnownWindow = WindowUtil.GetForegroundWindowInfo();
        }

        private void m_docelemevents_elemonmouseover(object sender, HTMLElementEventArgs e)
        {
            IHTMLEventObj elemEvent = e.EventObj;

            // Mouse over only extends a cell selection that a Ctrl or Shift mouse down started in
            // a tagged table, and only while the modifier is still held.
            if(this.ClickAndDragStarted == true && elemEvent.SrcElement.id != null && elemEvent.SrcElement.offsetParent.id.Contains("CaldelinHTMLTable")) {
                if (elemEvent.CtrlKey || elemEvent.ShiftKey) {
                    Doc.execCommand("Unselect", false, null);
                    selectedItem = SelectedItem.Table;
                        
                    // As the mouse crosses into another table, that table becomes the current one
                    // with the entered cell.
                    if (elemEvent.SrcElement.parentElement.offsetParent.id != currentTable.TableName)
                        currentTable = new Table.CurrentTable(elemEvent.SrcElement.parentElement.offsetParent.id, elemEvent.SrcElement.parentElement.offsetParent as IHTMLTable, (mshtml.IHTMLTableCell)elemEvent.SrcElement, (IHTMLTableRow)elemEvent.SrcElement.parentElement, this);
                    else
                        currentTable.AssignRowAndCell((mshtml.IHTMLTableCell)elemEvent.SrcElement, (IHTMLTableRow)elemEvent.SrcElement.parentElement);

                    // Each cell the mouse enters gets the marking border, and CtrlDrag lets the
                    // table extend its selection to it.
                    currentTable.Curcell.borderColor = "1D7CF2";
                    currentTable.CtrlDrag();
                }  
            }
        }

        /// <summary>
        /// Runs once the browser has loaded a document, hooks up the
        /// document services and events and fills in the published content
        /// </summary>
        public void cEXWB1_DocumentComplete(object sender, DocumentCompleteEventArgs e)
        {
            try
            {
                Caldelin.DebugLog.Write("Made it to document complete");
                // The services and Doc are taken again on every load, because each navigation,
                // including the reload in LoadHTMLFix, produces a new document.
                IHTMLDocument4 doc4 = cEXWB1.WebbrowserObject.Document as IHTMLDocument4;
                m_pDisplayServices = doc4 as IDisplayServices;
                m_pMarkupServices = doc4 as IMarkupServices;
                Doc = cEXWB1.WebbrowserObject.Document as IHTMLDocument2;

                // The charset is set only when it differs, keeping the document in UTF-8, the
                // encoding the clipboard HTML path and SaveHTMLForLoad's meta tag use.
                if (Doc.charset != "utf-8")
                    Doc.charset = "utf-8";

                // fontInfo, both colour palettes and the autosave object hold on to the document,
                // so they are all pointed at the new one.
                AssignFontDoc();
                compose.HighlightColPalette.Doc = Doc;
                compose.FontColPalette.Doc = Doc;
                compose.autoSaveClass.doc = Doc;

                // If the browser has no document, the event sink stays disconnected and no content
                // is loaded.
                IWebBrowser2 browser = cEXWB1.WebbrowserObject;
                if (browser == null || browser.Document == null)
                    return;

                htmledit.DOM = browser.Document;
                // Connecting to the document element means events from every element in the page
                // bubble up to the handlers attached in Editor_Load.
                if (htmledit.Document3 != null && htmledit.Document3.documentElement != null)
                    m_docelemevents.ConnectToHtmlElementEvents(htmledit.Document3.documentElement);

                // pubData describes the content this window was opened with; it is set to null at
                // the end, so later loads of the same browser do not repeat the work.
                if (compose.pubData != null)
                {
                    Caldelin.DebugLog.Write("The pubData.Source was:" + compose.pubData.Source.ToString());
                    if (compose.pubData.Content != null)
                        Caldelin.DebugLog.Write("The pubData.Content was:" + compose.pubData.Content);

                    // Content from an edit gets its base and stylesheet first, so that relative
                    // links resolve against the original page, and then its label paragraphs are
                    // rebuilt.
                    if (compose.pubData.Source == PublishSource.Edit)
                    {
                        NavigateToURLfromEdit(compose.pubData.URL);
                        Doc.body.innerHTML = compose.pubData.Content;
                        FixLabelsFromEdit();
                    }
                    else if (compose.pubData.Source == PublishSource.Comment)
                    {
                        Doc.body.innerHTML = compose.pubData.Content;
                    }
                    else if (compose.pubData.Source == PublishSource.Outlook)
                    {
                        // Outlook content is cleaned like Word content, published as Office, and
                        // its temporary file at URL is deleted.
                        Doc.body.innerHTML = compose.pubData.Content;
                        cleanWord.CleanWord(compose.pubData.URL, compose.pubData.FromSelection);
                        PCTX.BeginPublish("", Caldelin.PublishType.Office);
                        Caldelin.DebugLog.Write("Deleting the file " + compose.pubData.URL);
                        if (File.Exists(compose.pubData.URL))
                            File.Delete(compose.pubData.URL);
                    }
                    else if (compose.pubData.Source == PublishSource.Excel)
                    {
                        // Excel content is cleaned with no file and with the from-selection flag
                        // set.
                        Doc.body.innerHTML = compose.pubData.Content;
                        cleanWord.CleanWord("", true);
                    }

                    // This starts a new if chain, so the sources handled above reach it too and
                    // simply match none of the branches below.
                    if (compose.pubData.Source == PublishSource.PowerPoint)
                    {
                        Doc.body.innerHTML = compose.pubData.Content;
                        // With SlideNum 0 every file in the folder is inserted, by name. Otherwise the
                        // first five characters of each file name are dropped and the rest is
                        // parsed as the slide number; for example, a five-letter prefix followed
                        // by 12 matches SlideNum 12.
                        string[] slideFiles = Directory.GetFiles(compose.pubData.FolderPath);
                        // Sorting ignores case, so slide files are inserted in name order; names
                        // without leading zeros sort as text, putting slide 10 before slide 2.
                        Array.Sort(slideFiles, StringComparer.OrdinalIgnoreCase);
                        try
                        {
                            if (compose.pubData.SlideNum == 0)
                            {
                                foreach (string slideFile in slideFiles)
                                {
                                    string attachedPath = FileCopyAndAttach(slideFile);
                                    insertImage(attachedPath);
                                }
                            }
                            else
                            {
                                foreach (string slideFile in slideFiles)
                                {
                                    // A file name shorter than five characters or with a
                                    // non-numeric remainder throws, which is logged by the catch
                                    // below and skips all remaining files.
                                    if (Convert.ToInt32(Path.GetFileNameWithoutExtension(slideFile).Remove(0, 5)) == compose.pubData.SlideNum)
                                    {
                                        string attachedPath = FileCopyAndAttach(slideFile);
                                        insertImage(attachedPath);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Caldelin.DebugLog.Write("Powerpoint Excpetion found in DocumentComplete:" + ex.ToString());
                        }
                        // The slide folder is deleted even when inserting failed, because the
                        // catch above swallows the error.
                        Directory.Delete(compose.pubData.FolderPath, true);
                    }
                    else if (compose.pubData.Source == PublishSource.Word)
                    {
                        // Word content follows the same clean, publish and delete steps as
                        // Outlook.
                        Doc.body.innerHTML = compose.pubData.Content;
                        cleanWord.CleanWord(compose.pubData.URL, compose.pubData.FromSelection);
                        PCTX.BeginPublish("", Caldelin.PublishType.Office);
                        if (File.Exists(compose.pubData.URL))
                            File.Delete(compose.pubData.URL);
                    }
                    else if (compose.pubData.Source == PublishSource.IE && !PubFromIEComplete)
                    {
                        // The flag is set before the publish, so a reload started during the
                        // publish does not run this branch again.
                        PubFromIEComplete = true;
                        // The page's body, as the IE handler gives it, is what the publish cleans.
                        Doc.body.innerHTML = compose.pubData.Content;
                        // The publish is started with the page URL as its source before the
                        // cleaner processes the body.
                        PCTX.BeginPublish(compose.pubData.URL, Caldelin.PublishType.Web);
                        cleanHtml.ProcessPublish();
                    }
                    else if (compose.pubData.Source == PublishSource.File)
                    {
                        // LoadHTMLFix reloads and pumps messages, so pubData is consumed first, or
                        // the nested DocumentComplete would load the same file again.
                        string content = compose.pubData.Content;
                        compose.pubData = null;
                        LoadHTMLFix(content);
                    }
                    else if (compose.pubData.Source == PublishSource.ScreenCapture)
                    {
                        // A screen capture is already an attachment, so its file only has to be
                        // inserted.
                        insertImage(compose.pubData.Attachment.Path);
                    }

                    // Clearing pubData marks the content as consumed.
                    compose.pubData = null;
                }
                else
                    NavigateToURLfromEdit("");
            }
            catch (Exception x)
            {
                // Any failure skips the rest of this load's setup, and it is only logged.
                Caldelin.DebugLog.Write("error in _cEXWB1_DocumentComplete\r\n" + x.ToString());
            }
        }

        /// <summary>
        /// Takes only the display services from the document, without the markup services or Doc.
        /// </summary>
        private void cEXWB1_DocumentCompleteEX(object sender, DocumentCompleteExEventArgs e)
        {
            Caldelin.DebugLog.Write("Made it to document complete");
            IHTMLDocument4 doc4 = cEXWB1.WebbrowserObject.Document as IHTMLDocument4;
            m_pDisplayServices = doc4 as IDisplayServices;
        }

        private void Editor_DragOver(object sender, DragEventArgs e)
        {
        }

        private void Editor_DragLeave(object sender, EventArgs e)
        {
        }

        private void cEXWB1_WBDragEnter(object sender, WBDragEnterEventArgs e)
        {
            // Same capture as the DOM dragenter handler, for drags the browser reports itself.
            this.lastKnownWindow = WindowUtil.GetForegroundWindowInfo();
        }

        #endregion Editor Events

        #region Browser Clipboard Paste Intercept       

        #region ControlInterface

        /// <summary>
        /// The Win32 clipboard and global memory functions read the raw bytes of the registered
        /// "HTML Format", which keeps the header with SourceURL and the fragment markers that the
        /// cleaning below relies on.
        /// </summary>
        [DllImport("user32.dll", SetLastError=true)]
        static extern IntPtr GetClipboardData(uint uFormat);

        [DllImport("user32.dll", SetLastError = true)]
        static extern bool OpenClipboard(IntPtr hWndNewOwner);

        [DllImport("user32.dll", SetLastError = true)]
        static extern bool CloseClipboard();

        [DllImport("user32.dll", SetLastError = true)]
        static extern uint RegisterClipboardFormatA(String lpszFormat);

        [DllImport("user32.dll", SetLastError = true)]
        static extern bool IsClipboardFormatAvailable(uint format);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern uint GlobalSize(IntPtr hMem);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr GlobalUnlock(IntPtr hMem);

        #endregion ControlInterface


        /// <summary>
        /// Has two paths. A null event (Ctrl+V from keypress) saves a clipboard bitmap, if there is
        /// one, as an attached PNG and inserts it. A real paste event cleans the clipboard HTML,
        /// inserts it, and cancels the browser's own paste.
        /// </summary>
        public void m_docelemevents_elemonpaste(object sender, HTMLElementEventArgs e)
        {

            // Only the Ctrl+V key press passes a null event; it handles a bitmap on the clipboard
            // and leaves everything else to the browser's paste event.
            if (e == null)
            {
                Clipboard.GetDataObject();
                // GetData returns null when no bitmap is on the clipboard, and the cast lets that
                // null through.
                Bitmap bitmap = (Bitmap)Clipboard.GetDataObject().GetData(DataFormats.Bitmap);
                // Text or HTML goes through the browser's paste event instead.
                if (bitmap == null)
                    return;


                // The file name counter steps by two, so the candidates are copiedImage[0].png,
                // copiedImage[2].png and so on; with [0] and [2] present the image is saved as
                // copiedImage[4].png.
                int num = 0;
               
                while (File.Exists(AutoSave.AutoSavePath + "copiedImage[" + num + "].png"))
                {
                    num++; num++;
                }

                String newFilename = AutoSave.AutoSavePath + "copiedImage[" + num + "].png";

                // The encoder is given a quality of 100.
                System.Drawing.Imaging.Encoder myEncoder = System.Drawing.Imaging.Encoder.Quality;

                EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, Convert.ToInt64(100));

                EncoderParameters myEncoderParameters = new EncoderParameters(1);

                myEncoderParameters.Param[0] = myEncoderParameter;

                ImageCodecInfo[] myImageCodecInfoArray = ImageCodecInfo.GetImageEncoders();

                // The bitmap is saved with the encoder at position 4 of the installed encoder
                // list.
                bitmap.Save(newFilename, myImageCodecInfoArray[4], myEncoderParameters);
                // The saved file becomes a user-added attachment; the image is inserted only when
                // Add returns an attachment.
                Attachment att = AttachmentControl.Attachments.Add(newFilename, AttachmentSource.UserAdded);

                IHTMLElement img = Doc.createElement("IMG");

                // The token type "image" makes the mouse and context menu handlers treat this
                // element as a plain image rather than a widget.
                img.setAttribute("caldelin_tokentype", "image", 0);
                IHTMLImgElement imgElem = img as IHTMLImgElement;
                imgElem.src = newFilename;
                imgElem.name = newFilename;

                // The file is read back to get its pixel size, and Format.ImageSize derives the
                // display height and width written to the element.
                System.Drawing.Image image = System.Drawing.Image.FromFile(newFilename);
                double height = Convert.ToDouble(image.Height);
                double width = Convert.ToDouble(image.Width);
                Format.ImageSize imgSize = new Format.ImageSize(height, width);

                imgElem.height = (int)imgSize.ImageHeight;
                imgElem.width = (int)imgSize.ImageWidth;

                if (att != null)
                {
                    TIP.Types.InlineResource inlineResource = new TIP.Types.InlineResource(newFilename);

                    // In a table the image goes through the table's paste; with an image selected
                    // it goes in a new paragraph after that image; otherwise it replaces the
                    // selection.
                    if (selectedItem == SelectedItem.Table)
                    {
                        var s = currentTable.Curcell;

                        currentTable.PasteIntoSelection(img.outerHTML, img);
                    }
                    else if (selectedItem == SelectedItem.Image)
                    {
                        InsertHTMLAdjacentObject(this.SelectedImage, img, false);
                    }             
                    else
                        PasteIntoSelection(img.outerHTML, img);

                    // cloc is set from the inline resource after the HTML is in the page.
                    Application.DoEvents(); //Very Important because it signifies that
                    //the html has been inserted
                    att.cloc = inlineResource.LocalSrc;
                }

            }

            else // Use this when the user selects, copies and pastes using ctrl + v or
            {    //Edit -> paste, also used in autosave file to stick in attachments

                // The real paste event path reads the clipboard itself and cancels the browser's
                // paste at the end.
                IHTMLEventObj elemEvent = e.EventObj;

                string pasteFormat = "";

                try
                {
                    // Registering an existing format name returns its id, so this gets the id of
                    // the shared HTML clipboard format.
                    uint CF_HTML = RegisterClipboardFormatA("HTML Format");
                    // The format is checked before opening the clipboard, so with no HTML on it
                    // pasteFormat stays empty and the plain text path is taken further down.
                    if (IsClipboardFormatAvailable(CF_HTML) && OpenClipboard(this.Handle))
                    {
                        if (IsClipboardFormatAvailable(CF_HTML))
                        {
                            // The clipboard memory is locked, copied out whole at its global size
                            // and decoded as UTF-8, the encoding this clipboard format uses, then
                            // unlocked and the clipboard closed.
                            IntPtr hglb = GetClipboardData(CF_HTML);
                            IntPtr text = GlobalLock(hglb);
                            uint maxsize = GlobalSize(hglb);
                            byte[] textarray = new byte[maxsize];
                            System.Runtime.InteropServices.Marshal.Copy(text, textarray, 0, (int)maxsize);
                            pasteFormat = System.Text.Encoding.UTF8.GetString(textarray);
                            GlobalUnlock(hglb);
                            CloseClipboard();
                        }
                    }
                }
                catch (Exception exception)
                {
                    Caldelin.DebugLog.Write("Error in TIP.UI.Editor.m_docelemevents_elemonpaste," + exception);
                }

                if (cleanHtml == null)
                    cleanHtml = new CleanHtml(this);

                string url = null;
                bool isUrl = false;
                try
                {
                    // SourceURL from the clipboard header names the page the HTML was copied from;
                    // it becomes the publish source.
                    url = cleanHtml.GetValueFromClipboardData(pasteFormat, "SourceURL");
                }
                catch (Exception exception)
                {
                    Caldelin.DebugLog.Write("Error in TIP.UI.Editor.m_docelemevents_elemonpaste," + exception);
                }
                try
                {
                    // Clipboard text with no space after trimming counts as a single token, such
                    // as a URL or one word.
                    string txt = (string)Clipboard.GetData(DataFormats.Text);
                    if (txt != null)
                    {
                        if (txt.Trim().IndexOf(' ') == -1)
                            isUrl = true;
                    }
                }
                catch (Exception exception)
                {
                    Caldelin.DebugLog.Write("Exception thrown: " + exception.ToString() + " Message is: " + exception.Message
                    + " StackTrace is: " + exception.StackTrace);
                }
                

                // A single token pasted without Shift, or HTML whose source is about:blank,
                // returns without cancelling, so the browser does its own paste.
                if ((isUrl && !elemEvent.ShiftKey) || url == "about:blank")
                    return;

                cleanHtml.inPublish_ = true;
                string clipboardData;
                // pasteFormat is empty when no HTML was on the clipboard; the plain text is then
                // pasted as it is.
                if (pasteFormat != "")
                {
                    // HTML containing the Word namespace is cleaned as Word HTML, and everything
                    // before the first "<" is dropped, which removes the clipboard header lines.
                    if (pasteFormat.Contains("xmlns:w=\"urn:schemas-microsoft-com:office:word\"")) //From a Word Document
                    {
                        clipboardData = cleanWord.FixEntities(cleanWord.CleanWordHtml(pasteFormat));
                        clipboardData = clipboardData.Remove(0, clipboardData.IndexOf("<"));
                    }
                    else
                    {
                        // Other HTML keeps only the part between the fragment markers, loses
                        // leading new lines and surrounding space, and a fragment of bare table
                        // columns is wrapped back into a table.
                        clipboardData = RemoveHtmlFragments(pasteFormat); //Get the stuff between the <!--StartFragment--> tags
                        clipboardData = StringExtensions.RemoveLeadingNewLines(clipboardData).Trim();
                        clipboardData = CheckForBrokenTable(clipboardData);
                        // The style block of the copied page is added to the editor's head, so
                        // that class names from pasted spreadsheet cells still have their rules.
                        GetExcelStyle(pasteFormat);   
                    }
                   
                    
                }
                else
                    clipboardData = Clipboard.GetText();


                IHTMLElement inputElement = Doc.createElement("DIV");

                inputElement.innerHTML = clipboardData;             
                    
                // The source citation is pasted after the content, and the trailing paragraph tag
                // leaves the caret in a new paragraph after both.
                PasteIntoSelection(clipboardData + this.compose.pctx.SourceCitation + "<P>", inputElement);
                // The paste is recorded as a publish from the source URL before the browser's own
                // paste is cancelled.
                compose.pctx.BeginPublish(url, PublishType.Paste);
                compose.pctx.CompletePublish();
                e.AllowDefault = false;
            }
        }

        private string GetExcelStyle(string html)
        {
            try
            {
                // Seven is the length of "<style>", so the cut starts right after the opening tag;
                // for "a<style>b" IndexOf gives 1 and the first eight characters go, leaving "b".
                int start = html.IndexOf("<style>") + 7;
                html = html.Remove(0, start);
                html = html.DeleteAfter("</style>");

                // The "<!--" opener and the "--!>" sequence are removed from the style text before
                // it becomes CSS.
                html = html.Replace("<!--", "");
                html = html.Replace("--!>", "");

                // A new style sheet is created and appended to the head on every call, so each
                // paste adds one more; any error is swallowed.
                foreach (IHTMLElement entry in (IHTMLElementCollection)Doc.body.parentElement.children)
                {
                    String item = entry.tagName.ToLower();
                    if (item == "head")
                    {
                        IHTMLDOMNode head = entry as IHTMLDOMNode;
                        IHTMLStyleSheet ss = Doc.createStyleSheet("", 0);
                        ss.cssText = html;

                        head.appendChild(ss as IHTMLDOMNode);
                    }
                }
            }
            catch (Exception)
            {
            }
            return html;
        }

        private String RemoveHtmlFragments(String s)
        {
            try {
                // Twenty is the length of "<!--StartFragment-->", so the cut ends right after the
                // start marker.
                int pos = s.IndexOf("<!--StartFragment-->");
                s = s.Remove(0, pos + 20);

                pos = s.IndexOf("<!--EndFragment-->");
                // Everything from the end marker on is removed. If this step throws, the catch
                // returns the text as far as it got.
                s = s.Remove(pos);
            }
            catch { }

            return s;
        }

        private String CheckForBrokenTable(String s)
        {
            try {
                // Copied table columns can arrive as a fragment that starts with a col tag;
                // wrapping it gives "<table><col …>…</table>", which the browser can parse as a
                // table.
                if (s.StartsWith("<col"))
                {
                    s = s.Insert(0, "<table>");
                    s = s.Insert(s.Length, "</table>");
                }
            }
            catch { }

            return s;
        }
        #endregion Browser Clipboard Paste Intercept

        #region Drag and Drop

        /// <summary>
        /// Handles data dropped onto the browser control, from other
        /// applications as well as moving content within the editor
        /// </summary>
        private void cEXWB1_WBDragDrop(object sender, WBDropEventArgs e)
        {
            // The browser's own drop event, the counterpart of the DOM drop handler, with the drop
            // point in screen coordinates.
            cEXWB browser = (cEXWB)sender;

            // External drops are inserted at the drop point; internal ones are moved with cut and
            // paste.
            if (!this.InternalDrag)
            {
                string rtfData = string.Empty;
                // The browser gets focus so that the selection made below is the active one.
                browser.Focus();

                IHTMLDocument2 dropDoc = (IHTMLDocument2)browser.WebbrowserObject.Document;
                IHTMLBodyElement dropBody = (IHTMLBodyElement)dropDoc.body;
                IHTMLTxtRange dropRange = dropBody.createTextRange();
                // The screen point is converted to client coordinates, which moveToPoint and
                // elementFromPoint expect.
                Point dropPoint = browser.PointToClient(e.pt);
                dropRange.moveToPoint(dropPoint.X, dropPoint.Y);
                dropRange.select();

                string[] formats = e.dataobject.GetFormats();

                // Labels are handled exactly as in the DOM drop handler, including the wrapping in
                // double brackets.
                if (formats.Contains("LabelDataObject"))
                {
                    var labelData = e.dataobject.GetData("LabelDataObject") as LabelDataObject;
                    String labelText = labelData.Label.FullName;

                    labelText = labelText.Trim();
                    labelText = "[[" + labelText + "]]";
                    bool isLabel = false;
                    bool asLink = false;
                    bool inserted = false;
                    if (labelText.StartsWith("[[::") || labelText.StartsWith("[[+:"))
                    {
                        if (labelText.EndsWith("]]"))
                        {
                            isLabel = true;
                            asLink = true;
                        }
                    }

                    if (labelText.StartsWith("<span caldelin:rs=\"[[::") || labelText.StartsWith("<span caldelin:rs=\"[[+:"))
                    {
                        if (labelText.EndsWith("</span>"))
                        {
                            isLabel = true;
                            asLink = false;
                        }
                    }

                    if (isLabel)
                    {
                        // Climbs from the element under the drop point to the first P, DIV, LI or
                        // BODY, remembering SPAN and FONT wrappers on the way.
                        IHTMLElement target = Doc.elementFromPoint(dropPoint.X, dropPoint.Y);
                        IHTMLElement spanTarget = null;
                        IHTMLElement fontTarget = null;

                        while (target != null && !inserted)
                        {
                            switch (target.tagName.ToUpper())
                            {
                                case "SPAN":
                                    spanTarget = target;
                                    break;

                                case "FONT":
                                    fontTarget = target;
                                    break;

                                case "P":
                                case "DIV":
                                case "LI":
                                case "BODY":
                                    {
                                        String htmlToInsert = labelText;

                                        if (asLink)
                                        {
                                            // The link target is the label after
                                            // StringUtil.RemoveChars with a quote and a space, as
                                            // in the DOM drop handler.
                                            String linkRef = StringUtil.RemoveChars(labelText, "\" ");

                                            htmlToInsert = "<span caldelin:rs=\"" + linkRef
                                                + "\" contentEditable=false style=\"color: #0046d6;\">&nbsp;" + labelText + "</span>";
                                        }

                                        // The label goes in only when the FONT wrapper covers the
                                        // whole block, and into the SPAN when both wrappers were
                                        // seen.
                                        if (spanTarget != null && fontTarget != null)
                                        {
                                            if (fontTarget.outerHTML.Length == target.innerHTML.Length)
                                                spanTarget.insertAdjacentHTML("beforeEnd", htmlToInsert);
                                        }
                                        else if (fontTarget != null)
                                        {
                                            if (fontTarget.outerHTML.Length == target.innerHTML.Length)
                                                fontTarget.insertAdjacentHTML("beforeEnd", htmlToInsert);
                                        }
                                        else
                                            target.insertAdjacentHTML("beforeEnd", htmlToInsert);

                                        // Ends the walk after the first block element even when
                                        // the length test kept the label out.
                                        inserted = true;
                                    }
                                    break;
                            }

                            target = target.parentElement;
                        }
                    }
                }
                else if (formats.Contains("AttachmentDataObject"))
                {
                    // Only image attachments are inserted; the others only set a status message.
                    var attachmentData = e.dataobject.GetData("AttachmentDataObject") as TIP.Types.IAttachmentDataObject;

                    if (CheckFileIsImage(attachmentData.Att.Path))
                        insertImage(attachmentData.Att.Path);
                    else
                        compose.StatusStripText.Text = "The file you selected was not an image";
                }
                else if (e.dataobject.GetDataPresent(DataFormats.Html, true))
                {
                    try
                    {
                        WindowInfo sourceWindow = this.lastKnownWindow;
                        // The HTML is read straight from the selection in the source IE window,
                        // found through the window handle captured at drag enter. Any failure in
                        // that chain shows the status message instead.
                        IHTMLDocument2 sourceDoc = ((SHDocVw.IWebBrowser2)PCTX.FindIE(sourceWindow.HWnd)).Document as IHTMLDocument2;
                        IHTMLSelectionObject sourceSelection = sourceDoc.selection;
                        IHTMLTxtRange sourceRange = sourceSelection.createRange() as IHTMLTxtRange;
                        string selectedHtml = sourceRange.htmlText;

                        // The selection's HTML is pasted between BeginPublish and CompletePublish,
                        // and marking the event handled stops the browser's default drop.
                        compose.pctx.BeginPublish(sourceWindow, Caldelin.PublishType.IE);
                        PasteIntoSelection(selectedHtml, null);
                        compose.pctx.CompletePublish();
                        e.handled = true;
                        // The source citation follows on the next mouse move.
                        AfterDrop = true;
                    }
                    catch
                    {
                        compose.StatusStripText.Text = "DragDrop failed, please try to insert your data another way";
                    }
                }
                else if (e.dataobject.GetDataPresent(DataFormats.Rtf, true))
                {
                    // RTF is placed on the clipboard, replacing what the user had there, and
                    // pasted through the browser, which converts it to HTML.
                    rtfData = e.dataobject.GetData(DataFormats.Rtf).ToString();
                    Clipboard.Clear();
                    Clipboard.SetData(DataFormats.Rtf, rtfData);
                    browser.Paste();
                }
                else if (e.dataobject.ContainsFileDropList())
                {
                    // Only the first file is copied and attached; it is inserted only when it is
                    // an image.
                    StringCollection droppedFiles = e.dataobject.GetFileDropList();
                    string attachedPath = FileCopyAndAttach(droppedFiles[0]);

                    if (CheckFileIsImage(attachedPath))
                        insertImage(attachedPath);
                }
            }
            else
            {
                // An internal drop is turned into a move: the default is suppressed, the dragged
                // selection is cut, the caret is put at the drop point and the clipboard is pasted
                // there.
                e.handled = true;
                Doc.execCommand("Cut", false, null);
                browser.Focus();

                IHTMLDocument2 moveDoc = (IHTMLDocument2)browser.WebbrowserObject.Document;
                IHTMLBodyElement moveBody = (IHTMLBodyElement)moveDoc.body;
                IHTMLTxtRange moveRange = moveBody.createTextRange();
                Point movePoint = browser.PointToClient(e.pt);
                moveRange.moveToPoint(movePoint.X, movePoint.Y);
                moveRange.select();

                Doc.execCommand("Paste", false, null);
                // Cleared here too, so the next drag starts as external unless a new dragstart
                // marks it.
                this.InternalDrag = false;
            }
        }

        private bool CheckFileIsImage(String path)
        {
            // The extension is lower-cased, so "A.JPG" counts as an image; a path with no
            // extension gives an empty string and is not one.
            String imgExt = Path.GetExtension(path).ToLower();

            if (imgExt == ".gif" || imgExt == ".jpg" || imgExt == ".png" || imgExt == ".jpeg" || imgExt == ".bmp")
            {
                return true;
            }

            return false;
        }
       
        public String FileCopyAndAttach(String path)
        {
            // The file is copied into the autosave folder and the copy, not the original, is
            // attached; its path is returned so that inserted images point at the copy.
            path = compose.autoSaveClass.CopyToAutoSaveFolder(path);
            Caldelin.Types.Attachment att = AttachmentControl.Attachments.Add(path, AttachmentSource.UserAdded);

            return path;
        }

        /// <summary>
        /// Replaces the current selection with s_Html and leaves the caret after it. Returns false
        /// only when there is no document, selection or range.
        /// </summary>
        public bool PasteIntoSelection(string s_Html, IHTMLElement inputElement)
        {
            // Returns false only when there is no document, selection or usable range; otherwise
            // it returns true even if nothing was pasted.
            IHTMLTxtRange htxt = null;

            IHTMLSelectionObject selectObj = null;

            // Errors while reading the selection are swallowed, and the code below goes on with
            // whatever was read.
            try
            {
                if (Doc == null) return false;

                selectObj = Doc.selection;
                if (selectObj == null) return false;

                htxt = selectObj.createRange() as IHTMLTxtRange;
                // A text range is needed unless the selection is a control selection, such as a
                // selected image, which is handled below.
                if (htxt == null && selectObj.EventType != "Control") return false;

            }
            catch (Exception)
            {
            }

            // After a drop, the range collapses to its end so that the citation is added after the
            // dropped content.
            if(this.AfterDrop == true && htxt != null)
                htxt.collapse(false);

            // A control selection is cleared by removing each selected element through the table
            // helper, and then a text range is requested again from the same selection.
            if (!string.IsNullOrEmpty(selectObj.EventType) && (selectObj.EventType == "Control"))
            {
                IHTMLControlRange controlRange = selectObj.createRange() as IHTMLControlRange;

                if (controlRange != null)
                {
                    IHTMLElement elem = null;

                    int len = controlRange.length;
                    for (int i = 0; i < len; i++)
                    {
                        elem = controlRange.item(i);
                        // Null items in the control range are skipped.
                        if (elem != null)
                            currentTable.RemoveNode(elem, true);
                    }
                    htxt = null;

                    htxt = selectObj.createRange() as IHTMLTxtRange;
                }
            }

            if (htxt != null)
            {                
                // pasteHTML replaces the range's content; collapsing to the end and selecting
                // leaves the caret right after what was inserted.
                htxt.pasteHTML(s_Html);
                htxt.collapse(false);
                htxt.select();
            }

            return true;
        }

        /// <summary>
        /// Inserts an image into the editor, should only be used if AttachmentControl.Attachments.Add
        /// has already been called
        /// </summary>
        private void insertImage(String path)
        {
            // The caller must have attached the file already; this method only builds and pastes
            // the element.
            IHTMLElement img = Doc.createElement("IMG");
            IHTMLImgElement myimg = img as IHTMLImgElement;

            myimg.src = "file:///" + path.Replace("\\", "/").Replace(" ", "%20");
            myimg.name = path;

            // Marked as a plain image for the mouse and context menu handlers; the raw path is
            // also kept in name and id.
            img.setAttribute("caldelin_tokentype", "image", 0);

            img.id = path;

            // Image.FromFile throws for a file GDI+ cannot read, which stops before anything is
            // pasted. GDI+ takes the path as it stands, so it gets this system's separators.
            System.Drawing.Image image = System.Drawing.Image.FromFile(path.Replace('\\', Path.DirectorySeparatorChar));
            double height = Convert.ToDouble(image.Height);
            double width = Convert.ToDouble(image.Width);

            // The image replaces the current selection and the caret ends up after it.
            PasteIntoSelection(img.outerHTML, img);
        }

        #endregion Drag and Drop       
        #region Timers

        /// <summary>
        /// Stop Timers until user finishes input
        /// </summary>
        public void StartStopTimers()
        {
            // Stop followed by Start restarts each countdown, so the spell check runs 250 ms and
            // the autosave 10 s after the last input, not at fixed times.
            spellTimer.Stop();
            spellTimer.Start();

            autoSaveTimer.Stop();
            autoSaveTimer.Start();
        }

        /// <summary>
        /// Init Timers for page
        /// </summary>
        public void initTimer()
        {
            // The tick handlers are attached here with +=, so initTimer must run only once per
            // timer pair.
            autoSaveTimer.Interval = 10000;
            autoSaveTimer.Tick += new EventHandler(autoSaveTimer_Tick);

            spellTimer.Interval = 250;
            spellTimer.Tick += new EventHandler(spellTimer_Tick);
        }


        /// <summary>
        /// spellTimer_Tick is the main spell check timer
        /// once it ticks it checks for spelling errors 
        /// If there are no errors then it puts the cursor back
        /// in its original place. Otherwise it stalls within
        /// AutoSpell.AutoFindMisspelledWords until the user 
        /// stops typing
        /// </summary>
        private void spellTimer_Tick(object sender, EventArgs e)
        {
            // Errors in the check are logged and the timer keeps running.
            try
            {
                // With automatic checking off, the timer keeps ticking without doing anything
                // until the next input restarts it.
                if (this.compose.AutoCheckMisspell)
                {
                    // If the caret's parent element and range cannot be found, the timer is not
                    // stopped and tries again on its next tick.
                    if (ParentElementAndRange.GetParentElementAndRange(Doc))
                    {
                        // The selected text is read before the check, which may move the
                        // selection.
                        String selected = this.cEXWB1.GetSelectedText(false, false);
                        if (!autoSpell.AutoFindMisspelledWords(ParentElementAndRange.parEl,
                        ParentElementAndRange.range, this))
                        {
                            // The caret is only put back when the check returned false and nothing
                            // was selected.
                            if (selected == null)
                                CursorReset();
                        }
                        // Stopping after one check means it runs once per pause; the next input
                        // starts it again.
                        spellTimer.Stop();
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.Write("Failed in Editor.spellTimer_Tick() \n" + ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Occurs every 10 seconds of user typing, used to save the file
        /// </summary>
        private void autoSaveTimer_Tick(object sender, EventArgs e)
        {
            // The timer keeps ticking once started, but it saves only when a key has been released
            // since the last save.
            if (mustAutoSave)
            {
                compose.autoSaveClass.AutoSave();
                mustAutoSave = false;
            }
        }

        #endregion Timers

        #region CursorPos

        /// <summary>
        /// Resets the Cursor to its original position
        /// used by AutoCheck once there are no errors
        /// </summary>
        public void CursorReset()
        {
            // The caret's screen position is turned into a character count from the start of the
            // text before the range is rebuilt.
            tagPOINT CaretPosition = GetCaretPosition();

            autoSpell.wordsFromEnd = GetCharIndexFromPos(CaretPosition.X, CaretPosition.Y, false);

            // Without a parent element and range the count is kept but the caret is not moved.
            if (!ParentElementAndRange.GetParentElementAndRange(Doc))
                return;

            // The range start is pulled back to the beginning of the editable text; move then
            // collapses the range and steps it forward by the stored count, so a count of 12 puts
            // the caret after the twelfth character.
            ParentElementAndRange.range.moveStart("textedit", -1);
            ParentElementAndRange.range.move("character", autoSpell.wordsFromEnd);
            ParentElementAndRange.range.select();
        }


        /// <summary>
        /// Gets the X, Y Coordinates of the cursor
        /// </summary>
        public tagPOINT GetCaretPosition()
        {
            // Returns the point (-1, -1) when the display services are missing or there is no
            // caret.
            IHTMLCaret caret = null;
            tagPOINT rval = default(tagPOINT);
            rval.X = -1;
            rval.Y = -1;

            if (m_pDisplayServices == null) return rval;

            // The caret comes from the display services, and its location is written into the
            // point.
            m_pDisplayServices.GetCaret(out caret);
            if (caret != null)
                caret.GetLocation(out rval, true);

            return rval;
        }

        /// <summary>
        /// Gets the x, y position from a char index within the document
        /// </summary>
        public tagPOINT GetPosFromCharIndex(int charindex)
        {
            // Walks a markup pointer forward from the start of the body, so the cost grows with
            // charindex.
            IMarkupPointer mp;
            IDisplayPointer dp;
            tagPOINT rval = default(tagPOINT);
            rval.X = -1;
            rval.Y = -1;

            // Returns (-1, -1) when there is no document, no display services, no body or no line
            // information.
            if (Doc == null) return rval;

            if (m_pDisplayServices == null) return rval;

            IHTMLElement body = Doc.body;

            if (body == null) return rval;

            m_pMarkupServices.CreateMarkupPointer(out mp);
            // The pointer starts just inside the body, before its first content.
            mp.MoveAdjacentToElement(body, 1); //1 = afterbegin

            m_pDisplayServices.CreateDisplayPointer(out dp);
            // The pointer takes one step per character index; an index of zero leaves it at the
            // start of the body.
            for (int i = 0; i < charindex; i++)
            {
                mp.MoveUnit(1); 
            }

            // A display pointer at the markup position gives the line information, whose x and
            // baseline become the point.
            dp.MoveToMarkupPointer(mp, null);
            ILineInfo linfo = null;
            dp.GetLineInfo(out linfo);

            if (linfo != null)
            {
                rval.X = linfo.x;
                rval.Y = linfo.baseLine;
            }

            return rval;
        }

        /// <summary>
        /// Gets the character index from a provided XY coordinate
        /// </summary>
        public int GetCharIndexFromPos(int clientX, int clientY, bool fromReload)
        {
            // Any error is logged and 0 is returned, which callers then use as a position at the
            // start of the text.
            try
            {                
                int charindex = 0;

                if (Doc == null) return charindex;

                IHTMLSelectionObject Sel = Doc.selection;
                if (Sel == null) return charindex;

                // Returns 0 when there is no document, no selection or no text range.
                IHTMLTxtRange rg = Sel.createRange() as IHTMLTxtRange;

                if (rg == null) return charindex;
                rg.parentElement();

                // During a reload the current selection is used as it is; otherwise the range
                // moves to the given point, five pixels lower so that a caret location at the top
                // of a line lands inside that line.
                if (!fromReload)
                {
                    rg.moveToPoint(clientX, clientY + 5);
                    rg.parentElement();
                }
                // moveStart by one textedit unit returns -1 when the start moved back to the
                // beginning of the editable text; the index is then the length of the text from
                // there to the point.
                charindex = rg.moveStart("textedit", -1);

                rg.parentElement();

                // A start that could not move leaves charindex at 0.
                if (charindex == -1 && !string.IsNullOrEmpty(rg.text))
                    charindex = rg.text.Length;

                int numOfReturns = 0;

                int lastReturn = -1;

                // A range without text gives 0.
                if (rg.text == null)
                    return 0;
                string text = rg.text;

                // Carriage returns are counted because the range text holds CR LF pairs while
                // caret moves count each break once.
                while ((lastReturn = text.IndexOf('\r', lastReturn + 1)) != -1)
                {
                    numOfReturns++;
                }

                //Appropriate charIndex Found
                IHTMLElement myElem = Doc.createElement("body");

                // A scratch element gets the range's HTML so that its child elements can be
                // counted.
                myElem.innerHTML = rg.htmlText;

                //  (Alignment styles, widget, images, tables are the only objects
                //      that should influence the char index)
                int indexAtElement = CursorChildrenObjects(myElem);

                // The element total from CursorChildrenObjects is added to the returns before both
                // are subtracted. For "ab\r\ncd" with no special elements the length is 6, one
                // return is counted, and the result is 5.
                numOfReturns += indexAtElement;

                // A negative element total raises the result; a positive one lowers it.
                return charindex - numOfReturns;
            }
            catch (Exception e)
            {
                Caldelin.DebugLog.Write("Error in Editor.GetCharIndexFromPos" + e.ToString());
            }
            return 0;
        }

       //(Alignment styles, widget, images, tables are the only objects
        //      that should influence the char index)
        public int CursorChildrenObjects(IHTMLElement elm)
        {
            // Adds up adjustments over all descendants: a blue label span counts -2, each img, td
            // and tbody -1, and each tr +1.
            int total = 0;
            try
            {
                // An element whose children are not an element collection contributes 0.
                if (elm.children is IHTMLElementCollection)
                {
                    foreach (IHTMLElement child in elm.children as IHTMLElementCollection)
                    {
                        if (child.tagName != null)
                        {
                            if (child.tagName.ToLower() == "span")
                            {
                                IHTMLStyle style = child.style;
                                if (style.color != null)
                                {
                                    // The blue colour is the one the drop handlers give label link
                                    // spans.
                                    if (style.color.ToString() == "#0046d6")
                                        total -= 2;
                                }
                            }
                            else if (child.tagName.ToLower() == "img")
                            {
                                total--;
                            }
                            else if (child.tagName.ToLower() == "td")
                            {
                                total--;
                            }
                            else if (child.tagName.ToLower() == "tr")
                            {
                                // A table body holding one row of two cells totals tbody -1, tr +1
                                // and two td -1, which is -2.
                                total++;
                            }
                            else if (child.tagName.ToLower() == "tbody")
                                total--;
                        }
                        // Each child's own descendants are counted recursively, so nested tables
                        // add up too.
                        total += CursorChildrenObjects(child);
                    }
                }
            }
            catch (Exception exception)
            {
                DebugLog.Write("Exception thrown: " + exception.ToString() + " Message is: " + exception.Message
                    + " StackTrace is: " + exception.StackTrace);
            }

            return total;
        }

        /// <summary>
        /// Set the cursor at an element
        /// </summary>
        public int SetCursorAtElementStart(IHTMLElement elem)
        {

            // Returns 0 when there is no document, no selection, an empty or control selection
            // type, no text range, or a null element.
            if (Doc == null) return 0;

            IHTMLSelectionObject Sel = Doc.selection;
            if (Sel == null) return 0;

            // The type is compared in lower case, so "Control" and "control" both return 0.
            if (string.IsNullOrEmpty(Sel.EventType) || Sel.EventType.ToLower() == "control")
                return 0;

            IHTMLTxtRange rg = Sel.createRange() as IHTMLTxtRange;

            if (rg == null) return 0;

            if (elem == null) return 0;

            // The range is set to the whole body; the caret itself is not moved because the range
            // is never selected.
            rg.moveToElementText(Doc.body);

            int numOfReturns = 0;

            // The search for returns starts at position 1, so a carriage return at position 0 is
            // not counted.
            int lastReturn = 0;

            string text = rg.text;
            while ((lastReturn = text.IndexOf('\r', lastReturn + 1)) != -1)
            {
                numOfReturns++;
            }
            
            // The result is the body text length less the returns, so "ab\r\ncd" gives 6 - 1 = 5.
            if (!string.IsNullOrEmpty(rg.text))
                return rg.text.Length - numOfReturns;
            return 0;
        }

        /// <summary>
        /// Highlights a Word When User Selects it from the
        /// Find/Replace Box
        /// </summary>
        public void HighlightWord(String Word)
        {
            // Every match gets a yellow background with black text.
            int numHits = cEXWB1.FindAndHightAllInPage(Word, false, false, Color.Yellow, Color.Black);

            // The find box turns red only when a non-empty word has no matches; an empty word
            // leaves it white.
            if (numHits == 0 && Word != "")
            {
                compose.FindTextBox.BackColor = Color.Red;
            }
            else
                compose.FindTextBox.BackColor = Color.White;
        }

        /// <summary>
        /// Unhighlights a previously searched for word
        /// </summary>
        public void UnHighlightWord(String Word)
        {
            // Repaints the same matches with a white background, which hides the yellow highlight.
            cEXWB1.FindAndHightAllInPage(Word, false, false, Color.White, Color.Black);
        }

        /// <summary>
        /// Searches for a word within the document
        /// </summary>
        public void SearchForWord(String Word)
        {
            // If the first search finds nothing, a second search with the second argument false is
            // run.
            bool bFound = cEXWB1.FindInPage(Word, true, false, false, true);

            if (!bFound)
            {
                cEXWB1.FindInPage(Word, false, false, false, true);
            }
        }

        /// <summary>
        /// Returns the text between the nearest space, new line or BR on each side of the point, or
        /// an empty string when there is no document or body, or the point is not in the text of
        /// the element there.
        /// </summary>
        public string GetWordUnderMouse(int clientX, int clientY)
        {
            string word = string.Empty;
            int i = 0;

            if (Doc == null)
                return word;

            IHTMLBodyElement BodyElem = Doc.body as IHTMLBodyElement;

            if (BodyElem == null)
                return word;

            IHTMLTxtRange p = BodyElem.createTextRange();

            if (p == null)
                return word;

            // The range starts collapsed at the point.
            p.moveToPoint(clientX, clientY);

            // When the point is not within the text of the element under it, for example in the
            // empty area past the end of a line, no word is returned.
            IHTMLElement elem = Doc.elementFromPoint(clientX, clientY);

            if (elem != null)
            {
                IHTMLSelectionObject Sel = Doc.selection;
                if (Sel != null)
                {
                    IHTMLTxtRange rg = Sel.createRange() as IHTMLTxtRange;
                    if (rg != null)
                    {
                        rg.moveToElementText(elem);
                        if (!rg.inRange(p))
                            return word;
                    }
                }
            }

            // The range start is extended one character at a time to the left; a moveStart result
            // of 0 means the start of the body was reached.
            while (true)
            {
                i = p.moveStart("character", -1);
                if (i == 0)
                    break; //Begining of the body for the current range
                if (!string.IsNullOrEmpty(p.text))
                {
                    // A range holding only a space tries one more character on the right: a second
                    // space means the point was between two spaces and no word is returned;
                    // otherwise the search continues.
                    if (p.text.Length == 1 && p.text == " ")
                    {
                        i = p.moveEnd("character", 1);
                        if (i >= 1)
                        {
                            if (p.text == "  ")
                                return word;
                            else
                                continue;
                        }
                        return word;
                    }
                    // A range that now begins with a space or contains a new line or BR has
                    // crossed the word boundary, so the start moves forward one character again.
                    if (p.text.StartsWith(" ") || p.htmlText.IndexOf(System.Environment.NewLine) > -1 ||
                        p.htmlText.IndexOf("<BR>", System.StringComparison.CurrentCultureIgnoreCase) > -1)
                    {
                        p.moveStart("character", 1);
                        break; //Word Boundary Found
                    }
                }
            }
            // The end is then extended one character at a time to the right until it ends in a
            // space or takes in a new line or BR, and is pulled back one character. With the point
            // inside "cat" in "the cat sat", the start stops after the first space and the end
            // before the second, giving "cat".
            while (true)
            {
                i = p.moveEnd("character", 1);
                if (i >= 1)
                {
                    if (string.IsNullOrEmpty(p.text) || (!p.text.EndsWith(" ") &&
                        (p.htmlText.IndexOf(System.Environment.NewLine) <= -1 &&
                        p.htmlText.IndexOf("<BR>", System.StringComparison.CurrentCultureIgnoreCase) <= -1)))
                    {
                        continue;
                    }
                    p.moveEnd("character", -1);
                    break;

                }
                else
                    break;
            }

            // Punctuation next to the word stays in the result, which is why the context menu
            // strips one trailing mark.
            word = p.text;

            return word;
        }

        #endregion  CursorPos     

        #region Credentials

        /// <summary>
        /// Used to supply authentication credentials when navigating
        /// </summary>
        public void browser_WBAuthenticate(object sender, AuthenticateEventArgs e)
        {
            // A challenge from the configured server's host is answered with its credentials,
            // without prompting; any other host gets none.
            Uri challenger;
            // An unparseable URL or another host returns without setting handled, so no
            // credentials are supplied. The host comparison ignores case.
            if (!Uri.TryCreate(e.url, UriKind.Absolute, out challenger) ||
                !string.Equals(challenger.Host, this.compose.Server.Configuration.Address, StringComparison.OrdinalIgnoreCase))
                return;
            // Marking the event handled answers the challenge with the configured username and
            // password, with no prompt.
            e.handled = true;
            e.username = this.compose.Server.Configuration.Username;
            e.password = this.compose.Server.Configuration.Password;
        }

        #endregion Credentials

        #region Mouse Down On Page

        /// <summary>
        /// Keeps the find panel placed relative to the browser as it resizes.
        /// </summary>
        private void Browser_Resize(object sender, EventArgs e)
        {
            this.compose.MoveFindLocation();
        }

        #endregion Mouse Down On Page

        #region Navigation

        /// <summary>
        /// Navigates to a URL from an editor page.
        /// Links the HTML Stylesheet file from the application folder,
        /// and inserts link and base into page header
        /// </summary>
        public void NavigateToURLfromEdit(string url)
        {
            // Sets the page base and stylesheet so that relative links in edited content resolve
            // against the original page.
            bool bFoundBase = false;
            // Only the custom scheme prefix is changed to http; the rest of the URL is kept.
            url = url.Replace("caldelinpublish://", "http://");
            bool bFoundStylesheet = false;

            IHTMLElement styleSheetLink = null;
            IHTMLElement baseLink = null;

            // The head is found among the children of the html element.
            foreach (IHTMLElement entry in (IHTMLElementCollection)Doc.body.parentElement.children)
            {
                String item = entry.tagName.ToLower();

                if (item == "head")
                {

                    foreach (IHTMLElement child in (IHTMLElementCollection)entry.children)
                    {
                        String tagName = child.tagName.ToLower();

                        // If the head has several link or base elements, the last of each is
                        // reused; any link counts, so an existing one is turned into the editor's
                        // stylesheet.
                        if (tagName == "link")
                        {
                            styleSheetLink = child;
                            bFoundStylesheet = true;
                        }
                        else if (tagName == "base")
                        {
                            bFoundBase = true;
                            baseLink = child;
                        }
                    }

                    IHTMLDOMNode headNode = entry as IHTMLDOMNode;

                    // Missing elements are created here and only appended to the head further
                    // down.
                    if (!bFoundStylesheet)
                        styleSheetLink = Doc.createElement("<link>");

                    if (!bFoundBase)
                        baseLink = Doc.createElement("<base>");

                    styleSheetLink.setAttribute("REL", "STYLESHEET", 0);
                    styleSheetLink.setAttribute("TYPE", "text/css", 0);
                    // The stylesheet is always the file in the application folder, set again on
                    // every call.
                    styleSheetLink.setAttribute("href", Application.StartupPath + "\\StyleSheet.css", 0);

                    IHTMLBaseElement baseSheet = baseLink as IHTMLBaseElement;
                   
                    // An empty URL gives the base an empty href.
                    baseSheet.href = url;               

                    if (!bFoundStylesheet)
                        headNode.appendChild(styleSheetLink as IHTMLDOMNode);

                    if (!bFoundBase)
                        headNode.appendChild(baseSheet as IHTMLDOMNode);
                }
            }
        }

        #region Progress Panel Show/Hide with loop

        /// <summary>
        /// Both progress panel calls pass straight to the Compose window.
        /// </summary>
        public void ShowProgressPanel()
        {
            this.compose.ShowProgressPanel();
        }

        public void HideProgressPanel()
        {
            this.compose.HideProgressPanel();
        }

        #endregion Progress Panel Show/Hide with loop

        #endregion Navigation

        #region Progress Panel Properties

        /// <summary>
        /// Wraps the proPanel field with no extra logic.
        /// </summary>
        public ProgressPanel ProgressPanel
        {
            get { return proPanel; }
            set { proPanel = value; }
        }
        #endregion Progress Panel Properties

        #region CTXM Items
        private void PopulateContextWithWordCorrections()
        {
            // Each entry is inserted at index 0, so the final order runs opposite to insertion:
            // suggestions first, then a separator, Add to Dictionary, Ignore and another separator
            // above the default items.
            ToolStripSeparator seperator1 = new ToolStripSeparator();
            seperator1.Name = "spelling";
            // Every entry is named "spelling" so that the next opening of the menu can find and
            // remove it.
            this.compose.ctxmBrowser.Items.Insert(0, seperator1);

            ToolStripMenuItem ignoreWord = new ToolStripMenuItem();
            ignoreWord.Name = "spelling";
            ignoreWord.Text = "Ignore";
            ignoreWord.Click += autoSpell.ingnoreClicked;
            this.compose.ctxmBrowser.Items.Insert(0, ignoreWord);

            ToolStripMenuItem addDictionary = new ToolStripMenuItem();
            addDictionary.Name = "spelling";
            addDictionary.Text = "Add to Dictionary";
            addDictionary.Click += autoSpell.AddToDictionary;
            this.compose.ctxmBrowser.Items.Insert(0, addDictionary);

            ToolStripSeparator seperator = new ToolStripSeparator();
            seperator.Name = "spelling";
            this.compose.ctxmBrowser.Items.Insert(0, seperator);

            // Suggestions are inserted from index 4 down to 0, so after the index 0 inserts they
            // appear in their original order. At most five are shown, empty strings are skipped,
            // and indexes past the end of the list are ignored.
            for (int i = 0; i < 5; i++)
            {
                if ((4 - i) < autoSpell.spellSuggestions.Count)
                {
                    if (autoSpell.spellSuggestions[4 - i] != "")
                    {
                        ToolStripMenuItem item = new ToolStripMenuItem();
                        item.Name = "spelling";
                        item.Text = autoSpell.spellSuggestions[4 - i].ToString();
                        item.Click += autoSpell.CorrectWordCTM;
                        this.compose.ctxmBrowser.Items.Insert(0, item);
                    }
                }
            }


            // With no suggestions a disabled note is placed at the very top.
            if (autoSpell.spellSuggestions.Count == 0)
            {
                ToolStripMenuItem noSuggestions = new ToolStripMenuItem();
                noSuggestions.Name = "spelling";
                noSuggestions.Text = "No suggestions available";
                noSuggestions.Enabled = false;
                this.compose.ctxmBrowser.Items.Insert(0, noSuggestions);
            }

        }
        #endregion CTXM Items

        #region Helper Functions

        public bool LoopParentElementsForTag(IHTMLElement elem, String tag)
        {
            // The tag matches as given or in upper case, so "td" finds a "TD" element; the search
            // climbs parent by parent and returns false at the root. The element passed in must
            // not be null.
            if (elem.tagName == tag || elem.tagName == tag.ToUpper())
                return true;
            else
                if (elem.parentElement != null)
                    return LoopParentElementsForTag(elem.parentElement, tag);
            return false;
        }
        #endregion Helper Functions

        #region Field Publishing

        public void LinkWord()
        {
            // The browser's link dialog asks for the URL the selection links to.
            Doc.execCommand("CreateLink", true, null);
        }

        #endregion Field Publishing

        #region Misc

        /// <summary>
        /// PCTX has to be assigned first; each call adds another BeforePublish handler, so it
        /// belongs in one-time setup.
        /// </summary>
        public void InitPCTX()
        {
            // Publishes pass through the HTML cleaner's BeforePublish handler.
            this.PCTX.BeforePublish += new PublishEventHandler(cleanHtml.HandleBeforePublish);
        }

        #endregion Misc

        #region Formatting and Reloading

        #region Compose Events

        /// <summary>
        /// Function: Sets the focus back to the editor from the toolbars, runs when a dialog box is cancelled
        /// or submitted. Also used for when the FontCombos, or FontSize comboboxes lose focus.
        /// </summary>
        private void Browser_GotFocus(object sender, EventArgs e)
        {
            // Errors while reading the font are logged and the focus change continues.
            try
            {

            // Only focus returning from a font style choice reads the font back; other focus
            // changes do nothing.
            if (this.FromFontComboBox)
            {
                // A missing size reads as 0 and a missing name as Verdana; the existing modifiers
                // are kept when the font is reassigned.
                fontInfo.FontSize = StringExtensions.ToInteger((Doc.queryCommandValue("FontSize") ?? 0).ToString());
                    fontInfo.FontName = (string)(Doc.queryCommandValue("FontName") ?? "Verdana");

                fontInfo.AssignFonts(fontInfo.FontName, fontInfo.FontSize, fontInfo.modifiers);
            }
            }
            catch (Exception exception)
            {
                DebugLog.Write("Exception thrown: " + exception.ToString() + " Message is: " + exception.Message
                    + " StackTrace is: " + exception.StackTrace);
            }
        }

        #endregion Compose Events

        #region Font/Char Formatting

        /// <summary>
        /// Called from DocumentComplete, so fontInfo always works on the current document.
        /// </summary>
        public void AssignFontDoc()
        {
            this.fontInfo = new FontInfo(Doc);
        }

        public void FontStyleChanged(Int32 SelectedIndex)
        {
            // The flag makes the next focus event read the document's font back into fontInfo.
            FromFontComboBox = true;

            // Each index sets a font, a size and modifiers, starting from Reset; an index outside
            // 0 to 8 leaves fontInfo as it was.
            switch (SelectedIndex)
            {
                case 0: // Regular Text
                    {
                        this.fontInfo.AssignFonts("Verdana", 2, new FontModifiers(FontModifiers.FontModifer.Reset));
                        break;
                    }
                case 1: //Code
                    {
                        this.fontInfo.AssignFonts("Courier New", 2, new FontModifiers(FontModifiers.FontModifer.Reset));
                        break;
                    }
                case 2: //Quote
                    {
                        this.fontInfo.AssignFonts("Verdana", 2, new FontModifiers(FontModifiers.FontModifer.Reset,
                            FontModifiers.FontModifer.Italic));
                        break;
                    }
                case 3: //Big
                    {
                        this.fontInfo.AssignFonts("Verdana", 5, new FontModifiers(FontModifiers.FontModifer.Reset,
                            FontModifiers.FontModifer.Bold));
                        break;
                    }
                case 4: //Bigger
                    {
                        this.fontInfo.AssignFonts("Verdana", 4, new FontModifiers(FontModifiers.FontModifer.Reset,
                             FontModifiers.FontModifer.Bold));
                        break;
                    }
                case 5: //Big Bold
                    {
                        this.fontInfo.AssignFonts("Verdana", 3, new FontModifiers(FontModifiers.FontModifer.Reset,
                            FontModifiers.FontModifer.Bold));
                        break;
                    }
                case 6: //Big Bold Italic
                    {
                        this.fontInfo.AssignFonts("Verdana", 3, new FontModifiers(FontModifiers.FontModifer.Reset,
                             FontModifiers.FontModifer.Bold, FontModifiers.FontModifer.Italic));
                        break;
                    }
                case 7: // Just Big
                    {
                        this.fontInfo.AssignFonts("Verdana", 3, new FontModifiers(FontModifiers.FontModifer.Reset));
                        break;
                    }
                case 8: //Smaller
                    {
                        // This style passes a fractional size, 1.25.
                        this.fontInfo.AssignFonts("Verdana", 1.25, new FontModifiers(FontModifiers.FontModifer.Reset));
                        break;
                    }
            }

            // The style is only applied to the document when the choice is committed; otherwise
            // fontInfo just holds it.
            if (FontStyleSelectionCommitted)
                this.fontInfo.RunExecCommands();
            // Focus goes back to the editor after the style change.
            this.Focus();
        }

        /// <summary>
        /// Returns whether the size was applied; nothing happens unless the choice is committed and
        /// an item is given.
        /// </summary>
        public bool FontSizeChanged(HeadingCombo SizeItem)
        {
            if (FontSizeSelectionCommitted && SizeItem != null)
            {
                var SelId = SizeItem.Size;

                // The size is applied with no family and no modifiers, and focus returns to the
                // editor.
                this.fontInfo.AssignFonts(null, SizeItem.Size,
                    new FontModifiers(FontModifiers.FontModifer.None));
                this.fontInfo.RunExecCommands();
                this.Focus();

                return true;
            }
            return false;
        }

        public bool FontFamilyChanged(HeadingCombo FamilyItem)
        {


            // Returns whether the family was applied; uncommitted choices change nothing.
            if (FontFamilySelectionCommitted)
            {
                // The document's current size, or 0 when it has none, is reused so that only the
                // family changes.
                object oSize = this.Doc.queryCommandValue("FontSize") ?? 0;

                this.fontInfo.AssignFonts(FamilyItem.FontName, oSize.ToString().ToInteger(),
                            new FontModifiers(FontModifiers.FontModifer.None));
                this.fontInfo.RunExecCommands();
                this.Focus();

                return true;
            }
            return false;
        }

        #region Publishing Stuff

        /// <summary>
        /// Only used to append a caldelin_rs attribute
        ///to labels to fix problems from edit
        /// </summary>
        public void FixLabelsFromEdit()
        {
            // Each top-level P with caldelin_rs (a P without it has no labels) is expected to
            // hold at least one "]]". The value
            // is split into pieces ending in "]]". The first piece stays on the P, and each other
            // piece fills the first empty SPAN in that P, which is then made non-editable.
            // Example: "[[a]][[b]]" leaves "[[a]]" on the P and writes "[[b]]" into the first
            // empty span.
            foreach (IHTMLElement entry in Doc.body.children as IHTMLElementCollection)
            {

                String item = entry.tagName.ToLower();
                // Only top-level paragraphs of the body are scanned; nested ones are left alone.
                if (item == "p" && entry.getAttribute("caldelin_rs", 0) != null)
                {
                    var caldelin_rs = entry.getAttribute("caldelin_rs", 0).ToString();
                    List<String> links = new List<String>();

                    while (caldelin_rs.Contains("]]"))
                    {
                        // Text after the last "]]" is dropped, so "[[a]]tail" keeps only "[[a]]".
                        string label = caldelin_rs.Substring(0, caldelin_rs.IndexOf("]]") + 2);
                        caldelin_rs = caldelin_rs.Remove(0, caldelin_rs.IndexOf("]]") + 2);
                        links.Add(label);
                    }
                    // A value with no "]]" leaves the list empty, and indexing it throws.
                    entry.setAttribute("caldelin_rs", links[0], 0);
                    links.RemoveAt(0);

                    // Filled spans are no longer empty, so successive links fill successive empty
                    // spans; links left over when the empty spans run out are dropped.
                    foreach (String link in links)
                    {
                        foreach (IHTMLElement child in entry.children as IHTMLElementCollection)
                        {
                            if (child.tagName.ToLower() == "span")
                            {
                                // A span counts as empty when its inner HTML is null, empty or a
                                // single space.
                                if (child.innerHTML == null || child.innerHTML == "" || child.innerHTML == " ")
                                {
                                    child.innerHTML = link;
                                    child.setAttribute("contentEditable", "false", 0);
                                    break;
                                }
                            }

                        }
                    }
                }
            }
        }
        #endregion Publishing Stuff

        #region HTML Adjacent

        public void InsertHTMLAdjacentObject(IHTMLElement Adjacent, IHTMLElement NewObject, bool before)
        {
            // The adjacent element is found by searching the body HTML as text, so the first
            // identical copy of its markup is the one used.
            int i = this.Doc.body.innerHTML.IndexOf(Adjacent.outerHTML);

            // For an insert after the element, the position moves past the end of its markup.
            if (!before)
                i += Adjacent.outerHTML.Length;

            string bodyHtml = this.Doc.body.innerHTML;

            // The new element is wrapped in its own paragraph.
            string newBodyHtml = bodyHtml.Insert(i, "<p>" + NewObject.outerHTML + "</p>");

            // Rewriting the body HTML recreates every element, so references held elsewhere, such
            // as SelectedImage and currentTable, point at the old nodes afterwards.
            this.Doc.body.innerHTML = newBodyHtml;
            // The caret is put back at its character count, since rewriting the body loses the
            // selection.
            CursorReset();
        }
        #endregion HTML Adjacent

        #region AutoSave Backup

        /// <summary>
        /// Saves the temp data from the editor to a html file
        /// this file can be loaded in and navigated to whereever
        /// the person left off
        /// </summary>
        public string SaveHTMLForLoad(String html)
        {
            //Checks to see if it has an <html> begining
            if (!html.Trim().StartsWith("<html>", true, System.Globalization.CultureInfo.CurrentCulture))
            {
                // The prefix test ignores case. HTML that does not start with an html tag is
                // wrapped with a head whose meta tag declares UTF-8.
                html = "<HTML><HEAD><META content=\"text/html; charset=utf-8\" http-equiv=Content-Type>" +
                "<META name=GENERATOR content=\"MSHTML 8.00.6001.18943\"></HEAD>" + html + "</HTML>";
            }
            // The file at the autosave load path is overwritten on every call, and its path is
            // returned for the browser to load.
            System.IO.StreamWriter writer = System.IO.File.CreateText(this.compose.autoSaveClass.SaveHTMLForLoadPath);
            writer.WriteLine(html);
            writer.Close();

            return this.compose.autoSaveClass.SaveHTMLForLoadPath;
        }

        /// <summary>
        /// Loads saved HTML data from the editor into the application
        /// </summary>
        public void LoadHTMLFix(String html)
        {
            //Just so visual studio doesnt complain
            tagPOINT CaretPosition = new tagPOINT();

            // Each step has its own try, so a failure in one is logged and the rest still run.
            try
            {
                // The caret position and character count are taken before the reload, because
                // loading the file loses the selection.
                CaretPosition = GetCaretPosition();
            }
            catch (Exception e)
            {
                Caldelin.DebugLog.Write("An exception was found in Browser.LoadHTMLFix, line 1560. The stack was " +
                        e.StackTrace + "The exception was " + e.ToString());
            }

            try
            {
                // fromReload is true, so the count comes from the current selection and not from
                // the caret point.
                this.autoSpell.wordsFromEnd = GetCharIndexFromPos(CaretPosition.X, CaretPosition.Y, true);
            }
            catch (Exception e)
            {
                Caldelin.DebugLog.Write("An exception was found in Browser.LoadHTMLFix, line 1568. The stack was " +
                        e.StackTrace + "The exception was " + e.ToString());
            }

            try
            {
                // The caret's parent element is kept in parentLoadHtml before the page is
                // replaced.
                ParentElementAndRange.GetParentElementAndRange(Doc);
            }
            catch (Exception e)
            {
                Caldelin.DebugLog.Write("An exception was found in Browser.LoadHTMLFix, line 1576. The stack was " +
                        e.StackTrace + "The exception was " + e.ToString());
            }

            try
            {
                parentLoadHtml = ParentElementAndRange.parEl;
            }
            catch (Exception e)
            {
                Caldelin.DebugLog.Write("An exception was found in Browser.LoadHTMLFix, line 1584. The stack was " +
                        e.StackTrace + "The exception was " + e.ToString());
            }

            // The HTML is written to the load file and the browser navigates to it, which raises
            // DocumentComplete and replaces Doc.
            cEXWB1.LoadUrlIntoBrowser(SaveHTMLForLoad(html));

           
            try
            {
                // Pumping messages lets the new page finish loading before the caret is put back
                // in it.
                Application.DoEvents(); //Needed so page will finish loading

                // The caret is restored by counting characters from the start of the editable
                // text, as CursorReset does.
                ParentElementAndRange.GetParentElementAndRange(Doc);

                ParentElementAndRange.range.moveStart("textedit", -1);
                ParentElementAndRange.range.move("character", autoSpell.wordsFromEnd);

                ParentElementAndRange.range.select();
            }
            catch (Exception e)
            {
                Caldelin.DebugLog.Write(e.ToString());  //Could Possible throw a ComException
            }
        }

        #endregion AutoSave Backup

        #endregion Font/Char Formatting
        #endregion Formatting and Reloading

        #region Component Designer generated code

        /// <summary>
        /// The browser is in Controls, so the base Dispose disposes it with this control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the browser filling the whole control, accepting drops and starting on an empty
        /// HTML document.
        /// </summary>
        private void InitializeComponent()
        {
            this.cEXWB1 = new csExWB.cEXWB();
            this.SuspendLayout();
            // 
            // cEXWB1
            // 
            this.cEXWB1.AllowDrop = true;
            this.cEXWB1.Border3DEnabled = false;
            this.cEXWB1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cEXWB1.DocumentSource = "<HTML><HEAD></HEAD>\r\n<BODY></BODY></HTML>";
            this.cEXWB1.DocumentTitle = "";
            this.cEXWB1.DownloadActiveX = true;
            this.cEXWB1.DownloadFrames = true;
            this.cEXWB1.DownloadImages = true;
            this.cEXWB1.DownloadJava = true;
            this.cEXWB1.DownloadScripts = true;
            this.cEXWB1.DownloadSounds = true;
            this.cEXWB1.DownloadVideo = true;
            this.cEXWB1.FileDownloadDirectory = "C:\\Users\\editoruser\\Documents\\";
            this.cEXWB1.Location = new System.Drawing.Point(0, 0);
            this.cEXWB1.LocationUrl = "about:blank";
            this.cEXWB1.Name = "cEXWB1";
            this.cEXWB1.ObjectForScripting = null;
            this.cEXWB1.OffLine = false;
            this.cEXWB1.RegisterAsBrowser = false;
            this.cEXWB1.RegisterAsDropTarget = false;
            this.cEXWB1.ScrollBarsEnabled = true;
            this.cEXWB1.SendSourceOnDocumentCompleteWBEx = false;
            this.cEXWB1.Silent = false;
            this.cEXWB1.Size = new System.Drawing.Size(361, 318);
            this.cEXWB1.TabIndex = 0;
            this.cEXWB1.Text = "cEXWB1";
            this.cEXWB1.TextSize = IfacesEnumsStructsClasses.TextSizeWB.Medium;
            this.cEXWB1.UseInternalDownloadManager = true;
            this.cEXWB1.WBDOCDOWNLOADCTLFLAG = 112;
            this.cEXWB1.WBDOCHOSTUIDBLCLK = IfacesEnumsStructsClasses.DOCHOSTUIDBLCLK.DEFAULT;
            this.cEXWB1.WBDOCHOSTUIFLAG = 262276;
            // 
            // Editor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cEXWB1);
            this.Name = "Editor";
            this.Size = new System.Drawing.Size(361, 318);
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code
    }
}
