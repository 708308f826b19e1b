// Stands in for NHunspell.Hunspell (the Hunspell spelling dictionary): hands each call on to the
// package WeCantSpell.Hunspell, loaded from the same .aff and .dic files.
using System.Collections.Generic;
using System.Linq;
using WeCantSpell.Hunspell;

namespace NHunspell
{
    public class Hunspell
    {
        private readonly WordList words;

        public Hunspell(string affFile, string dictFile)
        {
            words = WordList.CreateFromFiles(dictFile, affFile);
        }

        public bool Spell(string word)
        {
            return words.Check(word);
        }

        public List<string> Suggest(string word)
        {
            return words.Suggest(word).ToList();
        }

        public bool Add(string word)
        {
            return words.Add(word);
        }

        /// <summary>The word's root as the dictionary knows it, or null; used by MyThes.</summary>
        internal string Stem(string word)
        {
            return words.CheckDetails(word).Root;
        }
    }
}
