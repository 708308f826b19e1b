/*
 * Keeps a static, process-wide cache of registered servers and their settings, backed by subkeys
 * under the current user's registry key for the application. LoadServers fills a Hashtable from
 * the names under the Servers subkey on first use, and the server accessors call it before
 * reading. DefaultServer reads a stored GUID, drops it if that server is not registered, and
 * otherwise falls back to the first server in sorted order. Registering, removing or updating a
 * server changes the map, persists the change, and raises ServersChanged with a freshly sorted
 * config list.
 */
using System;
using System.Collections;
using Microsoft.Win32;

using Caldelin.Types;
using Caldelin.Config.Module;

namespace Caldelin.Config {
	public class ConfigurationManager {
        /// <summary>
        /// Root path opened under HKEY_CURRENT_USER; the subkey constants start with a backslash,
        /// so plain concatenation yields a valid path.
        /// </summary>
        static readonly string KEY_SOFTWARE_CALDELIN = @"Software\Caldelin Software";
        static readonly string SUBKEY_SERVERS = @"\Servers";
        static readonly string SUBKEY_TIP3 = @"\TIP3";

		private ConfigurationManager () {}

        public static event ServersChangedHandler ServersChanged;
        public static event DefaultServerChangedHandler DefaultServerChanged;

        /// <summary>
        /// Maps each Server to its ServerConfig; null means not yet loaded. Lookups with a Server
        /// built from a GUID depend on Server's Equals and GetHashCode matching entries built from
        /// the same GUID.
        /// </summary>
        static Hashtable server2config = null;
        static Server defaultServer = null;
        static AppConfig appconfig = null;
        static IModule[] modules_ = null;
        static string ToolBarStyle_ = null;
        static string appversion_ = null;

        public static string AppVersion
        {
            get
            {
                return appversion_;
            }
            set
            {
                appversion_ = value;
            }
        }

        public static string ToolbarStyle
        {
            get
            {
                return ToolBarStyle_;
            }
            set
            {
                ToolBarStyle_ = value;
            }
        }

        public static Server DefaultServer {
            get {
                LoadServers ();

                if (defaultServer == null) {
                    // Any exception while reading, such as an absent key or value, is swallowed
                    // and leaves defaultServer null, so the fallback below decides.
                    try {
                        RegistryKey registry = Registry.CurrentUser;
                        RegistryKey key = registry.OpenSubKey (KEY_SOFTWARE_CALDELIN + SUBKEY_SERVERS);
                        string guid = (string) key.GetValue ("DefaultServer");
                        if (guid != null)
                            defaultServer = new Server (guid);
                        key.Close ();
                    }
                    catch (Exception) {}
                }

                // A stored GUID whose server is no longer registered is discarded here.
                if(defaultServer != null && !server2config.Contains(defaultServer))
                    defaultServer = null;

                // If there's no default server, and if there's at least one server in the
                // configuration, make the configured server the new default.
                if (defaultServer == null) {
                    // Servers is sorted, so with servers A and B registered, A becomes the
                    // default. This path raises the event but does not write the choice to the
                    // registry; only the setter persists it.
                    IList servers = Servers;
                    if (servers.Count > 0) {
                        defaultServer = (Server) servers [0];
                        if (DefaultServerChanged != null) DefaultServerChanged (defaultServer);
                    }
                }

                return defaultServer;
            }

            set {
                defaultServer = value;
                
                // Null falls back to the first sorted server; with no servers it stays null, the
                // GUID read below throws inside the try, and the event still fires with null.
                if(defaultServer == null) {
                    IList servers = Servers;
                    if(servers.Count > 0) {
                        defaultServer = (Server)servers[0];
                    }
                }

                try {
                    RegistryKey registry = Registry.CurrentUser;
                    RegistryKey key = registry.OpenSubKey (KEY_SOFTWARE_CALDELIN + SUBKEY_SERVERS, true);
                    key.SetValue ("DefaultServer", defaultServer.GUID);
                    key.Close ();
                }
                catch (Exception) {}

                // Raised after the write attempt, whether or not it succeeded and even when the
                // value did not change.
                if (DefaultServerChanged != null) {
                    DefaultServerChanged(defaultServer);
                }

            }
        }

        public static IList Servers {
			get {
                LoadServers ();

                // A new sorted copy is built on every call, so callers may change the list without
                // touching the map; ArrayList.Sort needs the keys to implement IComparable.
                ArrayList servers = new ArrayList(server2config.Keys);
                servers.Sort();
                return servers;
			}
		}

        public static IList ServerConfigs {
			get {
                LoadServers ();
                ArrayList configs = new ArrayList(server2config.Values);
                configs.Sort();
                return configs;
			}
		}

