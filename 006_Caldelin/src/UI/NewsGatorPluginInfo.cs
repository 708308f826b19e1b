/*
 * Shows fixed text about the NewsGator plug-in with a single button. That button is both
 * AcceptButton and CancelButton and returns DialogResult.OK, so Enter, Esc and a click all close
 * the form the same way. The form centres on its owner and stays out of the taskbar.
 */
using System;
using System.Windows.Forms;

namespace Caldelin.UI
{
	/// <summary>
	/// Tells what the NewsGator plug-in module does; NewsGatorPlugin.MoreInfo hands it out.
	/// </summary>
	public class NewsGatorPluginInfo : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label InfoLabel;
		private System.Windows.Forms.Button ButtonOK;

        /// <summary>
        /// Required designer variable.
        /// </summary>
		private System.ComponentModel.Container components = null;

		public NewsGatorPluginInfo()
		{
			InitializeComponent();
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
            this.InfoLabel = new System.Windows.Forms.Label();
            this.ButtonOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // InfoLabel
            // 
            this.InfoLabel.Location = new System.Drawing.Point(12, 12);
            this.InfoLabel.Name = "InfoLabel";
            this.InfoLabel.Size = new System.Drawing.Size(336, 96);
            this.InfoLabel.TabIndex = 0;
            this.InfoLabel.Text = "The NewsGator plug-in lets you publish syndicated news items that you read with" +
                " NewsGator in Microsoft Outlook to your Caldelin server.\n\nIt is copied into NewsGa" +
                "tor\'s plug-in folder and publishes to the servers configured on the Servers tab.";
            // 
            // ButtonOK
            // 
            this.ButtonOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.ButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ButtonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.ButtonOK.Location = new System.Drawing.Point(142, 116);
            this.ButtonOK.Name = "ButtonOK";
            this.ButtonOK.Size = new System.Drawing.Size(76, 24);
            this.ButtonOK.TabIndex = 1;
            this.ButtonOK.Text = "&OK";
            // 
            // NewsGatorPluginInfo
            // 
            this.AcceptButton = this.ButtonOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.ButtonOK;
            this.ClientSize = new System.Drawing.Size(360, 148);
            this.Controls.Add(this.InfoLabel);
            this.Controls.Add(this.ButtonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewsGatorPluginInfo";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "NewsGator plug-in";
            this.ResumeLayout(false);

        }
		#endregion
	}
}
