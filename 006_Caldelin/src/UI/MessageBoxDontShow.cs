/*
 * A dialog that shows a given message and records the ShowSaveDialog value under a caller-supplied
 * subkey of the current user's registry. OK writes true when the checkbox is ticked and false
 * otherwise, creating the subkey if needed, then closes with DialogResult.OK. Cancel closes
 * without touching the registry.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Caldelin.UI {
    public partial class MessageBoxDontShow : Form {
        string regPath;
        /// <summary>
        /// registryPath is relative to HKEY_CURRENT_USER.
        /// </summary>
        public MessageBoxDontShow(string text, string registryPath) {
            InitializeComponent();
            regPath = registryPath;
            this.richTextBox1.Text = text;
        }

        private void MessageBoxDontShow_Load(object sender, EventArgs e) {

        }

        private void button1_Click(object sender, EventArgs e) {
            if (Defaultcb.CheckState == CheckState.Checked) {
                RegistryKey rk = Registry.CurrentUser;
                // OpenSubKey returns null when the key is missing. The key is then created, closed
                // and reopened writable before the value is set.
                RegistryKey RegistrySubKey = rk.OpenSubKey(regPath, true);
                if (RegistrySubKey == null)
                    rk.CreateSubKey(regPath).Close();
                RegistrySubKey = rk.OpenSubKey(regPath, true);
                // A bool argument is stored as the string True or False.
                RegistrySubKey.SetValue("ShowSaveDialog", true);
                RegistrySubKey.Close();
            } else {
                RegistryKey rk = Registry.CurrentUser;
                RegistryKey RegistrySubKey = rk.OpenSubKey(regPath, true);
                if (RegistrySubKey == null)
                    rk.CreateSubKey(regPath).Close();
                RegistrySubKey = rk.OpenSubKey(regPath, true);
                RegistrySubKey.SetValue("ShowSaveDialog", false);
                RegistrySubKey.Close();
            }
            // Setting DialogResult closes the form when it is shown modally.
            DialogResult = DialogResult.OK;

        }

        private void CancelButton_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.Cancel;
        }



    }
}
