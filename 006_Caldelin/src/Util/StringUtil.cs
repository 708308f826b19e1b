using System.Text;

namespace Caldelin.Util
{
	public class StringUtil
	{
        /// <summary>
        /// Joins with a backslash unless the path already ends in a separator.
        /// </summary>
        public static string JoinPathAndFile(string path, string file)
        {
            if (path.EndsWith("\\") || path.EndsWith("/"))
            {
                return path + file;
            }
            return path + "\\" + file;
        }

        /// <summary>
        /// The string without any of the characters in chars.
        /// </summary>
        public static string RemoveChars(string str, string chars)
        {
            StringBuilder sb = new StringBuilder(str.Length);
            foreach (char c in str)
            {
                if (chars.IndexOf(c) == -1)
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
	}
}
