using System.Collections.Generic;

namespace StringExt
{
    /// <summary>
    /// String helpers used by the cleaning, table and font code.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// The number the text holds, surrounding spaces allowed; 0 when it holds none.
        /// </summary>
        public static int ToInteger(this string s)
        {
            int value;
            int.TryParse(s, out value);
            return value;
        }

        public static bool IsInteger(this string s)
        {
            int value;
            return int.TryParse(s, out value);
        }

        public static string RemoveLeadingNewLines(this string s)
        {
            return s.TrimStart('\r', '\n');
        }

        /// <summary>
        /// Cuts the text at the first occurrence of value, value included; "12.5pt" gives "12"
        /// for ".". Text without value is returned whole.
        /// </summary>
        public static string DeleteAfter(this string s, string value)
        {
            int i = s.IndexOf(value);
            return i == -1 ? s : s.Remove(i);
        }

        /// <summary>
        /// Removes the last occurrence of value; "1." gives "1" for ".".
        /// </summary>
        public static string RemoveLastOf(this string s, string value)
        {
            int i = s.LastIndexOf(value);
            return i == -1 ? s : s.Remove(i, value.Length);
        }

        /// <summary>
        /// The start index of each occurrence of value, in order.
        /// </summary>
        public static List<int> GetAllOccurancesOf(this string s, string value)
        {
            List<int> found = new List<int>();
            for (int i = s.IndexOf(value); i != -1; i = s.IndexOf(value, i + value.Length))
                found.Add(i);
            return found;
        }

        /// <summary>
        /// True when the text has letters and all of them are upper case ("A", "IV").
        /// </summary>
        public static bool IsAllUpperCase(this string s)
        {
            return HasLetters(s) && s == s.ToUpper();
        }

        public static bool IsAllLowerCase(this string s)
        {
            return HasLetters(s) && s == s.ToLower();
        }

        private static bool HasLetters(string s)
        {
            foreach (char c in s)
                if (char.IsLetter(c))
                    return true;
            return false;
        }
    }
}
