// Stands in for OutlookSocialProvider.ISocialProvider of the Outlook Social Connector: the object
// Outlook loads from a provider assembly. Only the members the provider implements.
using System;

namespace OutlookSocialProvider
{
    public interface ISocialProvider
    {
        string[] DefaultSiteUrls { get; }
        ISocialSession GetAutoConfiguredSession();
        string GetCapabilities();
        ISocialSession GetSession();
        void GetStatusSettings(out string statusDefault, out int maxStatusLength);
        void Load(string socialProviderInterfaceVersion, string languageTag);
        byte[] SocialNetworkIcon { get; }
        Guid SocialNetworkGuid { get; }
        string SocialNetworkName { get; }
        string Version { get; }
    }
}
