using System;
using System.Text;
using OutlookSocialProvider;

namespace LordeVik
{
    /// <summary>
    /// A person of a Caldelin server, as CaldelinHelper.ParseXML reads it. The logged-on user
    /// also answers for the session's friends.
    /// </summary>
    public class CaldelinPerson : ISocialProfile
    {
        public TIPServerSetup.Server _server;
        public string CaldelinID;
        public string PictureURL;
        public string fullName;
        public string emailAddress;
        /// <summary>
        /// The person element as the server sent it, without ProfilePic.
        /// </summary>
        public string Details;
        internal CaldelinSession _session;

        #region ISocialPerson Members

        public string GetDetails()
        {
            return Details;
        }

        public byte[] GetPicture()
        {
            return CaldelinHelper.GetPersonPicture(PictureURL, ref _server);
        }

        public string GetProfileUrl()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The friends element Outlook keeps as contacts, read again from the server.
        /// </summary>
        public string GetFriendsAndColleagues()
        {
            _session.LoadFriends();
            StringBuilder xml = new StringBuilder(Properties.Resources.FriendsHead);
            foreach (CaldelinPerson friend in _session.Friends.Values)
                xml.Append(friend.Details);
            return xml.Append("</friends>").ToString();
        }

        public string[] GetFriendsAndColleaguesIDs()
        {
            _session.LoadFriends();
            string[] ids = new string[_session.Friends.Count];
            _session.Friends.Keys.CopyTo(ids, 0);
            return ids;
        }

        public string GetActivities(DateTime startTime)
        {
            throw new NotImplementedException();
        }

        public string GetStatus()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region ISocialProfile Members

        public bool[] AreFriendsOrColleagues(string[] userIds)
        {
            bool[] friends = new bool[userIds.Length];
            for (int i = 0; i < userIds.Length; i++)
                friends[i] = _session.Friends.ContainsKey(userIds[i]);
            return friends;
        }

        public void SetStatus(string status)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
