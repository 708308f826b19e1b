/*
 * A user control for choosing labels: picking a project in ProjectList fills GroupSelect with that
 * project's groups from the LabelSet, and picking a group fills LabelsTree and the hidden
 * LabelsList with its labels. Selected labels go back into the LabelSet on double-click or an
 * exact AddTriggers key match, and tree nodes can be dragged out as copies. Each accessor and sync
 * method reruns itself on the UI thread through Invoke when called from another thread, then locks
 * the control. Server refreshes arrive through HandleLabelsRefreshed, which resyncs groups and
 * then raises LabelSourceRefreshed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Caldelin.Types;
using Caldelin.UI.Edit;
using System.Windows.Forms;
using System.Collections.Generic;
using Label = Caldelin.Types.Label;

namespace TIP.UI.Labels
{
	public class LabelSource : System.Windows.Forms.UserControl, ILabelSource
	{
        #region Types

        /// <summary>
        /// Each delegate matches one accessor's signature so that accessor can pass itself to
        /// Invoke and rerun on the UI thread.
        /// </summary>
        private delegate void SetProjectDelegate(Project p);
        private delegate void SetProjectsDelegate(Project[] p);
        private delegate Project GetProjectDelegate();
        private delegate Project[] GetProjectsDelegate();
        private delegate void SetGroupDelegate(ILabelGroup g);
        private delegate ILabelGroup GetGroupDelegate();
        private delegate Caldelin.Types.Label[] GetLabelsDelegate();
        private delegate void VoidDelegate();

        #endregion

        #region Events

        /// <summary>
        /// Backing field for the event; HandleLabelsRefreshed reads it directly to raise the event.
        /// </summary>
        private LabelSourceRefreshedHandler LabelSourceRefreshed_ = null;
        public event LabelSourceRefreshedHandler LabelSourceRefreshed
        {
            // Lock-free subscribe: builds a combined delegate from a snapshot and swaps it in only
            // if the field still holds that snapshot, retrying otherwise, so a concurrent add or
            // remove is not lost.
            add
            {
                LabelSourceRefreshedHandler savedHandler;
                LabelSourceRefreshedHandler assumedValue;
                do
                {
                    savedHandler = LabelSourceRefreshed_;
                    LabelSourceRefreshedHandler newHandler =
                        (LabelSourceRefreshedHandler)System.Delegate.Combine(savedHandler, value);
                    assumedValue = System.Threading.Interlocked.CompareExchange(
                        ref LabelSourceRefreshed_, newHandler, savedHandler);
                } while ((object)assumedValue != (object)savedHandler);
            }
            // Same compare-and-retry loop as add, using Delegate.Remove.
            remove
            {
                LabelSourceRefreshedHandler savedHandler;
                LabelSourceRefreshedHandler assumedValue;
                do
                {
                    savedHandler = LabelSourceRefreshed_;
                    LabelSourceRefreshedHandler newHandler =
                        (LabelSourceRefreshedHandler)System.Delegate.Remove(savedHandler, value);
                    assumedValue = System.Threading.Interlocked.CompareExchange(
                        ref LabelSourceRefreshed_, newHandler, savedHandler);
                } while ((object)assumedValue != (object)savedHandler);
            }
        }
        #endregion

        #region Fields

        /// <summary>
        /// The set groups and labels are read from and selected labels are added to; assigned
        /// through Labels so the NewLabelAdded subscription follows it.
        /// </summary>
        Caldelin.Types.LabelSet labelSet_;
        /// <summary>
        /// Keys & modifiers that will cause selected Label entries to be added
        /// to the LabelSet when active in the ListView.
        /// </summary>
        Keys[] addTriggers_;

		private System.Windows.Forms.ComboBox GroupSelect;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
        /// <summary>
        /// Disposed in Dispose when not null.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.TreeView LabelsTree;
        /// <summary>
        /// Created hidden; SyncLabels fills it with the same labels as the tree, and the tree
        /// reuses its key and double-click handlers.
        /// </summary>
        private System.Windows.Forms.ListBox LabelsList;
        private System.Windows.Forms.ComboBox ProjectList;

        #endregion

        #region Constructors

        public LabelSource()
		{
			InitializeComponent();

            // KeyData includes modifiers, so only plain Right or Enter match; Shift+Enter, for
            // example, does not.
            this.AddTriggers = new Keys[]
            {
                Keys.Right,
                Keys.Enter,
                Keys.Enter
            };
		}

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Stretches each combo from 5 pixels right of its caption to the right edge; with
            // width 216 and a 48-wide caption, Left becomes 53 and Width 163.
            ProjectList.Left = label1.Width + 5;
            ProjectList.Width = this.Width - ProjectList.Left;

            GroupSelect.Left = label2.Width + 5;
            GroupSelect.Width = this.Width - GroupSelect.Left;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Key press/modifier combinations that will cause selected Labels
        /// to be added to the LabelSet.
        /// </summary>
        public Keys[] AddTriggers
        {
            get
            {
                return addTriggers_;
            }
            set
            {
                addTriggers_ = value;
            }
        }

        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public LabelSet Labels
        {
            get
            {
                // With no set assigned, each read returns a new empty LabelSet that is not stored
                // in labelSet_.
                if ( labelSet_ == null )
                {
                    return new LabelSet();
                }
                else
                {
                    return labelSet_;
                }
            }
            set
            {
                // Unhooks the old set before replacing it so only the current set's additions
                // trigger Sync.
                if ( ( labelSet_ ) != null )
                {
                    labelSet_.NewLabelAdded -= new NewLabelAddedHandler( HandleNewLabelAdded );
                }

                labelSet_ = value;

                if ( ( labelSet_ ) != null )
                {
                    labelSet_.NewLabelAdded += new NewLabelAddedHandler( HandleNewLabelAdded );
                }
            }
        }

        private void HandleNewLabelAdded(LabelSet labels, Label newlabel)
        {
            // A newly added label may bring a new group, so the group list is rebuilt.
            Sync();
        }

        [Browsable( false )]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Project[] Projects
        {
            get
            {
                return getProjects();
            }
            set
            {
                setProjects(value);
            }
        }

        private Project[] getProjects()
        {
            if ( this.InvokeRequired )
            {
                GetProjectsDelegate d =
                    new GetProjectsDelegate( getProjects );

                // Reruns this method on the UI thread and returns its result.
                return (Project[])this.Invoke( d );
            }
            else
            {
                lock (this)
                {
                    // Returns a copy of the combo's items; the cast expects every item to be a
                    // Project.
                    Project[] projects =
                        new Project[ProjectList.Items.Count];

                    ProjectList.Items.CopyTo(projects, 0);

                    return projects;
                }
            }
        }

        private void setProjects(Project[] p)
        {
            if ( this.InvokeRequired )
            {
                SetProjectsDelegate d =
                    new SetProjectsDelegate( setProjects );

                object[] invokep = new object[1];
                invokep[0] = p;

                // Invoke blocks until the UI thread has run setProjects with the packed argument.
                this.Invoke( d, invokep );
            }
            else
            {
                lock (this)
                {
                    TIP.UIutil.ComboBoxUpdateKeepSelection(ProjectList, p);
                    // Groups depend on the selected project, so they are resynced after the
                    // project list changes.
                    Sync();
                }
            }
        }

        public void AsyncRefresh( Caldelin.Types.Server server )
        {
            // Requests a CACHED label refresh from the server's configuration; completion comes
            // back through HandleLabelsRefreshed.
            server.Configuration.RefreshLabels( Caldelin.RefreshMode.CACHED, new Caldelin.Config.LabelsRefreshed( HandleLabelsRefreshed ) );
        }

        [Browsable( false )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Project Project
		{
			get
			{
				return getProject();
			}
			set
			{
				setProject( value );
			}
		}

        private Project getProject()
        {
            if ( this.InvokeRequired )
            {
                GetProjectDelegate d =
                    new GetProjectDelegate( getProject );

                return (Project)this.Invoke( d );
            }
            else
            {
                lock (this)
                {
                    // Null when no project is selected.
                    return (Project)ProjectList.SelectedItem;
                }
            }
        }

        private void setProject(Project p)
        {
            if ( this.InvokeRequired )
            {
                SetProjectDelegate d =
                    new SetProjectDelegate( setProject );

                object[] invokep = new object[1];
                invokep[0] = p;

                this.Invoke( d, invokep );
            }
            else
            {
                lock (this)
                {
                    TIP.UIutil.ComboBoxSelectOrCreate(ProjectList, p);
                }
            }
        }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Caldelin.Types.ILabelGroup Group
		{
			get
			{
				return getGroup();
			}
			set
			{
				setGroup( value );
			}
		}

        private ILabelGroup getGroup()
        {
            if (this.InvokeRequired)
            {
                GetGroupDelegate d =
                    new GetGroupDelegate( getGroup );

                return (ILabelGroup)this.Invoke( d );
            }
            else
            {
                lock (this)
                {
                    // Null when no group is selected; SyncLabels passes that value straight to
                    // GetLabels.
                    return (ILabelGroup)GroupSelect.SelectedItem;
                }
            }
        }

        private void setGroup(ILabelGroup g)
        {
            if (this.InvokeRequired)
            {
                SetGroupDelegate d =
                    new SetGroupDelegate( setGroup );

                object[] invokep = new object[1];
                invokep[0] = g;

                this.Invoke( d, invokep );
            }
            else
            {
                lock (this)
                {
                    TIP.UIutil.ComboBoxSelectOrCreate(GroupSelect, g);
                }
            }
        }

        public Caldelin.Types.Label[] Selected
        {
            get
            {
                return getSelected();
            }
        }

        private Caldelin.Types.Label[] getSelected()
        {
            if (this.InvokeRequired)
            {
                GetLabelsDelegate d =
                    new GetLabelsDelegate( getSelected );

                return (Caldelin.Types.Label[])this.Invoke( d );
            }
            else
            {
                lock (this)
                {
                    // Only the tree's single selected node counts and its Tag must hold the Label;
                    // null is returned when nothing is selected.
                    if (LabelsTree.SelectedNode != null)
                    {
                        Label[] newarr = new Label[1];
                        newarr[0] = (Label)LabelsTree.SelectedNode.Tag;
                        return newarr;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }

        public void AddSelected()
        {
            // When labelSet_ is null, the labels go into the new set the Labels getter returns,
            // which is not kept.
            this.Labels.AddRange(this.Selected);
        }

        #endregion

        #region Refresh

        private void HandleLabelsRefreshed( Server server )
        {
            // Groups are resynced before subscribers are told, so handlers already see the updated
            // GroupSelect.
            Sync();

            if ( LabelSourceRefreshed_ != null )
            {
                // The control itself is passed as the refreshed source.
                LabelSourceRefreshed_( this );
            }

            return;
        }

        /// <summary>
        /// Only groups are resynced here; labels follow when a GroupSelect index change runs
        /// SyncLabels.
        /// </summary>
        private void Sync()
        {
            try
            {
                SyncGroups();
            }
            catch (Exception e)
            {
                Caldelin.DebugLog.Write( "Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace );
            }
        }

        public void RefreshLabels()
        {
            // Marshals to the UI thread and returns, so the refresh below runs on the UI thread
            // under the lock.
            if (this.InvokeRequired)
            {
                VoidDelegate d =
                    new VoidDelegate( this.RefreshLabels );

                this.Invoke( d );
                return;
            }
            else
            {
                lock (this)
                {
                    try
                    {
                        // SYNC mode, unlike AsyncRefresh's CACHED; with no project selected,
                        // Project is null and the resulting exception is logged instead of thrown.
                        Project.Server.Configuration.RefreshLabels( Caldelin.RefreshMode.SYNC, new Caldelin.Config.LabelsRefreshed( HandleLabelsRefreshed ) );
                    }
                    catch (Exception e)
                    {
                        Caldelin.DebugLog.Write( "Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace );
                    }
                }
            }
        }

        protected override void Dispose( bool disposing )
        {
            // Child components are released only on explicit disposal, not from a finalizer.
            if ( disposing )
            {
                if ( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.LabelsList = new System.Windows.Forms.ListBox();
            this.GroupSelect = new System.Windows.Forms.ComboBox();
            this.ProjectList = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.LabelsTree = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // LabelsList
            // 
            this.LabelsList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.LabelsList.HorizontalScrollbar = true;
            this.LabelsList.IntegralHeight = false;
            this.LabelsList.Location = new System.Drawing.Point(0, 180);
            this.LabelsList.Name = "LabelsList";
            this.LabelsList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.LabelsList.Size = new System.Drawing.Size(216, 332);
            this.LabelsList.TabIndex = 3;
            this.LabelsList.Visible = false;
            this.LabelsList.DoubleClick += new System.EventHandler(this.LabelsList_DoubleClick);
            this.LabelsList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LabelsList_KeyDown);
            // 
            // GroupSelect
            // 
            this.GroupSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.GroupSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.GroupSelect.Location = new System.Drawing.Point(52, 28);
            this.GroupSelect.Name = "GroupSelect";
            this.GroupSelect.Size = new System.Drawing.Size(164, 21);
            this.GroupSelect.TabIndex = 2;
            this.GroupSelect.SelectedIndexChanged += new System.EventHandler(this.GroupSelect_SelectedIndexChanged);
            // 
            // ProjectList
            // 
            this.ProjectList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ProjectList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ProjectList.Location = new System.Drawing.Point(52, 4);
            this.ProjectList.Name = "ProjectList";
            this.ProjectList.Size = new System.Drawing.Size(164, 21);
            this.ProjectList.TabIndex = 1;
            this.ProjectList.SelectedIndexChanged += new System.EventHandler(this.ProjectList_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(4, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 16);
            this.label1.TabIndex = 1;
            this.label1.Text = "&Space:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(4, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 16);
            this.label2.TabIndex = 2;
            this.label2.Text = "&Group:";
            // 
            // LabelsTree
            // 
            this.LabelsTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.LabelsTree.FullRowSelect = true;
            this.LabelsTree.HideSelection = false;
            this.LabelsTree.ItemHeight = 14;
            this.LabelsTree.Location = new System.Drawing.Point(0, 52);
            this.LabelsTree.Name = "LabelsTree";
            this.LabelsTree.ShowRootLines = false;
            this.LabelsTree.Size = new System.Drawing.Size(216, 460);
            this.LabelsTree.TabIndex = 4;
            this.LabelsTree.DoubleClick += new System.EventHandler(this.LabelsTree_DoubleClick);
            this.LabelsTree.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LabelsTree_KeyDown);
            this.LabelsTree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.LabelsTree_ItemDrag);
            // 
            // LabelSource
            // 
            this.Controls.Add(this.LabelsTree);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.GroupSelect);
            this.Controls.Add(this.LabelsList);
            this.Controls.Add(this.ProjectList);
            this.Controls.Add(this.label2);
            this.Name = "LabelSource";
            this.Size = new System.Drawing.Size(216, 512);
            this.ResumeLayout(false);

        }
        #endregion

        #region Synchronize Combo/List Boxes

        /// <summary>
        /// Loads into GroupSelect the groups Labels holds for the selected project; errors are
        /// logged and not thrown.
        /// </summary>
        private void SyncGroups()
        {
            if (this.InvokeRequired)
            {
                VoidDelegate d = new VoidDelegate( SyncGroups );
                this.Invoke( d );
                return;
            }
            else
            {
                lock (this)
                {
                    try
                    {
                        TIP.UIutil.ComboBoxUpdateKeepSelection( GroupSelect, this.Labels.GetLabelGroups( this.Project ) );
                    }
                    catch (Exception e)
                    {
                        Caldelin.DebugLog.Write( "Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace );
                    }
                }
            }
        }

        private void SyncLabels()
        {
            if (this.InvokeRequired)
            {
                VoidDelegate d = new VoidDelegate( SyncLabels );
                this.Invoke( d );
                return;
            }
            else
            {
                lock (this)
                {
                    try
                    {
                        // One array feeds both the tree and the list so they show the same labels.
                        Label[] labels = this.Labels.GetLabels(this.Group);
                        TIP.UIutil.TreeViewUpdateKeepSelection(LabelsTree, labels);
                        TIP.UIutil.ListBoxUpdateKeepSelection(LabelsList, labels);
                    }
                    catch (Exception e)
                    {
                        Caldelin.DebugLog.Write( "Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace );
                    }
                }
            }
        }

        #endregion

        #region User Events

        private void ProjectList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Project change leads to groups, and group change leads to labels, which together
            // form the path from project to visible labels.
            this.SyncGroups();
        }

        private void GroupSelect_SelectedIndexChanged(object sender,
            System.EventArgs e)
        {
            this.SyncLabels();
        }

        private void LabelsList_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.addTriggers_ != null)
            {
                for (int i = 0; i < this.addTriggers_.Length; i++)
                {
                    // Stops at the first matching trigger and marks the key handled so the control
                    // does not also act on it.
                    if (e.KeyData == this.addTriggers_[i])
                    {
                        this.AddSelected();
                        e.Handled = true;
                        return;
                    }
                }
            }
        }

        private void LabelsList_DoubleClick(object sender, EventArgs e)
        {
            this.AddSelected();
        }

        private void LabelsTree_KeyDown(object sender, KeyEventArgs e)
        {
            // The tree shares the list's trigger-key and double-click behaviour.
            this.LabelsList_KeyDown(sender, e);
        }

        private void LabelsTree_DoubleClick(object sender, EventArgs e)
        {
            this.LabelsList_DoubleClick(sender, e);
        }

        private void LabelsTree_ItemDrag(object sender, ItemDragEventArgs e)
        {
            try
            {
                // Any exception, such as a Tag that is not a Label, is swallowed and no drag
                // starts.
                TreeNode Node = (TreeNode)e.Item;
                Label lb = (Label)Node.Tag;
                LabelDataObject LabelObj = new LabelDataObject(lb);
                // Only the Copy effect is offered to the drop target.
                this.DoDragDrop(LabelObj, DragDropEffects.Copy);
            }
            catch (Exception)
            {
            }
        }


        #endregion
    }
}
