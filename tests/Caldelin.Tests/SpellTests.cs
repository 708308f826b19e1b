/*
 * Checks spelling on a live Editor document and in the spelling dialog. The first test writes HTML
 * into the editor's document and repeats AutoFindMisspelledWords until a pass reports no change.
 * It then inspects the span placed around the unknown word and asks for suggestions and synonyms.
 * The second test drives SpellCheckForm directly, colouring one word in a paragraph and reading
 * back which characters turned red, to show how IgnoreOnceList skips earlier occurrences.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IfacesEnumsStructsClasses;
using TIP.Spell;
using TIP.UI;
using Xunit;

namespace Caldelin.Tests
{
    /// <summary>
    /// Spelling on the editor's document, held by the browser stand-in.
    /// </summary>
    public class SpellTests
    {
        static AutoSpell NewAutoSpell()
        {
            // Runs before AutoSpell is constructed, so the SpellCheck folder is already in place
            // beside the program.
            OutFolder.BesideProgram("SpellCheck");
            return new AutoSpell();
        }

        [Fact]
        public void MisspeltWordIsMarkedAndGetsSuggestionsAndSynonyms()
        {
            AutoSpell spell = NewAutoSpell();
            using (Editor editor = new Editor())
            {
                // The editor's Doc is taken from the embedded browser's document by hand, before
                // any HTML is written to it.
                editor.Doc = (IHTMLDocument2)editor.cEXWB1.WebbrowserObject.Document;
                editor.Doc.body.innerHTML = "<P>A happy sentance here.</P>";

                // Each pass that changes the document returns false and is repeated, as the
                // full check does; one span is placed, then a pass finds nothing left.
                int passes = 0;
                // Trace: the first call changes the document and returns false, so passes becomes
                // 1. The second call returns true and ends the loop. The cap of 5 stops a pass
                // that keeps reporting changes from hanging the test.
                while (!spell.AutoFindMisspelledWords(true, editor) && passes < 5)
                    passes++;

                IHTMLElement p = (IHTMLElement)((IHTMLElementCollection)editor.Doc.body.children).item(null, 0);
                IHTMLElementCollection marked = (IHTMLElementCollection)p.children;
                Assert.Equal(1, passes);
                Assert.Equal(1, marked.length);
                IHTMLElement span = (IHTMLElement)marked.item(null, 0);
                Assert.Equal("misspelled", span.className);
                Assert.Equal("sentance", span.innerText);
                // The paragraph's text is unchanged, so the span only wraps the word and adds no
                // text.
                Assert.Equal("A happy sentance here.", p.innerText);

                spell.SetSpellingSuggestions(span.innerText);
                Assert.Contains("sentence", spell.spellSuggestions);
                Assert.Contains("glad", spell.TheasourusSuggestions("happy"));
            }
        }

        [Fact]
        public void SpellingDialogMarksTheOccurrenceAfterThoseIgnoredOnce()
        {
            SpellCheckForm dialog = new SpellCheckForm(NewAutoSpell().Dictionary);
            RichTextBox text = dialog.MisspelledTextBox;
            Func<string, string> marked = paragraph =>
            {
                dialog.ParagraphText = paragraph;
                dialog.setColorToRed("wrod", paragraph.Split(' '));
                // The selection moves onto each character in turn. Red characters are kept and all
                // others become '_'. For example, "wrod and wrod" gives "_________wrod", meaning
                // only the second occurrence was coloured.
                return string.Concat(paragraph.Select((ch, i) => { text.Select(i, 1); return text.SelectionColor == Color.Red ? ch : '_'; }));
            };
            // A single ignore-once entry skips the first occurrence of the word.
            dialog.IgnoreOnceList.Add("wrod");
            Assert.Equal("_________wrod", marked("wrod and wrod"));
            // ignored once twice, here and before, with one left: none is marked
            dialog.IgnoreOnceList.Add("wrod");
            Assert.Equal("________", marked("one wrod"));
        }
    }
}
