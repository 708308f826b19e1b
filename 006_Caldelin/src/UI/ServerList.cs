/*
 * Shows the server configurations held by ConfigurationManager in a details ListView, one row per
 * config with the default server in bold, and offers buttons to edit, add, remove, set default and
 * toggle OSC. The constructor subscribes to ConfigurationManager's ServersChanged and
 * DefaultServerChanged events, Dispose unsubscribes, and each event rebuilds every row. Each row's
 * Tag holds its Server, which CurrentServer reads back for all button actions. Edit dialogs are
 * kept per server in a static table, so asking to edit a server whose dialog is open brings that
 * dialog forward.
 */
using System; 
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Caldelin.Config;
using Caldelin.Types;

namespace Caldelin.UI
{
	public class ServerList : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ListView ServerListView;
		private System.Windows.Forms.Button ChangeButton;
		private System.Windows.Forms.Button AddButton;
		private System.Windows.Forms.Button RemoveButton;
		private System.Windows.Forms.Button SetDefaultButton;
		private System.Windows.Forms.ColumnHeader serverHeader;
		private System.Windows.Forms.ColumnHeader addressHeader;
		private System.Windows.Forms.ColumnHeader portHeader;
		private System.Windows.Forms.ColumnHeader sslHeader;
		private System.Windows.Forms.ColumnHeader loginHeader;
		private System.Windows.Forms.ColumnHeader OSCEnabledHeader;
		private System.Windows.Forms.Button OSCButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Static, so it is shared by every ServerList instance; an entry is removed only when its
		/// dialog raises ServerConfigDialogClosed.
		/// </summary>
		private static Hashtable server2dialog = new Hashtable ();

		/// <summary>
		/// Reentrancy guard: a RefreshList call arriving while a rebuild is running is dropped, not
		/// queued.
		/// </summary>
		private bool inRefreshList = false;

		public ServerList()
		{
			InitializeComponent ();

			ConfigurationManager.ServersChanged += new ServersChangedHandler (RefreshList);
			ConfigurationManager.DefaultServerChanged += new DefaultServerChangedHandler (DefaultServerChanged);

			ServerListView.DoubleClick += new EventHandler (ServerListView_DoubleClick);

			// Rows must exist before UpdateButtons runs; with nothing selected it disables every
			// action button.
			RefreshList (ConfigurationManager.ServerConfigs);

			// get an initial status
			UpdateButtons ();
		}

