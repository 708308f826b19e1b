/*
 * Fills one row per module, with the module kept in the row's Tag and its Installed state in the
 * second column. Only one row can be selected at a time. Each selection change re-enables the
 * buttons from the selected module's current state. Install and Uninstall act on that module and
 * then re-read its state for both the row and the buttons. More Info shows the module's own form
 * modally, then disposes it.
 */
using System; 
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Caldelin.Config;
using Caldelin.Config.Module;

namespace Caldelin.UI
{
	/// <summary>
	/// The Settings dialog's module tab: lists ConfigurationManager.Modules with whether each is
	/// installed, and installs, uninstalls or describes the selected one.
	/// </summary>
	public class ModuleList : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ListView ModuleListView;
		private System.Windows.Forms.ColumnHeader moduleHeader;
		private System.Windows.Forms.ColumnHeader installedHeader;
		private System.Windows.Forms.Label DescriptionLabel;
		private System.Windows.Forms.Button InstallButton;
		private System.Windows.Forms.Button UninstallButton;
		private System.Windows.Forms.Button MoreInfoButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ModuleList()
		{
			InitializeComponent ();

			// Adds the empty second subitem before UpdateRow runs, because UpdateRow writes
			// SubItems[1].
			foreach (IModule module in ConfigurationManager.Modules) {
				ListViewItem row = new ListViewItem (module.Name);
				row.SubItems.Add ("");
				row.Tag = module;
				UpdateRow (row);
				ModuleListView.Items.Add (row);
			}

			// Nothing is selected yet, so this disables all three buttons and clears the
			// description.
			UpdateButtons ();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.ModuleListView = new System.Windows.Forms.ListView();
			this.moduleHeader = new System.Windows.Forms.ColumnHeader();
			this.installedHeader = new System.Windows.Forms.ColumnHeader();
			this.DescriptionLabel = new System.Windows.Forms.Label();
			this.InstallButton = new System.Windows.Forms.Button();
			this.UninstallButton = new System.Windows.Forms.Button();
			this.MoreInfoButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// ModuleListView
			// 
			this.ModuleListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			this.ModuleListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.moduleHeader,
            this.installedHeader});
			this.ModuleListView.FullRowSelect = true;
			this.ModuleListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.ModuleListView.HideSelection = false;
			this.ModuleListView.Location = new System.Drawing.Point(4, 4);
			this.ModuleListView.MultiSelect = false;
			this.ModuleListView.Name = "ModuleListView";
			this.ModuleListView.Size = new System.Drawing.Size(410, 152);
			this.ModuleListView.TabIndex = 0;
			this.ModuleListView.UseCompatibleStateImageBehavior = false;
			this.ModuleListView.View = System.Windows.Forms.View.Details;
			this.ModuleListView.SelectedIndexChanged += new System.EventHandler(this.ModuleListView_SelectedIndexChanged);
			// 
			// moduleHeader
			// 
			this.moduleHeader.Text = "Module";
			this.moduleHeader.Width = 300;
			// 
			// installedHeader
			// 
			this.installedHeader.Text = "Installed";
			this.installedHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.installedHeader.Width = 80;
			// 
			// DescriptionLabel
			// 
			this.DescriptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.DescriptionLabel.Location = new System.Drawing.Point(4, 162);
			this.DescriptionLabel.Name = "DescriptionLabel";
			this.DescriptionLabel.Size = new System.Drawing.Size(410, 38);
			this.DescriptionLabel.TabIndex = 4;
			// 
			// InstallButton
			// 
			this.InstallButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.InstallButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.InstallButton.Location = new System.Drawing.Point(420, 4);
			this.InstallButton.Name = "InstallButton";
			this.InstallButton.Size = new System.Drawing.Size(99, 24);
			this.InstallButton.TabIndex = 1;
			this.InstallButton.Text = "&Install";
			this.InstallButton.Click += new System.EventHandler(this.InstallButton_Click);
			// 
			// UninstallButton
			// 
			this.UninstallButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.UninstallButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.UninstallButton.Location = new System.Drawing.Point(420, 34);
			this.UninstallButton.Name = "UninstallButton";
			this.UninstallButton.Size = new System.Drawing.Size(99, 24);
			this.UninstallButton.TabIndex = 2;
			this.UninstallButton.Text = "&Uninstall";
			this.UninstallButton.Click += new System.EventHandler(this.UninstallButton_Click);
			// 
			// MoreInfoButton
			// 
			this.MoreInfoButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.MoreInfoButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.MoreInfoButton.Location = new System.Drawing.Point(420, 64);
			this.MoreInfoButton.Name = "MoreInfoButton";
			this.MoreInfoButton.Size = new System.Drawing.Size(99, 24);
			this.MoreInfoButton.TabIndex = 3;
			this.MoreInfoButton.Text = "&More Info...";
			this.MoreInfoButton.Click += new System.EventHandler(this.MoreInfoButton_Click);
			// 
			// ModuleList
			// 
			this.Controls.Add(this.ModuleListView);
			this.Controls.Add(this.DescriptionLabel);
			this.Controls.Add(this.InstallButton);
			this.Controls.Add(this.UninstallButton);
			this.Controls.Add(this.MoreInfoButton);
			this.Name = "ModuleList";
			this.Size = new System.Drawing.Size(523, 204);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Null when nothing is selected. MultiSelect is off, so index 0 is the only selected row.
		/// </summary>
		private ListViewItem CurrentRow
		{
			get {
				return ((ModuleListView.SelectedItems.Count > 0)
					? ModuleListView.SelectedItems [0]
					: null);
			}
		}

		/// <summary>
		/// The Installed column is read from the module each time, since Install and Uninstall
		/// swallow their errors and may leave it unchanged.
		/// </summary>
		private void UpdateRow (ListViewItem row)
		{
			// Writes "Y" when the module reports itself installed and "N" otherwise.
			row.SubItems [1].Text = ((IModule) row.Tag).IsInstalled () ? "Y" : "N";
		}

		private void UpdateButtons ()
		{
			ListViewItem row = CurrentRow;
			if (row == null) {
				InstallButton.Enabled = UninstallButton.Enabled = MoreInfoButton.Enabled = false;
				DescriptionLabel.Text = "";
			} else {
				IModule module = (IModule) row.Tag;
				bool installed = module.IsInstalled ();
				// Install and Uninstall are never enabled together. Exactly one is enabled, chosen
				// by IsInstalled.
				InstallButton.Enabled = ! installed;
				UninstallButton.Enabled = installed;
				MoreInfoButton.Enabled = true;
				DescriptionLabel.Text = module.Description;
			}
		}

		private void ModuleListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateButtons ();
		}

		private void InstallButton_Click(object sender, System.EventArgs e)
		{
			ListViewItem row = CurrentRow;
			if (row != null) {
				((IModule) row.Tag).Install ();
				// Both refreshes read IsInstalled again, so the row and the buttons stay in step
				// with the module.
				UpdateRow (row);
				UpdateButtons ();
			}
		}

		private void UninstallButton_Click(object sender, System.EventArgs e)
		{
			ListViewItem row = CurrentRow;
			if (row != null) {
				((IModule) row.Tag).Uninstall ();
				UpdateRow (row);
				UpdateButtons ();
			}
		}

		private void MoreInfoButton_Click(object sender, System.EventArgs e)
		{
			ListViewItem row = CurrentRow;
			if (row != null) {
				// A module with nothing more to tell gives no form.
				Form info = ((IModule) row.Tag).MoreInfo;
				if (info != null) {
					// The control is passed as owner so that the form centres on its parent.
					info.ShowDialog (this);
					// A form shown with ShowDialog is not disposed when it closes, so it is
					// disposed here.
					info.Dispose ();
				}
			}
		}
	}
}
