/*
 * Implements the client side of the server API over a generated SOAP service proxy. Each public
 * call builds a proxy aimed at the configured URL plus "/rpc", sends the stored credentials,
 * converts between the proxy's wire types and the program's own Entry, Project, label and email
 * types, and then disposes the proxy. The server's protocol version is fetched once and cached in
 * a field, and several calls choose their remote method and payload shape from it. Most calls run
 * inside a do/while loop: on a failure whose message means bad credentials, it shows a login
 * dialog, swaps in the refreshed configuration and repeats the request, while any other failure
 * marks the configuration offline. Project and label lists can also be fetched asynchronously,
 * with small state objects carrying the proxy and callback to the completion handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Net;
using System.Web;
using Caldelin.Config;
using Caldelin.CaldelinSOAP2;
using Caldelin.Types;
using System.Text;
using Caldelin.UI;

namespace Caldelin.Net {
	public class CaldelinSoapAPI : IServerAPI {
		/// <summary>
		/// Replaced by tryAgainAfterLogin after a successful login, so every request reads
		/// config.userpw afresh inside its retry loop to pick up the new credentials.
		/// </summary>
		private IServerConfig config;
		/// <summary>
		/// Cached server protocol version: -1 means not yet asked and 0 means the lookup failed.
		/// Once set, it is not queried again for the life of this object.
		/// </summary>
		private int version = -1;

		public CaldelinSoapAPI(IServerConfig config) {
			this.config = config;
		}

		/// <summary>
		/// Lazily queries the server once. A failed lookup is logged and cached as 0, so
		/// SupportsVersion(1) is false from then on and Publish takes its PublishEntry2 branch,
		/// because 0 is at most 4.
		/// </summary>
		public int GetVersion() {
			if (version == -1) {
				// get the version number from the server

				try {
					// Uses its own short-lived proxy from CreateService, because CreateService2
					// itself calls GetVersion.
					CaldelinSOAP2.CaldelinServices soap = CreateService();
					version = soap.GetVersion(3);
					soap.Dispose();
				}
				catch (Exception e) {
					DebugLog.Write("Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace);
					version = 0;
				}
			}
			return version;
		}

		/// <summary>
		/// Fetches a stored value by key. A login failure prompts and repeats the call; any other
		/// failure is logged, marks the configuration offline and leaves the result null.
		/// </summary>
		public string GetStoredData(string datakey) {
			string stored = null;
			CaldelinSOAP2.CaldelinServices soap = CreateService();

			bool tryagain;
			do {
				tryagain = false;
				try {
					stored = soap.GetStoredData(config.userpw, datakey);
				}
				catch (Exception e) {
					DebugLog.Write("Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace);
					tryagain = tryAgainAfterLogin(e);
				}
			} while (tryagain);

			soap.Dispose();
			return stored;
		}

		/// <summary>
		/// Same retry pattern as GetStoredData, using the GetTitle2 remote call; it returns null
		/// when the request fails for a reason other than credentials.
		/// </summary>
		public string GetTitle(string caldelinid) {
			string title = null;
			CaldelinSOAP2.CaldelinServices soap = CreateService();

			bool tryagain;
			do {
				tryagain = false;
				try {
					title = soap.GetTitle2(config.userpw, caldelinid);
				}
				catch (Exception e) {
					DebugLog.Write("Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace);
					tryagain = tryAgainAfterLogin(e);
				}
			} while (tryagain);

			soap.Dispose();
			return title;
		}

		/// <summary>
		/// Uploads local attachments, rewrites the body to point at the uploaded copies, then
		/// publishes using the payload shape chosen by the cached version. On success it records
		/// the project and server as defaults. Failures other than a credential error are logged
		/// and rethrown, whereas the read-only calls return null instead.
		/// </summary>
		public PublishResponse Publish(Entry entry) {
		    
            DebugLog.Write("Entered Publish");
		    
            Project project = entry.Project;

    		DebugLog.Write("assigned project");
			
            // CreateService2 loads the version field before the branch below reads it directly; if
            // the field were still -1 here, the call would fall into the PublishEntry2 branch.
            CaldelinSOAP2.CaldelinServices soap = CreateService2();

	        DebugLog.Write("Assigned soap2");                
            
            PublishResponse pubResponse = null;

			bool tryagain;
			do {
				tryagain = false;
				try {
                    // Both arrays stay null when the entry has no attachments, so the payload is
                    // sent with no attachment list.
                    NewAttachment[] attachments = null;
	                NewAttachment[] attachmentsSoap2 = null;
		            
                    DebugLog.Write("About to check the count");

                        // if there is a list attached then
		            if ((entry.Attachments != null) && (entry.Attachments.Count > 0)) 
		            {
                        DebugLog.Write("about to set the array list");
                        // create an empty array list
                        ArrayList clist = new ArrayList();

                        DebugLog.Write("about ot assaign the attachments");                        
                        // for each attachment ..
                        AttachmentSet aSet = entry.Attachments;

                        DebugLog.Write("Assigned attachset");                        
                        
                        foreach (Attachment a in aSet) {
			                // Attachments already on the server are sent back as metadata only,
			                // flagged as references, and are not read or uploaded again.
			                if (a.IsReference) {
                                NewAttachment na = new NewAttachment();
                                na.contentBase = a.cbase;
                                na.contentId = a.cid;
                                na.contentLocation = a.cloc;
                                na.description = a.Description;
                                na.filename = a.Name;
                                na.number = a.Number;
                                na.reference = true;
                                clist.Add(na);
							    continue;
                            }

                            if (a.cid != null)
                                DebugLog.Write("That attachment CID is=" + a.cid);    
                            if (a.cloc != null)    
                                DebugLog.Write("That attachment cloc is=" + a.cloc);
                            if (a.cbase != null)    
                                DebugLog.Write("That attachment cbase is=" + a.cbase);
                            
                            // convert it to bytes.
                            byte[] fileSent;
                            // Each local file is read whole into memory and uploaded on its own
                            // before the entry is published.
                            fileSent = ConvertFileToByte(a.Path);
                                
                            NewAttachment newA = new NewAttachment();
                            
                            newA.filename = a.Name;
                            newA.number = a.Number;
                            if (a.cloc != null) {
                                newA.contentLocation = a.cloc;
                            }
                        
                            // upload to server.
                            NewAttachment newattach = soap.UploadAttachment(config.userpw, fileSent, newA);

                            // add to array list.
                            if (newattach != null) {
                                // The record the server returns is what gets published, with the
                                // description copied onto it from the local attachment. An upload
                                // that returns null drops that attachment from the list.
                                newattach.description = a.Description;
                                if (entry.Body != null) {
                                    entry.Body = ChangeSrc(a, newattach, entry.Body);
                                }
                                clist.Add(newattach);
                            }
                        } // end of for each loop
                        DebugLog.Write("Made it out of attach loop");
                        // convert the list into an array to go into 
                        // the NewEntry structure.
						attachments = new NewAttachment[clist.Count];
						// Version 1 publishes the list objects themselves; later versions get
						// fresh copies made by Copy2Soap2Attachment.
						attachmentsSoap2 = new NewAttachment[clist.Count];
						clist.CopyTo(attachments);
						Copy2Soap2Attachment(clist,attachmentsSoap2);
					}

                    // Version 1 uses Publish, any other version up to 4 (including 0 after a
                    // failed lookup) uses Publish2 with an initial status, and 5 or above uses
                    // Publish3. For example, a cached version of 3 selects PublishEntry2.
                    if (version == 1) {
    					PublishEntry entr = new PublishEntry();
						entr.project = project.ProjectName.name;
						entr.title = entry.Title;
						entr.body = entry.Body;
						entr.labels = entry.Labels;
						entr.textOnly = entry.TextOnly;
						entr.simplifyHtml = entry.SimplifyHtml;
						entr.commentTarget = entry.CommentTarget;
						entr.editTarget = entry.EditTarget;
						entr.attachments = attachments;

					    PublishResult result = soap.Publish(config.userpw, entr);
						// The defaults are updated only after the remote call returns, so a failed
						// publish leaves the previous default project and server in place.
						config.DefaultProject = project;
						ConfigurationManager.DefaultServer = config.Server;
						
						// and create a new CaldelinId
						pubResponse = new PublishResponse();
						pubResponse.CaldelinId = new CaldelinId(config.Server, project, result.entryId);
						pubResponse.DisplayUrl = result.displayUrl;
					}	
						
					else if (version <= 4) {
						    DebugLog.Write("Made it into pubEntry2");
                            PublishEntry2 entr = new PublishEntry2();
							entr.project = project.ProjectName.name;
                            DebugLog.Write("Assigned proj");
							entr.title = entry.Title;
                            DebugLog.Write("Set title");
							entr.body = entry.Body;
                            DebugLog.Write("Set Body");
							entr.labels = entry.Labels;
                            DebugLog.Write("Set Labels");
							entr.textOnly = entry.TextOnly;
                            DebugLog.Write("Set textOnly");
							entr.simplifyHtml = entry.SimplifyHtml;
                            DebugLog.Write("Set simplyfHTML");
							entr.commentTarget = entry.CommentTarget;
                            DebugLog.Write("Set Comment target");
							entr.editTarget = entry.EditTarget;
                            DebugLog.Write("Set edit targer");
							entr.attachments = attachmentsSoap2;
                            DebugLog.Write("Assigned attachments");
							entr.initialStatus = Convert.ToInt32(entry.pubAsDraft);
                            DebugLog.Write("Covert PubDraft");

							PublishResult result = soap.Publish2(config.userpw, entr);
                            DebugLog.Write("Publish called");
						
							// publish seems to have worked,
							// update the config state
							config.DefaultProject = project;
                            DebugLog.Write("Default proj set");
							ConfigurationManager.DefaultServer = config.Server;
                            DebugLog.Write("Default server set");
							
							// and create a new CaldelinId
							pubResponse = new PublishResponse();
							DebugLog.Write("pub repsonse");
							pubResponse.CaldelinId = new CaldelinId(config.Server, project, result.entryId);
							DebugLog.Write("new caldelin id set");
							pubResponse.DisplayUrl = result.displayUrl;
                            DebugLog.Write("Disply url");
					}
					
					else {
                            DebugLog.Write("Made it into pubEntry3");
							PublishEntry3 entr = new PublishEntry3();
							entr.project = project.ProjectName.name;
							entr.title = entry.Title;
							entr.body = entry.Body;
							entr.labels = entry.Labels;
							entr.textOnly = entry.TextOnly;
							entr.simplifyHtml = entry.SimplifyHtml;
							entr.commentTarget = entry.CommentTarget;
							entr.editTarget = entry.EditTarget;
							entr.attachments = attachmentsSoap2;
							entr.initialStatus = Convert.ToInt32(entry.pubAsDraft);
							CustomData cd = new CustomData();
							String[] name = new String[4];
							String[] value = new String[4];
							name[0] = "__custom_entry_type";
							value[0] = "status";
							name[1] = "Hair Color";
							value[1] = "Yellow";
							name[2] = "Sock size";
							value[2] = "Medium";
							name[3] = "Verticle Jump";
							value[3] = "";
							cd.name = name;
							cd.value = value;
							PublishResult result = soap.Publish3(config.userpw, entr);
						
							// publish seems to have worked,
							// update the config state
							config.DefaultProject = project;
							ConfigurationManager.DefaultServer = config.Server;
							
							// and create a new CaldelinId
							pubResponse = new PublishResponse();
							pubResponse.CaldelinId = new CaldelinId(config.Server, project, result.entryId);
							pubResponse.DisplayUrl = result.displayUrl;
                    }
				}
				catch (Exception e) {
					// A credential error prompts for login and loops, which repeats the attachment
					// uploads as well. Any other error is logged and rethrown to the caller after
					// tryAgainAfterLogin has marked the configuration offline.
					tryagain = tryAgainAfterLogin(e);
					if (!tryagain) {
						DebugLog.Write("Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace);
						throw e;
					}
				}
			} while (tryagain);
			soap.Dispose();

			return pubResponse;
		}

		/// <summary>
		/// Copies each element of alist into a new NewAttachment at the same index. The target
		/// array must hold at least alist.Count items, and an element that is not a NewAttachment
		/// makes na null and throws on the first field read.
		/// </summary>
		public void Copy2Soap2Attachment(ArrayList alist, NewAttachment[] attachmentsSoap2) {
			int i = 0;
			foreach (Object o in alist) {
				NewAttachment na = o as NewAttachment;
				NewAttachment na2soap2 = new NewAttachment();
				na2soap2.contentBase = na.contentBase;
				na2soap2.contentId = na.contentId;
				na2soap2.contentLocation = na.contentLocation;
				na2soap2.description = na.description;
				na2soap2.filename = na.filename;
				na2soap2.localFilename = na.localFilename;
				na2soap2.mimetype = na.mimetype;
				na2soap2.number = na.number;
				na2soap2.reference = na.reference;
				attachmentsSoap2[i] = na2soap2;
				i++;
			}
		}


		// read the attachment file and convert into the form that 
		// the server expects.
		private byte[] ConvertFileToByte(string filename) {
			// A missing file throws from this constructor before the try; once the stream is open,
			// the finally block closes it whether or not reading throws.
			FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
			try {
				// Create a byte array of file stream length
				byte[] data = new byte [fs.Length];
				
				//Read block of bytes from stream into the byte array
				fs.Read(data,0,System.Convert.ToInt32(fs.Length));
				return data;
			} finally {
				fs.Close();
			}
		}


		private String ChangeSrc(Attachment attach, NewAttachment na, String Content) {
				// grab the attachment content and find the localfile that was saved 
				// and replace the filename to be the localfilename returned at 
				// NewAttachment (na).
				
				String FileComp = attach.Path.Replace(" ","%20");
				FileComp = FileComp.Replace("\\","/");
				while (Content.IndexOf("file:///"+FileComp) != -1) {
					Content = Content.Replace("file:///"+FileComp,na.localFilename);
				}
				return Content;
		}

		/// <summary>
		/// Loads an existing entry for editing. It uses GetEntryForEdit2 when the server reports
		/// version 4 or above for this request and the older call otherwise, and both paths build
		/// the same Entry. The remote fetch sits before the retry loop, so an exception from it
		/// reaches the caller; the loop covers only the conversion.
		/// </summary>
		public Entry GetEntryForEdit(string editTarget, EditFormat format) {
			CaldelinSOAP2.CaldelinServices soap = CreateService();
	        Entry entry = null;
		    // Asks the server directly rather than using the cached version field.
		    if (soap.GetVersion(4) >= 4) {
				// The format is sent as textedit for EditFormat.TEXT and as htmledit for anything
				// else.
				PublishEntry2 entr2 = soap.GetEntryForEdit2(config.userpw, editTarget, (format == EditFormat.TEXT) ? "textedit" : "htmledit");
				bool tryagain;
				do {
					tryagain = false;
					try {
					    
						string title = entr2.title;
						if (title != null) {
							// Titles are flattened to a single line by dropping carriage returns
							// and line feeds.
							title = title.Replace("\r", "");
							title = title.Replace("\n", "");
						}
						else
							title = "";
						
						string body = entr2.body;
						if (body != null) {
							// Normalizes any mix of line endings to CRLF by first collapsing them
							// to LF and then expanding. For example, a\rb\nc\r\n becomes
							// a\r\nb\r\nc\r\n; expanding first would double the existing CRLFs.
							body = body.Replace("\r\n", "\n");
							body = body.Replace("\r", "\n");
							body = body.Replace("\n", "\r\n");
						}
						else
							body = "";
						
						entry = new Entry();
						entry.Project = new Project(config.Server, entr2.project);
						entry.Title = title;
						entry.Body = body;
						entry.Labels = entr2.labels;
						entry.TextOnly = entr2.textOnly;
						entry.SimplifyHtml = entr2.simplifyHtml;
						entry.CommentTarget = entr2.commentTarget;
						
						// there are attachments and we need to save the minimum numbering to 
						// be the next Attachment
						entry.Attachments = new AttachmentSet();
						entry.Attachments.MinAttachmentNumber = (int)entr2.nextAttachment; // saves the next attachment number.
						
						// take the attachment list and make it an attachment set
						if (entr2.attachments != null)
						{
							foreach (NewAttachment attach in entr2.attachments)
							{
								Attachment a = new Attachment();
								// Server-side attachments come back as references, so Publish
								// later sends them as metadata only. The path points at the server
								// resource: edit target x with number 2 gives Url/rs/x@2.
								a.IsReference = true;
								a.Number = attach.number;
								a.Description = attach.description;
								a.cbase = attach.contentBase;
								a.cid = attach.contentId;
								a.cloc = attach.contentLocation;
								a.Source = AttachmentSource.SERVER;
								a.Path = config.Url + "/rs/" + entr2.editTarget + "@" + a.Number;
								a.Name = attach.filename;
								entry.Attachments.Add(a);
							}
						}					
					} catch (Exception e) {
						DebugLog.Write("Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace);
	                    tryagain = tryAgainAfterLogin(e);
					}
				} while (tryagain);
				soap.Dispose();				
				return entry;
		    }
		    
		    // version drops down to the previous soap for older servers
			PublishEntry entr = soap.GetEntryForEdit(config.userpw, editTarget, (format == EditFormat.TEXT) ? "textedit" : "htmledit");
			bool tryagain2;
			do {
				tryagain2 = false;
				try {
					string title = entr.title;
					if (title != null) {
						title = title.Replace("\r", "");
						title = title.Replace("\n", "");
					}
					else
						title = "";
					
					string body = entr.body;
					if (body != null) {
						body = body.Replace("\r\n", "\n");
						body = body.Replace("\r", "\n");
						body = body.Replace("\n", "\r\n");
					}
					else
						body = "";
					
					entry = new Entry();
					entry.Project = new Project(config.Server, entr.project);
					entry.Title = title;
					entry.Body = body;
					entry.Labels = entr.labels;
					entry.TextOnly = entr.textOnly;
					entry.SimplifyHtml = entr.simplifyHtml;
					entry.CommentTarget = entr.commentTarget;
					
					// there are attachments and we need to save the minimum numbering to 
					// be the next Attachment
					entry.Attachments = new AttachmentSet();
					entry.Attachments.MinAttachmentNumber = (int)entr.nextAttachment; // saves the next attachment number.
					
					// take the attachment list and make it an attachment set
					if (entr.attachments != null)
					{
						foreach (NewAttachment attach in entr.attachments)
						{
							Attachment a = new Attachment();
							a.IsReference = true;
							a.Number = attach.number;
							a.Description = attach.description;
							a.cbase = attach.contentBase;
							a.cid = attach.contentId;
							a.cloc = attach.contentLocation;
							a.Source = AttachmentSource.SERVER;
							a.Path = config.Url + "/rs/" + entr.editTarget + "@" + a.Number;
							a.Name = attach.filename;
							entry.Attachments.Add(a);
						}
					}					
				} catch (Exception e) {
					DebugLog.Write("Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace);
					tryagain2 = tryAgainAfterLogin(e);
				}
			} while (tryagain2);
			soap.Dispose();				

			return entry;
		}


		/// <summary>
		/// Copies the email options into the proxy's type, requests the rendered subject and
		/// content for the given entries, and maps each returned attachment to a filename and
		/// download URL. Attachments stays unset when the server sends none, and non-credential
		/// failures are rethrown.
		/// </summary>
		public ContentForEmail GetContentForEmail(string entries, EmailOptions options) {
			CaldelinSOAP2.CaldelinServices soap = CreateService();
			ContentForEmail result = null;

			bool tryagain;
			do {
				tryagain = false;
				try {
					CaldelinSOAP2.EmailOptions soapOps = new CaldelinSOAP2.EmailOptions();
					soapOps.options = options.options;
					soapOps.textOnly = options.textOnly;
					soapOps.record = options.record;
					soapOps.recordContent = options.recordContent;
					soapOps.recordToProjectId = options.recordToProjectId;
					CaldelinSOAP2.ContentForEmail cfe = soap.GetContentForEmail(config.userpw, entries, soapOps);
					result = new ContentForEmail();
					result.Subject = cfe.subject;
					result.Content = cfe.content;
					if (cfe.attachments != null) {
						EmailAttachment[] attaches = new EmailAttachment[cfe.attachments.Length];
						int i = 0;
						foreach (CaldelinSOAP2.EmailAttachment ea in cfe.attachments) {
							EmailAttachment e = new EmailAttachment();
							e.filename = ea.filename;
							e.downloadUrl = ea.url;
							attaches[i++] = e;
						}
						result.Attachments = attaches;
					}
				}
				catch (Exception e) {
					tryagain = tryAgainAfterLogin(e);
					if (!tryagain) {
						DebugLog.Write("Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace);
						throw e;
					}
				}
			} while (tryagain);
			soap.Dispose();
			return result;
		}
		
		/// <summary>
		/// Sends the email record and options to be stored. It returns an id built from the project
		/// name and entry id the server reports, not from any local default.
		/// </summary>
		public PublishResponse RecordEmail(EmailRecord record, EmailOptions options) {
			CaldelinSOAP2.CaldelinServices soap = CreateService();
			PublishResponse r = null;

			bool tryagain;
			do {
				tryagain = false;
				try {
					CaldelinSOAP2.EmailOptions soapOps = new CaldelinSOAP2.EmailOptions();
					soapOps.options = options.options;
					soapOps.textOnly = options.textOnly;
					soapOps.record = options.record;
					soapOps.recordContent = options.recordContent;
					soapOps.recordToProjectId = options.recordToProjectId;
					CaldelinSOAP2.EmailRecord soapRec = new CaldelinSOAP2.EmailRecord();
					soapRec.entries = record.entries;
					soapRec.to = record.to;
					soapRec.cc = record.cc;
					soapRec.bcc = record.bcc;
					soapRec.from = record.from;
					soapRec.subject = record.subject;
					soapRec.content = record.content;
					PublishResult result = soap.RecordEmail(config.userpw, soapRec, soapOps);
					r = new PublishResponse();
					r.CaldelinId = new CaldelinId(config.Server, new Project(config.Server, result.project), result.entryId); 
					r.DisplayUrl = result.displayUrl;
				}
				catch (Exception e) {
					tryagain = tryAgainAfterLogin(e);
					if (!tryagain) {
						DebugLog.Write("Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace);
						throw e;
					}
				}
			} while (tryagain);
			soap.Dispose();
			return r;
		}

		
		/// <summary>
		/// Parses a line-based upload reply: a first line of success, then filename, mimetype,
		/// local file name, number and reference, one per line, then a cid line. A blank cid means
		/// two further lines hold the content location and base, while a non-blank cid is stored as
		/// the content id. Any other first line throws a CaldelinException flagged for no bug
		/// report, and an empty reply makes the first ReadLine null, which throws before the
		/// comparison.
		/// </summary>
		private static NewAttachment ParseAttachmentResponse(byte[] response) {
			StreamReader reader = new StreamReader(new MemoryStream(response), Encoding.UTF8);
			NewAttachment newa = null;
			if (reader.ReadLine().Equals("success")) {
				newa = new NewAttachment();
				newa.filename = ReadLine(reader, "filename");
				newa.mimetype = ReadLine(reader, "mimetype");
				newa.localFilename = ReadLine(reader, "localFilename");
				newa.number = int.Parse(ReadLine(reader, "number"));
				newa.reference = bool.Parse(ReadLine(reader, "reference"));
				string cid = ReadLine(reader, "cid");
				if (cid != null) {
					if (cid.Trim().Length == 0) {
						newa.contentLocation = ReadLine(reader, "cloc");
						newa.contentBase = ReadLine(reader, "cbase");
					}
					else {
						newa.contentId = cid;
					}
				}
			}
			else {
				throw new CaldelinException("Upload attachment failed.", CaldelinExceptionFlags.NoBugReport);
			}
			return newa;
		}

		/// <summary>
		/// The name argument labels the expected field at the call site; the value is simply the
		/// next line, or null at the end of the stream.
		/// </summary>
		private static string ReadLine(StreamReader reader, string name) {
			return reader.ReadLine();
		}


		/// <summary>
		/// Version 3 or above uses GetPostProjects, while older servers return plain names filtered
		/// by the permission string. In async mode the call returns null at once and keeps the
		/// proxy alive for the completion handler, which disposes it and passes the projects to
		/// notify.
		/// </summary>
		public Project[] GetProjects(ProjectPermission permission, bool async, ProjectsRefreshed notify) {
			Project[] result = null;
			CaldelinSOAP2.CaldelinServices soap = CreateService2();
			
			int nVersion = GetVersion();
             
			bool tryagain;
			do {
				tryagain = false;
				try {
					if (async) {
						IAsyncResult results;
						if (nVersion >= 3) {
							results = soap.BeginGetPostProjects(config.userpw, GetPostProjectsCompleted, new GetPostProjectsState(soap, notify));							
						}
						else {
							results = soap.BeginGetProjectNames(config.userpw, Project.perm2string(permission), GetProjectsCompleted, new GetProjectsState(soap, notify));
						}	
					}
					else {
						if (nVersion >= 3) {
							PostProjectInfoSet postProjSet = soap.GetPostProjects(config.userpw);
							PostProjectInfo[] postList = postProjSet.projects;
							result = postProjectInfo2Project(postList);
						}
						else {
							string[] projNames = soap.GetProjectNames(config.userpw, Project.perm2string(permission));
							result = string2Project(projNames);
						}
						
					}
				}
				catch (Exception e) {
                    tryagain = tryAgainAfterLogin(e);
					DebugLog.Write("Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace);
				}
			} while (tryagain);

			// Async proxies are disposed by the completion handlers after their End call, so they
			// must not be disposed here while a request is pending.
			if (!async) {
				soap.Dispose();
			}

			return result;
		}

		
		/// <summary>
		/// Wraps each PostProjectInfo in a Project for the current server. If one conversion
		/// throws, the error is logged and the array is returned with the remaining slots null.
		/// </summary>
		public Project[] postProjectInfo2Project(PostProjectInfo[] pSet) {
			Project[] newproj  = new Project[pSet.Length];
			int i = 0;
			try {
			foreach (PostProjectInfo pp in pSet) {
				newproj[i] = new Project(config.Server, pp);
				i++;
			}
			} catch (Exception e) {
					DebugLog.Write("Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace);
			}
			return newproj;
		}


		/// <summary>
		/// Completion handler for the async request made to servers below version 3. Success clears
		/// the offline flag, and a failure marks the configuration offline unless it is a
		/// credential error. No login prompt or retry happens here.
		/// </summary>
		public void GetProjectsCompleted(IAsyncResult result) {
			try {
				GetProjectsState state = (GetProjectsState)result.AsyncState;
				string[] projNames = state.soap.EndGetProjectNames(result);
				state.soap.Dispose();
				
				// pass back a list of project objects
				state.notify(config.Server, string2Project(projNames));
				config.Offline = false;
			}
			catch (Exception e) {
				DebugLog.Write("Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace);

				if (!isLoginException(e))
					config.Offline = true;
			}
		}

		// for post 0.9, use this one instead.
		public void GetPostProjectsCompleted(IAsyncResult result) {
			try {
				// Same handling as GetProjectsCompleted, for the request started with
				// BeginGetPostProjects.
				GetPostProjectsState state = (GetPostProjectsState)result.AsyncState;
				PostProjectInfoSet pSet = state.soap.EndGetPostProjects(result);
				state.soap.Dispose();
				state.notify(config.Server, postProjectInfo2Project(pSet.projects));
				config.Offline = false;
			}
			catch (Exception e) {
					DebugLog.Write("Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace);

				if (!isLoginException(e))
					config.Offline = true;
			}
		}

		/// <summary>
		/// Builds one Project per name, in the same order, all bound to the current server.
		/// </summary>
		private Project[] string2Project(string[] p) {
			Project[] projs = new Project[p.Length];
			for (int i = 0; i < p.Length; i++) {
				projs[i] = new Project(config.Server, p[i]);
			}
			return projs;
		}

		/// <summary>
		/// Lists the projects a comment on target can go to; non-credential failures are logged and
		/// leave the result null.
		/// </summary>
		public Project[] GetProjectsForComment(string target) {
			Project[] projs = null;
			CaldelinSOAP2.CaldelinServices soap = CreateService();
			bool tryagain;
			do {
				tryagain = false;
				try {
					string[] names = soap.GetProjectNamesForComment(config.userpw, target);
					projs = string2Project(names);
				}
				catch (Exception e) {
					tryagain = tryAgainAfterLogin(e);
 					DebugLog.Write("Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace);
				}
			} while (tryagain);
			soap.Dispose();
			return projs;
		}

		/// <summary>
		/// Flattens each project's label groups into one list, so two projects with 3 and 1 groups
		/// give 4 entries. Each Label holds a reference back to its group, so the group is created
		/// before its labels and filled afterwards through SetLabels.
		/// </summary>
		private ILabelGroup[] projectLabels2LabelGroups(ProjectLabels[] labels) {
			System.Collections.ArrayList glist = new System.Collections.ArrayList();
			foreach (ProjectLabels pl in labels) {
				foreach (CaldelinSOAP2.LabelGroup group in pl.groups) {
					ManualLabelGroup mlg = new ManualLabelGroup(new Project(config.Server, pl.project), group.name);
					Caldelin.Types.Label[] l = new Caldelin.Types.Label[group.labels.Length];
					for (int i = 0; i < group.labels.Length; i++) {
						l[i] = new Caldelin.Types.Label(mlg, group.labels[i]);
					}
					mlg.SetLabels(l);
					glist.Add(mlg);
				}
			}
			ILabelGroup[] lgroups = new ILabelGroup[glist.Count];
			glist.CopyTo(lgroups);
			return lgroups;
		}

		/// <summary>
		/// Same flattening for the version 2 and later shape, where the groups sit under each
		/// project's labels and the project name sits under name.name.
		/// </summary>
		private ILabelGroup[] projectLabels2LabelGroupsSoap2(CaldelinSOAP2.PostProjectInfo[] Projects) {
			System.Collections.ArrayList glist = new System.Collections.ArrayList();
			foreach (CaldelinSOAP2.PostProjectInfo pl in Projects) {
				foreach (CaldelinSOAP2.LabelGroup group in pl.labels.groups) {
					ManualLabelGroup mlg = new ManualLabelGroup(new Project(config.Server, pl.name.name), group.name);
					Caldelin.Types.Label[] l = new Caldelin.Types.Label[group.labels.Length];
					for (int i = 0; i < group.labels.Length; i++) {
						l[i] = new Caldelin.Types.Label(mlg, group.labels[i]);
					}
					mlg.SetLabels(l);
					glist.Add(mlg);
				}
			}
			ILabelGroup[] lgroups = new ILabelGroup[glist.Count];
			glist.CopyTo(lgroups);
			return lgroups;
		}




		/// <summary>
		/// When the version lookup failed, this returns null. Synchronous calls use GetLabels below
		/// version 2 and GetPostProjects otherwise, while the async call always uses
		/// BeginGetLabels, whose handler converts with the older shape. The outer catch logs
		/// anything that escapes, including a failure to create the proxy, and the method returns
		/// whatever result holds.
		/// </summary>
		public ILabelGroup[] GetLabelGroups(bool async, LabelGroupsRefreshed notify) {
			// bail if the server doesn't support version 1
			// this will force it to go to the next handler
			if (!SupportsVersion(1)) return null;

			ILabelGroup[] result = null;

			CaldelinSOAP2.CaldelinServices soap = null;
			try {
				soap = CreateService2();
				bool tryagain;
				do {
					tryagain = false;
					try {
						if (async) {
							soap.BeginGetLabels(config.userpw, "active", "active",
								GetLabelsCompleted, new GetLabelsState(soap, notify));
						}
						else {
							if (version < 2) {
								ProjectLabels[] labels = soap.GetLabels(config.userpw, "active", "active");
								result = projectLabels2LabelGroups(labels);
							}
							else {
								// this call will work for version 2 or greater servers
								PostProjectInfo[] labels = soap.GetPostProjects(config.userpw).projects;
								result = projectLabels2LabelGroupsSoap2(labels);
							
							}
						}
					}
					catch (Exception e) {
						// Unlike the other calls, this catch does not log; a non-credential
						// failure marks the configuration offline and leaves result null.
						tryagain = tryAgainAfterLogin(e);
					}
				} while (tryagain);

				if (!async) {
					soap.Dispose();
				}
			}
			catch (Exception e) {
					DebugLog.Write("Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace);
			}
			return result;
		}

		/// <summary>
		/// Ends the label request, disposes the proxy carried in the state object and passes the
		/// converted groups to notify; offline handling matches the project handlers.
		/// </summary>
		private void GetLabelsCompleted(IAsyncResult result) {
			try {
				GetLabelsState state = (GetLabelsState)result.AsyncState;
				ProjectLabels[] labels = state.soap.EndGetLabels(result);
				state.soap.Dispose();
				state.notify(config.Server, projectLabels2LabelGroups(labels));
				config.Offline = false;
			}
			catch (Exception e) {
					DebugLog.Write("Exception thrown: " + e.ToString() + " Message is: " + e.Message + " StackTrace is: " + e.StackTrace);

				if (!isLoginException(e))
					config.Offline = true;
			}
		}

		/// <summary>
		/// Builds a proxy at the configured URL plus /rpc using the process's default credentials;
		/// the caller owns it and disposes it.
		/// </summary>
		private CaldelinSOAP2.CaldelinServices CreateService() {
 			CaldelinSOAP2.CaldelinServices soap = new CaldelinSOAP2.CaldelinServices();
			soap.Url = config.Url + "/rpc";
			soap.Credentials = CredentialCache.DefaultCredentials;
			return soap;
		}
		
		/// <summary>
		/// Same as CreateService, but it makes sure the version field is loaded first, so the first
		/// call makes a separate GetVersion request through its own proxy.
		/// </summary>
		private CaldelinSOAP2.CaldelinServices CreateService2() {
			CaldelinSOAP2.CaldelinServices soap = new CaldelinSOAP2.CaldelinServices();
            soap.Url = config.Url + "/rpc";
			soap.Credentials = CredentialCache.DefaultCredentials;
			GetVersion(); // trigger load.
			return soap;
		}

		/// <summary>
		/// Compares against the cached version, so after a failed lookup (0) every check for
		/// version 1 or above returns false.
		/// </summary>
		private bool SupportsVersion(int version) {
			return GetVersion() >= version;
		}

		/// <summary>
		/// There is no catch here, so a credential error or network failure propagates to the
		/// caller instead of prompting for login.
		/// </summary>
		public void VerifyLogin() {
			// check the username and passkey
			// send a totally worthless call to trigger an auth failure if so.
			
			CaldelinSOAP2.CaldelinServices soap = CreateService();

			soap.VerifyLogin(config.userpw);
			soap.Dispose();
		}

		/// <summary>
		/// A credential failure is recognized only by this exact, case-sensitive message text; any
		/// other wording is treated like a connectivity problem.
		/// </summary>
		private bool isLoginException(Exception e) {
			return e.Message == "username or password invalid";
		}

		/// <summary>
		/// Returns true only when the failure is a credential error and the user confirms the login
		/// dialog; config is then reloaded from the server so the retried call sends the new
		/// credentials. Cancelling the dialog returns false without marking offline, while every
		/// other exception marks the configuration offline.
		/// </summary>
		private bool tryAgainAfterLogin(Exception e) {
			bool tryagain = false;
			
			if (isLoginException(e)) {
				LoginDialog login = new LoginDialog(config.Server);
				login.Message = e.Message;
				if (login.ShowDialog() == DialogResult.OK) {
					// retry the call now
					tryagain = true;
					config = config.Server.Configuration;
				}
			}
			else {
				config.Offline = true;
			}

			return tryagain;
		}

		/// <summary>
		/// Carries the proxy and callback from BeginGetProjectNames to GetProjectsCompleted through
		/// AsyncState.
		/// </summary>
		private class GetProjectsState {
			public CaldelinSOAP2.CaldelinServices soap;
			public ProjectsRefreshed notify;
			public GetProjectsState(CaldelinSOAP2.CaldelinServices soap, ProjectsRefreshed notify) {
				this.soap = soap;
				this.notify = notify;
			}
		}
		
		/// <summary>
		/// Carries the proxy and callback from BeginGetPostProjects to GetPostProjectsCompleted
		/// through AsyncState.
		/// </summary>
		private class GetPostProjectsState {
			public CaldelinSOAP2.CaldelinServices soap;
			public ProjectsRefreshed notify;
			public GetPostProjectsState(CaldelinSOAP2.CaldelinServices soap, ProjectsRefreshed notify) {
				this.soap = soap;
				this.notify = notify;
			}
		}

		/// <summary>
		/// Carries the proxy and callback from BeginGetLabels to GetLabelsCompleted through
		/// AsyncState.
		/// </summary>
		private class GetLabelsState {
			public CaldelinSOAP2.CaldelinServices soap;
			public LabelGroupsRefreshed notify;
			public GetLabelsState(CaldelinSOAP2.CaldelinServices soap, LabelGroupsRefreshed notify) {
				this.soap = soap;
				this.notify = notify;
			}
		}
	}
}
