using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Caldelin.Net;
using Caldelin.Types;

using Caldelin.UI;

namespace TIP.UI
{
	public class ProjectSelect : UserControl, IProjectSelect
	{
		bool isLocked_ = false;
		Server server_;
		string commentTarget_ = null;
		ProjectPermission perm_ = ProjectPermission.Read;
		ProjectComboBox ProjectList;
		System.Windows.Forms.Label ProjectText;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ProjectSelect()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#region Events

		public event ProjectChangedHandler ProjectChanged;

		public event ProjectSelectRefreshedHandler ProjectSelectRefreshed;

		#endregion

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
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.ProjectText = new System.Windows.Forms.Label();
			this.ProjectList = new TIP.UI.ProjectComboBox();
			this.SuspendLayout();
			// 
			// ProjectText
			// 
			this.ProjectText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ProjectText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ProjectText.Location = new System.Drawing.Point(0, 4);
			this.ProjectText.Name = "ProjectText";
			this.ProjectText.Size = new System.Drawing.Size(184, 20);
			this.ProjectText.TabIndex = 0;
			this.ProjectText.Text = "Woohoo";
			this.ProjectText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ProjectText.Visible = false;
			// 
			// ProjectList
			// 
			this.ProjectList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ProjectList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ProjectList.Name = "ProjectList";
            this.ProjectList.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.ProjectList.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.ProjectList.Size = new System.Drawing.Size(184, 21);
			this.ProjectList.TabIndex = 1;
			this.ProjectList.SelectedIndexChanged += new System.EventHandler(this.ProjectList_SelectedIndexChanged);
			// 
			// ProjectSelect
			// 
			this.Controls.AddRange(new Control[] {
            this.ProjectList,
            this.ProjectText});
			this.Name = "ProjectSelect";
			this.Size = new System.Drawing.Size(188, 21);
			this.ResumeLayout(false);

		}
		#endregion
		
		public void Initialize(ProjectPermission perm, bool isLocked)
		{
			perm_ = perm;
			IsLocked = isLocked;
		}

		public void InitializeForComment(string commentTarget)
		{
			commentTarget_ = commentTarget;
		}

		public void InitializeForEdit(Project editProject)
		{
			setProject(editProject, true);
			IsLocked = true;
		}
		
