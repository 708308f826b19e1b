using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using OSCSchema;
using OutlookSocialProvider;
using LordeVik.CaldelinSOAP;
using LordeVik.TIPServerSetup;

namespace LordeVik
{
    /// <summary>
    /// A logon to the Caldelin server at the site URL Outlook's account holds. Its people are the
    /// users of that server, of the servers added in AddMoreServers on the first logon and of the
    /// stored servers enabled for OSC; the logged-on user is kept apart from the friends.
    /// </summary>
    public class CaldelinSession : ISocialSession, ISocialSession2
    {
        private CaldelinProvider provider;
        private string siteUrl;
        private Server server;
        private List<Server> servers;
        private CaldelinPerson loggedOnUser;

        /// <summary>
        /// Filled by CaldelinHelper.ParseXML, keyed by user ID.
        /// </summary>
        public Dictionary<string, CaldelinPerson> Friends = new Dictionary<string, CaldelinPerson>();

        public CaldelinSession(CaldelinProvider provider)
        {
            this.provider = provider;
        }

        #region ISocialSession Members

        /// <summary>
        /// A login the server refuses reaches Outlook as the server's fault.
        /// </summary>
        public void Logon(string userName, string password)
        {
            DebugLog.Write("CaldelinSession.Logon() was reached");
            server = SessionServer(siteUrl, userName, password);
            ServerConfig config = (ServerConfig)server.Configuration;

            CaldelinServices services = CreateServices(server);
            services.VerifyLogin(config.userpw);
            services.Dispose();
            servers = new List<Server> { server };
            if (provider.initLogin)
            {
                provider.initLogin = false;
                // The dialog calls each URL as the service itself, so the site's is given with /rpc.
                AddMoreServers more = new AddMoreServers(config.Url + "/rpc", userName, password);
                if (more.ShowDialog() == DialogResult.OK)
                    for (int i = 0; i < more.URLS.Count; i++)
                    {
                        string[] login = more.userpw[i].Split(new char[] { ':' }, 2);
                        servers.Add(SessionServer(more.URLS[i], login[0], login[1]));
                    }
            }
            foreach (Server stored in provider.Servers)
                if (((ServerConfig)stored.Configuration).OSCEnabled)
                    servers.Add(stored);
            LoadFriends();
        }

        public void LogonWeb(string connectIn, out string connectOut)
        {
            throw new NotImplementedException();
        }

        public string GetLogonUrl()
        {
            throw new NotImplementedException();
        }

        public string GetNetworkIdentifier()
        {
            return provider.SocialNetworkName;
        }

        public ISocialProfile GetLoggedOnUser()
        {
            return loggedOnUser;
        }

        public ISocialPerson GetPerson(string userId)
        {
            return Friends[userId];
        }

        public string FindPerson(string userId)
        {
            return Friends[userId].GetDetails();
        }

        public void FollowPerson(string emailAddress)
        {
            throw new NotImplementedException();
        }

        public void UnFollowPerson(string userId)
        {
            throw new NotImplementedException();
        }

        public string GetActivities(string[] emailAddresses, DateTime startTime)
        {
            throw new NotImplementedException();
        }

        public string LoggedOnUserID
        {
            get { return server.Configuration.Username; }
        }

        public string LoggedOnUserName
        {
            get { return loggedOnUser.fullName; }
        }

        public string SiteUrl
        {
            set { siteUrl = value; }
        }

        #endregion

        #region ISocialSession2 Members

        public void LogonCached(string connectIn, string userName, string password)
        {
            Logon(userName, password);
        }

        public void FollowPersonEx(string[] emailAddresses, string displayName)
        {
            throw new NotImplementedException();
        }

        public string GetActivitiesEx(string[] hashedAddresses, DateTime startTime)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// personsAddresses is a hashedAddresses document. Answers a friends document with the
        /// details of each person, the logged-on user too, whose e-mail address hashes to one of an
        /// entry's addresses, carrying that entry's index.
        /// </summary>
        public string GetPeopleDetails(string personsAddresses)
        {
            hashedAddresses addresses = (hashedAddresses)new XmlSerializer(typeof(hashedAddresses)).Deserialize(new StringReader(personsAddresses));
            XmlSerializer personReader = new XmlSerializer(typeof(personType));
            List<CaldelinPerson> people = new List<CaldelinPerson>(Friends.Values);
            people.Add(loggedOnUser);
            List<personType> found = new List<personType>();
            foreach (personAddressType address in addresses.personAddresses)
                foreach (CaldelinPerson person in people)
                    if (person.emailAddress != null && Array.IndexOf(address.hashedAddress, HashAddress(person.emailAddress)) >= 0)
                    {
                        personType details = (personType)personReader.Deserialize(new StringReader(person.Details));
                        details.index = address.index;
                        details.indexSpecified = true;
                        found.Add(details);
                    }
            friends result = new friends();
            result.person = found.ToArray();
            return CaldelinHelper.SerializeObjectToString(result);
        }

        #endregion

        /// <summary>
        /// Reads the servers' people again, each with its own server. The servers list the
        /// logged-on user among them, who is taken out of the friends.
        /// </summary>
        internal void LoadFriends()
        {
            foreach (Server s in servers)
            {
                CaldelinServices services = CreateServices(s);
                string people = services.GetPeople(((ServerConfig)s.Configuration).userpw);
                services.Dispose();
                CaldelinHelper.ParseXML(this, people, s);
            }

            CaldelinPerson me;
            if (Friends.TryGetValue(LoggedOnUserID, out me))
            {
                Friends.Remove(LoggedOnUserID);
                me._session = this;
                loggedOnUser = me;
            }
        }

        /// <summary>
        /// The capabilities' hashFunction SHA1: the lower-cased address, hashed, in base64.
        /// </summary>
        private static string HashAddress(string emailAddress)
        {
            using (SHA1 sha1 = SHA1.Create())
                return Convert.ToBase64String(sha1.ComputeHash(Encoding.UTF8.GetBytes(emailAddress.ToLowerInvariant())));
        }

        /// <summary>
        /// A server of this session only, from a URL of its site; nothing is written to the registry.
        /// </summary>
        private static Server SessionServer(string url, string userName, string password)
        {
            Uri site = new Uri(url);
            Server server = new Server(Guid.NewGuid().ToString());
            ServerConfig config = (ServerConfig)server.Configuration;
            config.Name = site.Host;
            config.Protocol = site.Scheme;
            config.Address = site.Host;
            config.Port = site.Port;
            config.Username = userName;
            config.Password = password;
            return server;
        }

        private static CaldelinServices CreateServices(Server server)
        {
            CaldelinServices services = new CaldelinServices();
            services.Url = ((ServerConfig)server.Configuration).Url + "/rpc";
            return services;
        }
    }
}
