// Stand-in for the Caldelin server (which cannot be had here): the SOAP operations the client
// proxies call. Each is a public method named as the operation, given the request's parameter
// elements in order, writing its <OpResult> element (none for a void operation) to w.
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Xml;

namespace CaldelinServer {
	partial class Service {
		const int Version = 5;
		static readonly string[] AttachmentFields = { "filename", "mimetype", "description", "contentId", "contentLocation", "contentBase" };

		/// <summary>
		/// Answers the highest protocol version both sides know.
		/// </summary>
		public void GetVersion(XmlElement[] a, XmlWriter w) {
			Put(w, Op + "Result", Math.Min(int.Parse(a[0].InnerText), Version));
		}

		public void VerifyLogin(XmlElement[] a, XmlWriter w) {
			Login(a[0]);
		}

		public void GetStoredData(XmlElement[] a, XmlWriter w) {
			Login(a[0]);
			XmlElement s = Find(data, "/caldelin/stored", "key", a[1].InnerText);
			if (s == null) throw new Fault("no stored data: " + a[1].InnerText);
			Put(w, Op + "Result", s.InnerText);
		}

		public void GetTitle2(XmlElement[] a, XmlWriter w) {
			Login(a[0]);
			Put(w, Op + "Result", F(Entry(a[1].InnerText), "title"));
		}

		/// <summary>
		/// Keeps the bytes under uploads/ until a publish names them by localFilename.
		/// </summary>
		public void UploadAttachment(XmlElement[] a, XmlWriter w) {
			Login(a[0]);
			string name = Path.GetFileName(F(a[2], "filename") ?? "attachment");
			string key = Guid.NewGuid().ToString("N") + Path.GetExtension(name);
			File.WriteAllBytes(Path.Combine(Path.Combine(dir, "uploads"), key), Convert.FromBase64String(a[1].InnerText));
			w.WriteStartElement(Op + "Result", NS);
			Put(w, "filename", name);
			Put(w, "mimetype", MimeMapping.GetMimeMapping(name));
			Put(w, "localFilename", key);
			Put(w, "number", F(a[2], "number"));
			Put(w, "reference", false);
			Put(w, "contentLocation", F(a[2], "contentLocation"));
			w.WriteEndElement();
		}

		public void Publish(XmlElement[] a, XmlWriter w) {
			Store(a, w);
		}

		public void Publish2(XmlElement[] a, XmlWriter w) {
			Store(a, w);
		}

		public void Publish3(XmlElement[] a, XmlWriter w) {
			Store(a, w);
		}

