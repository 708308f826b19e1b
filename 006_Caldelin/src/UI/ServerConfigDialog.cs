/*
 * Edits one server's settings in a form bound to a ServerConfig that the server does not yet use.
 * The constructor fills the controls from that config, and the Advanced dialog writes its choices
 * straight into it. OK copies the controls back, checks the login and fetches the SOAP version
 * through config.ServerAPI, and only on success hands the config to the server, registering the
 * server if it is not yet registered. Whatever closes the form, OnClosed raises
 * ServerConfigDialogClosed with the wasChanged flag, which only a successful OK sets.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Caldelin.Config;
using Caldelin.Types;

namespace Caldelin.UI
{
	/// <summary>
	/// Raised once when a ServerConfigDialog closes, however it was closed. wasChanged is true only
	/// when OK verified the login and saved the configuration.
	/// </summary>
	public delegate void ServerConfigDialogClosedHandler(Server server, bool wasChanged);

	/// <summary>
	/// Edits a copy of one server's configuration. OK first verifies the login on the server, and
	/// only then hands the copy to the server as its new configuration, registering a new server.
	/// </summary>
	public class ServerConfigDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button ButtonOK;
		private System.Windows.Forms.Button ButtonCancel;
		private System.Windows.Forms.Button ButtonAdvanced;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox NameText;
		private System.Windows.Forms.ComboBox ProtocolSelect;
		private System.Windows.Forms.TextBox AddressText;
		private System.Windows.Forms.NumericUpDown PortSelect;
		private System.Windows.Forms.TextBox UserText;
		private System.Windows.Forms.TextBox PasswordText;

        /// <summary>
        /// Required designer variable.
        /// </summary>
		private System.ComponentModel.Container components = null;

		private Server server;
		private ServerConfig config;
		private bool focusPassword;
		private bool wasChanged = false;

		public event ServerConfigDialogClosedHandler ServerConfigDialogClosed;

		/// <summary>
		/// GetCopy keeps edits away from server.Configuration until OK succeeds; a cancelled dialog
		/// just drops the copy.
		/// </summary>
		public ServerConfigDialog(Server server) : this(server, server.Configuration.GetCopy(), false)
		{
		}

		/// <summary>
		/// config is edited in place, so pass a copy. focusPassword is for a configuration that
		/// came from elsewhere without its password (a configure URL): the password box then
		/// takes the focus.
		/// </summary>
		public ServerConfigDialog(Server server, ServerConfig config, bool focusPassword)
		{
			InitializeComponent();

			this.server = server;
			this.config = config;
			this.focusPassword = focusPassword;

			NameText.Text = config.Name;
			// Anything but exactly "https", null included, shows as "http", the only other item
			// the list holds.
			ProtocolSelect.SelectedItem = "https".Equals(config.Protocol) ? "https" : "http";
			AddressText.Text = config.Address;
			// A new server has no port yet.
			PortSelect.Value = config.Port > 0 ? config.Port : 80;
			UserText.Text = config.Username;
			PasswordText.Text = config.Password;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.NameText = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.ProtocolSelect = new System.Windows.Forms.ComboBox();
            this.AddressText = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.PortSelect = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.UserText = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.PasswordText = new System.Windows.Forms.TextBox();
            this.ButtonAdvanced = new System.Windows.Forms.Button();
            this.ButtonOK = new System.Windows.Forms.Button();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PortSelect)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.NameText);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.ProtocolSelect);
            this.groupBox1.Controls.Add(this.AddressText);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.PortSelect);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.UserText);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.PasswordText);
            this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBox1.Location = new System.Drawing.Point(4, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(380, 232);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // label4
            // 
            this.label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label4.Location = new System.Drawing.Point(12, 24);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(336, 16);
            this.label4.TabIndex = 0;
            this.label4.Text = "Caldelin Server Information";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 52);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "&Name:";
            // 
            // NameText
            // 
            this.NameText.Location = new System.Drawing.Point(100, 48);
            this.NameText.Name = "NameText";
            this.NameText.Size = new System.Drawing.Size(260, 20);
            this.NameText.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(16, 80);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 16);
            this.label3.TabIndex = 0;
            this.label3.Text = "&Address:";
            // 
            // ProtocolSelect
            // 
            this.ProtocolSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ProtocolSelect.Items.AddRange(new object[] {
            "http",
            "https"});
            this.ProtocolSelect.Location = new System.Drawing.Point(100, 76);
            this.ProtocolSelect.Name = "ProtocolSelect";
            this.ProtocolSelect.Size = new System.Drawing.Size(64, 21);
            this.ProtocolSelect.TabIndex = 2;
            // 
            // AddressText
            // 
            this.AddressText.Location = new System.Drawing.Point(170, 76);
            this.AddressText.Name = "AddressText";
            this.AddressText.Size = new System.Drawing.Size(190, 20);
            this.AddressText.TabIndex = 3;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(16, 108);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(80, 16);
            this.label5.TabIndex = 0;
            this.label5.Text = "&Port:";
            // 
            // PortSelect
            // 
            this.PortSelect.Location = new System.Drawing.Point(100, 104);
            this.PortSelect.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.PortSelect.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.PortSelect.Name = "PortSelect";
            this.PortSelect.Size = new System.Drawing.Size(64, 20);
            this.PortSelect.TabIndex = 4;
            this.PortSelect.Value = new decimal(new int[] {
            80,
            0,
            0,
            0});
            // 
            // label2
            // 
            this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label2.Location = new System.Drawing.Point(12, 140);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(336, 16);
            this.label2.TabIndex = 0;
            this.label2.Text = "Caldelin Login Information";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(16, 168);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(80, 16);
            this.label6.TabIndex = 0;
            this.label6.Text = "&User Name:";
            // 
            // UserText
            // 
            this.UserText.Location = new System.Drawing.Point(100, 164);
            this.UserText.Name = "UserText";
            this.UserText.Size = new System.Drawing.Size(260, 20);
            this.UserText.TabIndex = 5;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(16, 196);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(80, 16);
            this.label7.TabIndex = 0;
            this.label7.Text = "Pass&word:";
            // 
            // PasswordText
            // 
            this.PasswordText.Location = new System.Drawing.Point(100, 192);
            this.PasswordText.Name = "PasswordText";
            this.PasswordText.PasswordChar = '*';
            this.PasswordText.Size = new System.Drawing.Size(260, 20);
            this.PasswordText.TabIndex = 6;
            // 
            // ButtonAdvanced
            // 
            this.ButtonAdvanced.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ButtonAdvanced.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.ButtonAdvanced.Location = new System.Drawing.Point(8, 240);
            this.ButtonAdvanced.Name = "ButtonAdvanced";
            this.ButtonAdvanced.Size = new System.Drawing.Size(84, 24);
            this.ButtonAdvanced.TabIndex = 7;
            this.ButtonAdvanced.Text = "Ad&vanced...";
            this.ButtonAdvanced.Click += new System.EventHandler(this.ButtonAdvanced_Click);
            // 
            // ButtonOK
            // 
            this.ButtonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.ButtonOK.Location = new System.Drawing.Point(214, 240);
            this.ButtonOK.Name = "ButtonOK";
            this.ButtonOK.Size = new System.Drawing.Size(76, 24);
            this.ButtonOK.TabIndex = 8;
            this.ButtonOK.Text = "&OK";
            this.ButtonOK.Click += new System.EventHandler(this.ButtonOK_Click);
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButtonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.ButtonCancel.Location = new System.Drawing.Point(302, 240);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new System.Drawing.Size(76, 24);
            this.ButtonCancel.TabIndex = 9;
            this.ButtonCancel.Text = "&Cancel";
            this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            // 
            // ServerConfigDialog
            // 
            this.AcceptButton = this.ButtonOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.ButtonCancel;
            this.ClientSize = new System.Drawing.Size(390, 272);
            this.Controls.Add(this.ButtonAdvanced);
            this.Controls.Add(this.ButtonOK);
            this.Controls.Add(this.ButtonCancel);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ServerConfigDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Caldelin Server Settings";
            this.Load += new System.EventHandler(this.ServerConfigDialog_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PortSelect)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

		private void ServerConfigDialog_Load(object sender, System.EventArgs e)
		{
			if (focusPassword) {
				// Puts the caret in the password box so the user only has to type the missing
				// password.
				ActiveControl = PasswordText;
			}
		}

		private void ButtonAdvanced_Click(object sender, System.EventArgs e)
		{
			// Kept in the copy only; they are saved with the rest when OK succeeds.
			ServerConfigDialogAdvanced advanced = new ServerConfigDialogAdvanced();
			advanced.AdvancedMapping = config.AdvancedMapping;
			// Only NTLM ticks the box; on OK an unticked box sets COOKIES, so any other method is
			// replaced by COOKIES.
			advanced.UseNTLM = (config.Authentication == AuthenticationMethod.NTLM);
			if (advanced.ShowDialog(this) == DialogResult.OK) {
				config.AdvancedMapping = advanced.AdvancedMapping;
				config.Authentication = advanced.UseNTLM ? AuthenticationMethod.NTLM : AuthenticationMethod.COOKIES;
			}
			advanced.Dispose();
		}

		/// <summary>
		/// A failed login leaves the dialog open and nothing saved, so the entries can be mended.
		/// </summary>
		private void ButtonOK_Click(object sender, System.EventArgs e)
		{
			// The copy is overwritten before the login check; if the check fails it stays edited,
			// and a later Cancel discards it. Name and address are trimmed, user and password kept
			// as typed.
			config.Name = NameText.Text.Trim();
			// The cast holds because the list is a drop-down list holding only the two protocol
			// strings.
			config.Protocol = (string) ProtocolSelect.SelectedItem;
			config.Address = AddressText.Text.Trim();
			config.Port = (int) PortSelect.Value;
			config.Username = UserText.Text;
			config.Password = PasswordText.Text;

			Cursor = Cursors.WaitCursor;
			try {
				// Either call throwing lands in the catch, so SoapVersion is set only once the
				// login is known to work.
				config.ServerAPI.VerifyLogin();
				config.SoapVersion = config.ServerAPI.GetVersion();
			} catch (Exception ex) {
				DebugLog.Write("Exception thrown: " + ex.ToString() +
					" Message is: " + ex.Message + " StackTrace is: " +
					ex.StackTrace);
				Cursor = Cursors.Default;
				MessageBox.Show(this, "Unable to log in to " + config.Url + ":\n\n" + ex.Message,
					"Caldelin Server Settings", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			Cursor = Cursors.Default;

			server.NewConfiguration = config;
			if (! server.IsRegistered) {
				server.Register();
			}
			// Set before Close so OnClosed reports the change.
			wasChanged = true;

			DialogResult = DialogResult.OK;
			Close();
		}

		private void ButtonCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			// Cancel, Escape, the close box and a successful OK all end here; a failed OK does not
			// close the form.
			if (ServerConfigDialogClosed != null) {
				ServerConfigDialogClosed(server, wasChanged);
			}
		}
	}
}
