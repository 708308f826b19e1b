// Stands in for Outlook and its Social Connector, which cannot be had here: loads the provider
// CaldelinProvider from LordeVik.dll beside it, reads its capabilities, gets a session for the
// site URL given, logs on, and asks for the logged-on user, the friends with their details and
// pictures, activities where the capabilities offer them, and the people behind hashed e-mail
// addresses where they offer dynamicContactsLookup, printing what comes back.
// Run as: mono OutlookHost.exe SERVERURL USER PASSWORD
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using OutlookSocialProvider;

namespace OutlookHost
{
    class OutlookHost
    {
        static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: mono OutlookHost.exe SERVERURL USER PASSWORD");
                return 2;
            }
            Assembly assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LordeVik.dll"));
            ISocialProvider provider = (ISocialProvider)assembly.CreateInstance("LordeVik.CaldelinProvider");
            provider.Load("1.1", "en-US");
            Console.WriteLine("Provider: " + provider.SocialNetworkName + " " + provider.Version + " " + provider.SocialNetworkGuid.ToString("B"));
            Console.WriteLine("Icon: " + provider.SocialNetworkIcon.Length + " bytes");

            string capabilities = provider.GetCapabilities();
            Console.WriteLine("Capabilities:");
            Console.WriteLine(capabilities);
            XmlDocument caps = new XmlDocument();
            caps.LoadXml(capabilities);

            ISocialSession session = provider.GetSession();
            session.SiteUrl = args[0];
            try
            {
                session.Logon(args[1], args[2]);
            }
            catch (Exception e)
            {
                Console.WriteLine("Logon refused: " + e.Message);
                return 1;
            }
            Console.WriteLine("Logged on: " + session.LoggedOnUserID + " (" + session.LoggedOnUserName + ") on " + session.GetNetworkIdentifier());

            ISocialProfile me = session.GetLoggedOnUser();
            Console.WriteLine("Logged-on user's details: " + me.GetDetails());
            if (Capability(caps, "getFriends"))
            {
                Console.WriteLine("Friends: " + me.GetFriendsAndColleagues());
                foreach (string id in me.GetFriendsAndColleaguesIDs())
                {
                    ISocialPerson person = session.GetPerson(id);
                    Console.WriteLine("Person " + id + ": " + person.GetDetails());
                    byte[] picture = person.GetPicture();
                    Console.WriteLine("  picture: " + (picture == null ? "none" : picture.Length + " bytes"));
                    if (Capability(caps, "getActivities"))
                        Console.WriteLine("  activities: " + person.GetActivities(DateTime.Now.AddDays(-30)));
                    else
                        Console.WriteLine("  activities: not asked, the capabilities say getActivities=false");
                }
            }
            if (Capability(caps, "dynamicContactsLookup"))
            {
                // Outlook asks for the people behind a mail's addresses, hashed as hashFunction says
                // (SHA1: the lower-cased address, in base64); here the friends' addresses and one nobody has.
                XmlDocument friends = new XmlDocument();
                friends.LoadXml(me.GetFriendsAndColleagues());
                StringBuilder request = new StringBuilder("<hashedAddresses xmlns=\"" + friends.DocumentElement.NamespaceURI + "\">");
                int index = 0;
                foreach (XmlNode address in friends.GetElementsByTagName("emailAddress"))
                    request.Append(PersonAddresses(index++, address.InnerText));
                request.Append(PersonAddresses(index, "nobody@example.com")).Append("</hashedAddresses>");
                Console.WriteLine("People details (" + caps.DocumentElement["hashFunction"].InnerText + "): " + ((ISocialSession2)session).GetPeopleDetails(request.ToString()));
            }
            return 0;
        }

        static string PersonAddresses(int index, string address)
        {
            using (SHA1 sha1 = SHA1.Create())
                return "<personAddresses><index>" + index + "</index><hashedAddress>" + Convert.ToBase64String(sha1.ComputeHash(Encoding.UTF8.GetBytes(address.ToLowerInvariant()))) + "</hashedAddress></personAddresses>";
        }

        static bool Capability(XmlDocument caps, string name)
        {
            XmlNodeList found = caps.DocumentElement.GetElementsByTagName(name);
            return found.Count > 0 && found[0].InnerText == "true";
        }
    }
}
