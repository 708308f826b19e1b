using System;

namespace LordeVik.TIPServerSetup
{
    /// <summary>
    /// A Caldelin server, known by the GUID of its key under the registry's Servers key.
    /// </summary>
    public class Server
    {
        private string guid;
        private IServerConfig config;

        public Server(string guid)
        {
            this.guid = guid;
        }

        public string GUID
        {
            get { return guid; }
        }

        /// <summary>
        /// Loaded from the registry on first read and kept.
        /// </summary>
        public IServerConfig Configuration
        {
            get
            {
                if (config == null)
                    config = new ServerConfig(this);
                return config;
            }
        }

        public string Name
        {
            get { return Configuration.Name; }
        }
    }
}