		/// <summary>
		/// Marshals to the UI thread before touching controls; when locked, only the read-only
		/// label is shown and the combo box is hidden.
		/// </summary>
		private void setLocked(bool isLocked)
		{
			if (isLocked_ != isLocked)
			{
				if (InvokeRequired)
				{
					Invoke(new BoolDelegate(setLocked), isLocked);
					return;
				}
				isLocked_ = isLocked;
				ProjectList.Visible = !isLocked_;
				ProjectText.Visible = isLocked_;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsLocked
		{
			get { return isLocked_; }
			set { setLocked(value); }
		}

		#region Project
		private delegate Project GetProjectDelegate();
		/// <summary>
		/// Callable from any thread; the value is always read on the UI thread through Invoke.
		/// </summary>
		private Project getProject()
		{
			if (InvokeRequired)
			{
				return (Project)Invoke(new GetProjectDelegate(getProject));
			}
			lock (this)
			{
				return (Project)ProjectList.SelectedItem;
			}
		}

		private delegate void SetProjectDelegate(Project p, bool ignoreLock);
		private void setProject(Project p)
		{
			setProject(p, false);
		}
		private void setProject(Project p, bool forceAndLock)
		{
			if (InvokeRequired)
			{
				Invoke(new SetProjectDelegate(setProject), p, forceAndLock);
				return;
			}
			lock (this)
			{
				// A null project falls back to the server's default project, but only when not
				// commenting; in comment mode null leaves no preferred project, so the first list
				// entry is picked.
				Project defaultProject = (p == null) ?
					((commentTarget_ == null) ?
						Server.Configuration.DefaultProject : null) : p;

				if (defaultProject != null)
				{
					// FindStringExact matches the whole name and returns -1 when nothing matches, so a
					// project missing from the list is handled by the branches below.
					int newIndex = ProjectList.FindStringExact(defaultProject.Name);
					if (newIndex != -1)
					{
						if (ProjectList.Items.Count > newIndex)
						{
							ProjectList.SelectedIndex = newIndex;
						}
					}
					else if (forceAndLock || IsLocked)
					{
						// A locked or forced project that the server did not list is inserted at
						// the top so it can still be shown and selected.
						ProjectList.Items.Insert(0, defaultProject);
						ProjectList.SelectedIndex = 0;
					}
					else if (ProjectList.Items.Count > 0)
					{
						ProjectList.SelectedIndex = 0;
					}
				}
				else if (ProjectList.Items.Count > 0)
				{
					ProjectList.SelectedIndex = 0;
				}

				// Read back through the Project property so the label shows what the combo box
				// actually selected, which may differ from the requested project.
				Project selectedProject = Project;
				ProjectText.Text = (selectedProject != null) ? selectedProject.ProjectName.name : "";
				if (forceAndLock)
				{
					IsLocked = true;
				}
				// onchange
				NotifyRefreshed();
				NotifyProjectChanged();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Project Project
		{
			get { return getProject(); }
			set { setProject(value); }
		}
		#endregion Project
		
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Server Server
		{
			set
			{
				// A null server falls back to the configured default, so server_ is never null
				// after a set. Switching to a different server reloads the list and drops the
				// selection.
				Server newServer = value ?? Caldelin.Config.ConfigurationManager.DefaultServer;
				bool isNewServer = !newServer.Equals(server_);
				server_ = newServer;
				RefreshProjects(isNewServer);
			}
			get
			{
				return server_;
			}
		}

		private delegate Project[] GetProjectsDelegate();
		#region Projects
		private Project[] getProjects()
		{
			if (InvokeRequired)
			{
				return (Project[])Invoke(new GetProjectsDelegate(getProjects));
			}
			lock (this)
			{
				Project[] p = new Project[ProjectList.Items.Count];
				ProjectList.Items.CopyTo(p, 0);
				return p;
			}
		}

		private delegate void SetProjectsDelegate(Project[] p);
		private void setProjects(Project[] projects)
		{
			if (InvokeRequired)
			{
				Invoke(new SetProjectsDelegate(setProjects), projects);
				return;
			}
			lock (this)
			{
				ProjectList.Items.Clear();
				ProjectList.Items.AddRange(projects);
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Project[] Projects
		{
			get { return getProjects(); }
			set { setProjects(value); }
		}
		#endregion Projects

		public void RefreshProjects()
		{
	        RefreshProjects(false);
		}

		/// <summary>
		/// This will call the server to get the list of projects, and update them asynchronously
		/// </summary>
		private void RefreshProjects(bool isNewServer)
	    {
	        Server server = Server;
	        Caldelin.Config.IServerConfig config = server.Configuration;
		    Project[] currentProjects;

            // Projects for a comment target come straight from the server API; otherwise the
            // configuration returns its current list and later calls UpdateProjects again once the
            // async fetch completes. That result comes on another thread and reaches this control
            // through Invoke, so the handle is made first, here: one made while the result is being
            // applied would send that thread's reads to Invoke while it holds the lock.
            if (!IsHandleCreated)
                CreateHandle();
            if (commentTarget_ == null)
                currentProjects = config.GetProjects(perm_, Caldelin.RefreshMode.ASYNC, UpdateProjects);
            else
                currentProjects = config.ServerAPI.GetProjectsForComment(commentTarget_);
            // Applies whatever is available now, so the list fills immediately and is refreshed
            // again when the async result arrives.
            UpdateProjects(server, currentProjects, isNewServer);
	    }

		private delegate void UpdateProjectsDelegate(Server server, Project[] projects, bool isNewServer);
		
		private void UpdateProjects(Server server, Project[] projects)
	    {
	        UpdateProjects(server, projects, false);
	    }

	    /// <summary>
		/// This is normally the handler for GetProjects, which calls it once the projects
		/// have been updated from the server.
		/// </summary>
		private void UpdateProjects(Server server, Project[] projects, bool isNewServer)
		{
			if (InvokeRequired)
			{
				Invoke(new UpdateProjectsDelegate(UpdateProjects), server, projects, isNewServer);
				return;
			}
			lock (this)
			{
				bool projectChanged = false;
				if (projects != null)
				{
					// if this is a stale update, give up
					if (!server.Equals(Server))
						return;

					// we don't try to reselect current selection if server or project list changes
					// only if the user came in with a non-default project, and explicitly left this in
					Project p;
					// On a new server an unlocked selection is cleared so the server default
					// applies; isNewServer is reset so the empty-list fallback below does not run.
					if (isNewServer && !IsLocked)
					{
						p = null;
						isNewServer = false;
					}
					else
					{
                        p = Project;
					}

					projectChanged = true;
					// The list is replaced before reselecting, since setting Project looks the
					// project up by name in the new list.
					Projects = projects;
					Project = p;
				}

				// A new server with no projects yet gets an empty list and no selection rather
				// than keeping the old server's projects.
				if (isNewServer && !projectChanged)
				{
					Projects = new Project[0];
					Project = null;
				}
			}
		}

		#region Notifications
		private void NotifyProjectChanged()
		{
			if (ProjectChanged != null)
				ProjectChanged(this, this.Project);
		}
		
		private void NotifyRefreshed()
		{
			if (ProjectSelectRefreshed != null)
				ProjectSelectRefreshed(this);
		}
		#endregion

		#region Event Handlers
		private void ProjectList_SelectedIndexChanged(object sender, EventArgs e)
		{
			NotifyProjectChanged();
		}
		#endregion
		
		private delegate void BoolDelegate(bool b);
	}
}