		public bool IsEmpty
		{
			get { return (ConfigurationManager.ServerConfigs.Count == 0); }
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing) {
				// A new delegate with the same target and method compares equal, so this removes
				// the handler added in the constructor.
				ConfigurationManager.ServersChanged -= new ServersChangedHandler (RefreshList);
				ConfigurationManager.DefaultServerChanged -= new DefaultServerChangedHandler (DefaultServerChanged);
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.ServerListView = new System.Windows.Forms.ListView();
			serverHeader = new ColumnHeader ();
			OSCEnabledHeader = new ColumnHeader ();
			addressHeader = new ColumnHeader ();
			portHeader = new ColumnHeader ();
			sslHeader = new ColumnHeader ();
			loginHeader = new ColumnHeader ();
			this.ChangeButton = new System.Windows.Forms.Button();
			this.AddButton = new System.Windows.Forms.Button();
			this.RemoveButton = new System.Windows.Forms.Button();
			this.SetDefaultButton = new System.Windows.Forms.Button();
			this.OSCButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// ServerListView
			// 
			this.ServerListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			this.ServerListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.serverHeader,
            this.OSCEnabledHeader,
            this.addressHeader,
            this.portHeader,
            this.sslHeader,
            this.loginHeader});
			this.ServerListView.FullRowSelect = true;
			this.ServerListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.ServerListView.Location = new System.Drawing.Point(4, 4);
			this.ServerListView.MultiSelect = false;
			this.ServerListView.Name = "ServerListView";
			this.ServerListView.Size = new System.Drawing.Size(410, 196);
			this.ServerListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.ServerListView.TabIndex = 0;
			this.ServerListView.UseCompatibleStateImageBehavior = false;
			this.ServerListView.View = System.Windows.Forms.View.Details;
			this.ServerListView.SelectedIndexChanged += new System.EventHandler(this.ServerListView_SelectedIndexChanged);
			// 
			// serverHeader
			// 
			this.serverHeader.Text = "Server";
			this.serverHeader.Width = 124;
			// 
			// OSCEnabledHeader
			// 
			this.OSCEnabledHeader.Text = "OSC";
			this.OSCEnabledHeader.Width = 34;
			// 
			// addressHeader
			// 
			this.addressHeader.Text = "Address";
			this.addressHeader.Width = 112;
			// 
			// portHeader
			// 
			this.portHeader.Text = "Port";
			this.portHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.portHeader.Width = 39;
			// 
			// sslHeader
			// 
			this.sslHeader.Text = "SSL";
			this.sslHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.sslHeader.Width = 40;
			// 
			// loginHeader
			// 
			this.loginHeader.Text = "Login";
			this.loginHeader.Width = 69;
			// 
			// ChangeButton
			// 
			this.ChangeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ChangeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ChangeButton.Location = new System.Drawing.Point(420, 4);
			this.ChangeButton.Name = "ChangeButton";
			this.ChangeButton.Size = new System.Drawing.Size(99, 24);
			this.ChangeButton.TabIndex = 1;
			this.ChangeButton.Text = "&Change...";
			this.ChangeButton.Click += new System.EventHandler(this.ChangeButton_Click);
			// 
			// AddButton
			// 
			this.AddButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.AddButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.AddButton.Location = new System.Drawing.Point(420, 34);
			this.AddButton.Name = "AddButton";
			this.AddButton.Size = new System.Drawing.Size(99, 24);
			this.AddButton.TabIndex = 1;
			this.AddButton.Text = "&Add...";
			this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
			// 
			// RemoveButton
			// 
			this.RemoveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.RemoveButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.RemoveButton.Location = new System.Drawing.Point(420, 64);
			this.RemoveButton.Name = "RemoveButton";
			this.RemoveButton.Size = new System.Drawing.Size(99, 24);
			this.RemoveButton.TabIndex = 1;
			this.RemoveButton.Text = "&Remove";
			this.RemoveButton.Click += new System.EventHandler(this.RemoveButton_Click);
			// 
			// SetDefaultButton
			// 
			this.SetDefaultButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.SetDefaultButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.SetDefaultButton.Location = new System.Drawing.Point(420, 94);
			this.SetDefaultButton.Name = "SetDefaultButton";
			this.SetDefaultButton.Size = new System.Drawing.Size(99, 24);
			this.SetDefaultButton.TabIndex = 1;
			this.SetDefaultButton.Text = "&Set as Default";
			this.SetDefaultButton.Click += new System.EventHandler(this.SetDefaultButton_Click);
			// 
			// OSCButton
			// 
			this.OSCButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.OSCButton.Location = new System.Drawing.Point(420, 124);
			this.OSCButton.Name = "OSCButton";
			this.OSCButton.Size = new System.Drawing.Size(99, 23);
			this.OSCButton.TabIndex = 2;
			this.OSCButton.Text = "Enable for OSC";
			this.OSCButton.UseVisualStyleBackColor = true;
			this.OSCButton.Click += new System.EventHandler(this.OSCButton_Click);
			// 
			// ServerList
			// 
			this.Controls.Add(this.OSCButton);
			this.Controls.Add(this.ChangeButton);
			this.Controls.Add(this.ServerListView);
			this.Controls.Add(this.AddButton);
			this.Controls.Add(this.RemoveButton);
			this.Controls.Add(this.SetDefaultButton);
			this.Name = "ServerList";
			this.Size = new System.Drawing.Size(523, 204);
			this.Load += new System.EventHandler(this.ServerList_Load);
			this.ResumeLayout(false);
		}

		private void SetDefaultButton_Click(object sender, System.EventArgs e)
		{
			Server server = CurrentServer;
			if (server != null) {
				ConfigurationManager.DefaultServer = server;
			}
		}

		private Server CurrentServer
		{
			get {
				// MultiSelect is false, so there is at most one selected item, and its Tag was set
				// to a Server in CreateServerRow.
				return ((ServerListView.SelectedItems.Count > 0)
					? (Server) ServerListView.SelectedItems [0].Tag
					: null);
			}
		}

		private void ServerListView_DoubleClick(object sender, System.EventArgs e)
		{
			EditCurrentSelection ();
		}

		private void ChangeButton_Click (object sender, EventArgs e)
		{
			EditCurrentSelection ();
		}

		private void EditCurrentSelection ()
		{
			if (CurrentServer != null)
				EditServer (CurrentServer);
		}

		private void AddButton_Click(object sender, System.EventArgs e)
		{
			EditServer (new Server ());
		}

		private void EditServer (Server server)
		{
			bool activated = false;
			// The Hashtable indexer yields null when no dialog is stored for this server.
			ServerConfigDialog dialog = (ServerConfigDialog) server2dialog [server];
			if (dialog != null) {
				// If Activate throws, the stored dialog is treated as unusable and a new one
				// replaces its table entry below.
				try {
					dialog.Activate ();
					activated = true;
				} catch (Exception) {} // dialog is toast
			}

			if (! activated) {
				dialog = new ServerConfigDialog (server);
				server2dialog [server] = dialog;
				dialog.ServerConfigDialogClosed += new ServerConfigDialogClosedHandler (DialogClosed);
				dialog.Show ();
			}
		}

		private void DialogClosed (Server server, bool wasChanged)
		{
			server2dialog.Remove (server);
		}

		private void DefaultServerChanged (Server server)
		{
			RefreshList (ConfigurationManager.ServerConfigs);
		}

		private void RefreshList (IList configs)
		{
			if (inRefreshList)
				return;

			inRefreshList = true;

			Server defaultServer = ConfigurationManager.DefaultServer;

			ServerListView.Items.Clear ();
			// Each element of configs is cast to ServerConfig by the foreach.
			foreach (ServerConfig config in configs) {
				ServerListView.Items.Add (CreateServerRow (config, defaultServer));
			}

			inRefreshList = false;
		}

		private ListViewItem CreateServerRow (ServerConfig config, Server defaultServer)
		{
			// Order matches the column headers: Server, OSC, Address, Port, SSL, Login. SSL shows
			// "Y" only when Protocol equals "https" exactly.
			String [] columns = new String [] {
				config.Name,
				config.OSCEnabled ? "Y" : "N",
				config.Address,
				config.Port.ToString (),
				"https".Equals (config.Protocol) ? "Y" : "N",
				config.Username
			};
			
			ListViewItem row = new ListViewItem (columns [0]);

			for (int i = 1; i < columns.Length; i++) {
				row.SubItems.Add (columns [i]);
			}
			row.Tag = config.Server;
			// True, so the row font set below applies to the sub-items as well.
			row.UseItemStyleForSubItems = true;

			if (config.Server.Equals (defaultServer)) {
				// Builds a new Font from the row's font with Bold added to its existing style.
				row.Font = new Font (row.Font, row.Font.Style | FontStyle.Bold);
			}

			return row;
		}

		private void UpdateButtons ()
		{
			Server server = CurrentServer;
			if (server == null) {
				ChangeButton.Enabled = RemoveButton.Enabled = SetDefaultButton.Enabled = OSCButton.Enabled = false;
			} else {
				ChangeButton.Enabled = RemoveButton.Enabled = OSCButton.Enabled = true;
				// Set as Default is disabled when the selected server already is the default.
				SetDefaultButton.Enabled = ! server.Equals (ConfigurationManager.DefaultServer);
				if (CurrentServer.Configuration.OSCEnabled)
					OSCButton.Text = "Disable for OSC";
				else
					OSCButton.Text = "Enable for OSC";
			}

		}

		private void ServerListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateButtons ();
		}
		private void RemoveButton_Click(object sender, System.EventArgs e)
		{
			Server server = CurrentServer;
			if (server != null) {
				DialogResult result
					= MessageBox.Show (this,
						"Are you sure you want to remove the " + server.Name + " server\n"
						+ "from the list of known servers?",
						"Remove " + server.Name,
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question,
						MessageBoxDefaultButton.Button1);

				if (result == DialogResult.Yes) {
					// This handler does not touch the ListView; rows change only when RefreshList
					// runs.
					ConfigurationManager.RemoveServer (server);
				}
			}
		}

		private void ServerList_Load(object sender, System.EventArgs e)
		{
		}

		private void OSCButton_Click(object sender, EventArgs e)
		{
			Server server = CurrentServer;
			if (server != null) {
				// The toggled value goes into a copy assigned to NewConfiguration, not into the
				// current Configuration.
				ServerConfig c = server.Configuration.GetCopy ();
				if (! c.OSCEnabled)
					c.OSCEnabled = true;
				else
					c.OSCEnabled = false;
				server.NewConfiguration = c;
				
				if (! server.IsRegistered) {
					server.Register ();
				}
				// The rebuild clears every item and so the selection; the loop reselects by
				// matching row text to the server name, and that selection change runs
				// UpdateButtons, which relabels OSCButton.
				RefreshList(ConfigurationManager.ServerConfigs);
				foreach (ListViewItem item in ServerListView.Items) {
					if (item.Text == server.Name)
						item.Selected = true;
				}
			}
		}
    }
}
