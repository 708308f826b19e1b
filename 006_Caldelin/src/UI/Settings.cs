/*
 * The application settings window: server and module tabs, a language selector, and debug-log
 * controls. The constructor builds the controls, updates the "create one" hint from the current
 * server list, and subscribes to ConfigurationManager.ServersChanged; Dispose removes that
 * subscription. The language list is filled while inInitialization_ is true, so selections made
 * during setup are not saved as preferences. Later user changes switch the thread's UI culture and
 * store it in the application configuration.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;

using Caldelin;
using Caldelin.Util;
using Caldelin.Config;

namespace Caldelin.UI
{
    public partial class Settings : System.Windows.Forms.Form
    {
        // Locale support. Fairly lame.
        private static string[] LOCALES =
            new string[] { // order DOES matter
                            "en-US", 
                            "de-DE"
                         };

        /// <summary>
        /// The order of the steps matters. The hint is set from the current servers before the
        /// subscription starts, and the guard flag wraps only the locale setup. Assigning
        /// DebugEnabledBox.Checked last raises CheckedChanged when the value changes, which writes
        /// the same state back to DebugLog.
        /// </summary>
        public Settings()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            ServersChanged(Caldelin.Config.ConfigurationManager.ServerConfigs);
            Caldelin.Config.ConfigurationManager.ServersChanged += new ServersChangedHandler(ServersChanged);
            inInitialization_ = true;
            initLocaleSelect();
            inInitialization_ = false;

            DebugEnabledBox.Checked = DebugLog.Debug;
        }

        /// <summary>
        /// Wraps a CultureInfo so the combo box shows its native name and compares entries by
        /// culture.
        /// </summary>
        private class LocaleEntry
        {
            public LocaleEntry(CultureInfo culture)
            {
                culture_ = culture;
            }

            public CultureInfo Culture
            {
                get { return culture_; }
            }

            public override string ToString()
            {
                return culture_.NativeName;
            }

            public override bool Equals(object obj)
            {
                // A non-LocaleEntry object fails the cast, and a null argument fails when its
                // culture is read; both cases return false.
                try
                {
                    LocaleEntry c = (LocaleEntry) obj;
                    return culture_.Equals(c.culture_);
                }
                catch (Exception)
                {
                    return false;
                }
            }

            public override int GetHashCode()
            {
                return culture_.GetHashCode();
            }

            private CultureInfo culture_ = null;
        }

        private void initLocaleSelect()
        {
            // Index 0 is the fallback when the current UI culture is not in LOCALES, which is why
            // the order of that array matters.
            for (int i = 0; i < LOCALES.Length; i++)
            {
                CultureInfo ci = new CultureInfo(LOCALES[i]);
                LocaleEntry entry = new LocaleEntry(ci);
                LocaleSelect.Items.Add(entry);
                if (entry.Culture.Equals(Thread.CurrentThread.CurrentUICulture))
                {
                    // Setting SelectedItem raises SelectedValueChanged; the inInitialization_ flag
                    // keeps that from being stored as a preference.
                    LocaleSelect.SelectedItem = entry;
                }
            }

            if (LocaleSelect.SelectedItem == null)
            {
                LocaleSelect.SelectedIndex = 0;
            }
        }

        private void ServersChanged(IList serverconfigs)
        {
            // The hint label is shown only while no server configuration exists.
            CreateOne.Visible = (serverconfigs.Count == 0);
        }

        private bool inInitialization_ = false;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main() 
        {
            // Lets the settings window run on its own as an application.
            Application.Run(new Settings());
        }

        private void CloseButton_Click(object sender, System.EventArgs e)
        {
           Close();
        }

        private void LocaleSelect_SelectedValueChanged(object sender, System.EventArgs e)
        {
            savePreferences();
        }

        /// <summary>
        /// Switches the thread's UI culture only when it differs, and stores it for the next
        /// start. Controls already built by InitializeComponent keep the text they were given.
        /// </summary>
        private void savePreferences()
        {
            if (!inInitialization_)
            {
                LocaleEntry entry = (LocaleEntry) LocaleSelect.SelectedItem;
                if (!Thread.CurrentThread.CurrentUICulture.Equals(entry.Culture))
                {
                    Thread.CurrentThread.CurrentUICulture = entry.Culture;
                    ConfigurationManager.AppConfig.PutProperty("Locale", entry.Culture.Name);
                }
            }
        }

        private void ClearLog_Click(object sender, System.EventArgs e)
        {
            DebugLog.ClearLog();
        }

        private void DebugEnabledBox_CheckedChanged(object sender, System.EventArgs e)
        {
            // The handler is wired only to DebugEnabledBox, so sender is that check box.
            CheckBox cb = (sender as CheckBox);
            DebugLog.SetDebugState(cb.Checked);
        }
    }
}
