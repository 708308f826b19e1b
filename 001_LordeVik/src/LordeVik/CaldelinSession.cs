using System;
using System.Collections.Generic;
using OutlookSocialProvider;
using LordeVik.CaldelinSOAP;
using LordeVik.TIPServerSetup;

namespace LordeVik
{
    /// <summary>
    /// A logon to one Caldelin server, the site URL Outlook's account holds. Its people are the
    /// server's users; the logged-on user is kept apart from the friends.
    /// </summary>
    public class CaldelinSession : ISocialSession, ISocialSession2
    {
        private CaldelinProvider provider;
        private string siteUrl;
        private Server server;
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
            // The site is a server of this session only; nothing is written to the registry.
            Uri site = new Uri(siteUrl);
            server = new Server(Guid.NewGuid().ToString());
            ServerConfig config = (ServerConfig)server.Configuration;
            config.Name = site.Host;
            config.Protocol = site.Scheme;
            config.Address = site.Host;
            config.Port = site.Port;
            config.Username = userName;
            config.Password = password;

            CaldelinServices services = CreateServices();
            services.VerifyLogin(config.userpw);
            services.Dispose();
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
            get { return loggedOnUser.userName; }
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

        public string GetPeopleDetails(string personsAddresses)
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Reads the server's people again. The server lists the logged-on user among them, who
        /// is taken out of the friends.
        /// </summary>
        internal void LoadFriends()
        {
            CaldelinServices services = CreateServices();
            string people = services.GetPeople(((ServerConfig)server.Configuration).userpw);
            services.Dispose();
            CaldelinHelper.ParseXML(this, people, server);

            CaldelinPerson me;
            if (Friends.TryGetValue(LoggedOnUserID, out me))
            {
                Friends.Remove(LoggedOnUserID);
                me._session = this;
                loggedOnUser = me;
            }
        }

        private CaldelinServices CreateServices()
        {
            CaldelinServices services = new CaldelinServices();
            services.Url = ((ServerConfig)server.Configuration).Url + "/rpc";
            return services;
        }
    }
}
