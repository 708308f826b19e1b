using System;
using System.Collections;
using System.Collections.Generic;
using OutlookSocialProvider;
using LordeVik.TIPServerSetup;

namespace LordeVik
{
    /// <summary>
    /// Outlook Social Connector provider. Every session it hands out is a CaldelinSession built
    /// around this provider.
    /// </summary>
    public class CaldelinProvider : ISocialProvider
    {
        /// <summary>
        /// This is the provider's identity and must not change. SocialNetworkGuid parses it on
        /// every call, so it must stay in the braced registry format.
        /// </summary>
        private string networkGuid = "{0B31023E-34A1-43f4-A346-87378751A84B}";
        private const string networkName = "Brightline Collaboration";
        private const string providerVersion = "1.1";


        public string XSDpath = "";

        /// <summary>
        /// The server list is read once, when the provider is created.
        /// </summary>
        public IList Servers = ConfigurationManager.Servers;
        
        public bool initLogin = true;
        
        #region ISocialProvider Members

        /// <summary>
        /// Gets an array of the site URLs to use as defaults when initially creating 
        /// the social network provider as part of the auto account creation feature.
        /// </summary>
        public string[] DefaultSiteUrls
        {
            // There are no default site URLs. An empty array is returned rather than null.
            get { return new string[0]; }
        }

        /// <summary>
        ///  Gets an ISocialSession object with the default settings.
        /// </summary>
        /// <returns>ISocialSession</returns>
        public ISocialSession GetAutoConfiguredSession()
        {
            // Auto-configured and stored-settings sessions are built the same way.
            return new CaldelinSession(this);
        }

        /// <summary>
        /// This method gets the capabilities settings from an unsecured location 
        /// such as the Web site associated with this provider, if any.  
        /// The capabilities are URLs to external servers to provide extended 
        /// functionality to the Outlook application for features such as creating 
        /// social communities or posting status updates of external content.  
        /// The capabilities are specified in the form of a string that contains 
        /// these URLs in one or more conforming XML documents based on XSD 
        /// schemas and their associated namespaces.
        /// </summary>
        /// <returns>A string that represents the XML capabilities for this provider.</returns>
        public string GetCapabilities()
        {
            LordeVik.DebugLog.Write("CaldelinProvider.GetCapabilities() was reached");
            // The capabilities XML is an embedded resource, so changing it takes a rebuild.
            return Properties.Resources.capabilities;
        }

        /// <summary>
        /// Gets an ISocialSession object based on stored settings.
        /// </summary>
        /// <returns>ISocialSession</returns>
        public ISocialSession GetSession()
        {
            LordeVik.DebugLog.Write("CaldelinProvider.GetSession() was reached");
            return new CaldelinSession(this);
        }

        /// <summary>
        /// Gets default status settings when creating a new account.
        /// The returned values are used to populate the status bar 
        /// on the Microsoft Office Outlook Web site.  
        /// These values are temporary, but provide a protocol for setting 
        /// the character count through the application.
        /// </summary>
        /// <param name="statusDefault">Returned default status string.</param>
        /// <param name="maxStatusLength">The integer for the maximum number of characters.</param>
        public void GetStatusSettings(out string statusDefault, out int maxStatusLength)
        {
            // Status updates are limited to 140 characters, and the default status is empty.
            maxStatusLength = 140;
            statusDefault = "";
        }

        /// <summary>
        /// The OutlookSocialProviders.dll loads this provider extension at run time 
        /// and this method executes first.  The OutlookSocialProviders.dll always 
        /// passes in the supported SocialProviderInterfaceVersion string that 
        /// provider expects to support.  Outlook does not use the LanguageTag 
        /// value at this time.
        /// </summary>
        /// <param name="socialProviderInterfaceVersion">The string of the supported Provider Inteface version.</param>
        /// <param name="languageTag">This string is not used by Outlook at this time.</param>
        public void Load(string socialProviderInterfaceVersion, string languageTag)
        {
                        
            // Only logs. The interface version and language tag are not checked.
            LordeVik.DebugLog.Write("CaldelinProvider.Load() was reached");
        }



        /// <summary>
        /// This method returns a 1 mb 96 by 96 pixel 32 bit pixel depth 
        /// bitmap with a transparent background.  Any returned image 
        /// must be contained in 1 megabyte or less.  Any image returned 
        /// that is 96 x 96 pixels or larger is scaled down to 96 x 96 pixels.  
        /// Any image smaller than 96 x 96 pixels in any dimensions will be 
        /// returned in this maximum required size of 96 x 96 pixels.  
        /// A registry key has been allocated so third party developers can 
        /// specify an alternative folder path.  This alternative folder path 
        /// is searched first by the Outlook Social Connector if provisioned.
        /// </summary>
        /// <returns></returns>
        public byte[]
        SocialNetworkIcon
        {
            // The icon bytes are fetched from CaldelinHelper on every read.
            get { return LordeVik.CaldelinHelper.GetProviderPicture(); }
        }

        /// <summary>
        /// Gets the GUID of the social network provider.  The GUID must be 
        /// unique across all social network providers for this device 
        /// and all social network providers for ODSPs residing 
        /// on the device.  For ODSPs, the GUID must also be the same 
        /// across all devices.  The GUID must be provided in the 
        /// following format.  {10B431DC-E3D4-45f8-AA3E-AF4A8C2B7051}
        /// </summary>
        public Guid
        SocialNetworkGuid
        {
            get { return new Guid(networkGuid); }
        }

        /// <summary>
        /// Gets the name representing the Social Network.
        /// </summary>
        public string 
        SocialNetworkName
        {
            get { return networkName; }
        }

        /// <summary>
        /// This property returns the provider version number for diagnostic purposes.
        /// </summary>
        public string 
        Version
        {
            // Reported for diagnostics only. It is the constant providerVersion.
            get { return providerVersion; }
        }
        #endregion
    }
}