		/// <summary>
		/// Stores a new entry, or replaces the one named by editTarget (keeping its comments); a new
		/// comment is listed on its target. An uploaded attachment moves to the entry under its
		/// number, and its localFilename in the body becomes the URL it is served at; a reference
		/// keeps what the edited entry holds under that number, and whatever the edited entry held
		/// that is not named again is dropped.
		/// </summary>
		void Store(XmlElement[] a, XmlWriter w) {
			XmlElement user = Login(a[0]);
			XmlElement p = a[1];
			string edit = F(p, "editTarget");
			XmlElement old = string.IsNullOrEmpty(edit) ? null : Entry(edit);
			string target = old != null ? old.GetAttribute("commentTarget") : F(p, "commentTarget");
			XmlElement e = NewEntry(old != null ? edit.Trim() : null, Project(F(p, "project")).GetAttribute("name"), user, F(p, "title"), F(p, "body"), F(p, "labels"), target);
			string id = e.GetAttribute("id");
			e.SetAttribute("status", F(p, "initialStatus") ?? "0");
			e.SetAttribute("textOnly", F(p, "textOnly") ?? "false");
			e.SetAttribute("simplifyHtml", F(p, "simplifyHtml") ?? "false");
			int next = old != null ? int.Parse(old.GetAttribute("next")) : 1;
			XmlElement list = Child(p, "attachments");
			if (list != null)
				foreach (XmlElement n in list.SelectNodes("*")) {
					string number = F(n, "number");
					XmlElement at;
					if (F(n, "reference") == "true") {
						XmlElement had = old == null ? null : Find(old, "attachment", "number", number);
						if (had == null) throw new Fault("entry " + edit + " has no attachment " + number);
						at = (XmlElement)had.Clone();
					}
					else {
						string upload = Path.Combine(Path.Combine(dir, "uploads"), Path.GetFileName(F(n, "localFilename") ?? ""));
						if (!File.Exists(upload)) throw new Fault("attachment " + F(n, "filename") + " was not uploaded");
						File.Copy(upload, AttachmentFile(id, number), true);
						File.Delete(upload);
						e["body"].InnerText = e["body"].InnerText.Replace(F(n, "localFilename"), DisplayUrl(id) + "@" + number);
						at = data.CreateElement("attachment");
						at.SetAttribute("number", number);
					}
					foreach (string field in AttachmentFields)
						if (F(n, field) != null) at.SetAttribute(field, F(n, field));
					e.AppendChild(at);
					next = Math.Max(next, int.Parse(number) + 1);
				}
			e.SetAttribute("next", next.ToString());
			if (old != null) {
				foreach (XmlElement had in old.SelectNodes("attachment"))
					if (Find(e, "attachment", "number", had.GetAttribute("number")) == null)
						File.Delete(AttachmentFile(id, had.GetAttribute("number")));
				foreach (XmlNode c in old.SelectNodes("comment"))
					e.AppendChild(c.Clone());
			}
			Add(w, e, old);
		}

		/// <summary>
		/// An entry element under the id given, or else the next free one; Add stores it. A
		/// comment's target must exist.
		/// </summary>
		XmlElement NewEntry(string id, string project, XmlElement user, string title, string body, string labels, string target) {
			if (!string.IsNullOrEmpty(target)) Entry(target);
			XmlElement e = data.CreateElement("entry");
			e.SetAttribute("id", id ?? ((XmlElement)data.SelectSingleNode("/caldelin/entries")).GetAttribute("next"));
			e.SetAttribute("project", project);
			e.SetAttribute("author", user.GetAttribute("name"));
			e.SetAttribute("commentTarget", target ?? "");
			e.SetAttribute("next", "1");
			e.AppendChild(data.CreateElement("title")).InnerText = title ?? "";
			e.AppendChild(data.CreateElement("body")).InnerText = body ?? "";
			e.AppendChild(data.CreateElement("labels")).InnerText = labels ?? "";
			return e;
		}

		/// <summary>
		/// Stores a new entry (listing it on the entry it comments on), or one replacing old, and
		/// answers its id and display URL.
		/// </summary>
		void Add(XmlWriter w, XmlElement e, XmlElement old) {
			if (old != null)
				old.ParentNode.ReplaceChild(e, old);
			else {
				XmlElement entries = (XmlElement)data.SelectSingleNode("/caldelin/entries");
				entries.SetAttribute("next", (int.Parse(e.GetAttribute("id")) + 1).ToString());
				entries.AppendChild(e);
				if (e.GetAttribute("commentTarget").Length > 0) {
					XmlElement c = data.CreateElement("comment");
					c.SetAttribute("id", e.GetAttribute("id"));
					Entry(e.GetAttribute("commentTarget")).AppendChild(c);
				}
			}
			Save();

			w.WriteStartElement(Op + "Result", NS);
			Put(w, "project", e.GetAttribute("project"));
			Put(w, "entryId", e.GetAttribute("id"));
			Put(w, "displayUrl", DisplayUrl(e.GetAttribute("id")));
			w.WriteEndElement();
		}

		public void GetEntryForEdit(XmlElement[] a, XmlWriter w) {
			EntryForEdit(a, w, false);
		}

