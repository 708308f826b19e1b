/*
 * Exposes adding a path to OpenRecent as a static call.
 */
using TIP.Save;
using System.Windows.Forms;

namespace TIP.Save
{
    public static class OpenClass
    {
        public static void addOpenRecent(string path)
        {
            OpenRecent.Add(path);
        }
    }}
