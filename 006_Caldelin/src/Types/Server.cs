/*
 * Represents a server entry whose identity is a GUID and whose settings live in
 * ConfigurationManager. The GUID is fixed at construction or generated on first read, and it
 * drives Equals and GetHashCode, while CompareTo orders by the configured name, ignoring case.
 * Configuration is fetched lazily and cached, and NewConfiguration replaces both the cache and the
 * stored copy.
 */
using System;
using System.Collections;
using Caldelin.Config;

namespace Caldelin.Types
{
    public class Server : IComparable
	{
        /// <summary>
        /// Stays null for a server made by CreateNew or the parameterless constructor until GUID is
        /// first read.
        /// </summary>
        private string guid;
        
        public Server() : this(null) {}
        
        public Server(string guid)
        {
            this.guid = guid;
        }

        private IServerConfig config = null;
        public static Server CreateNew()
        {
            return new Server();
        }

        public bool IsRegistered
        {
            get { return ConfigurationManager.IsRegistered(this); }
        }

        public void Register()
        {
            ConfigurationManager.RegisterServer(this);
        }

        public IServerConfig Configuration
        {
            get {
                // Only a non-null result is cached; while the lookup returns null, each access
                // asks again.
                if (config == null) {
                    config = ConfigurationManager.GetServerConfig(this);
                }
                return config;
            }
        }

        public ServerConfig NewConfiguration
        {
            set {
                // Setting the cache here lets Configuration return this value without another
                // lookup.
                config = value;
                ConfigurationManager.SetServerConfig(this, value);
            }
        }

        public string Name
        {
            // With no configuration this throws a NullReferenceException; IsValid reports whether
            // that case applies.
            get { return Configuration.Name; }
        }


        public string GUID
        {
            get {
                // Generated once and kept, so later Equals and GetHashCode calls see the same
                // value.
                if (guid == null) {
                    guid = System.Guid.NewGuid().ToString();
                }
                return guid;
            }
        }

        public bool IsValid 
        { 
            get { return Configuration != null; }
        }

        #region IComparable Members

        public int CompareTo(object other)
        {
            try {
                Server oth = (Server) other;
                return CaseInsensitiveComparer.Default.Compare(Name, oth.Name);
            } catch(Exception) {
                // A non-Server argument, or a name that cannot be read on either side, compares
                // as equal instead of throwing, so both directions agree.
                return 0;
            }
        }

        #endregion

        public override bool Equals(object other)
        {
            try {
                // A non-Server argument fails the cast and yields false. Reading GUID may generate
                // one on either side, so two servers created without GUIDs are unequal.
                return (other != null) && GUID.Equals(((Server) other).GUID);
            } catch(Exception) {
                return false;
            }
        }

        public override string ToString()
        {
            // Depends on Configuration in the same way as Name.
            return Name;
        }

        public override int GetHashCode()
        {
            // Uses the same GUID as Equals, so equal servers hash alike.
            return GUID.GetHashCode();
        }
    }
}