		public void GetEntryForEdit2(XmlElement[] a, XmlWriter w) {
			EntryForEdit(a, w, true);
		}

		/// <summary>
		/// "textedit" gives an HTML body as plain text; the attachments come back as references.
		/// </summary>
		void EntryForEdit(XmlElement[] a, XmlWriter w, bool status) {
			Login(a[0]);
			XmlElement e = Entry(a[1].InnerText);
			string body = F(e, "body");
			if (a[2].InnerText == "textedit" && e.GetAttribute("textOnly") != "true")
				body = StripTags(body);
			w.WriteStartElement(Op + "Result", NS);
			Put(w, "project", e.GetAttribute("project"));
			Put(w, "title", F(e, "title"));
			Put(w, "body", body);
			Put(w, "labels", F(e, "labels"));
			Put(w, "textOnly", e.GetAttribute("textOnly"));
			Put(w, "simplifyHtml", e.GetAttribute("simplifyHtml"));
			if (e.GetAttribute("commentTarget").Length > 0)
				Put(w, "commentTarget", e.GetAttribute("commentTarget"));
			Put(w, "editTarget", e.GetAttribute("id"));
			w.WriteStartElement("attachments", NS);
			foreach (XmlElement at in e.SelectNodes("attachment")) {
				w.WriteStartElement("NewAttachment", NS);
				foreach (string field in AttachmentFields)
					if (at.HasAttribute(field)) Put(w, field, at.GetAttribute(field));
				Put(w, "number", at.GetAttribute("number"));
				Put(w, "reference", true);
				w.WriteEndElement();
			}
			w.WriteEndElement();
			Put(w, "nextAttachment", e.GetAttribute("next"));
			if (status) Put(w, "initialStatus", e.GetAttribute("status"));
			w.WriteEndElement();
		}

		/// <summary>
		/// The listed entries (comma separated) as one mail: titles as subject, each entry's body
		/// and link as content (plain text when options ask textOnly), their attachments by URL.
		/// The options string itself is not read.
		/// </summary>
		public void GetContentForEmail(XmlElement[] a, XmlWriter w) {
			Login(a[0]);
			bool text = F(a[2], "textOnly") == "true";
			StringBuilder subject = new StringBuilder(), content = new StringBuilder();
			XmlElement[] entries = Array.ConvertAll(a[1].InnerText.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), Entry);
			foreach (XmlElement e in entries) {
				string title = F(e, "title"), url = DisplayUrl(e.GetAttribute("id"));
				subject.Append(subject.Length > 0 ? "; " : "").Append(title);
				if (text)
					content.Append(title + "\r\n\r\n" + (e.GetAttribute("textOnly") == "true" ? F(e, "body") : StripTags(F(e, "body"))) + "\r\n" + url + "\r\n\r\n");
				else
					content.Append("<h2>" + HttpUtility.HtmlEncode(title) + "</h2>" + F(e, "body") + "<p><a href=\"" + url + "\">" + url + "</a></p>");
			}
			w.WriteStartElement(Op + "Result", NS);
			Put(w, "subject", subject.ToString());
			Put(w, "content", content.ToString());
			w.WriteStartElement("attachments", NS);
			foreach (XmlElement e in entries)
				foreach (XmlElement at in e.SelectNodes("attachment")) {
					w.WriteStartElement("EmailAttachment", NS);
					Put(w, "filename", at.GetAttribute("filename"));
					Put(w, "url", DisplayUrl(e.GetAttribute("id")) + "@" + at.GetAttribute("number"));
					w.WriteEndElement();
				}
			w.WriteEndElement();
			w.WriteEndElement();
		}

