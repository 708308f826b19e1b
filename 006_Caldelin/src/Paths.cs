/*
 * Two static folder paths under the user's Personal folder, each ending in a backslash so a file
 * name can be appended directly.
 */
using System;

namespace Caldelin
{
	public class Paths
	{
		public Paths()
		{
		}

        public static string InstantPubPath =
            Environment.GetFolderPath(
                Environment.SpecialFolder.Personal)
            + "\\Caldelin Instant Publisher\\";

        public static string AutosavePath =
            Environment.GetFolderPath(
                Environment.SpecialFolder.Personal)
            + "\\Caldelin Instant Publisher\\Autosaved\\";
    }
}
