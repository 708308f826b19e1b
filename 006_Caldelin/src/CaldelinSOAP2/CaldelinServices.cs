/*
 * Declares the SOAP client for the urn:caldelin service and the classes its messages carry. Each
 * operation method hands its own name and its arguments, in declared order, to
 * SoapHttpClientProtocol.Invoke. Invoke sends them as child elements of one request element named
 * after the operation and returns the response's values as an object array, whose element 0 is
 * cast to the declared type. XmlSerializer writes the message classes from their public fields, so
 * field names, order and types form the wire format and must match the service.
 */
using System;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using Caldelin.Types;

namespace Caldelin.CaldelinSOAP2 {
	/// <summary>
	/// Client proxy of the Caldelin SOAP service (document/literal, wrapped), in the form of a
	/// generated web reference. Only the operations the client calls are declared.
	/// </summary>
	[DesignerCategory("code")]
	[WebServiceBinding(Name="CaldelinServicesBinding", Namespace="urn:caldelin")]
	public partial class CaldelinServices : SoapHttpClientProtocol {

		/// <summary>
		/// The action string is sent as the SOAPAction header; Wrapped puts the int inside a
		/// GetVersion element rather than making it the body on its own.
		/// </summary>
		[SoapDocumentMethod("urn:caldelin#GetVersion", RequestNamespace="urn:caldelin", ResponseNamespace="urn:caldelin", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
		public int GetVersion(int clientVersion) {
			// The name given to Invoke must match this method's name, because the protocol looks
			// up the method's SOAP description by that name.
			object[] results = this.Invoke("GetVersion", new object[] {clientVersion});
			return ((int)(results[0]));
		}

		[SoapDocumentMethod("urn:caldelin#VerifyLogin", RequestNamespace="urn:caldelin", ResponseNamespace="urn:caldelin", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
		public void VerifyLogin(string userpw) {
			// No return value is read; a failure reported by the service surfaces as an exception
			// thrown from Invoke.
			this.Invoke("VerifyLogin", new object[] {userpw});
		}

		[SoapDocumentMethod("urn:caldelin#GetStoredData", RequestNamespace="urn:caldelin", ResponseNamespace="urn:caldelin", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
		public string GetStoredData(string userpw, string datakey) {
			object[] results = this.Invoke("GetStoredData", new object[] {userpw, datakey});
			return ((string)(results[0]));
		}

		[SoapDocumentMethod("urn:caldelin#GetTitle2", RequestNamespace="urn:caldelin", ResponseNamespace="urn:caldelin", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
		public string GetTitle2(string userpw, string caldelinid) {
			object[] results = this.Invoke("GetTitle2", new object[] {userpw, caldelinid});
			return ((string)(results[0]));
		}

		[SoapDocumentMethod("urn:caldelin#UploadAttachment", RequestNamespace="urn:caldelin", ResponseNamespace="urn:caldelin", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
		public NewAttachment UploadAttachment(string userpw, byte[] data, NewAttachment attachment) {
			// XmlSerializer sends the byte array as base64 text, so the request is about a third
			// larger than the file.
			object[] results = this.Invoke("UploadAttachment", new object[] {userpw, data, attachment});
			return ((NewAttachment)(results[0]));
		}

		[SoapDocumentMethod("urn:caldelin#Publish", RequestNamespace="urn:caldelin", ResponseNamespace="urn:caldelin", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
		public PublishResult Publish(string userpw, PublishEntry entry) {
			object[] results = this.Invoke("Publish", new object[] {userpw, entry});
			return ((PublishResult)(results[0]));
		}

		[SoapDocumentMethod("urn:caldelin#Publish2", RequestNamespace="urn:caldelin", ResponseNamespace="urn:caldelin", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
		public PublishResult Publish2(string userpw, PublishEntry2 entry) {
			// Same reply type as Publish; only the operation name and the entry class differ.
			object[] results = this.Invoke("Publish2", new object[] {userpw, entry});
			return ((PublishResult)(results[0]));
		}

		[SoapDocumentMethod("urn:caldelin#Publish3", RequestNamespace="urn:caldelin", ResponseNamespace="urn:caldelin", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
		public PublishResult Publish3(string userpw, PublishEntry3 entry) {
			object[] results = this.Invoke("Publish3", new object[] {userpw, entry});
			return ((PublishResult)(results[0]));
		}

		[SoapDocumentMethod("urn:caldelin#GetEntryForEdit", RequestNamespace="urn:caldelin", ResponseNamespace="urn:caldelin", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
		public PublishEntry GetEntryForEdit(string userpw, string editTarget, string format) {
			object[] results = this.Invoke("GetEntryForEdit", new object[] {userpw, editTarget, format});
			return ((PublishEntry)(results[0]));
		}

		[SoapDocumentMethod("urn:caldelin#GetEntryForEdit2", RequestNamespace="urn:caldelin", ResponseNamespace="urn:caldelin", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
		public PublishEntry2 GetEntryForEdit2(string userpw, string editTarget, string format) {
			object[] results = this.Invoke("GetEntryForEdit2", new object[] {userpw, editTarget, format});
			return ((PublishEntry2)(results[0]));
		}

		[SoapDocumentMethod("urn:caldelin#GetContentForEmail", RequestNamespace="urn:caldelin", ResponseNamespace="urn:caldelin", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
		public ContentForEmail GetContentForEmail(string userpw, string entries, EmailOptions options) {
			object[] results = this.Invoke("GetContentForEmail", new object[] {userpw, entries, options});
			return ((ContentForEmail)(results[0]));
		}

		[SoapDocumentMethod("urn:caldelin#RecordEmail", RequestNamespace="urn:caldelin", ResponseNamespace="urn:caldelin", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
		public PublishResult RecordEmail(string userpw, EmailRecord record, EmailOptions options) {
			object[] results = this.Invoke("RecordEmail", new object[] {userpw, record, options});
			return ((PublishResult)(results[0]));
		}

		[SoapDocumentMethod("urn:caldelin#GetPostProjects", RequestNamespace="urn:caldelin", ResponseNamespace="urn:caldelin", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
		public PostProjectInfoSet GetPostProjects(string userpw) {
			object[] results = this.Invoke("GetPostProjects", new object[] {userpw});
			return ((PostProjectInfoSet)(results[0]));
		}

		/// <summary>
		/// Starts the same request as GetPostProjects without waiting; callback and asyncState come
		/// back through the IAsyncResult.
		/// </summary>
		public IAsyncResult BeginGetPostProjects(string userpw, AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("GetPostProjects", new object[] {userpw}, callback, asyncState);
		}

		public PostProjectInfoSet EndGetPostProjects(IAsyncResult asyncResult) {
			// Needs the IAsyncResult from BeginGetPostProjects; it waits until the reply has
			// arrived and throws any error the call met.
			object[] results = this.EndInvoke(asyncResult);
			return ((PostProjectInfoSet)(results[0]));
		}

		[SoapDocumentMethod("urn:caldelin#GetProjectNames", RequestNamespace="urn:caldelin", ResponseNamespace="urn:caldelin", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
		public string[] GetProjectNames(string userpw, string permission) {
			// permission is passed through as given; the reply is a plain array of name strings.
			object[] results = this.Invoke("GetProjectNames", new object[] {userpw, permission});
			return ((string[])(results[0]));
		}

		public IAsyncResult BeginGetProjectNames(string userpw, string permission, AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("GetProjectNames", new object[] {userpw, permission}, callback, asyncState);
		}

		public string[] EndGetProjectNames(IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((string[])(results[0]));
		}

		[SoapDocumentMethod("urn:caldelin#GetProjectNamesForComment", RequestNamespace="urn:caldelin", ResponseNamespace="urn:caldelin", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
		public string[] GetProjectNamesForComment(string userpw, string target) {
			object[] results = this.Invoke("GetProjectNamesForComment", new object[] {userpw, target});
			return ((string[])(results[0]));
		}

		[SoapDocumentMethod("urn:caldelin#GetLabels", RequestNamespace="urn:caldelin", ResponseNamespace="urn:caldelin", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
		public ProjectLabels[] GetLabels(string userpw, string projectStatus, string labelStatus) {
			object[] results = this.Invoke("GetLabels", new object[] {userpw, projectStatus, labelStatus});
			return ((ProjectLabels[])(results[0]));
		}

		public IAsyncResult BeginGetLabels(string userpw, string projectStatus, string labelStatus, AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("GetLabels", new object[] {userpw, projectStatus, labelStatus}, callback, asyncState);
		}

		public ProjectLabels[] EndGetLabels(IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((ProjectLabels[])(results[0]));
		}
	}

	/// <summary>
	/// An attachment as the server knows it. Upload answers with the stored copy; reference = true
	/// marks one already stored with an entry, kept by its number.
	/// </summary>
	[XmlType(Namespace="urn:caldelin")]
	public class NewAttachment {
		/// <summary>
		/// String fields left null are omitted from the message rather than sent as empty elements.
		/// </summary>
		public string filename;
		public string mimetype;
		public string localFilename;
		/// <summary>
		/// As an int it is always written, as 0 when unset; the same holds for reference and for
		/// every bool, int and long field in these classes.
		/// </summary>
		public int number;
		public bool reference;
		public string description;
		public string contentId;
		public string contentLocation;
		public string contentBase;
	}

	/// <summary>
	/// An entry in the first publish format (version 1 servers). editTarget names the entry
	/// replaced, commentTarget the entry commented on; nextAttachment is only filled on edit.
	/// </summary>
	[XmlType(Namespace="urn:caldelin")]
	public class PublishEntry {
		public string project;
		public string title;
		public string body;
		public string labels;
		public bool textOnly;
		public bool simplifyHtml;
		public string commentTarget;
		public string editTarget;
		/// <summary>
		/// A null array is left out of the message; an empty one is sent as an empty attachments
		/// element.
		/// </summary>
		public NewAttachment[] attachments;
		public long nextAttachment;
	}

	/// <summary>
	/// initialStatus: 1 keeps the entry as a draft, 0 publishes it.
	/// </summary>
	[XmlType(Namespace="urn:caldelin")]
	public class PublishEntry2 : PublishEntry {
		/// <summary>
		/// As an int it is sent as 0 when left unset, which publishes the entry instead of keeping
		/// it as a draft.
		/// </summary>
		public int initialStatus;
	}

	/// <summary>
	/// Adds no fields: it serializes the same elements as PublishEntry2, PublishEntry's first and
	/// initialStatus last, and is the entry type of Publish3.
	/// </summary>
	[XmlType(Namespace="urn:caldelin")]
	public class PublishEntry3 : PublishEntry2 {
	}

	/// <summary>
	/// Two separate string arrays; nothing here ties their lengths together or pairs their items.
	/// </summary>
	[XmlType(Namespace="urn:caldelin")]
	public class CustomData {
		public string[] name;
		public string[] value;
	}

	/// <summary>
	/// The reply type shared by Publish, Publish2, Publish3 and RecordEmail.
	/// </summary>
	[XmlType(Namespace="urn:caldelin")]
	public class PublishResult {
		public string project;
		public string entryId;
		public string displayUrl;
	}

	/// <summary>
	/// Sent with both GetContentForEmail and RecordEmail.
	/// </summary>
	[XmlType(Namespace="urn:caldelin")]
	public class EmailOptions {
		public string options;
		public bool textOnly;
		public bool record;
		public bool recordContent;
		public int recordToProjectId;
	}

	/// <summary>
	/// Sent with RecordEmail; entries is a single string here, as in GetContentForEmail, not an
	/// array.
	/// </summary>
	[XmlType(Namespace="urn:caldelin")]
	public class EmailRecord {
		public string entries;
		public string to;
		public string cc;
		public string bcc;
		public string from;
		public string subject;
		public string content;
	}

	[XmlType(Namespace="urn:caldelin")]
	public class EmailAttachment {
		public string filename;
		public string url;
	}

	/// <summary>
	/// The reply of GetContentForEmail: subject and content as strings, plus EmailAttachment items
	/// that each pair a file name with a URL.
	/// </summary>
	[XmlType(Namespace="urn:caldelin")]
	public class ContentForEmail {
		public string subject;
		public string content;
		public EmailAttachment[] attachments;
	}

	/// <summary>
	/// Serialized as a name element followed by a labels element that holds one string element per
	/// label.
	/// </summary>
	[XmlType(Namespace="urn:caldelin")]
	public class LabelGroup {
		public string name;
		public string[] labels;
	}

	/// <summary>
	/// GetLabels and EndGetLabels return arrays of these, and PostProjectInfo carries one.
	/// </summary>
	[XmlType(Namespace="urn:caldelin")]
	public class ProjectLabels {
		public string project;
		public LabelGroup[] groups;
	}

	/// <summary>
	/// A project the user may post to (version 2 servers and later), with its label groups.
	/// </summary>
	[XmlType(Namespace="urn:caldelin")]
	public class PostProjectInfo {
		public ProjectName name;
		public ProjectLabels labels;
	}

	[XmlType(Namespace="urn:caldelin")]
	public class PostProjectInfoSet {
		/// <summary>
		/// When the reply has no projects element, the field stays null rather than becoming an
		/// empty array.
		/// </summary>
		public PostProjectInfo[] projects;
	}
}
