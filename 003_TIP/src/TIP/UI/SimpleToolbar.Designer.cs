using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TIP.Properties;

namespace TIP.UI
{
	partial class SimpleToolbar
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimpleToolbar));
			this.EditToolStrip = new System.Windows.Forms.ToolStrip();
			this.SimpleForeColor = new System.Windows.Forms.ToolStripButton();
			this.SimpleBackColor = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
			this.SimpleBold = new System.Windows.Forms.ToolStripButton();
			this.SimpleItalic = new System.Windows.Forms.ToolStripButton();
			this.SimpleUnderline = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
			this.SimpleNumber = new System.Windows.Forms.ToolStripButton();
			this.SimpleBullet = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
			this.SimpleOutdent = new System.Windows.Forms.ToolStripButton();
			this.SimpleIndent = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
			this.SimpleLink = new System.Windows.Forms.ToolStripButton();
			this.SimpleNoLink = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.PictureButton = new System.Windows.Forms.ToolStripButton();
			this.editWidget = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
			this.AdvancedEditorButton = new System.Windows.Forms.ToolStripButton();
			this.EditToolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// EditToolStrip
			// 
			this.EditToolStrip.AutoSize = false;
			this.EditToolStrip.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.EditToolStrip.Dock = System.Windows.Forms.DockStyle.Fill;
			this.EditToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.EditToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SimpleForeColor,
            this.SimpleBackColor,
            this.toolStripSeparator9,
            this.SimpleBold,
            this.SimpleItalic,
            this.SimpleUnderline,
            this.toolStripSeparator12,
            this.SimpleNumber,
            this.SimpleBullet,
            this.toolStripSeparator8,
            this.SimpleOutdent,
            this.SimpleIndent,
            this.toolStripSeparator11,
            this.SimpleLink,
            this.SimpleNoLink,
            this.toolStripSeparator3,
            this.PictureButton,
            this.editWidget,
            this.toolStripSeparator10,
            this.AdvancedEditorButton});
			this.EditToolStrip.Location = new System.Drawing.Point(0, 0);
			this.EditToolStrip.Name = "EditToolStrip";
			this.EditToolStrip.Padding = new System.Windows.Forms.Padding(5, 0, 1, 0);
			this.EditToolStrip.Size = new System.Drawing.Size(464, 26);
			this.EditToolStrip.Stretch = true;
			this.EditToolStrip.TabIndex = 23;
			// 
			// SimpleForeColor
			// 
			this.SimpleForeColor.AutoSize = false;
			this.SimpleForeColor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.SimpleForeColor.Image = global::TIP.Properties.Resources.FontColor;
			this.SimpleForeColor.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.SimpleForeColor.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.SimpleForeColor.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.SimpleForeColor.Name = "SimpleForeColor";
			this.SimpleForeColor.Size = new System.Drawing.Size(29, 24);
			this.SimpleForeColor.Text = "toolStripButton12";
			this.SimpleForeColor.ToolTipText = "Font color";
			this.SimpleForeColor.Click += new System.EventHandler(this.SimpleForeColor_Click);
			// 
			// SimpleBackColor
			// 
			this.SimpleBackColor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.SimpleBackColor.Image = global::TIP.Properties.Resources.HighlighterIcon;
			this.SimpleBackColor.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.SimpleBackColor.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.SimpleBackColor.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.SimpleBackColor.Name = "SimpleBackColor";
			this.SimpleBackColor.Size = new System.Drawing.Size(29, 23);
			this.SimpleBackColor.Text = "toolStripButton13";
			this.SimpleBackColor.ToolTipText = "Backround color";
			this.SimpleBackColor.Click += new System.EventHandler(this.SimpleBackColor_Click);
			// 
			// toolStripSeparator9
			// 
			this.toolStripSeparator9.Name = "toolStripSeparator9";
			this.toolStripSeparator9.Size = new System.Drawing.Size(6, 26);
			// 
			// SimpleBold
			// 
			this.SimpleBold.CheckOnClick = true;
			this.SimpleBold.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.SimpleBold.Image = global::TIP.Properties.Resources.Bold;
			this.SimpleBold.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.SimpleBold.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.SimpleBold.Name = "SimpleBold";
			this.SimpleBold.Size = new System.Drawing.Size(23, 23);
			this.SimpleBold.Text = "toolStripButton1";
			this.SimpleBold.ToolTipText = "Bold";
			this.SimpleBold.Click += new System.EventHandler(this.SimpleBold_Click);
			// 
			// SimpleItalic
			// 
			this.SimpleItalic.CheckOnClick = true;
			this.SimpleItalic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.SimpleItalic.Image = global::TIP.Properties.Resources.Italics;
			this.SimpleItalic.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.SimpleItalic.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.SimpleItalic.Name = "SimpleItalic";
			this.SimpleItalic.Size = new System.Drawing.Size(23, 23);
			this.SimpleItalic.Text = "toolStripButton2";
			this.SimpleItalic.ToolTipText = "Italic";
			this.SimpleItalic.Click += new System.EventHandler(this.SimpleItalic_Click);
			// 
			// SimpleUnderline
			// 
			this.SimpleUnderline.CheckOnClick = true;
			this.SimpleUnderline.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.SimpleUnderline.Image = global::TIP.Properties.Resources.Underline;
			this.SimpleUnderline.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.SimpleUnderline.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.SimpleUnderline.Name = "SimpleUnderline";
			this.SimpleUnderline.Size = new System.Drawing.Size(23, 23);
			this.SimpleUnderline.Text = "toolStripButton3";
			this.SimpleUnderline.ToolTipText = "Underline";
			this.SimpleUnderline.Click += new System.EventHandler(this.SimpleUnderline_Click);
			// 
			// toolStripSeparator12
			// 
			this.toolStripSeparator12.Name = "toolStripSeparator12";
			this.toolStripSeparator12.Size = new System.Drawing.Size(6, 26);
			// 
			// SimpleNumber
			// 
			this.SimpleNumber.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.SimpleNumber.Image = global::TIP.Properties.Resources.listnumbers;
			this.SimpleNumber.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.SimpleNumber.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.SimpleNumber.Name = "SimpleNumber";
			this.SimpleNumber.Size = new System.Drawing.Size(24, 23);
			this.SimpleNumber.Text = "toolStripButton9";
			this.SimpleNumber.ToolTipText = "Number";
			this.SimpleNumber.Click += new System.EventHandler(this.SimpleNumber_Click);
			// 
			// SimpleBullet
			// 
			this.SimpleBullet.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.SimpleBullet.Image = global::TIP.Properties.Resources.listbullets;
			this.SimpleBullet.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.SimpleBullet.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.SimpleBullet.Name = "SimpleBullet";
			this.SimpleBullet.Size = new System.Drawing.Size(24, 23);
			this.SimpleBullet.Text = "toolStripButton8";
			this.SimpleBullet.ToolTipText = "Bullet";
			this.SimpleBullet.Click += new System.EventHandler(this.SimpleBullet_Click);
			// 
			// toolStripSeparator8
			// 
			this.toolStripSeparator8.Name = "toolStripSeparator8";
			this.toolStripSeparator8.Size = new System.Drawing.Size(6, 26);
			// 
			// SimpleOutdent
			// 
			this.SimpleOutdent.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.SimpleOutdent.Image = global::TIP.Properties.Resources.outdent;
			this.SimpleOutdent.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.SimpleOutdent.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.SimpleOutdent.Name = "SimpleOutdent";
			this.SimpleOutdent.Size = new System.Drawing.Size(24, 23);
			this.SimpleOutdent.Text = "toolStripButton5";
			this.SimpleOutdent.ToolTipText = "Outdent";
			this.SimpleOutdent.Click += new System.EventHandler(this.SimpleOutdent_Click);
			// 
			// SimpleIndent
			// 
			this.SimpleIndent.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.SimpleIndent.Image = global::TIP.Properties.Resources.indent;
			this.SimpleIndent.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.SimpleIndent.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.SimpleIndent.Name = "SimpleIndent";
			this.SimpleIndent.Size = new System.Drawing.Size(24, 23);
			this.SimpleIndent.Text = "toolStripButton4";
			this.SimpleIndent.ToolTipText = "Indent";
			this.SimpleIndent.Click += new System.EventHandler(this.SimpleIndent_Click);
			// 
			// toolStripSeparator11
			// 
			this.toolStripSeparator11.Name = "toolStripSeparator11";
			this.toolStripSeparator11.Size = new System.Drawing.Size(6, 26);
			// 
			// SimpleLink
			// 
			this.SimpleLink.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.SimpleLink.Image = global::TIP.Properties.Resources.link;
			this.SimpleLink.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.SimpleLink.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.SimpleLink.Name = "SimpleLink";
			this.SimpleLink.Size = new System.Drawing.Size(24, 23);
			this.SimpleLink.Text = "toolStripButton6";
			this.SimpleLink.ToolTipText = "Link";
			this.SimpleLink.Click += new System.EventHandler(this.SimpleLink_Click);
			// 
			// SimpleNoLink
			// 
			this.SimpleNoLink.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.SimpleNoLink.Image = global::TIP.Properties.Resources.nolink;
			this.SimpleNoLink.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.SimpleNoLink.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.SimpleNoLink.Name = "SimpleNoLink";
			this.SimpleNoLink.Size = new System.Drawing.Size(24, 23);
			this.SimpleNoLink.Text = "toolStripButton7";
			this.SimpleNoLink.ToolTipText = "Unlink";
			this.SimpleNoLink.Click += new System.EventHandler(this.SimpleNoLink_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(6, 26);
			// 
			// PictureButton
			// 
			this.PictureButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.PictureButton.Image = global::TIP.Properties.Resources.Picture;
			this.PictureButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.PictureButton.Name = "PictureButton";
			this.PictureButton.Size = new System.Drawing.Size(23, 23);
			this.PictureButton.Text = "toolStripButton1";
			this.PictureButton.ToolTipText = "Insert/Edit Picture";
			this.PictureButton.Click += new System.EventHandler(this.PictureButton_Click);
			// 
			// editWidget
			// 
			this.editWidget.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.editWidget.Image = global::TIP.Properties.Resources.widget;
			this.editWidget.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.editWidget.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.editWidget.Name = "editWidget";
			this.editWidget.Size = new System.Drawing.Size(24, 23);
			this.editWidget.Text = "toolStripButton1";
			this.editWidget.ToolTipText = "Insert Widget";
			this.editWidget.Click += new System.EventHandler(this.editWidget_Click);
			// 
			// toolStripSeparator10
			// 
			this.toolStripSeparator10.Name = "toolStripSeparator10";
			this.toolStripSeparator10.Size = new System.Drawing.Size(6, 26);
			// 
			// AdvancedEditorButton
			// 
			this.AdvancedEditorButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.AdvancedEditorButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
			this.AdvancedEditorButton.Image = ((System.Drawing.Image)(resources.GetObject("AdvancedEditorButton.Image")));
			this.AdvancedEditorButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.AdvancedEditorButton.Name = "AdvancedEditorButton";
			this.AdvancedEditorButton.Size = new System.Drawing.Size(97, 16);
			this.AdvancedEditorButton.Text = "Use Advanced Editor";
			this.AdvancedEditorButton.Click += new System.EventHandler(this.AdvancedEditorButton_Click);
			// 
			// SimpleToolbar
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.Controls.Add(this.EditToolStrip);
			this.Name = "SimpleToolbar";
			this.Size = new System.Drawing.Size(464, 26);
			this.EditToolStrip.ResumeLayout(false);
			this.EditToolStrip.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		private ToolStrip EditToolStrip;
		private System.Windows.Forms.ToolStripButton SimpleForeColor;
		private System.Windows.Forms.ToolStripButton SimpleBackColor;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
		private ToolStripButton SimpleBold;
		private ToolStripButton SimpleItalic;
		private ToolStripButton SimpleUnderline;
		private ToolStripSeparator toolStripSeparator12;
		private ToolStripButton SimpleNumber;
		private ToolStripButton SimpleBullet;
		private ToolStripSeparator toolStripSeparator8;
		private ToolStripButton SimpleOutdent;
		private ToolStripButton SimpleIndent;
		private ToolStripSeparator toolStripSeparator11;
		private ToolStripButton SimpleLink;
		private ToolStripButton SimpleNoLink;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripButton PictureButton;
		private ToolStripButton editWidget;
		private ToolStripSeparator toolStripSeparator10;
		private ToolStripButton AdvancedEditorButton;
		private Editor editor;
		private Compose compose;
	}
}
