/*
 * Callbacks from a project picker: a new project chosen, or its list refreshed.
 */
using Caldelin.Types;

namespace TIP.UI
{
	public delegate void ProjectChangedHandler(IProjectSelect select, Project p);
	public delegate void ProjectSelectRefreshedHandler(IProjectSelect select);
}