		/// <summary>
		/// Keeps a sent mail as an entry: in the project whose id is recordToProjectId, else in the
		/// project of the first listed entry, as a comment on that entry; the mail's content is
		/// kept only when options ask recordContent.
		/// </summary>
		public void RecordEmail(XmlElement[] a, XmlWriter w) {
			XmlElement user = Login(a[0]);
			XmlElement r = a[1], o = a[2];
			string[] ids = (F(r, "entries") ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			XmlElement p = Find(data, "/caldelin/project", "id", F(o, "recordToProjectId"));
			if (p == null && ids.Length == 0) throw new Fault("no project to record the email in");
			string project = p != null ? p.GetAttribute("name") : Entry(ids[0]).GetAttribute("project");
			string body = "<p>From: " + HttpUtility.HtmlEncode(F(r, "from")) + "<br/>To: " + HttpUtility.HtmlEncode(F(r, "to"))
				+ "<br/>Cc: " + HttpUtility.HtmlEncode(F(r, "cc")) + "<br/>Bcc: " + HttpUtility.HtmlEncode(F(r, "bcc")) + "</p>"
				+ (F(o, "recordContent") == "true" ? F(r, "content") : "");
			XmlElement e = NewEntry(null, project, user, F(r, "subject"), body, "", ids.Length > 0 ? ids[0].Trim() : null);
			e.SetAttribute("status", "0");
			e.SetAttribute("textOnly", "false");
			e.SetAttribute("simplifyHtml", "false");
			Add(w, e, null);
		}

		public void GetPostProjects(XmlElement[] a, XmlWriter w) {
			Login(a[0]);
			w.WriteStartElement(Op + "Result", NS);
			w.WriteStartElement("projects", NS);
			foreach (XmlElement p in data.SelectNodes("/caldelin/project")) {
				w.WriteStartElement("PostProjectInfo", NS);
				w.WriteStartElement("name", NS);
				Put(w, "name", p.GetAttribute("name"));
				Put(w, "displayName", p.GetAttribute("displayName"));
				w.WriteEndElement();
				w.WriteStartElement("labels", NS);
				Labels(w, p);
				w.WriteEndElement();
				w.WriteEndElement();
			}
			w.WriteEndElement();
			w.WriteEndElement();
		}

		/// <summary>
		/// Every project is open to every user for reading and posting, so the permission asked
		/// does not narrow the list.
		/// </summary>
		public void GetProjectNames(XmlElement[] a, XmlWriter w) {
			Login(a[0]);
			w.WriteStartElement(Op + "Result", NS);
			foreach (XmlElement p in data.SelectNodes("/caldelin/project"))
				Put(w, "string", p.GetAttribute("name"));
			w.WriteEndElement();
		}

		/// <summary>
		/// A comment goes to the project of the entry it comments on.
		/// </summary>
		public void GetProjectNamesForComment(XmlElement[] a, XmlWriter w) {
			Login(a[0]);
			w.WriteStartElement(Op + "Result", NS);
			Put(w, "string", Entry(a[1].InnerText).GetAttribute("project"));
			w.WriteEndElement();
		}

		/// <summary>
		/// All projects and labels here are active, so the two status filters narrow nothing.
		/// </summary>
		public void GetLabels(XmlElement[] a, XmlWriter w) {
			Login(a[0]);
			w.WriteStartElement(Op + "Result", NS);
			foreach (XmlElement p in data.SelectNodes("/caldelin/project")) {
				w.WriteStartElement("ProjectLabels", NS);
				Labels(w, p);
				w.WriteEndElement();
			}
			w.WriteEndElement();
		}

		static void Labels(XmlWriter w, XmlElement p) {
			Put(w, "project", p.GetAttribute("name"));
			w.WriteStartElement("groups", NS);
			foreach (XmlElement g in p.SelectNodes("labelgroup")) {
				w.WriteStartElement("LabelGroup", NS);
				Put(w, "name", g.GetAttribute("name"));
				w.WriteStartElement("labels", NS);
				foreach (XmlElement l in g.SelectNodes("label"))
					Put(w, "string", l.InnerText);
				w.WriteEndElement();
				w.WriteEndElement();
			}
			w.WriteEndElement();
		}
	}
}
