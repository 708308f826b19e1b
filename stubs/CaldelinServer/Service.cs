// Stand-in for the Caldelin server (which cannot be had here): its data folder and the plain
// pages the client opens (an entry's display URL /rs/ID, attachments /rs/ID@N, /rs/search?q=).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

namespace CaldelinServer {
	/// <summary>
	/// The service's data: DIR/caldelin.xml (users, projects with label groups, stored values,
	/// entries with their attachments and comments; a new folder starts as a copy of seed.xml),
	/// DIR/files/ID@N (attachments), DIR/uploads/ (uploaded, not yet published). The operations
	/// are in the other part(s) of this class, one public method per operation.
	/// </summary>
	partial class Service {
		public const string NS = "urn:caldelin";
		public string BaseUrl;
		public string Op;
		XmlDocument data = new XmlDocument();
		string dir;

		public Service(string dir) {
			this.dir = dir;
			Directory.CreateDirectory(Path.Combine(dir, "files"));
			Directory.CreateDirectory(Path.Combine(dir, "uploads"));
			string file = Path.Combine(dir, "caldelin.xml");
			if (!File.Exists(file))
				File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.xml"), file);
			// Kept as written, so bodies keep their exact text through a save.
			data.PreserveWhitespace = true;
			data.Load(file);
		}

		void Save() {
			data.Save(Path.Combine(dir, "caldelin.xml"));
		}

		/// <summary>
		/// userpw is "user:password" (the password may hold ':'). Answers the user's element, or
		/// the fault the client recognises as a login failure.
		/// </summary>
		XmlElement Login(XmlElement userpw) {
			string s = userpw == null ? "" : userpw.InnerText;
			int colon = s.IndexOf(':');
			if (colon > 0) {
				XmlElement user = Find(data, "/caldelin/user", "name", s.Substring(0, colon));
				if (user != null && user.GetAttribute("password") == s.Substring(colon + 1))
					return user;
			}
			throw new Fault("username or password invalid");
		}

		static XmlElement Find(XmlNode from, string path, string attribute, string value) {
			foreach (XmlElement e in from.SelectNodes(path))
				if (e.GetAttribute(attribute) == value) return e;
			return null;
		}

		XmlElement Project(string name) {
			XmlElement p = Find(data, "/caldelin/project", "name", name);
			if (p == null) throw new Fault("no such project: " + name);
			return p;
		}

		XmlElement Entry(string id) {
			XmlElement e = Find(data, "/caldelin/entries/entry", "id", id == null ? "" : id.Trim());
			if (e == null) throw new Fault("no such entry: " + id);
			return e;
		}

		string AttachmentFile(string id, string number) {
			return Path.Combine(Path.Combine(dir, "files"), id + "@" + number);
		}

		string DisplayUrl(string id) {
			return BaseUrl + "/rs/" + id;
		}

		/// <summary>
		/// The text of a child element of a request part, by local name; null when absent.
		/// </summary>
		static string F(XmlElement e, string name) {
			if (e != null)
				foreach (XmlNode n in e.ChildNodes)
					if (n.LocalName == name) return n.InnerText;
			return null;
		}

		static XmlElement Child(XmlElement e, string name) {
			if (e != null)
				foreach (XmlNode n in e.ChildNodes)
					if (n.LocalName == name) return (XmlElement)n;
			return null;
		}

		/// <summary>
		/// Writes &lt;name&gt;value&lt;/name&gt; in the service namespace; a null value writes nothing.
		/// </summary>
		static void Put(XmlWriter w, string name, object value) {
			if (value != null)
				w.WriteElementString(name, NS, value is bool ? ((bool)value ? "true" : "false") : value.ToString());
		}

		static string StripTags(string html) {
			return HttpUtility.HtmlDecode(Regex.Replace(html ?? "", "<[^>]*>", ""));
		}

		public void Page(HttpListenerContext ctx) {
			string path = ctx.Request.Url.AbsolutePath;
			StringBuilder html = new StringBuilder("<html><body>");
			if (path == "/rs/search") {
				string q = (ctx.Request.QueryString["q"] ?? "").ToLower();
				html.Append("<h1>Search</h1><ul>");
				foreach (XmlElement e in data.SelectNodes("/caldelin/entries/entry"))
					if ((F(e, "title") + " " + F(e, "body") + " " + F(e, "labels")).ToLower().Contains(q))
						html.AppendFormat("<li><a href=\"{0}\">{1}</a> ({2})</li>", DisplayUrl(e.GetAttribute("id")),
							HttpUtility.HtmlEncode(F(e, "title")), e.GetAttribute("project"));
				html.Append("</ul>");
			}
			else if (path.StartsWith("/rs/") && path.Contains("@")) {
				string[] idn = path.Substring(4).Split('@');
				XmlElement e = Find(data, "/caldelin/entries/entry", "id", idn[0]);
				XmlElement a = e == null ? null : Find(e, "attachment", "number", idn[1]);
				if (a == null) {
					ctx.Response.StatusCode = 404;
					return;
				}
				byte[] bytes = File.ReadAllBytes(AttachmentFile(idn[0], idn[1]));
				ctx.Response.ContentType = a.GetAttribute("mimetype");
				ctx.Response.ContentLength64 = bytes.Length;
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
				return;
			}
			else {
				XmlElement e = path.StartsWith("/rs/") ? Find(data, "/caldelin/entries/entry", "id", path.Substring(4)) : null;
				if (e == null) {
					ctx.Response.StatusCode = 404;
					return;
				}
				string id = e.GetAttribute("id");
				html.AppendFormat("<h1>{0}</h1><p>{1}, {2}, labels: {3}</p>", HttpUtility.HtmlEncode(F(e, "title")),
					e.GetAttribute("project"), e.GetAttribute("status") == "1" ? "draft" : "published", HttpUtility.HtmlEncode(F(e, "labels")));
				if (e.GetAttribute("commentTarget").Length > 0)
					html.AppendFormat("<p>Comment on <a href=\"{0}\">{1}</a></p>", DisplayUrl(e.GetAttribute("commentTarget")), e.GetAttribute("commentTarget"));
				html.Append(e.GetAttribute("textOnly") == "true" ? "<pre>" + HttpUtility.HtmlEncode(F(e, "body")) + "</pre>" : F(e, "body"));
				foreach (XmlElement a in e.SelectNodes("attachment"))
					html.AppendFormat("<p>Attachment <a href=\"{0}@{1}\">{2}</a></p>", DisplayUrl(id), a.GetAttribute("number"), HttpUtility.HtmlEncode(a.GetAttribute("filename")));
				foreach (XmlElement c in e.SelectNodes("comment"))
					html.AppendFormat("<p>Comment <a href=\"{0}\">{1}</a></p>", DisplayUrl(c.GetAttribute("id")), HttpUtility.HtmlEncode(F(Entry(c.GetAttribute("id")), "title")));
			}
			byte[] page = Encoding.UTF8.GetBytes(html.Append("</body></html>").ToString());
			ctx.Response.ContentType = "text/html; charset=utf-8";
			ctx.Response.ContentLength64 = page.Length;
			ctx.Response.OutputStream.Write(page, 0, page.Length);
		}
	}
}
