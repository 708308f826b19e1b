/*
 * Holds one LabelSet that the constructor hands to the embedded LabelSource and then listens to;
 * whenever the set raises LabelsChanged, the right-hand list is rebuilt from its SelectedLabels.
 * Remove and the Delete key assign a smaller selection to the set instead of editing the list.
 * Projects and Project pass straight through to the source.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Caldelin.Types;
using Label = Caldelin.Types.Label;

namespace TIP.UI.Labels
{
	/// <summary>
	/// Dialog for choosing the labels of an entry: labels are taken from a LabelSource on the left
	/// into the list on the right, and Remove takes the selected ones out again. It works on its
	/// own LabelSet, which the caller copies in before and out after an OK.
	/// </summary>
	public class LabelChooser : Form
	{
		LabelSet labels_ = new LabelSet();
		LabelSource source;
		ListBox chosenList;
		Button removeButton;
		Button okButton;
		Button cancelButton;

		public LabelChooser()
		{
			InitializeComponent();
			// Must come after InitializeComponent, which creates source; before it, this line
			// would fail on a null field.
			source.Labels = labels_;
			labels_.LabelsChanged += new LabelsChangedHandler(HandleLabelsChanged);
		}

		private void InitializeComponent()
		{
			this.source = new LabelSource();
			this.chosenList = new ListBox();
			this.removeButton = new Button();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.SuspendLayout();
			// 
			// source
			// 
			this.source.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			this.source.Location = new System.Drawing.Point(8, 8);
			this.source.Size = new System.Drawing.Size(216, 320);
			// 
			// chosenList
			// 
			this.chosenList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.chosenList.IntegralHeight = false;
			this.chosenList.Location = new System.Drawing.Point(232, 8);
			this.chosenList.SelectionMode = SelectionMode.MultiExtended;
			this.chosenList.Size = new System.Drawing.Size(200, 288);
			this.chosenList.KeyDown += new KeyEventHandler(this.chosenList_KeyDown);
			// 
			// removeButton
			// 
			this.removeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.removeButton.Location = new System.Drawing.Point(232, 304);
			this.removeButton.Size = new System.Drawing.Size(75, 23);
			this.removeButton.Text = "&Remove";
			this.removeButton.Click += new EventHandler(this.removeButton_Click);
			// 
			// okButton
			// 
			this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(276, 336);
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.Text = "OK";
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(357, 336);
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.Text = "Cancel";
			// 
			// LabelChooser
			// 
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(440, 367);
			this.Controls.Add(this.source);
			this.Controls.Add(this.chosenList);
			this.Controls.Add(this.removeButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Choose Labels";
			this.ResumeLayout(false);
		}

		public LabelSet Labels
		{
			get { return labels_; }
		}

		public Project[] Projects
		{
			get { return source.Projects; }
			set { source.Projects = value; }
		}

		public Project Project
		{
			get { return source.Project; }
			set { source.Project = value; }
		}

		void HandleLabelsChanged(LabelSet labels)
		{
			chosenList.BeginUpdate();
			chosenList.Items.Clear();
			chosenList.Items.AddRange(labels.SelectedLabels);
			chosenList.EndUpdate();
		}

		private void removeButton_Click(object sender, EventArgs e)
		{
			// For example, chosen A, B and C with B selected in the list leaves A and C; an item
			// not found in the copy is skipped by Remove.
			ArrayList kept = new ArrayList(labels_.SelectedLabels);
			foreach (Label l in chosenList.SelectedItems)
				kept.Remove(l);
			labels_.SelectedLabels = (Label[])kept.ToArray(typeof(Label));
		}

		private void chosenList_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
				removeButton_Click(sender, e);
		}
	}
}
