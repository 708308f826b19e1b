// Stands in for NHunspell.MyThes (the MyThes thesaurus): reads a mythes data file such as
// Debian's mythes-en-us th_en_US_v2.dat. Its first line names the encoding; then each entry is a
// "word|count" line followed by count meaning lines "(pos)|synonym|synonym...". ThesResult and
// ThesMeaning stand in for NHunspell's lookup result and its meanings.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace NHunspell
{
    public class MyThes
    {
        /// <summary>Meaning lines of each entry, keyed by the entry word (lower case in the data).</summary>
        private readonly Dictionary<string, string[]> entries = new Dictionary<string, string[]>();

        public MyThes(string datFile)
        {
            string encoding = File.ReadLines(datFile).First();
            using (StreamReader reader = new StreamReader(datFile, Encoding.GetEncoding(encoding)))
            {
                reader.ReadLine();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    int bar = line.LastIndexOf('|');
                    string[] meanings = new string[int.Parse(line.Substring(bar + 1))];
                    for (int i = 0; i < meanings.Length; i++)
                    {
                        meanings[i] = reader.ReadLine();
                    }
                    entries[line.Substring(0, bar)] = meanings;
                }
            }
        }

        /// <summary>
        /// The word's meanings, or those of its root when the word itself has no entry; null when
        /// neither has one.
        /// </summary>
        public ThesResult Lookup(string word, Hunspell stemming)
        {
            string[] lines;
            if (!entries.TryGetValue(word.ToLowerInvariant(), out lines))
            {
                string root = stemming.Stem(word);
                if (root == null || !entries.TryGetValue(root.ToLowerInvariant(), out lines))
                {
                    return null;
                }
            }
            ThesResult result = new ThesResult();
            foreach (string line in lines)
            {
                string[] parts = line.Split('|');
                ThesMeaning meaning = new ThesMeaning();
                for (int i = 1; i < parts.Length; i++)
                {
                    meaning.Synonyms.Add(parts[i]);
                }
                result.Meanings.Add(meaning);
            }
            return result;
        }
    }

    public class ThesResult
    {
        public List<ThesMeaning> Meanings = new List<ThesMeaning>();
    }

    public class ThesMeaning
    {
        public List<string> Synonyms = new List<string>();
    }
}
