/*
 * Helpers for the provider's SOAP service and its friend data. VerifyLogin checks a
 * "user:password" pair. ParseXML turns a fragment of person elements into CaldelinPerson entries
 * in the session's Friends dictionary. GetPersonPicture downloads a picture and sends the server's
 * credentials only when IsServerHost matches the picture's host. The other helpers serialize
 * objects to XML and turn bundled bitmaps into byte arrays. Failures are written to DebugLog and
 * reported through return values ("" or null) rather than thrown.
 */
using System;
using System.Collections.Generic;
using LordeVik.CaldelinSOAP;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using OSCSchema;
using System.Drawing;

namespace LordeVik
{
    class CaldelinHelper
    {
        /// <summary>
        /// Success shows only in the returned string: the same "user:password" pair that was sent
        /// when the call returns, or "" when it throws for any reason. For example, "ann" and "pw"
        /// give "ann:pw".
        /// </summary>
        public static string VerifyLogin(string username, string password)
        {
            CaldelinServices services = new CaldelinServices();
            try
            {
                services.VerifyLogin(username + ":" + password);
                services.Dispose();
                return username + ":" + password;
            }
            catch (Exception e)
            {
                services.Dispose();
                DebugLog.Write("Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// Any exception ends the loop and is only logged, so persons parsed before it stay in
        /// session.Friends and later ones are skipped. A non-element child of the root makes the
        /// as-cast give null and fails there, and a text node under a person fails the XmlElement
        /// cast.
        /// </summary>
        public static void ParseXML(CaldelinSession session, string xml, TIPServerSetup.Server server)
        {
            try
            {

                XmlDocument doc = new XmlDocument();
                // The fragment has no root, so it is wrapped in the FriendsHead resource and a
                // closing tag. ChildNodes[1] below needs that head to leave exactly one node ahead
                // of the root element.
                xml = Properties.Resources.FriendsHead + xml + "</friends>";
                doc.LoadXml(xml);
                foreach (XmlNode node in doc.ChildNodes[1].ChildNodes)
                {
                    XmlElement childElement = node as XmlElement;
                    CaldelinPerson person = new CaldelinPerson();
                    person._server = server;
                    
                    foreach (XmlElement child in childElement.ChildNodes)
                    {
                        if (child.Name == "userID")
                        {
                            person.CaldelinID = child.InnerText;
                        }
                        else if (child.Name == "ProfilePic")
                        {
                            person.PictureURL = child.InnerText;
                            // An empty <ProfilePic/> is written out with its end tag, which the
                            // removal below looks for.
                            child.IsEmpty = false;
                        }
                        else if (child.Name == "fullName")
                        {
                            person.fullName = child.InnerText;
                        }
                        else if (child.Name == "emailAddress")
                        {
                            person.emailAddress = child.InnerText;
                        }
                    }

                    //This block removes the profile picture from the stored details.
                    if (!session.Friends.ContainsKey(person.CaldelinID))
                    {
                        string details = childElement.OuterXml;
                        // Each pass cuts one whole element; 13 is the length of "</ProfilePic>".
                        // For "<a><ProfilePic>x</ProfilePic></a>", start is 3 and end is 16 + 13 =
                        // 29, so 26 characters go and "<a></a>" remains. The loop repeats for
                        // every ProfilePic element.
                        while (details.Contains("ProfilePic"))
                        {
                            int profilePicStart = details.IndexOf("<ProfilePic>");
                            int profilePicEnd = details.IndexOf("</ProfilePic>") + 13;
                            details = details.Remove(profilePicStart, (profilePicEnd - profilePicStart));
                        }
                        person.Details = details;
                        session.Friends.Add(person.CaldelinID, person);
                    }
                    else
                    {
                        string details = childElement.OuterXml;
                        while (details.Contains("ProfilePic"))
                        {
                            int profilePicStart = details.IndexOf("<ProfilePic>");
                            int profilePicEnd = details.IndexOf("</ProfilePic>") + 13;
                            details = details.Remove(profilePicStart, (profilePicEnd - profilePicStart));
                        }
                        person.Details = details;
                        // An existing entry is replaced by the new object, not merged, so fields
                        // missing from this update are lost.
                        session.Friends[person.CaldelinID] = person;
                    }

                }

            }
            catch (Exception e)
            {
                DebugLog.Write("Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace);
            }
        }

        /// <summary>
        /// The serializer is built from the runtime type, so a derived object serializes with its
        /// own members; o must not be null.
        /// </summary>
        public static string SerializeObjectToString(object o)
        {
            StringWriter sw = new StringWriter();
            XmlSerializer xs = new XmlSerializer(o.GetType());
            xs.Serialize(sw, o);
            return sw.ToString();
        }

        public static byte[] GetProviderPicture()
        {
            System.Drawing.ImageConverter ic = new System.Drawing.ImageConverter();
            System.Drawing.Bitmap img = Properties.Resources.CaldelinIcon17x17;
            return (byte[])ic.ConvertTo(img, typeof(byte[]));
        }

        /// <summary>
        /// A null url returns the bundled Penguins bitmap as bytes. Any other url, including "", is
        /// downloaded, and a failed download returns null.
        /// </summary>
        public static byte[] GetPersonPicture(string url, ref TIPServerSetup.Server server)
        {
            if (url != null)
            {
                DebugLog.Write("Getting the picture");

                try
                {
                    WebClient client = new WebClient();
                    Uri pictureUri;
                    // Credentials go only to an absolute url whose host equals the configured
                    // server's; other hosts are fetched without them.
                    if (Uri.TryCreate(url, UriKind.Absolute, out pictureUri) && IsServerHost(pictureUri, server.Configuration.Address))
                    {
                        client.Credentials = new NetworkCredential(server.Configuration.Username, server.Configuration.Password, server.Configuration.Address);
                    }
                    return client.DownloadData(url);
                }
                catch (Exception e)
                {
                    DebugLog.Write("Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace);
                    return null;
                }
            }
            else
            {
                System.Drawing.ImageConverter ic = new System.Drawing.ImageConverter();
                System.Drawing.Bitmap img = Properties.Resources.Penguins;
                return (byte[])ic.ConvertTo(img, typeof(byte[]));
            }
        }

        private static bool IsServerHost(Uri target, string address)
        {
            Uri serverUri;
            if (string.IsNullOrEmpty(address) || (target.Scheme != Uri.UriSchemeHttp && target.Scheme != Uri.UriSchemeHttps))
                return false;
            if (!Uri.TryCreate("http://" + address, UriKind.Absolute, out serverUri))
                return false;
            return string.Equals(target.Host, serverUri.Host, StringComparison.OrdinalIgnoreCase);
        }
    }
}
