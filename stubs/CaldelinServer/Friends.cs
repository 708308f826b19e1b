// Stand-in for the Caldelin server (which cannot be had here): the people list the Outlook
// provider (LordeVik) reads, computed from the server's users.
using System.IO;
using System.Xml;

namespace CaldelinServer {
	partial class Service {
		/// <summary>
		/// Every user of the server, the caller too, as person elements (userID, fullName,
		/// emailAddress) in one string. A user's fullName and email attributes are optional; the
		/// name stands in for a missing full name.
		/// </summary>
		public void GetPeople(XmlElement[] a, XmlWriter w) {
			Login(a[0]);
			StringWriter people = new StringWriter();
			XmlWriter pw = XmlWriter.Create(people, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment });
			foreach (XmlElement u in data.SelectNodes("/caldelin/user")) {
				pw.WriteStartElement("person");
				pw.WriteElementString("userID", u.GetAttribute("name"));
				pw.WriteElementString("fullName", u.HasAttribute("fullName") ? u.GetAttribute("fullName") : u.GetAttribute("name"));
				if (u.HasAttribute("email"))
					pw.WriteElementString("emailAddress", u.GetAttribute("email"));
				pw.WriteEndElement();
			}
			pw.Flush();
			Put(w, Op + "Result", people.ToString());
		}
	}
}
