/*
 * Checks that the Settings dialog's module list reads the current user's plug-in location. A
 * temporary folder holding the two plug-in DLL names is registered under the user's registry key,
 * and the plug-in row must show Y in its second column. The registry tree and the folder are
 * removed afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Caldelin.UI;
using Microsoft.Win32;
using Xunit;

namespace Caldelin.Tests
{
    public class ModuleTests
    {
        [Fact]
        public void NewsGatorPluginOfTheCurrentUserShowsAsInstalled()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "Caldelin.dll"), "");
            File.WriteAllText(Path.Combine(dir, "CaldelinNewsGatorPlugin.dll"), "");
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\RAI\NewsGator\PluginLocation"))
                key.SetValue("", dir);

            // the Settings dialog's module tab
            ListView modules = new ModuleList().Controls.OfType<ListView>().Single();
            Assert.Equal("Y", modules.Items.Cast<ListViewItem>().Single(i => i.Text == "NewsGator plug-in").SubItems[1].Text);
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\RAI");
            Directory.Delete(dir, true);
        }
    }
}
