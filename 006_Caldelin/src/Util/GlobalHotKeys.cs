using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Caldelin.Util
{
	/// <summary>
	/// Provides windows with an easy-to-use interface for registering
	/// and receiving <a href="http://msdn.microsoft.com/library/default.asp?url=/library/en-us/winui/windowsuserinterface/userinput/hotkeys.asp">
	/// global hotkeys</a> from WinForms components using the "Call me back" 
	/// method that's so dear to windowsform developers.
	/// </summary>
	public class GlobalHotKeys : System.Windows.Forms.UserControl
	{
		[DllImport("user32.dll", SetLastError=true)]
		private static extern bool RegisterHotKey(IntPtr hWnd, int id, KeyModifiers fsModifiers, Keys vk);
		[DllImport("user32.dll", SetLastError=true)]
		private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

		ArrayList keys_ = new ArrayList();

		private class GlobalHotKeyData 
		{
			public KeyModifiers mods;
			public Keys key;
			public GlobalHotKeyHandler handler;
			public int id;
			/// <summary>
			/// Shared across instances, so every entry gets a distinct id, including throwaway
			/// lookup keys.
			/// </summary>
			private static int ID = 100;  // start at 100 for no real reason

			public GlobalHotKeyData(KeyModifiers mods, Keys key, GlobalHotKeyHandler handler) 
			{
				this.mods = mods;
				this.key = key;
				this.handler = handler;
				this.id = ID++;
			}

			/// <summary>
			/// Equality uses only key and modifiers, so a lookup key with a null handler finds the
			/// registered entry.
			/// </summary>
			public override bool Equals(object other)
			{
				try
				{
					GlobalHotKeyData b = (GlobalHotKeyData)other;
					return ((key == b.key) && (mods == b.mods));
				}
				catch (Exception)
				{
					return false;
				}
			}

			/// <summary>
			/// Hash uses id, which differs between equal entries; IndexOf on ArrayList ignores
			/// hashes, but hashed collections would not match.
			/// </summary>
			public override int GetHashCode()
			{
				return id;
			}
		}


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public GlobalHotKeys()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = "HotKeys";
			this.Size = new System.Drawing.Size(24, 24);
		}

		/// <summary>
		/// overriding the wndproc to catch the windows hotkey messages
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			try 
			{
				switch(m.Msg) 
				{
					case (int)WindowMessages.WM_HOTKEY:
						// WParam carries the id passed to RegisterHotKey, mapping the message back
						// to its handler.
						GlobalHotKeyData data = GetDataById(m.WParam.ToInt32());
						if(null!=data) 
						{
							data.handler();
						}
						break;
				}
			} 
			catch(Exception e)
			{
				// Handler exceptions are logged and swallowed so the message still reaches
				// base.WndProc.
				DebugLog.Write("Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace);
			}
			base.WndProc(ref m);
		}

		/// <summary>
		/// Register your handler for a global hotkey combination and you'll receive calls when the user
		/// hits the hotkey from anywhere in windows.
		/// </summary>
		/// <param name="mods">One or more modifier keys for the hotkey combination (SHIFT, CONTROL, and/or ALT)</param>
		/// <param name="key">The key that should, coupled with the modifiers, invoke the hotkey.</param>
		/// <param name="handler">The code to invoke when the global hotkey is pressed</param>
		/// <returns>True if the hotkey is successfully registered, else false.</returns>
		public bool RegisterGlobalHotKey(KeyModifiers mods, Keys key, GlobalHotKeyHandler handler) 
		{
			GlobalHotKeyData entry = new GlobalHotKeyData(mods, key, handler);
			// Drops any earlier registration of the same combination first, so re-registering
			// replaces the handler.
			this.UnRegisterGlobalHotKey(entry);
			
			// Touching Handle creates the window if needed; hotkey messages are posted to it.
			bool retval = RegisterHotKey(this.Handle, entry.id, mods, key);
			
			if (retval)
			{
				// Only successful registrations are kept, so a failed attempt leaves no entry.
				keys_.Add(entry);
			}
			
			return retval;
		}

		/// <summary>
		/// Unregisters your global hotkey.
		/// </summary>
		public void UnRegisterGlobalHotKey(KeyModifiers mods, Keys key) 
		{
			this.UnRegisterGlobalHotKey(new GlobalHotKeyData(mods, key, null));
		}

		/// <summary>
		/// abstract the unregistration of the hotkey
		/// </summary>
		private void UnRegisterGlobalHotKey(GlobalHotKeyData data)
		{
			int idx = keys_.IndexOf(data);
			if(-1!=idx) 
			{
				GlobalHotKeyData registered = (GlobalHotKeyData)keys_[idx];
				// Unregisters by the stored id, since the lookup key carries a fresh one.
				UnregisterHotKey(this.Handle, registered.id);
				keys_.RemoveAt(idx);
			}
		}

		private GlobalHotKeyData GetDataById(int id)
		{
			foreach(GlobalHotKeyData data in keys_) 
			{
				if(data.id == id) 
					return data;
			}
			return null;
		}
	}
}
