using System;
using System.Linq;
using TIP.UI.Format;
using IfacesEnumsStructsClasses;
using System.Windows.Forms;

namespace TIP.UI
{
    /// <summary>
    /// Keeps toolbar buttons, menu items and font boxes in line with the editor's command state at
    /// the caret.
    /// </summary>
    public class IconStatus
    {
        private Editor browser;
        private AdvancedToolbar advancedToolbar;
        private SimpleToolbar simpleToolbar;

        public IconStatus(Editor browser, AdvancedToolbar advancedToolbar, SimpleToolbar simpleToolbar)
        {
            this.browser = browser;
            this.simpleToolbar = simpleToolbar;
            this.advancedToolbar = advancedToolbar;
        }

        public void UpdateFontComboBoxes()
        {
            // The committed flags are cleared before the boxes are set from the document.
            browser.FontStyleSelectionCommitted = false;
            browser.FontFamilySelectionCommitted = false;
            browser.FontSizeSelectionCommitted = false;
            // When the font style box is filled, family and size show their placeholder text
            // instead of being read from the document.
            if (!UpdateFonts.UpdateFontStyle(advancedToolbar.FontStyleComboBox, browser.Doc, advancedToolbar.FontFamilyComboBox, advancedToolbar.FontSizeComboBox))
            {
                UpdateFonts.UpdateFontFamily(advancedToolbar.FontFamilyComboBox, browser.Doc);
                UpdateFonts.UpdateFontSize(advancedToolbar.FontSizeComboBox, browser.Doc, advancedToolbar.FontFamilyComboBox, advancedToolbar.FontStyleComboBox);
            }
            else
            {
                advancedToolbar.FontFamilyComboBox.Text = "Font Family";
                advancedToolbar.FontSizeComboBox.Text = "Font Size";
            }
        }
        public void UpdateIconStates()
        {
                /* the three font comboboxes will always update upon anything that is clicked in 
                 * the browser since its always the font of a particular cell */
            UpdateFontComboBoxes();

            UpdateIconState(advancedToolbar.CutButtonEdit, "Cut");
            UpdateIconState(advancedToolbar.PasteButtonEdit, "Paste");
            UpdateIconState(advancedToolbar.CopyButtonEdit, "Copy");
            UpdateIconState(advancedToolbar.UndoButtonEdit, "Undo");
            UpdateIconState(advancedToolbar.RedoButtonEdit, "Redo");

            UpdateCompressableIconStates(advancedToolbar.editItalicIcon, "Italic"); 
            UpdateCompressableIconStates(advancedToolbar.editUnderlineIcon, "Underline");
            UpdateCompressableIconStates(advancedToolbar.editNumberIcon, "InsertOrderedList");
            UpdateCompressableIconStates(advancedToolbar.editBulletIcon, "InsertUnorderedList");
            UpdateCompressableIconStates(advancedToolbar.editBoldIcon, "Bold"); 
            
            UpdateCompressableIconStates(advancedToolbar.ItalicButtonAdvanced, "Italic");
            UpdateCompressableIconStates(advancedToolbar.UnderlineButtonAdvanced, "Underline");
            UpdateCompressableIconStates(advancedToolbar.OrderedListAdvanced, "InsertOrderedList");
            UpdateCompressableIconStates(advancedToolbar.UnorderedListAdvanced, "InsertUnorderedList");

            UpdateMenuItems(browser.compose.CutCMTX, "Cut");
            UpdateMenuItems(browser.compose.PasteCMTX, "Paste");
            UpdateMenuItems(browser.compose.CopyCMTX, "Copy");

            UpdateTableOptions(advancedToolbar.tablePropertiesToolStripMenuItem);
            UpdateTableOptions(advancedToolbar.deleteTableToolStripMenuItem);
            UpdateTableOptions(advancedToolbar.rowToolStripMenuItem);
            UpdateTableOptions(advancedToolbar.columnToolStripMenuItem);
            UpdateTableOptions(advancedToolbar.cellToolStripMenuItem);

                /* change color of style boxes*/
            browser.compose.ChangeColorBoxes();
        }
        public void UpdateIconState(ToolStripButton button, string command)
        {
            // Paste is also enabled when the clipboard holds a bitmap or metafile, since such data
            // is pasted as an image.
            bool newState = browser.Doc.queryCommandEnabled(command);
                /* check if word paste because all we want to do is paste the word image and not the html which doesnt show in our editor */
            if (command == "Paste")
            {
                // Mono answers null for an empty clipboard, where Windows gives an empty object.
                string[] formats = (Clipboard.GetDataObject() ?? new DataObject()).GetFormats();
                if (formats.Contains(DataFormats.Bitmap) || formats.Contains(DataFormats.MetafilePict) || formats.Contains("DeviceIndependentBitmap"))
                    newState = true;
            }
            // The property is only set on a real change.
            if (newState != button.Enabled)
                button.Enabled = newState;
        }

        public void UpdateCompressableIconStates(ToolStripButton button, string command)
        {
            // queryCommandState gives the checked state for toggles such as bold or a list.
            bool newState = browser.Doc.queryCommandState(command);
            if (newState != button.Checked)
                button.Checked = newState;
        }

        public void UpdateMenuItems(ToolStripMenuItem item, string command)
        {
            bool newState = browser.Doc.queryCommandEnabled(command);
            /* check if word paste because all we want to do is paste the word image and not the html which doesnt show in our editor */
            if (command == "Paste")
            {
                string[] formats = (Clipboard.GetDataObject() ?? new DataObject()).GetFormats();
                if (formats.Contains(System.Windows.Forms.DataFormats.Bitmap) || formats.Contains(System.Windows.Forms.DataFormats.MetafilePict) || formats.Contains("DeviceIndependentBitmap"))
                    newState = true;
            }
            if (newState != item.Enabled)
                item.Enabled = newState;
        }

        /// <summary>
        /// this is starting to look a little weird of how i use selectedItem. originally in the java version is was boolean haveSelected
        /// since now it not only checks if there is a table selected but also if it is some other cell that is selected so it was vital
        /// to use an enum
        /// </summary>
        /// <param name="item"></param>
        public void UpdateTableOptions(ToolStripMenuItem item)
        {
            // Table items are enabled when the caret is in a table or when any cells are selected.
            if (browser.selectedItem == TIP.Enums.SelectedItem.Table || browser.currentTable.SelectedCellList.Count != 0)
                item.Enabled = true;
            else
                item.Enabled = false;
        }
        public void UpdateTablePaste(ToolStripMenuItem item)
        {
            if (browser.currentTable.copiedTable != null)
                item.Enabled = true;
            else
                item.Enabled = false;
        }
        public void UpdateSplitMerge(ToolStripMenuItem item)
        {
            if (browser.currentTable.Curcell.colSpan > 1 || browser.currentTable.Curcell.rowSpan > 1)
                item.Enabled = true;
            else 
                item.Enabled = false;
        }
    }
}
