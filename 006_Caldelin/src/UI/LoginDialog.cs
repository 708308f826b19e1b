/*
 * Shows the server as "name (url)", the user name and a masked password box, and Message can
 * replace the prompt. Enter triggers OK. Esc or Cancel closes with DialogResult.Cancel and saves
 * nothing. OK saves the password only when the dialog was made with a Server. In every case OK
 * ends with DialogResult.OK, so ShowDialog returns OK.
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
	/// Asks for a server's password again. Made with a Server, OK also saves the new password into
	/// that server's configuration; otherwise the caller reads Password and stores it itself.
	/// </summary>
	public class LoginDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label MessageLabel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label ServerLabel;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label UserLabel;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox PasswordText;
		private System.Windows.Forms.Button ButtonOK;
		private System.Windows.Forms.Button ButtonCancel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
		private System.ComponentModel.Container components = null;

		private Server server = null;

		public LoginDialog(string user, string url, string name)
		{
			InitializeComponent();

			// For example, name "Main" and url "srv" give "Main (srv)".
			ServerLabel.Text = name + " (" + url + ")";
			UserLabel.Text = user;
		}

		/// <summary>
		/// The server must not be null, because its Configuration is read before this body runs.
		/// </summary>
		public LoginDialog(Server server)
			: this(server.Configuration.Username, server.Configuration.Url, server.Configuration.Name)
		{
			// Only this constructor sets server. A dialog made from plain strings leaves it null,
			// so OK saves nothing.
			this.server = server;
		}

		public string Message
		{
			set { MessageLabel.Text = value; }
		}

		public string Password
		{
			get { return PasswordText.Text; }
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
            this.MessageLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.ServerLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.UserLabel = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.PasswordText = new System.Windows.Forms.TextBox();
            this.ButtonOK = new System.Windows.Forms.Button();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // MessageLabel
            // 
            this.MessageLabel.Location = new System.Drawing.Point(12, 12);
            this.MessageLabel.Name = "MessageLabel";
            this.MessageLabel.Size = new System.Drawing.Size(336, 32);
            this.MessageLabel.TabIndex = 0;
            this.MessageLabel.Text = "Please enter your password.";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 52);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Server:";
            // 
            // ServerLabel
            // 
            this.ServerLabel.Location = new System.Drawing.Point(96, 52);
            this.ServerLabel.Name = "ServerLabel";
            this.ServerLabel.Size = new System.Drawing.Size(252, 16);
            this.ServerLabel.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 76);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 16);
            this.label2.TabIndex = 0;
            this.label2.Text = "User Name:";
            // 
            // UserLabel
            // 
            this.UserLabel.Location = new System.Drawing.Point(96, 76);
            this.UserLabel.Name = "UserLabel";
            this.UserLabel.Size = new System.Drawing.Size(252, 16);
            this.UserLabel.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 104);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 16);
            this.label3.TabIndex = 0;
            this.label3.Text = "&Password:";
            // 
            // PasswordText
            // 
            this.PasswordText.Location = new System.Drawing.Point(96, 100);
            this.PasswordText.Name = "PasswordText";
            this.PasswordText.PasswordChar = '*';
            this.PasswordText.Size = new System.Drawing.Size(252, 20);
            this.PasswordText.TabIndex = 1;
            // 
            // ButtonOK
            // 
            this.ButtonOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.ButtonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.ButtonOK.Location = new System.Drawing.Point(102, 136);
            this.ButtonOK.Name = "ButtonOK";
            this.ButtonOK.Size = new System.Drawing.Size(76, 24);
            this.ButtonOK.TabIndex = 2;
            this.ButtonOK.Text = "&OK";
            this.ButtonOK.Click += new System.EventHandler(this.ButtonOK_Click);
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButtonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.ButtonCancel.Location = new System.Drawing.Point(194, 136);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new System.Drawing.Size(76, 24);
            this.ButtonCancel.TabIndex = 3;
            this.ButtonCancel.Text = "&Cancel";
            // 
            // LoginDialog
            // 
            this.AcceptButton = this.ButtonOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.ButtonCancel;
            this.ClientSize = new System.Drawing.Size(360, 168);
            this.Controls.Add(this.MessageLabel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ServerLabel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.UserLabel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.PasswordText);
            this.Controls.Add(this.ButtonOK);
            this.Controls.Add(this.ButtonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Caldelin Login";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

		private void ButtonOK_Click(object sender, System.EventArgs e)
		{
			if (server != null) {
				// Saved the way ServerList saves a change: through a copy handed over as the
				// server's new configuration.
				ServerConfig c = server.Configuration.GetCopy();
				c.Password = Password;
				server.NewConfiguration = c;
			}
			// Set before Close so that ShowDialog reports OK to the caller.
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
