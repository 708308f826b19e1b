using System;

namespace Caldelin.Types
{
    /// <summary>
    /// What a user may do in a project; projects are listed per permission.
    /// </summary>
    public enum ProjectPermission
    {
        Read,
        Post
    }

    /// <summary>
    /// A project on one server. Projects are equal when their servers and names match.
    /// </summary>
    public class Project
    {
        private Server server_;
        private ProjectName name_;

        public Project(Server server, string name)
        {
            server_ = server;
            name_ = new ProjectName();
            name_.name = name;
            name_.displayName = name;
        }

        public Project(Server server, CaldelinSOAP2.PostProjectInfo info)
        {
            server_ = server;
            name_ = info.name;
        }

        /// <summary>
        /// Read gives "read" and Post gives "post", the names the server and the cache use.
        /// </summary>
        public static string perm2string(ProjectPermission permission)
        {
            return permission.ToString().ToLower();
        }

        public Server Server
        {
            get { return server_; }
        }

        public string Name
        {
            get { return name_.name; }
        }

        public ProjectName ProjectName
        {
            get { return name_; }
        }

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object other)
        {
            Project oth = other as Project;
            return oth != null && Equals(server_, oth.server_) && Name == oth.Name;
        }

        public override int GetHashCode()
        {
            return (Name == null) ? 0 : Name.GetHashCode();
        }
    }
}
