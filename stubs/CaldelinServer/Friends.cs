// Stand-in for the Caldelin server (which cannot be had here): the people list the Outlook
// provider (LordeVik) reads, computed from the server's users, and their pictures.
using System;
using System.IO;
using System.Net;
using System.Web;
using System.Xml;

namespace CaldelinServer {
	partial class Service {
		/// <summary>
		/// Every user of the server, the caller too, as person elements (userID, fullName,
		/// emailAddress, ProfilePic) in one string. A user's fullName, email and picture attributes
		/// are optional; the name stands in for a missing full name.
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
				if (u.HasAttribute("picture"))
					pw.WriteElementString("ProfilePic", BaseUrl + "/pictures/" + u.GetAttribute("name"));
				pw.WriteEndElement();
			}
			pw.Flush();
			Put(w, Op + "Result", people.ToString());
		}

		/// <summary>
		/// /pictures/NAME: the file named by user NAME's picture attribute, beside the program
		/// (as seed.xml is) unless the path is absolute.
		/// </summary>
		internal void Picture(HttpListenerContext ctx) {
			XmlElement u = Find(data, "/caldelin/user", "name", ctx.Request.Url.AbsolutePath.Substring("/pictures/".Length));
			if (u == null || !u.HasAttribute("picture")) {
				ctx.Response.StatusCode = 404;
				return;
			}
			byte[] bytes = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, u.GetAttribute("picture")));
			ctx.Response.ContentType = MimeMapping.GetMimeMapping(u.GetAttribute("picture"));
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
		}
	}
}
