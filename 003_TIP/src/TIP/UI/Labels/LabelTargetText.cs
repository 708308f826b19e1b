/*
 * A read-only text box shows a LabelSet's selected labels as one string and turns that string back
 * into labels on request. Clicking the box or the icon opens a reusable LabelChooser that gets a
 * copy of the labels and the selector's projects; the edited labels are copied back only on OK.
 * Dropping a LabelDataObject adds its label to the set. LabelsChanged rewrites the text,
 * ProjectChanged keeps the project used for parsing current, and Dispose detaches both
 * subscriptions.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Caldelin.Types;
using Caldelin.UI.Edit;
using Label = Caldelin.Types.Label;

namespace TIP.UI.Labels
{
	public class LabelTargetText : UserControl, ILabelTarget
	{
		LabelChooser labelChooser_ = null;
		LabelSet labelSet_ = null;
		IProjectSelect projectSelect_ = null;
		Project project_ = null;
		TextBox LabelsText;
		PictureBox LabelsImage;
		private System.ComponentModel.Container components = null;

		public LabelTargetText()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Read-only text boxes take the control colour by default; this restores the normal
			// window background.
			LabelsText.BackColor = Color.FromKnownColor(KnownColor.Window);
		}

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// The chooser is created only on first use, so it may still be null here.
				if (labelChooser_ != null)
				{
					labelChooser_.Dispose();
				}
				// Drops the subscriptions on the selector and the label set.
				ProjectSelect = null;
				Labels = null;
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LabelTargetText));
			this.LabelsText = new System.Windows.Forms.TextBox();
			this.LabelsImage = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// LabelsText
			// 
			this.LabelsText.AllowDrop = true;
			this.LabelsText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.LabelsText.Cursor = System.Windows.Forms.Cursors.Hand;
			this.LabelsText.Name = "LabelsText";
			this.LabelsText.ReadOnly = true;
			this.LabelsText.Size = new System.Drawing.Size(384, 20);
			this.LabelsText.TabIndex = 0;
			this.LabelsText.Text = "";
			this.LabelsText.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LabelsText_MouseDown);
			this.LabelsText.DragDrop += new System.Windows.Forms.DragEventHandler(this.LabelsText_DragDrop);
			this.LabelsText.DragEnter += new System.Windows.Forms.DragEventHandler(this.LabelsText_DragEnter);
			// 
			// LabelsImage
			// 
			this.LabelsImage.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.LabelsImage.Cursor = System.Windows.Forms.Cursors.Hand;
			this.LabelsImage.Image = ((System.Drawing.Image)(resources.GetObject("LabelsImage.Image")));
			this.LabelsImage.Location = new System.Drawing.Point(388, 2);
			this.LabelsImage.Name = "LabelsImage";
			this.LabelsImage.Size = new System.Drawing.Size(18, 16);
			this.LabelsImage.TabIndex = 12;
			this.LabelsImage.TabStop = false;
			this.LabelsImage.Click += new System.EventHandler(this.LabelsImage_Click);
			// 
			// LabelTargetText
			// 
			this.Controls.AddRange(new Control[] {
             this.LabelsImage,
             this.LabelsText});
			this.Name = "LabelTargetText";
			this.Size = new System.Drawing.Size(408, 20);
			this.ResumeLayout(false);

		}
		#endregion

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public LabelSet Labels
		{
			get
			{
				// Created on first read, so the getter never returns null.
				if (labelSet_ == null)
					return labelSet_ = new LabelSet();
				else
					return labelSet_;
			}
			set
			{
				// Assigning the same set again returns early so the handler is not detached and
				// then attached a second time.
				if (labelSet_ == value)
					return;
				if (labelSet_ != null)
					labelSet_.LabelsChanged -= new LabelsChangedHandler(HandleLabelsChanged);
				labelSet_ = value;
				if (labelSet_ != null)
					labelSet_.LabelsChanged += new LabelsChangedHandler(HandleLabelsChanged);
			}
		}
		
		void HandleLabelsChanged(LabelSet labels)
		{
			// The text is the only stored form of the selection, and getSelected parses it back
			// with String2Labels.
			LabelsText.Text = Label.Labels2String(labels.SelectedLabels);
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Project DefaultProject
		{
			get { return project_; }
		}
		
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IProjectSelect ProjectSelect
		{
			get { return projectSelect_; }
			set
			{
				// Swaps the ProjectChanged subscription so only the current selector feeds
				// DefaultProject, starting from the project it has already selected.
				if (projectSelect_ == value)
					return;
				if (projectSelect_ != null)
					projectSelect_.ProjectChanged -= new ProjectChangedHandler(HandleProjectChanged);
				projectSelect_ = value;
				if (projectSelect_ != null)
				{
					project_ = projectSelect_.Project;
					projectSelect_.ProjectChanged += new ProjectChangedHandler(HandleProjectChanged);
				}
			}
		}
		
		void HandleProjectChanged(IProjectSelect select, Project project)
		{
			project_ = project;
		}

		public Label[] Selected
		{
			get { return getSelected(); }
		}
		private delegate Label[] GetLabelsDelegate();
		public Label[] getSelected()
		{
			// Reads of the text box must run on the UI thread, so calls from other threads are
			// sent there through Invoke.
			if (InvokeRequired)
			{
				GetLabelsDelegate d = new GetLabelsDelegate(getSelected);
				return (Label[])Invoke(d);
			}
			lock (this)
			{
				// Parsing resolves names against DefaultProject, which stays null until a
				// ProjectSelect is assigned.
				return Label.String2Labels(this.DefaultProject, LabelsText.Text);
			}
		}

		public Keys[] RemoveTriggers { get { return null; } set { } }

		public void RemoveSelected() { }

		private void LabelsText_MouseDown(object sender, MouseEventArgs e)
		{
			ShowLabelChooser();
		}

		private void LabelsImage_Click(object sender, EventArgs e)
		{
			ShowLabelChooser();
		}
				
		private LabelChooser LabelChooser
		{
			get
			{
				if (labelChooser_ == null)
					labelChooser_ = new LabelChooser();
				return labelChooser_;
			}
		}
		
		private void ShowLabelChooser()
		{
			LabelChooser lc = LabelChooser;
			// The chooser edits its own copy, so closing it without OK leaves Labels unchanged.
			lc.Labels.CopyFrom(Labels);
			// ProjectSelect must be assigned before the user clicks, since it is read here without
			// a null check.
			lc.Projects = ProjectSelect.Projects;
			lc.Project = ProjectSelect.Project;

			if (lc.ShowDialog() == DialogResult.OK)
			{
				Labels.CopyFrom(lc.Labels);
			}
		}

		private void LabelsText_DragDrop(object sender, DragEventArgs e)
		{
			try
			{
				// Drops of any other data type are ignored.
				if (e.Data is LabelDataObject)
				{
					LabelDataObject d = (LabelDataObject)e.Data;
					Labels.Add(d.Label);
				}
			}
			catch (Exception)
			{ }
		}

		private void LabelsText_DragEnter(object sender, DragEventArgs e)
		{
			try
			{
				// Indicate that this is a valid drop area.
				e.Effect = e.Data is LabelDataObject ? DragDropEffects.Copy : DragDropEffects.None;
			}
			catch (Exception)
			{ }
		}

		private delegate void VoidDelegate();
	}
}
