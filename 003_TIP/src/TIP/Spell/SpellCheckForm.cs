/*
 * Shows one misspelled word of a paragraph in a dialog with Hunspell suggestions and applies the
 * user's choice to the page's HTML elements. Before a button is clicked, word must hold the
 * element around the misspelling and parent the element that contains it, because the handlers
 * dereference both. Most handlers replace or re-class word, copy the resulting text into
 * ReturnText and the markup into htmlText, then hide the form. The ignore and change-all lists
 * only grow, so they keep their entries for as long as the instance lives.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using IfacesEnumsStructsClasses;


using NHunspell;
namespace TIP.Spell
{
    public class SpellCheckForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        public RichTextBox MisspelledTextBox;
        private System.Windows.Forms.Button IgnoreOnceButton;
        private System.Windows.Forms.Button IgnoreAllButton;
        private System.Windows.Forms.Button Add2DicButton;
        private System.Windows.Forms.ListBox SuggestionListBox;
        private System.Windows.Forms.Button ChangeButton;
        private System.Windows.Forms.Button ChangeAllButton;
        private System.Windows.Forms.Button AutoCorrectButton;
        private System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.Label RTBLabel;
        private System.Windows.Forms.Label SuggestionsLabel;
        /// <summary>
        /// Held from the constructor; Add to Dictionary adds words to this same instance, so they
        /// stop being reported.
        /// </summary>
        private Hunspell dic;
        public IHTMLElement parent;
        public IHTMLElement word;
        
        /// <summary>
        /// Only AutoCorrect changes this, setting it to false.
        /// </summary>
        public bool WaitOnForm = true;
        public DialogResult Result = DialogResult.OK;

        public List<string> ToIgnoreAll = new List<string>();
        /// <summary>
        /// May hold the same word several times; setColorToRed counts those copies to know how many
        /// earlier occurrences to skip.
        /// </summary>
        public List<string> IgnoreOnceList = new List<string>();
        /// <summary>
        /// Parallel to ChangeAllTo: the entry at index i in ChangeAllTo is the replacement for
        /// index i here.
        /// </summary>
        public List<string> ToChangeAll = new List<string>();
        public List<string> ChangeAllTo = new List<string>();

        private string incorectWord;
        public string IgAll;
        public bool IgAllOccured = false;
        public bool IgOnceOccured = false;
        public string ReturnText;
        public string htmlText;
        
        public SpellCheckForm(Hunspell dictionary)
        {
            dic = dictionary;
            InitializeComponent();
            // Each action button closes a modal ShowDialog with OK. The handlers also Hide the
            // form, so the caller can still read its fields afterwards. Cancel gives Cancel itself:
            // under Mono ShowDialog keeps the last dialog's result, which Close does not replace.
            ChangeAllButton.DialogResult = DialogResult.OK;
            ChangeButton.DialogResult = DialogResult.OK;
            Add2DicButton.DialogResult = DialogResult.OK;
            IgnoreAllButton.DialogResult = DialogResult.OK;
            IgnoreOnceButton.DialogResult = DialogResult.OK;
            AutoCorrectButton.DialogResult = DialogResult.OK;
            CancelButton.DialogResult = DialogResult.Cancel;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Besides laying out the controls, this wires the form's GotFocus, KeyDown and Shown
        /// events.
        /// </summary>
        private void InitializeComponent()
        {
            this.MisspelledTextBox = new System.Windows.Forms.RichTextBox();
            this.IgnoreOnceButton = new System.Windows.Forms.Button();
            this.IgnoreAllButton = new System.Windows.Forms.Button();
            this.Add2DicButton = new System.Windows.Forms.Button();
            this.SuggestionListBox = new System.Windows.Forms.ListBox();
            this.ChangeButton = new System.Windows.Forms.Button();
            this.ChangeAllButton = new System.Windows.Forms.Button();
            this.AutoCorrectButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.RTBLabel = new System.Windows.Forms.Label();
            this.SuggestionsLabel = new System.Windows.Forms.Label();
            this.GotFocus += new System.EventHandler(this.SpellCheckForm_GotFocus);
            this.KeyDown+=new KeyEventHandler(SpellCheckForm_KeyDown);
            this.Shown+=new System.EventHandler(SpellCheckForm_Shown);
            this.SuspendLayout();
            // 
            // MisspelledTextBox
            // 
            this.MisspelledTextBox.Font = new System.Drawing.Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.MisspelledTextBox.Location = new System.Drawing.Point(12, 30);
            this.MisspelledTextBox.Name = "MisspelledTextBox";
            this.MisspelledTextBox.ReadOnly = true;
            this.MisspelledTextBox.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
            this.MisspelledTextBox.Size = new System.Drawing.Size(347, 93);
            this.MisspelledTextBox.TabIndex = 0;
            this.MisspelledTextBox.Text = "";
            // 
            // IgnoreOnceButton
            // 
            this.IgnoreOnceButton.Location = new System.Drawing.Point(370, 31);
            this.IgnoreOnceButton.Name = "IgnoreOnceButton";
            this.IgnoreOnceButton.Size = new System.Drawing.Size(111, 23);
            this.IgnoreOnceButton.TabIndex = 1;
            this.IgnoreOnceButton.Text = "Ignore Once";
            this.IgnoreOnceButton.UseVisualStyleBackColor = true;
            this.IgnoreOnceButton.Click += new System.EventHandler(this.IgnoreOnceButton_Click);
            // 
            // IgnoreAllButton
            // 
            this.IgnoreAllButton.Location = new System.Drawing.Point(370, 60);
            this.IgnoreAllButton.Name = "IgnoreAllButton";
            this.IgnoreAllButton.Size = new System.Drawing.Size(111, 23);
            this.IgnoreAllButton.TabIndex = 2;
            this.IgnoreAllButton.Text = "Ignore All";
            this.IgnoreAllButton.UseVisualStyleBackColor = true;
            this.IgnoreAllButton.Click += new System.EventHandler(this.IgnoreAllButton_Click);
            // 
            // Add2DicButton
            // 
            this.Add2DicButton.Location = new System.Drawing.Point(370, 89);
            this.Add2DicButton.Name = "Add2DicButton";
            this.Add2DicButton.Size = new System.Drawing.Size(111, 23);
            this.Add2DicButton.TabIndex = 3;
            this.Add2DicButton.Text = "Add to Dictionary";
            this.Add2DicButton.UseVisualStyleBackColor = true;
            this.Add2DicButton.Click += new System.EventHandler(this.Add2DicButton_Click);
            // 
            // SuggestionListBox
            // 
            this.SuggestionListBox.FormattingEnabled = true;
            this.SuggestionListBox.Location = new System.Drawing.Point(13, 145);
            this.SuggestionListBox.Name = "SuggestionListBox";
            this.SuggestionListBox.Size = new System.Drawing.Size(347, 82);
            this.SuggestionListBox.TabIndex = 4;
            this.SuggestionListBox.KeyDown += SuggestionListBox_KeyDown;
            
            // 
            // ChangeButton
            // 
            this.ChangeButton.Location = new System.Drawing.Point(366, 145);
            this.ChangeButton.Name = "ChangeButton";
            this.ChangeButton.Size = new System.Drawing.Size(115, 23);
            this.ChangeButton.TabIndex = 5;
            this.ChangeButton.Text = "Change";
            this.ChangeButton.UseVisualStyleBackColor = true;
            this.ChangeButton.Click += new System.EventHandler(this.ChangeButton_Click);
            // 
            // ChangeAllButton
            // 
            this.ChangeAllButton.Location = new System.Drawing.Point(366, 174);
            this.ChangeAllButton.Name = "ChangeAllButton";
            this.ChangeAllButton.Size = new System.Drawing.Size(115, 23);
            this.ChangeAllButton.TabIndex = 6;
            this.ChangeAllButton.Text = "Change All";
            this.ChangeAllButton.UseVisualStyleBackColor = true;
            this.ChangeAllButton.Click += new System.EventHandler(this.ChangeAllButton_Click);
            // 
            // AutoCorrectButton
            // 
            this.AutoCorrectButton.Location = new System.Drawing.Point(366, 203);
            this.AutoCorrectButton.Name = "AutoCorrectButton";
            this.AutoCorrectButton.Size = new System.Drawing.Size(115, 23);
            this.AutoCorrectButton.TabIndex = 7;
            this.AutoCorrectButton.Text = "AutoCorrect";
            this.AutoCorrectButton.UseVisualStyleBackColor = true;
            this.AutoCorrectButton.Click += new System.EventHandler(this.AutoCorrectButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.Location = new System.Drawing.Point(366, 232);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(115, 23);
            this.CancelButton.TabIndex = 8;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // RTBLabel
            // 
            this.RTBLabel.AutoSize = true;
            this.RTBLabel.Location = new System.Drawing.Point(12, 14);
            this.RTBLabel.Name = "RTBLabel";
            this.RTBLabel.Size = new System.Drawing.Size(88, 13);
            this.RTBLabel.TabIndex = 9;
            this.RTBLabel.Text = "Not in Dictionary:";
            // 
            // SuggestionsLabel
            // 
            this.SuggestionsLabel.AutoSize = true;
            this.SuggestionsLabel.Location = new System.Drawing.Point(9, 129);
            this.SuggestionsLabel.Name = "SuggestionsLabel";
            this.SuggestionsLabel.Size = new System.Drawing.Size(68, 13);
            this.SuggestionsLabel.TabIndex = 10;
            this.SuggestionsLabel.Text = "Suggestions:";
            // 
            // SpellCheckForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(493, 258);
            this.Controls.Add(this.SuggestionsLabel);
            this.Controls.Add(this.RTBLabel);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.AutoCorrectButton);
            this.Controls.Add(this.ChangeAllButton);
            this.Controls.Add(this.ChangeButton);
            this.Controls.Add(this.SuggestionListBox);
            this.Controls.Add(this.Add2DicButton);
            this.Controls.Add(this.IgnoreAllButton);
            this.Controls.Add(this.IgnoreOnceButton);
            this.Controls.Add(this.MisspelledTextBox);
            this.Name = "SpellCheckForm";
            this.Text = "Spell Check";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Methods

        public string ParagraphText
        {
            get { return MisspelledTextBox.Text; }
            set { MisspelledTextBox.Text = value; }
        }
        /// <summary>
        /// Selecting the first item gives Change and the Enter key a target straight away; an empty
        /// list leaves nothing selected.
        /// </summary>
        public void InitSuggestionList(List<string> sugList)
        {
            SuggestionListBox.Items.Clear();
            foreach (string s in sugList)
            {
                SuggestionListBox.Items.Add(s);
            }
            if (SuggestionListBox.Items != null && SuggestionListBox.Items.Count != 0)
            {
                SuggestionListBox.SelectedIndex = 0;
            }
        }


        /// <summary>
        /// Enter in the list acts as Change; the handler ignores its arguments, so passing nulls is
        /// harmless.
        /// </summary>
        private void SuggestionListBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode ==Keys.Return)
            {
                ChangeButton_Click(null, null);
            }
        }


        /// <summary>
        /// Focus goes to the list so that the arrow keys and Enter pick a suggestion without a
        /// click.
        /// </summary>
        private void SpellCheckForm_Shown(object sender, System.EventArgs e)
        { 
            SuggestionListBox.Focus();
        }


        private void SpellCheckForm_KeyDown(object sender, KeyEventArgs e)
        {

        }


        private void SpellCheckForm_GotFocus(object sender, System.EventArgs e)
        {
            SuggestionListBox.Focus();
        }


        /// <summary>
        /// Highlights the occurrence that matches how often the word was ignored once. With "teh
        /// cat teh dog teh" and "teh" twice in IgnoreOnceList, skipIndex becomes 3, and the
        /// searches from 0, 1 and 9 find 0, 8 and 16, so the third occurrence turns red.
        /// </summary>
        public void setColorToRed(string MisspelledWord, string[] splittedOriginalText)
        {
            this.incorectWord = MisspelledWord;
            int skipIndex = 1;
            if (IgnoreOnceList.Contains(incorectWord))
            {

                foreach(string s in IgnoreOnceList)
                {
                    if (s == incorectWord)
                        skipIndex++;
                }
            }
            int iIndex = 0;
            // Stops as soon as IndexOf returns -1, so if there are fewer occurrences than
            // skipIndex, nothing is coloured.
            for (int i = 0;i<skipIndex && iIndex != -1;i++)
            {
                if (i == 0)
                {
                    iIndex = MisspelledTextBox.Text.IndexOf(MisspelledWord, iIndex);
                }
                else
                {
                    iIndex = MisspelledTextBox.Text.IndexOf(MisspelledWord, iIndex+1);
                }
            }
            if (iIndex != -1)
            {
                MisspelledTextBox.SelectionStart = iIndex;
                MisspelledTextBox.SelectionLength = MisspelledWord.Length;
            }
            else
                return;
            // The colour stays on the selected characters after DeselectAll removes the selection.
            MisspelledTextBox.SelectionColor = Color.Red;
            MisspelledTextBox.DeselectAll();
        }
        /// <summary>
        /// Records the word so the next highlight of it skips one more occurrence; only this word's
        /// markup is returned, not the parent's.
        /// </summary>
        private void IgnoreOnceButton_Click(object sender, System.EventArgs e)
        {
            this.IgOnceOccured = true;
            this.IgnoreOnceList.Add(this.incorectWord);
            this.word.className = "ignore-misspelled";
            ReturnText = MisspelledTextBox.Text;
            htmlText = word.outerHTML;
            Hide();
        }
        /// <summary>
        /// The whole parent's markup is returned, because only the class of the word's element
        /// changes here.
        /// </summary>
        private void IgnoreAllButton_Click(object sender, System.EventArgs e)
        {
            this.IgAllOccured = true;
            this.word.className = "ignore-misspelled";
            ReturnText = MisspelledTextBox.Text;
            htmlText = parent.outerHTML;
            Hide();
        }
        /// <summary>
        /// Appends the element's text to CustomDictionary.txt in the user's application data
        /// folder, creating the file if it is absent, and adds the word to the live Hunspell
        /// instance.
        /// </summary>
        private void Add2DicButton_Click(object sender, System.EventArgs e)
        {
            if (File.Exists(Application.UserAppDataPath+ "\\CustomDictionary.txt"))
            {
                StreamWriter sw = File.AppendText(Application.UserAppDataPath+"\\CustomDictionary.txt");
                sw.WriteLine(word.innerText);
                sw.Close();
            }
            else
            {
                StreamWriter sw = File.CreateText(Application.UserAppDataPath + "\\CustomDictionary.txt");
                sw.WriteLine(word.innerText);
                sw.Close();
            }
            
            dic.Add(incorectWord);
            // Putting the text before the element and then clearing its outerHTML replaces the
            // marked-up element with plain text.
            word.insertAdjacentText("beforeBegin", word.innerText);
            word.outerHTML = "";
            Hide();
        }
        private void ChangeButton_Click(object sender, System.EventArgs e)
        {
            // With an empty list nothing is selected and there is nothing to change to.
            if (SuggestionListBox.SelectedItem == null)
                return;
            // Same replace-the-element step as Add to Dictionary, using the chosen suggestion as
            // the text.
            word.insertAdjacentText("beforeBegin",SuggestionListBox.SelectedItem.ToString());
            word.outerHTML = "";
            // Reread from parent, so the box shows the paragraph as it is after the edit.
            MisspelledTextBox.Text = parent.innerText;
            ReturnText = MisspelledTextBox.Text;
            htmlText = parent.outerHTML;
            Hide();
        }
        private void ChangeAllButton_Click(object sender, System.EventArgs e)
        {
            if (SuggestionListBox.SelectedItem == null)
                return;
            this.ToChangeAll.Add(this.incorectWord);
            this.ChangeAllTo.Add(SuggestionListBox.SelectedItem.ToString());
            // The word shown is changed in the page as Change does; the caller changes the later
            // ones from ToChangeAll.
            word.insertAdjacentText("beforeBegin",SuggestionListBox.SelectedItem.ToString());
            word.outerHTML = "";
            // Replace is a plain substring match, so in the paragraph text the misspelling is
            // also replaced inside longer words.
            MisspelledTextBox.Text = MisspelledTextBox.Text.Replace(this.incorectWord, SuggestionListBox.SelectedItem.ToString());
            ReturnText = MisspelledTextBox.Text;
            Result = DialogResult.OK;
            Hide();
        }
        private void AutoCorrectButton_Click(object sender, System.EventArgs e)
        {
            // Always takes the first suggestion, if there is one. Unlike the other actions, this
            // does not hide the form.
            if (SuggestionListBox.Items.Count == 0)
                return;
            this.SuggestionListBox.SelectedIndex = 0;
            MisspelledTextBox.Text = MisspelledTextBox.Text.Replace(this.incorectWord, SuggestionListBox.SelectedItem.ToString());
            this.WaitOnForm = false;
        }
        /// <summary>
        /// Closes instead of hiding and leaves ReturnText, htmlText and Result as they were.
        /// </summary>
        private void CancelButton_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// The setter swaps in the caller's list object, so later additions by either side are
        /// visible to both.
        /// </summary>
        public List<string> IngoreList
        {
            get { return this.ToIgnoreAll; }
            set { this.ToIgnoreAll = value; }
        }
        #endregion

    }
}
