// Stands in for OutlookSocialProvider.ISocialSession and ISocialSession2 of the Outlook Social
// Connector: a logged-on connection to the social network. Only the members the provider implements.
using System;

namespace OutlookSocialProvider
{
    public interface ISocialSession
    {
        void Logon(string userName, string password);
        void LogonWeb(string connectIn, out string connectOut);
        string GetLogonUrl();
        string GetNetworkIdentifier();
        ISocialProfile GetLoggedOnUser();
        ISocialPerson GetPerson(string userId);
        string FindPerson(string userId);
        void FollowPerson(string emailAddress);
        void UnFollowPerson(string userId);
        string GetActivities(string[] emailAddresses, DateTime startTime);
        string LoggedOnUserID { get; }
        string LoggedOnUserName { get; }
        string SiteUrl { set; }
    }

    public interface ISocialSession2
    {
        void LogonCached(string connectIn, string userName, string password);
        void FollowPersonEx(string[] emailAddresses, string displayName);
        string GetActivitiesEx(string[] hashedAddresses, DateTime startTime);
        string GetPeopleDetails(string personsAddresses);
    }
}
