using System;
using System.Collections;
using Microsoft.Win32;

namespace LordeVik.TIPServerSetup
{
    /// <summary>
    /// Finds the servers the Caldelin programs keep under the current user's registry.
    /// </summary>
    public class ConfigurationManager
    {
        static readonly string KEY_SERVERS = @"Software\Caldelin Software\Servers";

        private ConfigurationManager() { }

        /// <summary>
        /// One Server per subkey of the Servers key; empty when the key is missing.
        /// </summary>
        public static IList Servers
        {
            get
            {
                ArrayList servers = new ArrayList();
                RegistryKey key = Registry.CurrentUser.OpenSubKey(KEY_SERVERS);
                if (key != null)
                {
                    foreach (string guid in key.GetSubKeyNames())
                        servers.Add(new Server(guid));
                    key.Close();
                }
                return servers;
            }
        }

        public static string GetServerKey(Server server)
        {
            return KEY_SERVERS + "\\" + server.GUID;
        }
    }
}
