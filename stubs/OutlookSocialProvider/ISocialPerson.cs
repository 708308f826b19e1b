// Stands in for OutlookSocialProvider.ISocialPerson and ISocialProfile of the Outlook Social
// Connector: a person of the network and the logged-on user. Only the members the provider implements.
using System;

namespace OutlookSocialProvider
{
    public interface ISocialPerson
    {
        string GetDetails();
        byte[] GetPicture();
        string GetProfileUrl();
        string GetFriendsAndColleagues();
        string[] GetFriendsAndColleaguesIDs();
        string GetActivities(DateTime startTime);
        string GetStatus();
    }

    public interface ISocialProfile : ISocialPerson
    {
        bool[] AreFriendsOrColleagues(string[] userIds);
        void SetStatus(string status);
    }
}
