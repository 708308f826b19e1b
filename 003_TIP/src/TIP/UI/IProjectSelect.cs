/*
 * A project picker tied to a server; it is set up for a permission and lock state, a comment
 * target or a project being edited, and raises events on project change or refresh.
 */
using Caldelin.Types;

namespace TIP.UI
{
	public interface IProjectSelect
	{
		event ProjectChangedHandler ProjectChanged;
		event ProjectSelectRefreshedHandler ProjectSelectRefreshed;

		void Initialize(ProjectPermission perm, bool isLocked);
		void InitializeForComment(string commentTarget);
		void InitializeForEdit(Project editProject);
		bool IsLocked { get; set; }

		Project Project { get; set; }
		Server Server { get; set; }
		void RefreshProjects();
		Project[] Projects { get; set; }
	}
}
