/*
 * Label group that keeps no labels of its own and defers to the server configuration.
 */
using Caldelin.Types;

namespace Caldelin
{
    public class ProxyLabelGroup : ILabelGroup
    {
    	public ProxyLabelGroup(Project project, string name) : base(project, name) {}
    
        /// <summary>
        /// Each read calls GetLabels again with this group, since nothing is cached here.
        /// </summary>
        public override Label[] Labels
        { get { return Project.Server.Configuration.GetLabels(this); } }
    }
    
}