        public static IAppConfig AppConfig {
            get {
                // Created on first read and reused afterwards, so the getter never returns null.
                if(appconfig == null) {
                    appconfig = new AppConfig();
                    return appconfig;
                } else {
                    return appconfig;
                }
            }
        }

        public static AppConfig NewAppConfig {
            set {
                appconfig = value;
                appconfig.Save();
            }
        }

        public static void RemoveServer (Server server) {
            if (server != null) {
                LoadServers ();
                // The in-memory entry goes first; a failed registry delete is ignored and
                // ServersChanged is still raised. The false argument makes an absent subtree no
                // error.
                server2config.Remove (server);

                try {
                    RegistryKey registry = Registry.CurrentUser;
                    RegistryKey key = registry.OpenSubKey (KEY_SOFTWARE_CALDELIN + SUBKEY_SERVERS, true);
                    key.DeleteSubKeyTree (server.GUID, false);
                    key.Close ();
                }
                catch (Exception) {}

                if (ServersChanged != null) ServersChanged (ServerConfigs);
            }
        }

        public static bool IsRegistered (Server server) {
            LoadServers ();
            // The Hashtable indexer yields null for an unknown key, so unknown servers and ones
            // stored with a null config both report false.
            return server2config [server] != null;
        }

        public static void RegisterServer (Server server) {
            // Re-registering is a no-op with no event; a new server takes its config from
            // server.Configuration, which is saved at once.
            if (! IsRegistered (server)) {
                ServerConfig config = (ServerConfig) server.Configuration;
                server2config [server] = config;
                config.Save ();
                if (ServersChanged != null) ServersChanged (ServerConfigs);
            }
        }

        public static IServerConfig GetServerConfig (Server server) {
            LoadServers ();
            // Always returns a config: the stored one, or a new ServerConfig that is not added to
            // the map. Exceptions are logged and answered the same way.
            try {
                if(server2config.ContainsKey(server)) {
                    ServerConfig config = (ServerConfig)server2config[server];
                    return (config != null) ? config : new ServerConfig(server);
                } else {
                    return new ServerConfig(server);
                }
            } 
            catch (Exception e) {
                DebugLog.Write("Exception thrown: " + e.ToString() +
                    " Message is: " + e.Message +
                    " StackTrace is: " + e.StackTrace);
                return new ServerConfig(server);
            }
        }

        public static void SetServerConfig (Server server, ServerConfig config) {
            LoadServers ();
            // Unknown servers are ignored without an event; a registered one is updated in place,
            // so holders of that object see the new values.
            ServerConfig oldConfig = (ServerConfig) server2config [server];
            if (oldConfig != null) {
                oldConfig.UpdateFrom (config);
                oldConfig.Save ();
                if (ServersChanged != null) ServersChanged (ServerConfigs);
            }
        }

        public static string GetServerKey (Server server) {
            // E.g. a GUID G gives ...\Servers\G, and GetLabelsKey then yields
            // ...\Servers\G\Projects\<project name>\Labels.
            return KEY_SOFTWARE_CALDELIN + SUBKEY_SERVERS + "\\" + server.GUID;
        }

        public static string GetProjectsKey (Server server) {
            return GetServerKey (server) + "\\Projects";
        }

        public static string GetProjectKey (Server server, Project project) {
            return GetProjectsKey (server) + "\\" + project.Name;
        }

        public static string GetLabelsKey (Server server, Project project) {
            return GetProjectKey (server, project) + "\\Labels";
        }

        public static string TIP3Key {
            get { return KEY_SOFTWARE_CALDELIN + SUBKEY_TIP3; }
        }

        static void LoadServers () {
            // The body runs once: after the first call the map is non-null even if the read
            // failed, so the empty map is kept and not retried.
            if (server2config == null) {
                server2config = new Hashtable ();

                try {
                    RegistryKey registry = Registry.CurrentUser;
                    RegistryKey key = registry.OpenSubKey (KEY_SOFTWARE_CALDELIN + SUBKEY_SERVERS);
                    String[] subKeys = key.GetSubKeyNames ();
                    key.Close ();

                    int length = subKeys != null ? subKeys.Length : 0;
                    // Each subkey name is taken as a server GUID; its ServerConfig is built from
                    // the Server alone.
                    for (int ii = 0; ii < length; ++ ii) {
                        Server server = new Server (subKeys [ii]);
                        server2config [server] = new ServerConfig (server);
                    }
                }
                catch (Exception) {
                }
            }
        }

        public static IModule[] Modules {
            get {
                if (modules_ == null) {
                    modules_ = new IModule[2];
                    modules_[0] = new ProtocolHandler ();
                    modules_[1] = new NewsGatorPlugin();
                }
                return modules_;
            }
        }
	}
}
