/*
 * Collects one or more server addresses with logins and checks each login before accepting them.
 * The constructor adds a first panel numbered 0, filled from its arguments, and an empty second
 * one. The Add button appends panels below the last one, and Delete removes any panel except panel
 * 0. On OK, each remaining panel's login is sent to the server at its URL. Only if every call
 * returns without an exception does the dialog close with OK, leaving URLS and userpw for the
 * caller to read.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LordeVik.TIPServerSetup;
using LordeVik.CaldelinSOAP;
using System;
namespace LordeVik
{
    /// <summary>
    /// Dialog for entering several servers and verifying their logins.
    /// </summary>
    public class AddMoreServers : Form
    {
        private List<PanelEx> Panels;
        /// <summary>
        /// Filled by OK in panel order, so index i of URLS and index i of userpw belong to the same
        /// server; each userpw entry is the username and password joined by a colon.
        /// </summary>
        public List<string> URLS = new List<string>();
        public List<string> userpw = new List<string>();

        private IContainer components = null;
        private SplitContainer splitContainer1;
        private Button AddButton;
        private Button Cancel;
        private Button OkButton;

        public AddMoreServers(string url,string username,string password)
        {
            InitializeComponent();
            splitContainer1.Panel1.AutoScroll = true;

            Panels = new List<PanelEx>();

            // Number 0 marks this as the panel Delete_Click refuses to remove, so Panels is never
            // empty and AddButton_Click can always read its last element.
            PanelEx newpanel = new PanelEx(splitContainer1.Width,0);
            newpanel.Delete.Click +=new EventHandler(Delete_Click);
            Panels.Add(newpanel);
            splitContainer1.Panel1.Controls.Add(newpanel);
            newpanel.Location = new System.Drawing.Point(0, 0);
            newpanel.URL = url;
            newpanel.Username = username;
            newpanel.Password = password;
            
            PanelEx newPanel2 = new PanelEx(splitContainer1.Width, 1);
            newPanel2.Delete.Click += new EventHandler(Delete_Click);
            Panels.Add(newPanel2);
            splitContainer1.Panel1.Controls.Add(newPanel2);
            // Panels are stacked 110 pixels apart, the same step AddButton_Click uses.
            newPanel2.Location = new Point(0, 110);



        }
        private void OkButton_Click(object sender, EventArgs e)
        {
            bool error = false;
            // Each click verifies every panel again, so the lists start over.
            URLS.Clear();
            userpw.Clear();
            foreach (PanelEx p in Panels)
            {
                try
                {
                    CaldelinServices services = new CaldelinServices();
                    services.Url = p.URL;
                    string userpw = p.Username + ":" + p.Password;
                    services.VerifyLogin(userpw);
                    URLS.Add(p.URL);
                    this.userpw.Add(userpw);
                    
                }
                catch
                {
                    // Any exception from building the client or from VerifyLogin counts as a
                    // failed login; the panel is flagged and the loop goes on, so every panel is
                    // checked in one click.
                    p.Error = true;
                    error = true;
                }
            }

            // On any failure the dialog stays open so the flagged entries can be corrected and OK
            // pressed again.
            if (!error)
            { DialogResult = DialogResult.OK; this.Close(); }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }



        private void AddButton_Click(object sender, EventArgs e)
        {
            // Numbered and placed after the last panel, as a deleted one leaves a gap.
            PanelEx last = Panels[Panels.Count - 1];
            PanelEx newpanel = new PanelEx(splitContainer1.Width,last.PanelNum + 1);
            newpanel.Delete.Click += new EventHandler(Delete_Click);
            Panels.Add(newpanel);
            splitContainer1.Panel1.Controls.Add(newpanel);
            newpanel.Location = new System.Drawing.Point(0, last.Location.Y + 110);
        }

        void Delete_Click(object sender, EventArgs e)
        {
            // Delete_Click is attached to each panel's Delete control, so sender is that label and
            // its parent is the panel to remove.
            PanelEx panel = (sender as Label).Parent as PanelEx;
            if (panel.PanelNum == 0)
            {
                MessageBox.Show("You cannot delete the first server");
                return;
            }
            Panels.Remove(panel);

            splitContainer1.Panel1.Controls.Remove(panel);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.splitContainer1 = new SplitContainer();
            this.AddButton = new Button();
            this.Cancel = new Button();
            this.OkButton = new Button();
            ((ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            this.splitContainer1.Panel2.Controls.Add(this.AddButton);
            this.splitContainer1.Panel2.Controls.Add(this.Cancel);
            this.splitContainer1.Panel2.Controls.Add(this.OkButton);
            this.splitContainer1.Size = new Size(284, 390);
            this.splitContainer1.SplitterDistance = 345;
            this.splitContainer1.TabIndex = 0;
            // 
            // AddButton
            // 
            this.AddButton.Location = new Point(180, 8);
            this.AddButton.Name = "AddButton";
            this.AddButton.Size = new Size(75, 23);
            this.AddButton.TabIndex = 2;
            this.AddButton.Text = "Add Server";
            this.AddButton.UseVisualStyleBackColor = true;
            this.AddButton.Click += new EventHandler(this.AddButton_Click);
            // 
            // Cancel
            // 
            this.Cancel.Location = new Point(99, 8);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new Size(75, 23);
            this.Cancel.TabIndex = 1;
            this.Cancel.Text = "Cancel";
            this.Cancel.UseVisualStyleBackColor = true;
            this.Cancel.Click += new EventHandler(this.CancelButton_Click);
            // 
            // OkButton
            // 
            this.OkButton.Location = new Point(18, 8);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new Size(75, 23);
            this.OkButton.TabIndex = 0;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new EventHandler(this.OkButton_Click);
            // 
            // AddMoreServers
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(284, 390);
            this.Controls.Add(this.splitContainer1);
            this.Name = "AddMoreServers";
            this.Text = "Add Servers";
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
