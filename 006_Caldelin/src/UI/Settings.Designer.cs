namespace Caldelin.UI
{
    partial class Settings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.Label CreateOne;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private ServerList serverList1;
        private ModuleList moduleList1;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.ComboBox LocaleSelect;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button ClearLog;
        private System.Windows.Forms.CheckBox DebugEnabledBox;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Caldelin.Config.ConfigurationManager.ServersChanged -= new Caldelin.Config.ServersChangedHandler(ServersChanged);
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Settings));
            this.CloseButton = new System.Windows.Forms.Button();
            this.CreateOne = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.serverList1 = new Caldelin.UI.ServerList();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.moduleList1 = new Caldelin.UI.ModuleList();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.label1 = new System.Windows.Forms.Label();
            this.LocaleSelect = new System.Windows.Forms.ComboBox();
            this.DebugEnabledBox = new System.Windows.Forms.CheckBox();
            this.ClearLog = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.SuspendLayout();
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // CreateOne
            // 
            resources.ApplyResources(this.CreateOne, "CreateOne");
            this.CreateOne.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.CreateOne.Name = "CreateOne";
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.serverList1);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            // 
            // serverList1
            // 
            resources.ApplyResources(this.serverList1, "serverList1");
            this.serverList1.Name = "serverList1";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.moduleList1);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            // 
            // moduleList1
            // 
            resources.ApplyResources(this.moduleList1, "moduleList1");
            this.moduleList1.Name = "moduleList1";
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.ClearLog);
            this.tabPage3.Controls.Add(this.DebugEnabledBox);
            this.tabPage3.Controls.Add(this.label1);
            this.tabPage3.Controls.Add(this.LocaleSelect);
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.Name = "tabPage3";
            // 
            // label1
            // 
            this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // LocaleSelect
            // 
            this.LocaleSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.LocaleSelect, "LocaleSelect");
            this.LocaleSelect.Name = "LocaleSelect";
            this.LocaleSelect.SelectedValueChanged += new System.EventHandler(this.LocaleSelect_SelectedValueChanged);
            // 
            // DebugEnabledBox
            // 
            resources.ApplyResources(this.DebugEnabledBox, "DebugEnabledBox");
            this.DebugEnabledBox.Name = "DebugEnabledBox";
            this.DebugEnabledBox.UseVisualStyleBackColor = true;
            this.DebugEnabledBox.CheckedChanged += new System.EventHandler(this.DebugEnabledBox_CheckedChanged);
            // 
            // ClearLog
            // 
            resources.ApplyResources(this.ClearLog, "ClearLog");
            this.ClearLog.Name = "ClearLog";
            this.ClearLog.UseVisualStyleBackColor = true;
            this.ClearLog.Click += new System.EventHandler(this.ClearLog_Click);
            // 
            // Settings
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.CreateOne);
            this.Controls.Add(this.CloseButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Settings";
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
