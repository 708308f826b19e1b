/*
 * Runs the tray application and its hidden splash form, and turns each kind of incoming content
 * into a Compose window. Main builds the single static instance and registers it with
 * RemoteManager as the remote handler. It then installs exception handlers, optionally installs
 * the protocol handler, and runs the message loop. Most source handlers are handed out as lazily
 * created delegate properties; when called they check that a server exists, create a Compose, fill
 * its PublishData, copy originals into its autosave folder as attachments, and bring it forward.
 * Tray mouse events remember the last foreground window, so menu items and global hot keys can
 * publish from it. Startup also prunes old autosave folders.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading;

using Caldelin;
using Caldelin.Config;
using Caldelin.Config.Module;
using Caldelin.Types;
using Caldelin.Props;
using Caldelin.Remote;
using Caldelin.UI;
using Caldelin.Util;
using Caldelin.Net;

using TIP;
using TIP.UI;
using TIP.MenuItem;
using TIP.Save;
using TIP.Spell;

namespace InstantPublisher3
{
	/// <summary>
	/// Serves as the remote handler passed to RemoteManager.SetupServer in Main, and as the owner
	/// form for message boxes through Instance.
	/// </summary>
	public class SplashScreen : Form, Caldelin.Remote.IRemoteHandler
	{
		/// <summary>
		/// Delay after the first Load or Activated before the one-shot timer hides the form;
		/// Timeout.Infinite as the period stops it from repeating.
		/// </summary>
		const int SPLASH_SHOW_MILLIS = 3152;
		
		/// <summary>
		/// Assigned once in Main before Application.Run; Instance returns it, so Instance stays
		/// null until the constructor has finished.
		/// </summary>
		private static SplashScreen splashScreen_;
		
		private System.Windows.Forms.NotifyIcon TrayIcon;
		private System.Windows.Forms.ContextMenuStrip TrayIconMenu;
		private System.Windows.Forms.ToolStripMenuItem MenuExit;
		private System.Windows.Forms.GroupBox groupBox1;
		private IContainer components;
		private System.Windows.Forms.ToolStripMenuItem MenuNewEntry;
		private System.Windows.Forms.ToolStripSeparator menuItem2;
		private System.Windows.Forms.ToolStripMenuItem MenuSettings;
		private System.Windows.Forms.ToolStripSeparator menuItem1;
		private System.Windows.Forms.ToolStripMenuItem ChooseServer;
		private TIP.MenuItem.NewServerMenu servermenu_;
		private SplashScreenArgs args_;
		private System.Windows.Forms.PictureBox CloseImage;
		private System.Windows.Forms.ToolStripMenuItem ScreenCaptureMenu;
		private System.Windows.Forms.Label VersionLabel;
		/// <summary>
		/// Held in a field so the pending one-shot timer is kept referenced until it fires;
		/// HideSplashScreen clears it afterwards.
		/// </summary>
		private System.Threading.Timer splashTimer_;
		private Caldelin.Util.GlobalHotKeys HotKeys;
		/// <summary>
		/// Load and Activated both call SplashScreen_Load; this flag limits its body to the first
		/// call.
		/// </summary>
		private bool handledLoad = false;
		/// <summary>
		/// Last foreground window recorded while the mouse moved over the tray icon, filtered in
		/// TrayIcon_MouseMove; ContextMenuStrip_Opening uses it to show or hide the publish items.
		/// </summary>
		private Caldelin.Util.WindowInfo lastWindow_ = null;
		/// <summary>
		/// Updated only when the recorded window is of type IE or WORD, so it keeps the last such
		/// window even after other windows took focus; Publish_Click publishes from it.
		/// </summary>
		private Caldelin.Util.WindowInfo lastKnownWindow_ = null;
		/// <summary>
		/// Cleared on mouse down and set again on click and mouse up, so pressing the tray icon
		/// does not overwrite the window being tracked.
		/// </summary>
		private bool trackWindow_ = true;
		private ToolStripSeparator PublishSeparator;
		private ToolStripMenuItem PublishSelection;
		private PublishHandler publish_;
		private FromTIPFile fromTIPFile_;
		private FromFile fromFile_;
		private FromFolder fromFolder_;
		private FromExcel fromExcel_;
		private FromPowerPoint fromPowerPoint_;
        private ToolStripMenuItem PublishOriginal;
        private FromWord fromWord_;
        private FromOutlook fromOutlook_;
        private FromIE fromIE_;
        private UrlHandler url_;
        private AutoSpell Spell;
        private ToolStripMenuItem MenuSearch;
        private PictureBox SplashPicture;
        private ToolStripMenuItem OpenContext;

		/// <summary>
		/// Lets HideSplashScreen marshal the parameterless Hide call through Control.Invoke.
		/// </summary>
		private delegate void VoidDelegate();

		/// <summary>
		/// P/Invoke declaration for the wininet InternetSetCookie export; the three strings are
		/// marshalled as ANSI and the native BOOL comes back as bool.
		/// </summary>
		[DllImport("wininet.dll", EntryPoint = "InternetSetCookie")]
		public static extern bool InternetSetCookie(
			[MarshalAs(UnmanagedType.LPStr)] string Url,
			[MarshalAs(UnmanagedType.LPStr)] string CookieName,
			[MarshalAs(UnmanagedType.LPStr)] string CookieData);

		/// <summary>
		/// Exposes the form itself as the control required by the remote handler interface.
		/// </summary>
		public Control Control {
			get { return this; }
		}

        public FromPowerPoint FromPowerPoint
        {
        	// Built on first read and cached, so every later read returns the same delegate bound
        	// to HandlePowerPoint; the other From* and UrlHandler getters follow the same pattern.
        	get {
        		if (fromPowerPoint_ == null) {
        			return fromPowerPoint_ = new FromPowerPoint(this.HandlePowerPoint);
        		}
				return fromPowerPoint_;
			}
        }

        public UrlHandler UrlHandler
        {
        	get {
        		if (url_ == null) {
        			return url_ = new UrlHandler(this.HandleUrl);
        		}
				return url_;
			}
        }

        public FromExcel FromExcel
        {
        	get {
        		if (fromExcel_ == null) {
        			return fromExcel_ = new FromExcel(this.HandleExcel);
        		}
				return fromExcel_;
			}
        }

        public FromOutlook FromOutlook
        {
        	get {
        		if (fromOutlook_ == null) {
        			return fromOutlook_ = new FromOutlook(this.HandleOutlook);
        		}
				return fromOutlook_;
			}
        }

        public FromIE FromIE
        {
        	get {
        		if (fromIE_ == null) {
        			return fromIE_ = new FromIE(this.HandleIE);
        		}
				return fromIE_;
			}
        }

        public FromWord FromWord
        {
        	get {
        		if (fromWord_ == null) {
        			return fromWord_ = new FromWord(this.HandleWord);
        		}
				return fromWord_;
			}
        }

        public FromTIPFile FromTIPFile
        {
        	get {
        		if (fromTIPFile_ == null) {
        			return fromTIPFile_ = new FromTIPFile(this.HandleTipFile);
        		}
				return fromTIPFile_;
			}
        }

        public FromFile FromFile
        {
        	get {
        		if (fromFile_ == null) {
        			return fromFile_ = new FromFile(this.HandleFile);
        		}
				return fromFile_;
			}
        }

        public FromFolder FromFolder
        {
        	get {
        		if (fromFolder_ == null) {
        			return fromFolder_ = new FromFolder(this.HandleFolder);
        		}
				return fromFolder_;
			}
        }

		/// <summary>
		/// Cached the same way as the From* delegates, bound to HandlePublish.
		/// </summary>
		public PublishHandler PublishHandler {
			get {
				if (publish_ == null) {
					publish_ = new PublishHandler(this.HandlePublish);
				}
				return publish_;
			}
		}

		/// <summary>
		/// Unlike the cached delegates above, this creates a new delegate on every read.
		/// </summary>
		public OpenScreenCapture OpenScreenCapture {
			get {
				return new OpenScreenCapture(this.HandleScreenCapture);
			}
		}

        /// <summary>
        /// The balloon is shown before the server check, so the user sees feedback even when the
        /// settings dialog opens instead. SCLoad and DoEvents run before Show, and the title is set
        /// afterwards. With withOrig, a .pptx in the publisher folder wins over a .ppt. The .pptx
        /// is copied into the autosave folder and deleted, while the .ppt is copied and then only
        /// marked hidden.
        /// </summary>
        public void HandlePowerPoint(String title, int SlideNum, String folderPath, bool withOrig) {
            this.TrayIcon.BalloonTipText = "Publishing from PowerPoint, please wait.";
            TrayIcon.ShowBalloonTip(5000);

            if (!this.CheckServerConfigured()) { 
				return;
			}

             Compose c = new Compose(this.TrayIcon, this.Spell);
             c.pubData = new PublishData("", PublishSource.PowerPoint, folderPath, SlideNum);
             c.SCLoad();
             Application.DoEvents();
             c.Show();
             c.Activate();
             WindowUtil.SetForegroundWindow(c.Handle);
            c.Title = title;
            if (withOrig) {
                try {
                    if (System.IO.File.Exists(Paths.InstantPubPath + "PowerPoint.pptx")) {
                        System.IO.File.Copy(Paths.InstantPubPath + "PowerPoint.pptx", c.autoSaveClass.AutoSavePath + "PowerPoint.pptx");
                        System.IO.File.Delete(Paths.InstantPubPath + "PowerPoint.pptx");
                        c.AttachmentsControl.Attachments.Add(new Caldelin.Types.Attachment(c.autoSaveClass.AutoSavePath + "PowerPoint.pptx", AttachmentSource.Editor));
                    } else if (System.IO.File.Exists(Paths.InstantPubPath + "PowerPoint.ppt")) {
                        System.IO.File.Copy(Paths.InstantPubPath + "PowerPoint.ppt", c.autoSaveClass.AutoSavePath + "PowerPoint.ppt");
                        System.IO.File.SetAttributes(Paths.InstantPubPath + "PowerPoint.ppt", System.IO.FileAttributes.Hidden);
                        c.AttachmentsControl.Attachments.Add(new Caldelin.Types.Attachment(c.autoSaveClass.AutoSavePath + "PowerPoint.ppt", AttachmentSource.Editor));
                    }
                } catch (Exception ex) {
                    // Any copy or attach failure is reported, but the Compose window that is
                    // already shown stays open, without the attachment.
                    MessageBox.Show("Sorry, we were unable to attach your presentation automatically. You will have to do this manually. The reason was :" + ex.ToString());
                }
             }
        }

        /// <summary>
        /// Checks the server count directly rather than through CheckServerConfigured, with the
        /// same outcome. Each attachment is copied into the autosave folder under its own file name
        /// and added with source Excel. A failed delete of the source file is only logged and the
        /// loop goes on. The ExcelImages folder is removed afterwards whether or not originals were
        /// attached.
        /// </summary>
        private void HandleExcel(String title, String content, String[] attachments, bool withOrig) {
            this.TrayIcon.BalloonTipText = "Publishing from Excel, please wait.";
            TrayIcon.ShowBalloonTip(5000);

            if (Caldelin.Config.ConfigurationManager.ServerConfigs.Count == 0) {
				RuntimeContext.ShowSettingsDialog(false);
				return ;
			}
                Compose c = new Compose(this.TrayIcon, this.Spell);
                DebugLog.Write("The content from Excel is " + content);
                c.pubData = new PublishData(content, PublishSource.Excel);
                c.SCLoad();
                Application.DoEvents();
                c.Show();
                c.Activate();
                WindowUtil.SetForegroundWindow(c.Handle);
                c.Title = title;
                if (withOrig) {
                    foreach (String attachment in attachments) {
                        String path = c.autoSaveClass.AutoSavePath + System.IO.Path.GetFileName(attachment);
                        System.IO.File.Copy(attachment,path);
                        c.AttachmentsControl.Attachments.Add(new Attachment(path, AttachmentSource.Excel));                        
                        try {
                        	System.IO.File.Delete(attachment);
                        } catch (Exception ex) {
                        	DebugLog.Write("Error in InstantPublisher3.SplashScreen.HandleExcel" + ex.ToString());                        
                        }
                    }
                }
                
                if (System.IO.Directory.Exists(Paths.InstantPubPath + "ExcelImages")) {
                	System.IO.Directory.Delete(Paths.InstantPubPath + "ExcelImages", true);
                }

				Application.DoEvents();
        }

        /// <summary>
        /// When attachments are given, the parent folder of the first attachment becomes the
        /// PublishData folder; with no attachments an empty folder string is used.
        /// </summary>
        private void HandleOutlook(String title, String content, String[] attachments, bool withOrig) {
            this.TrayIcon.BalloonTipText = "Publishing from Outlook, please wait.";
            TrayIcon.ShowBalloonTip(5000);

            if (!this.CheckServerConfigured()) { 
				return;
			}

                Compose c = new Compose(this.TrayIcon, this.Spell);
                if (attachments != null) {
                    c.pubData = new PublishData(content, PublishSource.Outlook, System.IO.Directory.GetParent(attachments[0]).FullName, false);
                } else {
                    c.pubData = new PublishData(content, PublishSource.Outlook, "", false);
                }
                c.SCLoad();
                Application.DoEvents();
                c.Show();
                c.Activate();
                WindowUtil.SetForegroundWindow(c.Handle);
                c.Title = title;
                
                //only add the attachemnts if they exist
                if (attachments != null)
                {
                    // Each attachment has its own try block, so one failed copy or delete is
                    // logged and the remaining attachments are still processed.
                    foreach (String attachment in attachments)
                   	{
                   		try {
						    String path = c.autoSaveClass.AutoSavePath + System.IO.Path.GetFileName(attachment);
						    // Doubled backslashes are collapsed to single ones in both the
						    // destination and source paths before copy and delete.
						    path = path.Replace(@"\\",@"\");
						    System.IO.File.Copy(attachment.Replace(@"\\",@"\"),path);
						    System.IO.File.Delete(attachment.Replace(@"\\",@"\"));
						    c.AttachmentsControl.Attachments.Add(new Caldelin.Types.Attachment(path, AttachmentSource.OUTLOOK));
						} catch (Exception ex) {
							String[] s = new String[6];
							s[0] = "Exception thrown: ";
							s[1] = ex.ToString();
							s[2] = " Message is: ";
							s[3] = ex.Message;
							s[4] = " StackTrace is: ";
							s[5] = ex.StackTrace;
							DebugLog.Write(s[0] + s[1] + s[2] + s[3] + s[4] + s[5]);
						}
                    }
                   
                }
				
				Application.DoEvents();

        }

        /// <summary>
        /// The paths array is read by position. paths[1] goes into PublishData, paths[2] is the
        /// folder holding the original document, and paths[0] is a file deleted at the end if it
        /// exists. Unlike the other handlers, it calls no DoEvents between SCLoad and Show.
        /// </summary>
        private void HandleWord(String title, String content, String[] paths, bool WithOrig, bool FromSelection) {
            this.TrayIcon.BalloonTipText = "Publishing from Word, please wait.";
            TrayIcon.ShowBalloonTip(5000);

            if (!this.CheckServerConfigured()) { 
				return;
			}

                Compose c = new Compose(this.TrayIcon, this.Spell);
                c.pubData = new PublishData(content, PublishSource.Word, paths[1], FromSelection);
                c.SCLoad();
                c.Show();
                c.Activate();
                WindowUtil.SetForegroundWindow(c.Handle);
                c.Title = title;

                if (WithOrig) {
                    // The document name comes from the title plus ".doc"; GetFileName drops any
                    // folder part of the title. For example, title "Report" copies paths[2] +
                    // "Report.doc" into the autosave folder.
                    String docName = System.IO.Path.GetFileName(title + ".doc");
                    System.IO.File.Copy(paths[2] + docName, c.autoSaveClass.AutoSavePath + docName);
                    // A failed delete of the copied original is silently ignored; the copy in the
                    // autosave folder is still attached.
                    try {
                        System.IO.File.Delete(paths[2] + docName);
                    } catch { }
                    c.AttachmentsControl.Attachments.Add(c.autoSaveClass.AutoSavePath + docName, AttachmentSource.WordOriginal);
                }

                if (System.IO.File.Exists(paths[0]))
                {
                    System.IO.File.Delete(paths[0]);
                }
        }

        /// <summary>
        /// Calls no SCLoad and sets no PublishData; the file is only copied into the new window's
        /// autosave folder and attached. File.Copy without overwrite throws if a file of that name
        /// is already there.
        /// </summary>
        public void HandleFile(String file) {
            this.TrayIcon.BalloonTipText = "Attaching file, please wait.";
            TrayIcon.ShowBalloonTip(5000);

            if (!this.CheckServerConfigured()) { 
				return;
			}

                Compose c = new Compose(this.TrayIcon, this.Spell);
                String path = c.autoSaveClass.AutoSavePath + System.IO.Path.GetFileName(file);
                System.IO.File.Copy(file, path);
                c.AttachmentsControl.Attachments.Add(new Caldelin.Types.Attachment(path, AttachmentSource.LocalDisk));
                c.Show();
                c.Activate();
        }

        /// <summary>
        /// Every file under the folder, at any depth, is attached through CopyAllSubFiles before
        /// the window is shown.
        /// </summary>
        public void HandleFolder(String folder) {
            this.TrayIcon.BalloonTipText = "Attaching folder contents, please wait.";
            TrayIcon.ShowBalloonTip(5000);

            if (!this.CheckServerConfigured()) { 
				return;
			}

                Compose c = new Compose(this.TrayIcon, this.Spell);
                this.CopyAllSubFiles(c, folder);
                c.Show();
                c.Activate();
        }

        /// <summary>
        /// SCLoad and DoEvents run before OpenFromFileClicked, so the window is loaded before the
        /// file's content is applied.
        /// </summary>
        public void HandleTipFile(String file) {
            this.TrayIcon.BalloonTipText = "Opening TIP file, please wait.";
            TrayIcon.ShowBalloonTip(5000);
            
            if (!this.CheckServerConfigured()) { 
				return;
			}

                Compose c = new Compose(this.TrayIcon, this.Spell);
                c.SCLoad();
                Application.DoEvents();
                c.OpenFromFileClicked(file);

                c.Show();
                c.Activate();
                WindowUtil.SetForegroundWindow(c.Handle);
        }

        /// <summary>
        /// Shows no balloon. The files are attached and the window is shown first, and only then
        /// does a non-null sourceUrl start BeginPublish with attachments.
        /// </summary>
        private void HandlePublish(String title, String content, String sourceUrl, String[] files) {
			if (! this.CheckServerConfigured()) { 
				return;
			}

			Compose c = new Compose(this.TrayIcon, this.Spell);
			c.Title = title;
			c.AttachmentsControl.Attachments.Add(files, AttachmentSource.Publish);
			c.Show();
			c.Activate();
			WindowUtil.SetForegroundWindow(c.Handle);
			if (sourceUrl != null) {
				c.PublishContext.BeginPublish(sourceUrl, PublishType.WithAttachment);
			}
        }

		/// <summary>
		/// Works in three stages. A datakey parameter swaps the URL for one rebuilt from data
		/// stored on the default server. The switch then checks what each path needs and returns
		/// early on failure, and it throws for unknown paths. Finally the if chain acts on the
		/// path. Only "configure" is completed inside the switch.
		/// </summary>
		private void HandleUrl(RemoteUrl url) {

			try {
				String dkey = url["datakey"];
				if (dkey != null) {
					String data = ConfigurationManager.DefaultServer.Configuration.ServerAPI.GetStoredData(dkey);
					url = new RemoteUrl(data, true);
				}
			} catch (Exception) {}

			switch (url.Path) {
				case "new":
				case "newentry":
					if (!this.IsRegisteredServer(url)) {
						return;
					}
					break;

				case "configure":
					if (this.IsMissingServer(url)) {
						return;
					}
					// The dialog receives a copy of the server's configuration; when a servername
					// parameter is given, the copy's Name is replaced before the dialog opens.
					ServerConfig serverConfig = url.Server.Configuration.GetCopy();
					String name = url["servername"];
					if (name != null) {
						serverConfig.Name = name;
					}
					ServerConfigDialog dlg = new ServerConfigDialog(url.Server, serverConfig, true);
					dlg.Show();
					dlg.Activate();
					WindowUtil.SetForegroundWindow(dlg.Handle);
					return;

				case "comment":
					this.TrayIcon.BalloonTipText = "Preparing your comment, please wait.";
					TrayIcon.ShowBalloonTip(5000);
					 if (!this.IsRegisteredServer(url)) {
						 return;
					 }
					 break;

				case "email":
					if (!IsRegisteredServer(url)) {
						return;
					}
					break;

				case "edit":
					if (!this.IsRegisteredServer(url)) {
						return;
					}
					 break;

				case "publish":
					 // Unlike the other paths, "publish" needs only some configured server, not a
					 // registered url.Server; it falls through to the final block.
					 if (Caldelin.Config.ConfigurationManager.ServerConfigs.Count == 0) {
						 RuntimeContext.ShowSettingsDialog(false);
						 return;
					 }
					 break;

				default:
					 throw new CaldelinException("Unrecognized RemoteURL", "RemoteURL: " + url.ToString());
			}

			if (url.Path == "new" || url.Path == "newentry") {
				this.TrayIcon.BalloonTipText = "Preparing your New Article, please wait.";
				TrayIcon.ShowBalloonTip(5000);
				Compose c = new Compose(url.Server, this.TrayIcon, this.Spell);
				c.Title = url["title"];
				String proj = url["proj"];
				// The proj parameter is optional; without it Project is set to null.
				c.Project = (proj != null) ? new Project(url.Server, proj) : null;

				c.Show();
				c.Activate();
				WindowUtil.SetForegroundWindow(c.Handle);
				return;
			}

			if (url.Path == "comment") {
				 Compose c = new Compose(url.Server, url.ActionTarget, this.TrayIcon, this.Spell);
				 String title = url["title"];
				 // A missing or blank title is fetched from the server for the action target and
				 // gets a "re: " prefix unless it already starts with it in any case. For example,
				 // "Budget" becomes "re: Budget", while "RE: Budget" is left unchanged.
				 if (title == null || title.Trim().Length == 0) {
					 title = url.Server.Configuration.ServerAPI.GetTitle(url.ActionTarget);
					 if (title != null && title.Trim().Length > 0 && !title.ToLower().StartsWith("re: ")) {
						 title = "re: " + title;
					 }
				 }
				 c.Title = title;
				 c.pubData = new PublishData(url["content"], PublishSource.Comment);
				 c.Show();
				 c.Activate();
				 WindowUtil.SetForegroundWindow(c.Handle);
				return;
			}

            if (url.Path == "email") {
                OutlookMessage message = new OutlookMessage(url);
                message.Display();
                return;
			}

			if (url.Path == "edit") {
				String target = url.ActionTarget;
				this.TrayIcon.BalloonTipText = "Preparing your article, please wait.";
				TrayIcon.ShowBalloonTip(5000);
				// With no action target the method returns without a window or any message.
				if (target != null) {
					try {
						Entry entry = url.Server.Configuration.ServerAPI.GetEntryForEdit(target, EditFormat.Native);
						if (entry != null) {
							Compose c = new Compose(url.Server, entry.CommentTarget, target, entry.Project, this.TrayIcon, this.Spell);
							c.SCLoad();
							c.fromEdit = true;
							Application.DoEvents();
							c.PublishContext.Labels.SelectedLabels = Caldelin.Types.Label.String2Labels(entry.Project, entry.Labels);
							c.AttachmentsControl.Attachments = entry.Attachments;
							c.Title = entry.Title;
							String entryUrl = url.Url;
							if (url.Server.Configuration.AdvancedMapping != null && url.Url.Contains(url.Server.Configuration.AdvancedMapping)) {
								entryUrl = url.Url.Replace(url.Server.Configuration.AdvancedMapping, url.Server.Configuration.Address);
							}
							c.pubData = new PublishData(entry.Body, PublishSource.Edit, entryUrl);
							c.pctx.AttachOriginal = true;
							c.Labels = entry.Labels;

							c.Show();
							c.Activate();
							WindowUtil.SetForegroundWindow(c.Handle);
						} else {
							WindowUtil.SetForegroundWindow(Instance.Handle);
							MessageBox.Show(Instance, "Sorry, but you cannot edit " + target + ".", "Edit Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
						}
					} catch (Exception e) {
						WindowUtil.SetForegroundWindow(Instance.Handle);
						MessageBox.Show(Instance, e.Message, "Cannot Edit " + target, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
					}
				}
				return;
			}

			// Only the "publish" path reaches here, since every other valid path returns above.
			// The page address comes from the url parameter.
			this.TrayIcon.BalloonTipText = "Preparing your article, please wait.";
			TrayIcon.ShowBalloonTip(5000);
			String pageUrl = url["url"];
			var wi = WindowUtil.GetForegroundWindowInfo();    
			Compose c2 = new Compose(this.TrayIcon, this.Spell);
			c2.pubData = new PublishData("", PublishSource.IE, pageUrl);
            c2.SCLoad();
            Application.DoEvents();
            c2.Show();
            c2.Activate();
            WindowUtil.SetForegroundWindow(c2.Handle);
			// Attach-original comes from the original parameter, with false used as the fallback
			// value.
			c2.PublishContext.AttachOriginal = Convert2.ToBool(url["original"], false);
		}

        private void HandleIE(String title, String url, String body, bool attachOrig) { 
            this.TrayIcon.BalloonTipText = "Publishing from Internet Explorer, please wait.";
            TrayIcon.ShowBalloonTip(5000);

            if (!this.CheckServerConfigured()) { 
				return;
			}

                Compose c = new Compose(this.TrayIcon, this.Spell);
                c.pubData = new PublishData(body, PublishSource.IE, url);
                c.SCLoad();
                Application.DoEvents();
                c.Show();
                c.Activate();
                c.Title = title;
                c.PublishContext.AttachOriginal = attachOrig;
                WindowUtil.SetForegroundWindow(c.Handle);
        }

		/// <summary>
		/// Goes through HideSplashScreen, which hides the form and clears the timer field, before
		/// the capture starts.
		/// </summary>
		private void HandleScreenCapture() {
			this.TrayIcon.BalloonTipText = "Preparing Screen Capture, please wait.";
			TrayIcon.ShowBalloonTip(5000);
            this.HideSplashScreen(null);
			this.DoScreenCapture();
		}

        /// <summary>
        /// Files at the current level are attached first, and then each subfolder is walked
        /// depth-first, so the result is one flat attachment list.
        /// </summary>
        private void CopyAllSubFiles(Compose c, string Folder) {
            String[] files = System.IO.Directory.GetFiles(Folder);
            String[] subdirectoryEntries = System.IO.Directory.GetDirectories(Folder);

            foreach (String file in files) {
                // Subfolders may hold files of the same name; each copy gets a free name.
                String path = c.autoSaveClass.CopyToAutoSaveFolder(file);
                c.AttachmentsControl.Attachments.Add(new Caldelin.Types.Attachment(path, AttachmentSource.LocalDisk));
            }
            foreach (String s in subdirectoryEntries) {
                CopyAllSubFiles(c, s);
            }
        }
        /// <summary>
        /// Like OpenScreenCapture, this returns a new delegate on each read.
        /// </summary>
        public ShowSettings ShowSettings {
			get {
				return new ShowSettings(this.HandleShowSettings);
			}
        }

		private void HandleShowSettings() {
			RuntimeContext.ShowSettingsDialog();
		}

		/// <summary>
		/// The steps run in a fixed order. The UI culture is set first, then InitializeComponent
		/// creates the controls that all later steps use. After that come the version text, event
		/// wiring, the server menu, module installs, hot keys and the optional spell checker.
		/// </summary>
		public SplashScreen(SplashScreenArgs args)
		{
			try {
				// The UI culture comes from the stored Locale setting, falling back to the current
				// culture; an invalid name is logged and the culture stays as it was.
				String defLocale = Thread.CurrentThread.CurrentCulture.ToString();
				String locale = SimpleProperties.LoadString(ConfigurationManager.AppConfig, "Locale", defLocale);
				Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(locale);
			} catch (Exception e) {
				String[] s = new String[6];
				s[0] = "Exception thrown: ";
				s[1] = e.ToString();
				s[2] = " Message is: ";
				s[3] = e.Message;
				s[4] = " StackTrace is: ";
				s[5] = e.StackTrace;
				DebugLog.Write(s[0] + s[1] + s[2] + s[3] + s[4] + s[5]);
			}

			InitializeComponent();
			
			//remove folder older than 7 days here!
			DeleteFoldersOlderThanSevenDays();
			
			TrayIcon.DoubleClick += new EventHandler(this.TrayIcon_DoubleClick);

			
			String systemInfo = RuntimeContext.SystemInfo;
			// Drops everything up to the "Application.ProductVersion:" marker plus one more
			// character, then cuts at the first newline. For example,
			// "...Application.ProductVersion: 3.1.2\nOS..." leaves "3.1.2".
			systemInfo = systemInfo.Remove(0, (systemInfo.IndexOf("Application.ProductVersion:") + 28));
			systemInfo = systemInfo.Remove(systemInfo.IndexOf("\n"));
			ConfigurationManager.AppVersion = systemInfo;
			VersionLabel.Text = systemInfo;

            // With NoSplash the form starts minimized; the tray icon is still shown.
            if (args.NoSplash) {
				this.WindowState = FormWindowState.Minimized;
            }

			// The same handler serves Load and Activated; handledLoad makes its body run once.
			this.Load += new EventHandler(this.SplashScreen_Load);
			this.Activated += new EventHandler(this.SplashScreen_Load);
			
			this.args_ = args;

			// A copy of the application config that records this executable's path is published as
			// NewAppConfig; the current AppConfig object is not modified.
			AppConfig appConfig = ConfigurationManager.AppConfig.GetCopy();
			appConfig.tip3EXE = Application.ExecutablePath;
			ConfigurationManager.NewAppConfig = appConfig;
			
			// The server submenu is built under Choose Server; picking an entry makes that server
			// the default through ServerMenuClicked.
			this.servermenu_ = new NewServerMenu(this.ChooseServer, 0);
			servermenu_.ServerClicked += new NewServerClickedHandler(this.ServerMenuClicked);

			// Errors while filling the server list are logged so the form can still start.
			try {
			this.UpdateServerList(ConfigurationManager.ServerConfigs);
                if (ConfigurationManager.DefaultServer != null)
                MenuSearch.Text = "&Search " + ConfigurationManager.DefaultServer.Name + "...";
			} catch (Exception e) {
				DebugLog.Write("Error in InstantPublisher3.SplashScreen()" + e.ToString());			
			}
			
			// These subscriptions keep the server submenu and the search item in step with later
			// configuration changes.
			ConfigurationManager.ServersChanged += UpdateServerList;
			ConfigurationManager.DefaultServerChanged += HandleDefaultServerChanged;

            // Modules flagged InstallAtLaunch are installed at startup when not already installed.
            IModule[] plugins = ConfigurationManager.Modules;
            foreach (IModule plugin in plugins) {
                if (plugin.InstallAtLaunch && !plugin.IsInstalled()) {
                    plugin.Install();
                }
            }
			
			this.TrayIcon.ContextMenuStrip.Opening += ContextMenuStrip_Opening;
			
            // Ctrl+Alt+S captures the screen, Ctrl+Alt+N opens a new entry, Ctrl+Alt+P publishes
            // the foreground window, and Ctrl+Alt+Shift+P publishes it with the original attached.
            HotKeys.RegisterGlobalHotKey(Caldelin.Util.KeyModifiers.Alt | Caldelin.Util.KeyModifiers.Control, 
            		Keys.S, DoScreenCapture);
            HotKeys.RegisterGlobalHotKey(Caldelin.Util.KeyModifiers.Alt | Caldelin.Util.KeyModifiers.Control, 
            		Keys.N, NewEntry);
			HotKeys.RegisterGlobalHotKey(Caldelin.Util.KeyModifiers.Alt | Caldelin.Util.KeyModifiers.Control, 
            		Keys.P, DoPublish_NO_Original);
			HotKeys.RegisterGlobalHotKey(Caldelin.Util.KeyModifiers.Alt | Caldelin.Util.KeyModifiers.Control | Caldelin.Util.KeyModifiers.Shift, 
            		Keys.P, DoPublish_WITH_Original);
			
			IAppConfig config = ConfigurationManager.AppConfig;

			// Spell is created only when AutoSpell is enabled; otherwise it stays null and every
			// Compose receives null.
			if (SimpleProperties.LoadBool(config, "AutoSpell", false)) {
				this.Spell = new AutoSpell();
			}
		}
		
		/// <summary>
		/// Runs on a timer thread when fired by splashTimer_, so Hide is marshalled to the UI
		/// thread with Invoke; it is also called directly from HandleScreenCapture.
		/// </summary>
		private void HideSplashScreen(object o) {
			this.Invoke(new VoidDelegate(this.Hide));
			// Set to null to signal that we ran. I think it's safe to do this from
			// this thread.
			this.splashTimer_ = null;
		}
		
		/// <summary>
		/// The first call opens the settings dialog when no server exists and, if
		/// NewEditorOnStartup is 1, opens an editor with fixed sample content. It then starts the
		/// one-shot hide timer.
		/// </summary>
		private void SplashScreen_Load(Object sender, EventArgs e) {
			if (!this.handledLoad) {
				this.handledLoad = true;

				if (ConfigurationManager.ServerConfigs.Count == 0) {
					RuntimeContext.ShowSettingsDialog(true);
				}

	            if (SimpleProperties.LoadInt(ConfigurationManager.AppConfig, "NewEditorOnStartup", 0) == 1) {
					SplashScreen.splashScreen_.NewEntry("Initilialize with <i><b><a href=\"http://vendor.example\">some content</a></b></i> (see SplashScreen.cs)");
	            }

				this.splashTimer_ = new System.Threading.Timer(new TimerCallback(this.HideSplashScreen),
											  null,
											  SPLASH_SHOW_MILLIS, 
											  Timeout.Infinite);
			}
		}

		/// <summary>
		/// The UI thread is single-threaded apartment, as Windows Forms requires.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			try {
				// The constructor runs before SetupServer; a SocketException from either is caught
				// below.
				SplashScreen.splashScreen_ = new SplashScreen(new SplashScreenArgs(args));
				RemoteManager.SetupServer(SplashScreen.splashScreen_);
				Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(splashScreen_.OnThreadException);
				AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

				// The protocol handler is installed unless the caldelinpublish setting is stored
				// as false.
				if (SimpleProperties.LoadBool(ConfigurationManager.AppConfig, "caldelinpublish", true)) {
					ProtocolHandler handler = new ProtocolHandler();
					handler.Install();
				}

				Application.Run(splashScreen_);
			} catch (System.Net.Sockets.SocketException) {
					// As on exit: Mono would remove the tray icon only after the X connection went.
					splashScreen_.TrayIcon.Visible = false;
					// This message is shown when the remote port is already taken, which the text
					// links to a second running instance.
					MessageBox.Show("A socket used by this application (" +
								    ConfigurationManager.AppConfig.RemotePort + ") is already in use.\n\n" +
								    "This usually indicates that the application is already running.\n\n" +
								    "Please check to make sure that you are only running one instance\n" +
									"of the " + Application.ProductName + ".",
									Application.ProductName,
									MessageBoxButtons.OK, MessageBoxIcon.Warning);
			} catch (Exception e) {
				// Any other startup failure is reported, and Main then returns without running the
				// message loop.
				RuntimeContext.ReportException(e);
			}
		}

		/// <summary>
		/// Returns false and opens the settings dialog when no server configuration exists;
		/// otherwise returns true.
		/// </summary>
		private bool CheckServerConfigured() {
			if (ConfigurationManager.ServerConfigs.Count == 0) {
                Caldelin.RuntimeContext.ShowSettingsDialog(false);
				return false;
   			}
			return true;
		}

		/// <summary>
		/// Keeps the search item's label and the server submenu's state in line with the new
		/// default server.
		/// </summary>
		private void HandleDefaultServerChanged(Caldelin.Types.Server defaultServer) {
			MenuSearch.Text = "&Search " + defaultServer.Name + "...";
			servermenu_.UpdateState(defaultServer);
		}

		/// <summary>
		/// The search item is hidden when there is no default server, which keeps MenuSearch_Click
		/// from running without one.
		/// </summary>
		private void UpdateServerList(IList list) {
			servermenu_.UpdateServers(list, ConfigurationManager.DefaultServer, "splash");
			MenuSearch.Visible = ConfigurationManager.DefaultServer != null;
		}

		/// <summary>
		/// Returns true only for a known, registered server. A missing server gets
		/// IsMissingServer's message, and an unregistered one gets a Yes/No prompt that can open
		/// settings; both return false.
		/// </summary>
		private bool IsRegisteredServer(RemoteUrl url) {
			if (this.IsMissingServer(url)) {
				return false;
			}
			if (!url.Server.IsRegistered) {
				WindowUtil.SetForegroundWindow(Instance.Handle);
				DialogResult result = MessageBox.Show("The server identified itself with the following:\n\n" +
										"address: " + url.Server.Configuration.Address + "\n" +
										"port: " + url.Server.Configuration.Port + "\n" +
										"user: " + url.Server.Configuration.Username +
										"\n\nYou are not currently configured to use this account.\nWould you like to go to Settings now?",
										"Unknown Server", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
				if (result == DialogResult.Yes) {
					RuntimeContext.ShowSettingsDialog(false);
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns true, after telling the user the server name must be set, when the URL named no
		/// known server.
		/// </summary>
		private bool IsMissingServer(RemoteUrl url) {
			bool badServer = (url.Server == null);
			if (badServer) {
				WindowUtil.SetForegroundWindow(Instance.Handle);
				MessageBox.Show(Instance, "Some features of the " + Application.ProductName + "\n" +
										"require that the Server Name for your Caldelin Server\n" +
										"be specified.\n\n" +
										"This setting can be found on the Server Setup | Network page\n" +
										"of the Caldelin Server.\n\n" +
										"Please try this operation again once the Server Name\n" +
										"has been specified.", "Server Name not specified on Caldelin Server", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			return badServer;
		}

		/// <summary>
		/// Disposes the designer container, which owns the tray icon and its menu, before the base
		/// form.
		/// </summary>
		protected override
		    void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashScreen));
			this.TrayIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.TrayIconMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.PublishSelection = new System.Windows.Forms.ToolStripMenuItem();
			this.PublishOriginal = new System.Windows.Forms.ToolStripMenuItem();
			this.PublishSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.ScreenCaptureMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuNewEntry = new System.Windows.Forms.ToolStripMenuItem();
			this.OpenContext = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuSearch = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.ChooseServer = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.MenuSettings = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuExit = new System.Windows.Forms.ToolStripMenuItem();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.SplashPicture = new System.Windows.Forms.PictureBox();
			this.HotKeys = new Caldelin.Util.GlobalHotKeys();
			this.VersionLabel = new System.Windows.Forms.Label();
			this.CloseImage = new System.Windows.Forms.PictureBox();
			this.TrayIconMenu.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.SplashPicture)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.CloseImage)).BeginInit();
			this.SuspendLayout();
			// 
			// TrayIcon
			// 
			this.TrayIcon.ContextMenuStrip = this.TrayIconMenu;
			this.TrayIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("TrayIcon.Icon")));
			this.TrayIcon.Text = "Caldelin Instant Publisher v3";
			this.TrayIcon.Visible = true;
			this.TrayIcon.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TrayIcon_MouseMove);
			this.TrayIcon.Click += new System.EventHandler(this.TrayIcon_Click);
			this.TrayIcon.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TrayIcon_MouseUp);
			this.TrayIcon.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TrayIcon_MouseDown);
			// 
			// TrayIconMenu
			// 
			this.TrayIconMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PublishSelection,
            this.PublishOriginal,
            this.PublishSeparator,
            this.MenuNewEntry,
            this.OpenContext,
            this.ScreenCaptureMenu,
            this.MenuSearch,
            this.menuItem2,
            this.ChooseServer,
            this.menuItem1,
            this.MenuSettings,
            this.MenuExit});
			this.TrayIconMenu.Name = "TrayIconMenu";
			this.TrayIconMenu.Size = new System.Drawing.Size(255, 242);
			// 
			// PublishSelection
			// 
			this.PublishSelection.Name = "PublishSelection";
			this.PublishSelection.Size = new System.Drawing.Size(254, 22);
			this.PublishSelection.Text = "Publish Selection to Caldelin...";
			this.PublishSelection.Click += new System.EventHandler(this.PublishSelection_Click);
			// 
			// PublishOriginal
			// 
			this.PublishOriginal.Name = "PublishOriginal";
			this.PublishOriginal.Size = new System.Drawing.Size(254, 22);
			this.PublishOriginal.Text = "Publish to Caldelin with Original...";
			this.PublishOriginal.Click += new System.EventHandler(this.PublishOriginal_Click);
			// 
			// PublishSeparator
			// 
			this.PublishSeparator.Name = "PublishSeparator";
			this.PublishSeparator.Size = new System.Drawing.Size(251, 6);
			// 
			// ScreenCaptureMenu
			// 
			this.ScreenCaptureMenu.Name = "ScreenCaptureMenu";
			this.ScreenCaptureMenu.Size = new System.Drawing.Size(254, 22);
			this.ScreenCaptureMenu.Text = "Screen Capture...";
			this.ScreenCaptureMenu.Click += new System.EventHandler(this.ScreenCaptureMenu_Click);
			// 
			// MenuNewEntry
			// 
			this.MenuNewEntry.Name = "MenuNewEntry";
			this.MenuNewEntry.Size = new System.Drawing.Size(254, 22);
			this.MenuNewEntry.Text = "New Caldelin Entry...";
			this.MenuNewEntry.Click += new System.EventHandler(this.MenuNewEntry_Click);
			// 
			// OpenContext
			// 
			this.OpenContext.Name = "OpenContext";
			this.OpenContext.Size = new System.Drawing.Size(254, 22);
			this.OpenContext.Text = "Open";
			this.OpenContext.Click += new System.EventHandler(this.OpenContext_Click);
			// 
			// MenuSearch
			// 
			this.MenuSearch.Name = "MenuSearch";
			this.MenuSearch.Size = new System.Drawing.Size(254, 22);
			this.MenuSearch.Text = "Search...";
			this.MenuSearch.Click += new System.EventHandler(this.MenuSearch_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Name = "menuItem2";
			this.menuItem2.Size = new System.Drawing.Size(251, 6);
			// 
			// ChooseServer
			// 
			this.ChooseServer.Name = "ChooseServer";
			this.ChooseServer.Size = new System.Drawing.Size(254, 22);
			this.ChooseServer.Text = "Choose Server";
			// 
			// menuItem1
			// 
			this.menuItem1.Name = "menuItem1";
			this.menuItem1.Size = new System.Drawing.Size(251, 6);
			// 
			// MenuSettings
			// 
			this.MenuSettings.Name = "MenuSettings";
			this.MenuSettings.Size = new System.Drawing.Size(254, 22);
			this.MenuSettings.Text = "Settings...";
			this.MenuSettings.Click += new System.EventHandler(this.MenuSettings_Click);
			// 
			// MenuExit
			// 
			this.MenuExit.Name = "MenuExit";
			this.MenuExit.Size = new System.Drawing.Size(254, 22);
			this.MenuExit.Text = "Exit";
			this.MenuExit.Click += new System.EventHandler(this.MenuExit_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.groupBox1.Controls.Add(this.SplashPicture);
			this.groupBox1.Controls.Add(this.HotKeys);
			this.groupBox1.Controls.Add(this.VersionLabel);
			this.groupBox1.Controls.Add(this.CloseImage);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox1.Location = new System.Drawing.Point(8, 4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(280, 200);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			// 
			// SplashPicture
			// 
			this.SplashPicture.Image = global::InstantPublisher3.Properties.Resources.tip_3_solid;
			this.SplashPicture.Location = new System.Drawing.Point(20, 52);
			this.SplashPicture.Name = "pictureBox1";
			this.SplashPicture.Size = new System.Drawing.Size(244, 100);
			this.SplashPicture.TabIndex = 9;
			this.SplashPicture.TabStop = false;
			// 
			// HotKeys
			// 
			this.HotKeys.Location = new System.Drawing.Point(8, 180);
			this.HotKeys.Name = "HotKeys";
			this.HotKeys.Size = new System.Drawing.Size(16, 16);
			this.HotKeys.TabIndex = 8;
			this.HotKeys.Visible = false;
			// 
			// VersionLabel
			// 
			this.VersionLabel.ForeColor = System.Drawing.Color.MidnightBlue;
			this.VersionLabel.Location = new System.Drawing.Point(176, 176);
			this.VersionLabel.Name = "VersionLabel";
			this.VersionLabel.Size = new System.Drawing.Size(96, 16);
			this.VersionLabel.TabIndex = 5;
			this.VersionLabel.Text = "0.0.11";
			this.VersionLabel.TextAlign = System.Drawing.ContentAlignment.BottomRight;
			// 
			// CloseImage
			// 
			this.CloseImage.Cursor = System.Windows.Forms.Cursors.Hand;
			this.CloseImage.Image = ((System.Drawing.Image)(resources.GetObject("CloseImage.Image")));
			this.CloseImage.Location = new System.Drawing.Point(264, 12);
			this.CloseImage.Name = "CloseImage";
			this.CloseImage.Size = new System.Drawing.Size(11, 11);
			this.CloseImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.CloseImage.TabIndex = 4;
			this.CloseImage.TabStop = false;
			this.CloseImage.Click += new System.EventHandler(this.CloseImage_Click);
			// 
			// SplashScreen
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.ClientSize = new System.Drawing.Size(295, 212);
			this.ControlBox = false;
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "SplashScreen";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Caldelin Instant Publisher v3";
			this.TrayIconMenu.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.SplashPicture)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.CloseImage)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		public static SplashScreen Instance {
			get { return SplashScreen.splashScreen_; }
		}

		/// <summary>
		/// Exceptions on the UI thread are reported, and the message loop keeps running.
		/// </summary>
		private void OnThreadException(object sender, System.Threading.ThreadExceptionEventArgs e) {
			RuntimeContext.ReportException(e.Exception);
		}

		/// <summary>
		/// Logs the message, stack trace, inner exception, source and target site as one
		/// concatenated string. The finally block always calls Application.Exit, even when the
		/// exception object cannot be cast.
		/// </summary>
		private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e) {
			try {
				Exception ex = (Exception)e.ExceptionObject;
				Object[] s = new Object[10];
				s[0] = "Message:";
				s[1] = ex.Message;
				s[2] = "Stack Trace ";
				s[3] = ex.StackTrace;
				s[4] = "inner exception "; 
				s[5] = ex.InnerException;
				s[6] = "The source was ";
				s[7] = ex.Source;
				s[8] = "The target site was";
				s[9] = ex.TargetSite;
				DebugLog.Write(String.Concat(s));
			} finally {
				Application.Exit();
			}
		}


		private void NewEntry() {
			this.NewEntry(null);
		}

		/// <summary>
		/// Launch the compose window, if we have servers configured.
		/// If we have no servers configured, show the settings dialog.
		/// After the settings dialog has been dismissed, check again to see
		/// if we have servers, and launch the authoring client if we do.
		/// </summary>
		private void NewEntry(String content) {

			if (ConfigurationManager.ServerConfigs.Count == 0) {
				RuntimeContext.ShowSettingsDialog(true);
			}

			if (ConfigurationManager.ServerConfigs.Count > 0) {
				this.TrayIcon.BalloonTipText = "Preparing your New Article, please wait.";
				TrayIcon.ShowBalloonTip(5000);
                Stopwatch sw = new Stopwatch();
                sw.Start();
				Compose c = new Compose(this.TrayIcon, this.Spell);
                c.Show();
                c.Activate();
                c.Focus();
                // Content is applied after the window is shown and focused; null leaves the
                // editor's initial content as it is.
                if (content != null) {
                    c.Content = content;
                }
			}
		}

		/// <summary>
		/// After the settings dialog the server count is checked again, so a capture proceeds only
		/// if the user added a server.
		/// </summary>
		private void DoScreenCapture() {
            bool proceed = true;
            if (ConfigurationManager.ServerConfigs.Count == 0) {
	    		RuntimeContext.ShowSettingsDialog(true);
	    		proceed = ConfigurationManager.ServerConfigs.Count > 0;
		    }
			
		    if (proceed) {
		    	Compose c = new Compose(this.TrayIcon, this.Spell);
		    	c.DoScreenCapture(Screen.PrimaryScreen, true);
		    	c.Show();
		    	c.Activate();
			}
		}

		/// <summary>
		/// The publish items are shown only when the last tracked window is of type WORD; every
		/// other case, including none, hides them. The Open submenu is rebuilt on each opening, and
		/// each recent item is wired to RecentFileClicked. Errors in that rebuild are ignored.
		/// </summary>
		void ContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{  
		    if (((this.lastWindow_ != null) && (this.lastWindow_.Type == WindowType.IE))){
		    	//hide the publish options
		    	this.PublishSelection.Visible = false;
		    	this.PublishOriginal.Visible = false;
		    	this.PublishSeparator.Visible = false;
			    	  	
		    } else if ((this.lastWindow_ != null) && (this.lastWindow_.Type == WindowType.WORD)){
		    	//Show options to publish
		    	this.PublishSelection.Visible = true;
		    	this.PublishOriginal.Visible = true;
		    	this.PublishSeparator.Visible = true;
		    	
		    } else {
		    	
		    	if ((this.lastWindow_ != null) && (this.lastWindow_.Type == WindowType.UNKNOWN)) {
		    		//hide the publish options
			    	this.PublishSelection.Visible = false;
			    	this.PublishOriginal.Visible = false;
			    	this.PublishSeparator.Visible = false;
		    		
		    	} else {
		    		//hide the publish options
			    	this.PublishSelection.Visible = false;
			    	this.PublishOriginal.Visible = false;
			    	this.PublishSeparator.Visible = false;
		    	}
		    }
		    
		    //remove all recently closed files and update the list again. This will guarantee that the ones that exist are being shown
			//open recent
			try {
				this.OpenContext.DropDownItems.Clear();
				OpenRecent.AddToContext(OpenContext);
				foreach (ToolStripMenuItem openrecent in OpenContext.DropDownItems) {
					openrecent.Click += new System.EventHandler(this.RecentFileClicked);
				}
				
			} catch (Exception ex) {
				ex.ToString();
			}
			
		}

		private void TrayIcon_DoubleClick(Object sender, EventArgs e) {
			this.NewEntry();
		}

		/// <summary>
		/// Records the foreground window unless it is the taskbar, the listed Windows Forms window
		/// class, or this tray menu, so the window the user came from stays remembered.
		/// </summary>
		private void TrayIcon_MouseMove(Object sender, MouseEventArgs e) {
			if (this.trackWindow_) {
				WindowInfo wi = WindowUtil.GetForegroundWindowInfo();
				if (wi != null && 
					wi.Class != "Shell_TrayWnd" && 
					wi.Class != "WindowsForms10.Window.0.app1" && 
					wi.HWnd != this.TrayIcon.ContextMenuStrip.Handle) {
					this.lastWindow_ = wi;
					if (this.lastWindow_.Type == WindowType.IE || this.lastWindow_.Type == WindowType.WORD) {
						this.lastKnownWindow_ = this.lastWindow_;
					}
				}
				wi = null;
			}
		}

		private void TrayIcon_MouseDown(Object sender, MouseEventArgs e) {
			this.trackWindow_ = false;
		}

		private void TrayIcon_Click(Object sender, EventArgs e) {
			this.trackWindow_ = true;
		}

		private void TrayIcon_MouseUp(Object sender, MouseEventArgs e) {
			this.trackWindow_ = true;
		}

		private void MenuExit_Click(Object sender, EventArgs e) {
			// Mono removes a still visible tray icon only in its finalizer, after the X connection
			// has gone, which ends the exit with an exception or a hang.
			this.TrayIcon.Visible = false;
			this.Close();
		}

		private void PublishSelection_Click(Object sender, EventArgs e) {
			this.Publish_Click(false);
		}

		private void PublishOriginal_Click(Object sender, EventArgs e) {
			this.Publish_Click(true);
		}

		/// <summary>
		/// Uses lastKnownWindow_ rather than lastWindow_, so the publish works even if other
		/// windows were tracked after the IE or WORD window.
		/// </summary>
		private void Publish_Click(bool attachOriginal) {
			if (this.lastKnownWindow_ != null && this.lastKnownWindow_.Type == WindowType.IE) {
				this.PublishWindow(this.lastKnownWindow_, attachOriginal);

			} else if (this.lastKnownWindow_ != null && this.lastKnownWindow_.Type == WindowType.WORD) {
				this.PublishWindow(this.lastKnownWindow_, attachOriginal);

			} else {
				MessageBox.Show("Sorry, we lost the Window that had your selection.", "Lost Selection", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		private void MenuSettings_Click(Object sender, EventArgs e) {
			Caldelin.RuntimeContext.ShowSettingsDialog();
		}

		private void CloseImage_Click(Object sender, System.EventArgs e) {
			this.Hide();
		}

		private void ScreenCaptureMenu_Click(Object sender, System.EventArgs e) {
			this.DoScreenCapture();
		}

		private void MenuNewEntry_Click(Object sender, System.EventArgs e) {
			this.NewEntry();
		}

        /// <summary>
        /// Browser to the search in search that is configured in the preferences
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuSearch_Click(Object sender, System.EventArgs e) {
        	// Opens the default server's URL with "/rs/search" appended in the browser.
        	RuntimeContext.LaunchInBrowser(ConfigurationManager.DefaultServer.Configuration.Url + "/rs/search");
        }

        /// <summary>
        /// open a tip file chosen from the systemtray menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenContext_Click(Object sender, System.EventArgs e) {
            // Offers only .tip files; a cancelled dialog opens nothing.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "tip files (*.tip)|*.tip";
            dialog.FilterIndex = 1;
            
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                Compose c = new Compose(this.TrayIcon, this.Spell);
                c.SCLoad();
                Application.DoEvents();
                c.OpenFromFileClicked(dialog.FileName);
                c.Show();
                c.Activate();
                WindowUtil.SetForegroundWindow(c.Handle);
            }
        }
        
        /// <summary>
        /// The sender is the recent-file item; a missing file is removed from the recent list
        /// instead of opened.
        /// </summary>
        private void RecentFileClicked(Object sender, System.EventArgs e) {
        	//check if file exists first
        	 if (System.IO.File.Exists(((TIP.MenuItem.OpenRecentMenuItem)sender).Path)) {
				Compose c = new Compose(this.TrayIcon, this.Spell);
				c.SCLoad();
				Application.DoEvents();
				c.OpenFromFileClicked(((TIP.MenuItem.OpenRecentMenuItem)sender).Path);
				c.Show();
				c.Activate();
				WindowUtil.SetForegroundWindow(c.Handle);
            } else {
            	MessageBox.Show("Sorry the file you have selected no longer exists. It will be removed from the list.");
            	OpenRecent.RemoveFromList(((TIP.MenuItem.OpenRecentMenuItem)sender).Path);
            }
        }

		private void ServerMenuClicked(Server server) {
			ConfigurationManager.DefaultServer = server;
		}

        private void DoPublish_WITH_Original()
        {
             this.DoPublish(true);
        }

        private void DoPublish_NO_Original()
        {
             this.DoPublish(false);
        }
        
        /// <summary>
        /// Uses the window that is in the foreground when the hot key fires, not the tracked tray
        /// window.
        /// </summary>
        private void DoPublish(bool attachOriginal) {
        	this.PublishWindow(Caldelin.Util.WindowUtil.GetForegroundWindowInfo(), attachOriginal);
        }

        /// <summary>
        /// With no server the settings dialog opens; a null window does nothing. The
        /// attach-original choice is set before BeginPublish runs.
        /// </summary>
        private void PublishWindow(WindowInfo wi, bool attachOriginal) {
			if (ConfigurationManager.ServerConfigs.Count == 0) {
                RuntimeContext.ShowSettingsDialog(false);
  	    		return;
   			}

            if (wi != null) {
                Compose c = new Compose(this.TrayIcon, this.Spell);
            	c.SCLoad();
				System.Windows.Forms.Application.DoEvents();
                c.PublishContext.AttachOriginal = attachOriginal;
                c.PublishContext.BeginPublish(wi, PublishType.SelectionPublish);
                c.Show();
                c.Activate();
            }
        }

        /// <summary>
        /// Each autosave subfolder created before midnight seven days ago is deleted along with its
        /// contents; newer subfolders are deleted only when empty. For example, on day 10 the
        /// cutoff is midnight at the start of day 3. Any exception ends the sweep silently.
        /// </summary>
        public void DeleteFoldersOlderThanSevenDays() {
        	try {
				if (System.IO.Directory.Exists(Paths.AutosavePath)) {
					String[] dirs = System.IO.Directory.GetDirectories(Paths.AutosavePath);
					foreach (String dir in dirs) {
						DateTime time = System.IO.Directory.GetCreationTime(dir);
						//delete all folders more than 7 days old
						if (time.CompareTo(DateTime.Today.Subtract(TimeSpan.FromDays(7))) < 0) {
							System.IO.Directory.Delete(dir, true);
						} else if (System.IO.Directory.GetFiles(dir).Length == 0 && System.IO.Directory.GetDirectories(dir).Length == 0) {
							//if the directory has no files and no directories in it (no autosave) delete it
							System.IO.Directory.Delete(dir, true);
						}
					}
				}
        	} catch (Exception) { }
        }
	}
}
