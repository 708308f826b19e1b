/*
 * Reads and writes string properties as named values under one subkey of HKEY_CURRENT_USER, fixed
 * by the constructor. Each call opens the key and closes it again. Every exception is swallowed,
 * so a failure comes back as a null read or a write that did not happen.
 */
using System;
using Microsoft.Win32;

namespace Caldelin.Props
{
	/// <summary>
	/// Windows registry property store for the current user
	/// </summary>
	public class UserRegistryPropStore : IGetProperty, IPutProperty
	{
        private string basekey_ = null;

		public UserRegistryPropStore(string basekey)
		{
            if (basekey == null) {
                throw new ArgumentException("A valid basekey must be specified to use the RegistryPropStore.");
            }

            basekey_ = basekey;
		}

		#region IGetProperty Members

		public string GetProperty(string name)
		{
            string val = null;
            try {
                RegistryKey hkcu = Registry.CurrentUser;
                // OpenSubKey returns null when the key is absent, and that gives a null result.
                RegistryKey app = hkcu.OpenSubKey(basekey_);
                if (app != null) {
                    // A value stored as a non-string type makes the cast throw, which also reads
                    // as null.
                    val = (string) app.GetValue(name, null);
                    app.Close();
                }
            } catch(Exception) {}
			return val;
		}

		#endregion

		#region IPutProperty Members

		public void PutProperty(string name, string val)
		{
            try {
                RegistryKey hkcu = Registry.CurrentUser;
                // CreateSubKey creates the key, and any missing parents, before opening it for
                // writing.
                RegistryKey app = hkcu.CreateSubKey(basekey_);
                if (app != null) {
                    // A null val makes SetValue throw, so nothing is written.
                    app.SetValue(name, val);
                    app.Close();
                }
            } catch(Exception) {}
		}

		#endregion
	}
}
