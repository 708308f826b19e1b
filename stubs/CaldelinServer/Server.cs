// Stand-in for the Caldelin server (which cannot be had here): answers the SOAP 1.1
// document/literal service at /rpc and serves the pages under /rs/, on 127.0.0.1 only, keeping
// its data in the folder it is given. Started as: mono CaldelinServer.exe --port N --data DIR
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml;

namespace CaldelinServer {
	/// <summary>
	/// Listens, and hands each request to the SOAP dispatch or the pages. Requests are served one
	/// at a time, so the data needs no locking.
	/// </summary>
	class Server {
		const string SOAP = "http://schemas.xmlsoap.org/soap/envelope/";

		static void Main(string[] args) {
			int port = 0;
			string dir = null;
			for (int i = 0; i + 1 < args.Length; i += 2) {
				if (args[i] == "--port") port = int.Parse(args[i + 1]);
				else if (args[i] == "--data") dir = args[i + 1];
			}
			if (port == 0 || dir == null) {
				Console.Error.WriteLine("usage: mono CaldelinServer.exe --port N --data DIR");
				Environment.Exit(2);
			}
			Service service = new Service(dir);
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Console.WriteLine("Caldelin server listening on http://127.0.0.1:" + port + "/ with data in " + Path.GetFullPath(dir));
			while (true) {
				HttpListenerContext ctx = listener.GetContext();
				try {
					service.BaseUrl = ctx.Request.Url.GetLeftPart(UriPartial.Authority);
					if (ctx.Request.Url.AbsolutePath == "/rpc" && ctx.Request.HttpMethod == "POST")
						Rpc(service, ctx);
					else if (ctx.Request.Url.AbsolutePath.StartsWith("/pictures/"))
						service.Picture(ctx);
					else
						service.Page(ctx);
				}
				catch (Exception e) {
					Console.Error.WriteLine(e);
					try { ctx.Response.StatusCode = 500; } catch (Exception) {}
				}
				ctx.Response.Close();
			}
		}

		/// <summary>
		/// Wrapped document/literal: the body's element names the operation, its child elements
		/// are the parameters in order. An operation is the public method of Service of that name;
		/// it writes its own &lt;OpResult&gt; inside &lt;OpResponse&gt;.
		/// </summary>
		static void Rpc(Service service, HttpListenerContext ctx) {
			XmlDocument req = new XmlDocument();
			req.Load(ctx.Request.InputStream);
			XmlNamespaceManager ns = new XmlNamespaceManager(req.NameTable);
			ns.AddNamespace("s", SOAP);
			XmlElement call = (XmlElement)req.SelectSingleNode("/s:Envelope/s:Body/*", ns);
			MemoryStream buf = new MemoryStream();
			XmlWriter w = XmlWriter.Create(buf, new XmlWriterSettings { Encoding = new UTF8Encoding(false) });
			w.WriteStartElement("soap", "Envelope", SOAP);
			w.WriteStartElement("soap", "Body", SOAP);
			MethodInfo op = call == null ? null : typeof(Service).GetMethod(call.LocalName,
				BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			try {
				if (op == null) throw new Fault("unknown operation " + (call == null ? "" : call.LocalName), "soap:Client");
				XmlElement[] args = new XmlElement[call.ChildNodes.Count];
				int n = 0;
				foreach (XmlNode p in call.ChildNodes)
					if (p is XmlElement) args[n++] = (XmlElement)p;
				Array.Resize(ref args, n);
				// Written to a second buffer so a fault thrown half-way leaves no partial answer.
				MemoryStream body = new MemoryStream();
				XmlWriter bw = XmlWriter.Create(body, new XmlWriterSettings { Encoding = new UTF8Encoding(false), OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment });
				bw.WriteStartElement(call.LocalName + "Response", Service.NS);
				service.Op = call.LocalName;
				try {
					op.Invoke(service, new object[] { args, bw });
				}
				catch (TargetInvocationException e) {
					throw e.InnerException;
				}
				bw.WriteEndElement();
				bw.Flush();
				body.Position = 0;
				w.WriteNode(XmlReader.Create(body, new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment }), false);
			}
			catch (Exception e) {
				Fault f = e as Fault;
				if (f == null) Console.Error.WriteLine(e);
				ctx.Response.StatusCode = 500;
				w.WriteStartElement("soap", "Fault", SOAP);
				w.WriteElementString("faultcode", f != null ? f.Code : "soap:Server");
				w.WriteElementString("faultstring", e.Message);
				w.WriteElementString("detail", "");
				w.WriteEndElement();
			}
			w.WriteEndElement();
			w.WriteEndElement();
			w.Flush();
			ctx.Response.ContentType = "text/xml; charset=utf-8";
			ctx.Response.ContentLength64 = buf.Length;
			buf.WriteTo(ctx.Response.OutputStream);
		}
	}

	/// <summary>
	/// An answer of the service as a SOAP fault; the message becomes the faultstring.
	/// </summary>
	class Fault : Exception {
		public string Code;
		public Fault(string message, string code = "soap:Client") : base(message) {
			Code = code;
		}
	}
}
