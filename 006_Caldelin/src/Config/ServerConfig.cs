/*
 * Keeps the connection settings for one server and persists them, along with cached project and
 * label lists, in the current user's registry. The constructor calls Load, which reads the
 * server's key from the current-user hive and falls back to the Users hive. Setting DefaultProject
 * calls Save, which writes every setting back, with the password encrypted. Project and label
 * lookups read the registry cache first and fall back to the SOAP API created lazily by ServerAPI,
 * writing the results back to the cache. Asynchronous refreshes use small handler objects that
 * write to the cache before notifying the caller.
 */
using System;
using System.Collections;
using Caldelin.Net;
using Caldelin.Types;
using Caldelin.Util;
using Caldelin.UI;
using Caldelin.CaldelinSOAP2;
using Microsoft.Win32;
using System.Security.Cryptography;

namespace Caldelin.Config
{
	/// <summary>Summary description for ServerConfig.
	/// </summary>
	public class ServerConfig : IServerConfig, ILabelCollection, IComparable
	{
		private Server server;
		private Project defaultProject;
		private string name;
		private string protocol;
		private string address;
		private int port;
        private int soapversion;
		private string username;
		private string password;
        private string advancedMapping;
		private AuthenticationMethod auth;
		private bool offline = false;
		private OfflineStatusChangedHandler offlineStatusChanged = null;
        private bool oscEnabled;
        /// <summary>
        /// Held only for the RsaKey property; nothing else in this class reads it.
        /// </summary>
        private RSAParameters rsaKey;
        /// <summary>
        /// Only the exact strings "ntlm" and "NTLM" map to NTLM; any other value, such as "Ntlm" or
        /// null, falls through to COOKIES.
        /// </summary>
        public static AuthenticationMethod string2auth(string auth)
		{
			switch ( auth )
			{
				case "ntlm" :
				case "NTLM" :
					return AuthenticationMethod.NTLM;

				default :
					return AuthenticationMethod.COOKIES;
			}
		}

		private IServerAPI api = null;

		public ServerConfig(Server server)
		{
			this.server = server;
			Load();
		}

		public ServerConfig GetCopy()
		{
			// MemberwiseClone shares all field references. The API is cleared so the copy builds
			// its own CaldelinSoapAPI, which is bound to the copy.
			ServerConfig copy = (ServerConfig) this.MemberwiseClone();
			copy.api = null;
			return copy;
		}

		/// <summary>
		/// Uses a lock-free compare-and-swap loop: a new delegate chain is built from the snapshot
		/// and published only if no other thread replaced the field meanwhile, otherwise it retries
		/// with the fresh value.
		/// </summary>
		public event OfflineStatusChangedHandler OfflineStatusChanged
		{
			add
			{
				OfflineStatusChangedHandler old;
				OfflineStatusChangedHandler result;

				do
				{
					old = offlineStatusChanged;
					OfflineStatusChangedHandler combined = (OfflineStatusChangedHandler) Delegate.Combine(old, value);
					result = System.Threading.Interlocked.CompareExchange<OfflineStatusChangedHandler>(ref offlineStatusChanged, combined, old);
				}
				while (result != old);
			}
			remove
			{
				OfflineStatusChangedHandler old;
				OfflineStatusChangedHandler result;

				do
				{
					old = offlineStatusChanged;
					OfflineStatusChangedHandler removed = (OfflineStatusChangedHandler) Delegate.Remove(old, value);
					result = System.Threading.Interlocked.CompareExchange<OfflineStatusChangedHandler>(ref offlineStatusChanged, removed, old);
				}
				while (result != old);
			}
		}


		public bool Offline
		{
			get
			{
				return offline;
			}
			// Handlers run on every assignment, even when the value does not change, and receive
			// the new offline flag.
			set
			{
				offline = value;
				if ( offlineStatusChanged != null )
				{
					offlineStatusChanged(this.offline);
				}
			}
		}
		


		/// <summary>
		/// CACHED reads only the cache; ASYNC returns the cache at once and refreshes in the
		/// background; SYNC asks the server first and falls back to the cache. An empty cache in
		/// CACHED or ASYNC mode forces a synchronous server call. For example, ASYNC with nothing
		/// cached behaves like SYNC, so notify runs before the method returns.
		/// </summary>
		public Project[] GetProjects(ProjectPermission permission,
			RefreshMode refresh, ProjectsRefreshed notify)
		{
			bool refreshProjects = refresh != RefreshMode.CACHED;
			bool async = refresh == RefreshMode.ASYNC;
			Project[] projects = null;
			// SYNC skips this cache read, so a successful server answer is never mixed with stale
			// cached data.
			if ( refresh != RefreshMode.SYNC )
			{
				projects = GetCachedProjects(permission);
				if ( projects == null || projects.Length == 0 )
				{
					refreshProjects = true;
					async = false;
				}
			}

			if ( refreshProjects )
			{
				Project[] refreshed;
				if ( async )
				{
					ProjectsRefreshedHandler h = new ProjectsRefreshedHandler(permission, notify, this);
					refreshed = ServerAPI.GetProjects(permission, async,
						new ProjectsRefreshed(h.Refreshed));
				}
				else
				{
					refreshed = ServerAPI.GetProjects(permission, async, null);
				}
				if ( refreshed != null && refreshed.Length > 0 )
				{
					SetCachedProjects(permission, refreshed);
					projects = refreshed;

					// In asynchronous mode the handler does the caching and notification, so
					// notify is not called here as well.
					if ( !async && notify != null )
					{
						notify(server, projects);
					}
				}
				else
				{
					// Only SYNC falls back here; in the other modes projects already holds the
					// cache read above, which may be null.
					if ( refresh == RefreshMode.SYNC )
					{
						projects = GetCachedProjects(permission);
					}
				}
			}
			return projects;
		}

		/// <summary>
		/// Remembers the permission and the caller's callback so that an asynchronous result is
		/// cached under the same permission value it was requested with.
		/// </summary>
		private class ProjectsRefreshedHandler
		{
			private ProjectPermission perm;
			private ProjectsRefreshed notify;
			private ServerConfig config;
			public ProjectsRefreshedHandler(
				ProjectPermission perm, ProjectsRefreshed notify,
				ServerConfig config)
			{
				this.perm = perm;
				this.notify = notify;
				this.config = config;
			}

			public void Refreshed(Server server, Project[] projects)
			{
				config.SetCachedProjects(perm, projects);
				notify(server, projects);
			}
		}
		
		/// <summary>
		/// The cache is one string value per permission under the server's projects key, holding
		/// comma-separated project names. Returns null when the key or value is missing or any
		/// exception is logged, which GetProjects treats the same as an empty cache.
		/// </summary>
		private Project[] GetCachedProjects(ProjectPermission permission)
		{
			Project[] projects = null;
			try
			{
				string keyname = ConfigurationManager.GetProjectsKey(server);
				RegistryKey key	= Registry.CurrentUser;
				RegistryKey subKey = key.OpenSubKey(keyname);
				if ( subKey != null )
				{
					string list = (string) subKey.GetValue(Project.perm2string(permission));
					subKey.Close();
					if ( list != null )
					{
						string[] names = list.Split(new char[]{','});
						projects = new Project[names.Length];
						for ( int i = 0; i < names.Length; i++ )
						{
							projects[i] = new Project(Server, names[i]);
						}
					}
				}
			}
			catch(Exception e)
			{
				DebugLog.Write("Exception thrown: " + e.ToString() +
					" Message is: " + e.Message + " StackTrace is: " + 
					e.StackTrace);
			}

			return projects;
		}

		private void SetCachedProjects(ProjectPermission permission, Project[] projects)
		{
			try
			{
				string keyname = ConfigurationManager.GetProjectsKey(server);
				RegistryKey key	= Registry.CurrentUser;
				RegistryKey subKey = key.CreateSubKey(keyname);
				if ( subKey != null )
				{
					// A null or empty list writes nothing, so the previous cached list for that
					// permission stays in place.
					if ( projects != null && projects.Length > 0 )
					{
						// Joins the names with commas, the inverse of the Split in
						// GetCachedProjects; for example, projects A and B are stored as "A,B".
						string list = projects[0].Name;
						for ( int i = 1; i < projects.Length; i++)
						{
							list = list + "," + projects[i].Name;
						}
						subKey.SetValue(Project.perm2string(permission), list);
					}
					subKey.Close();
				}
			}
			catch(Exception e)
			{
				DebugLog.Write("Exception thrown: " + e.ToString() +
					" Message is: " + e.Message + " StackTrace is: " + 
					e.StackTrace);
			}
		}


		public Server Server
		{
			get
			{
				return server;
			}
		}

		public Project DefaultProject
		{
			get
			{
				return defaultProject;
			}
			set
			{
				defaultProject = value;
				Save();
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public string Protocol
		{
			get
			{
				return protocol;
			}
			set
			{
				protocol = value;
			}
		}

		public string Address
		{
			get
			{
				return address;
			}
			set
			{
				address = value;
			}
		}

		public int Port
		{
			get
			{
				return port;
			}
			set
			{
				port = value;
			}
		}

		public string Username
		{
			get
			{
				return username;
			}
			set
			{
				username = value;
			}
		}

		public string Password
		{
			get
			{
				return password;
			}
			set
			{
				password = value;
			}
		}

        public bool OSCEnabled
        {
            get
            {
                return oscEnabled;
            }
            set
            {
                oscEnabled = value;
            }
        }

        public int SoapVersion
        {
            get
            {
                return soapversion;
            }

            set
            {
                soapversion = value;
            }
        }

        public string Url
		{
			get
			{
				string url = "";
				if ( protocol != null && address != null )
				{
					url = protocol + "://" + address;
					if ( protocol.Equals("http") && port == 80 ||
						protocol.Equals("https") && port == 443)
					{
						// don't add port
					}
					else
					{
						url = url + ":" + port;
					}
				}
				return url;
			}
		}

        public string AdvancedMapping
        {
            get
            {
                return advancedMapping;
            }
            set
            {
                advancedMapping = value;
            }
        }

		public AuthenticationMethod Authentication
		{
			get
			{
				return auth;
			}
			set
			{
				auth = value;
			}
		}

		public string userpw
		{
			get
			{
				return Username + ":" + Password;
			}
		}
	
		/// <summary>
		/// Created on first access and bound to this instance; GetCopy clears it so a copy does not
		/// share it.
		/// </summary>
		public IServerAPI ServerAPI
		{
			get
			{
				if ( api == null )
				{
                    api = new CaldelinSoapAPI(this);
				}
				return api;
			}
		}

		/// <summary>
		/// Because the DefaultProject setter calls Save, the registry is written at that point,
		/// before Authentication, SoapVersion and OSCEnabled are copied from config.
		/// </summary>
		public void UpdateFrom(ServerConfig config)
		{
			Name = config.Name;
			Username = config.Username;
			Password = config.Password;
			Address = config.Address;
			Port = config.Port;
			Protocol = config.Protocol;
            DefaultProject = config.DefaultProject;
            AdvancedMapping = config.AdvancedMapping;
			Authentication = config.Authentication;
            SoapVersion = config.SoapVersion;
            OSCEnabled = config.OSCEnabled;
        }

		internal void Load()
		{
			// A false result means the key was missing or reading failed, so the same key name is
			// then tried under the Users hive.
			if ( !LoadReg(Registry.CurrentUser) )
				LoadReg(Registry.Users);
		}

        /// <summary>
        /// Returns true only when the key opened and every required value was read. A missing value
        /// that is cast to int, such as port or auth, throws and sends control to the outer catch,
        /// which returns false.
        /// </summary>
        private bool LoadReg(RegistryKey hive)
        {
			bool updatePassword = false;
			try
			{
				string keyname = ConfigurationManager.GetServerKey(server);
				RegistryKey key	= hive;
				RegistryKey subKey = key.OpenSubKey(keyname, true);
				if ( subKey != null )
				{
					Name = (string) subKey.GetValue("name");
					Username = (string) subKey.GetValue("username");
					Address = (string) subKey.GetValue("address");
					Port = (int) subKey.GetValue("port");
					Protocol = (string) subKey.GetValue("protocol");
                    AdvancedMapping = (string)subKey.GetValue("advancedMapping");
					Authentication = (AuthenticationMethod) (int) subKey.GetValue("auth");
                    try
                    {
                        // Save writes this flag as a bool, which the registry stores as its string
                        // form, so "True" is the only value that enables it.
                        if((String) subKey.GetValue("oscEnabled") == "True")
                            oscEnabled = true;
                        else
                            oscEnabled = false;
                    }
                    catch
                    {
                        oscEnabled = false;
                    }


					EncDec encDec = new EncDec(EncDec.SymmProvEnum.DES3);
					// The encrypted value takes priority; if decrypting it fails, the user is
					// asked for the password, and on cancel it becomes empty.
					if((string)subKey.GetValue("password_encrypted") != null)
					{
						try {
							Password=encDec.Decrypting((string) subKey.GetValue("password_encrypted"), "YOUR_KEY" );
						}
						catch
						{
							LoginDialog dialog = new LoginDialog(Username, Url, Name);
							dialog.Message = "Sorry, we were unable to load your password. Please reenter it.";
							if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
							{
								Password = dialog.Password;
								updatePassword = true;
							}
							else
								Password = "";
						}
					}
					else // deprecated storing password as plain text
					{
						try 
						{
							// Legacy code to upgrade to the encrypted password.
							Password=(string) subKey.GetValue("password");
							// The raw stored value is assigned first, so if decryption throws and
							// the dialog is cancelled, Password keeps the value read from the
							// registry.
							Password=encDec.Decrypting((string) subKey.GetValue("password"), "YOUR_KEY" );

						}
						catch(Exception e) 
						{
							DebugLog.Write("Exception thrown: " + e.ToString() +
								" Message is: " + e.Message + " StackTrace is: " + 
								e.StackTrace);
							LoginDialog dialog = new LoginDialog(Username, Url, Name);
							dialog.Message = "Sorry, we were unable to load your password. Please reenter it.";
							if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
							{
								Password = dialog.Password;
								updatePassword = true;
							}
						}
					}


                    // Unboxing a missing soapver value throws, which triggers a one-time query of
                    // the server's version at the /rpc endpoint, and the result is stored for
                    // later loads.
                    try
                    {
                        SoapVersion = (int)subKey.GetValue("soapver");
                    }
                    catch
                    {
                        CaldelinServices caldelin = new CaldelinServices();
                        if (!Url.EndsWith("/rpc"))
                            caldelin.Url = Url + "/rpc";
                        else
                            caldelin.Url = Url;

                        SoapVersion = caldelin.GetVersion(3);
                        subKey.SetValue("soapver", SoapVersion);
                    }


                    string project = (string) subKey.GetValue("defaultproject");
					if ( project != null )
					{
						// Going through the property setter calls Save, so a successful load also
						// writes the settings to the current-user hive, including a load from the
						// Users hive.
						DefaultProject = new Project(server, project);
					}
					
					// Writes the password that was re-entered in the dialog, so the next load can
					// decrypt it.
					if (updatePassword)
					{
						Save();
					}

					subKey.Close();
                    return true;
				}
                return false;
			}
			catch(Exception e)
			{
                DebugLog.Write("Exception thrown: " + e.ToString() +
					" Message is: " + e.Message + " StackTrace is: " + 
					e.StackTrace);
                return false;
			}
		}

		internal void Save()
		{
			try
			{
				string keyname = ConfigurationManager.GetServerKey(server);
				RegistryKey key	= Registry.CurrentUser;
				// Opens the key writable so that existing values can be overwritten; if it does
				// not exist, it is created.
				RegistryKey subKey = key.OpenSubKey(keyname, true);
				if ( subKey == null )
				{
					subKey = key.CreateSubKey(keyname);
				}
				// Encrypt password
				EncDec encDec = new EncDec(EncDec.SymmProvEnum.DES3);
				// Uses the same EncDec provider and fixed key string that LoadReg uses for
				// decryption, so the two must stay in step.
				string encryptedPassword=encDec.Encrypting(Password,"YOUR_KEY");
				if ( subKey != null )
				{
					subKey.SetValue("name", Name);
					subKey.SetValue("username", Username);
					subKey.SetValue("password_encrypted", encryptedPassword);
					subKey.SetValue("address", Address);
					subKey.SetValue("port", Port);
					subKey.SetValue("protocol", Protocol);
					subKey.SetValue("auth", (int) Authentication);
                    subKey.SetValue("soapver", SoapVersion);
                    subKey.SetValue("oscEnabled", oscEnabled);
                    if ( AdvancedMapping != null )
                    {
                        subKey.SetValue("advancedMapping", AdvancedMapping);
                    }
                    if (DefaultProject != null)
					{
						subKey.SetValue("defaultproject", DefaultProject);
					}
					subKey.DeleteValue("password",false); // deletes deprecated storing password as plain text.
					subKey.Close();
				}
			}
			catch(Exception e)
			{
				DebugLog.Write("Exception thrown: " + e.ToString() +
					" Message is: " + e.Message + " StackTrace is: " + 
					e.StackTrace);
			}
		}


		// IComparable interface
		public int CompareTo(object other)
		{
			// Any failure, such as other not being an IServerConfig or being null, is swallowed
			// and leaves the result at -1, so such objects sort after this one.
			int result = -1;
			try
			{
				IServerConfig server2 = (IServerConfig) other;
				result = CaseInsensitiveComparer.Default.Compare(this.Name,
					server2.Name);
			}
			catch(Exception)
			{

			}
			return result;
		}


		// ILabelCollection interface

		public ILabelGroup[] GetLabelGroups(Project project)
		{
			// A missing or empty cache triggers a synchronous refresh of every label group, then
			// the cache is read again; the result can still be null.
			ILabelGroup[] groups = GetCachedLabelGroups(project);
			if ( groups == null || groups.Length == 0 )
			{
				RefreshLabels(RefreshMode.SYNC, null);
				groups = GetCachedLabelGroups(project);
			}

			return groups;
		}

		/// <summary>
		/// Each value name under the project's labels key becomes one group, and its data is the
		/// comma-separated label list written by SetCachedLabelGroups.
		/// </summary>
		private ILabelGroup[] GetCachedLabelGroups(Project project)
		{
			ILabelGroup[] groups = null;
			try
			{
				string keyname = ConfigurationManager.GetLabelsKey(server, project);
				RegistryKey key	= Registry.CurrentUser;
				RegistryKey subKey = key.OpenSubKey(keyname);
				if ( subKey != null )
				{
					// each value has a label group in it
					string[] values = subKey.GetValueNames();
					groups = new ILabelGroup[values.Length];
					for ( int i = 0; i < values.Length; i++ )
					{
						groups[i] = new ProxyLabelGroup(project, values[i]);
					}
					subKey.Close();
				}
			}
			catch(Exception)
			{
            }

			return groups;
		}


		/// <summary>
		/// Groups whose Labels are null or empty are skipped, so their old cached values stay in
		/// place. Any exception ends the loop and returns false, which leaves earlier groups
		/// written and later ones not.
		/// </summary>
		private bool SetCachedLabelGroups(ILabelGroup[] groups)
		{
			try
			{
				foreach ( ILabelGroup group in groups )
				{
					Label[] cached = group.Labels;
					if ( cached != null && cached.Length > 0 )
					{
						string keyname = ConfigurationManager.GetLabelsKey(server, group.Project);
						RegistryKey key	= Registry.CurrentUser;
						RegistryKey subKey = key.CreateSubKey(keyname);
						if ( subKey != null )
						{
							// store label names as token lists in the values
							string list = cached[0].Name;
							for ( int i = 1; i < cached.Length; i++ )
							{
								list = list + "," + cached[i].Name;
							}
							subKey.SetValue(group.Name, list);
							subKey.Close();
						}
					}
				}
				return true;
			}
			catch(Exception)
			{
                return false;
			}
		}


		public Label[] GetLabels(ILabelGroup group)
		{
			Label[] labels = GetCachedLabels(group);
			if ( labels == null || labels.Length == 0 )
			{
				RefreshLabels(RefreshMode.SYNC, null);
				labels = GetCachedLabels(group);
			}

			return labels;
		}



		private Label[] GetCachedLabels(ILabelGroup group)
		{
			Label[] labels = null;
			try
			{
				string keyname = ConfigurationManager.GetLabelsKey(server, group.Project);
				RegistryKey key	= Registry.CurrentUser;
				RegistryKey subKey = key.OpenSubKey(keyname);
				if ( subKey != null )
				{
					ArrayList names = new ArrayList();
					Props.Convert2.ToList((string) subKey.GetValue(group.Name),
						names, ',');
					labels = new Label[names.Count];
					for ( int i = 0; i < names.Count; i++ )
					{
						labels[i] = new Label(group, names[i].ToString());
					}
					subKey.Close();
				}
			}
			catch(Exception)
			{
			}
			return labels;
		}

		/// <summary>
		/// Checks only the first subkey name under the projects key, then reports whether that
		/// project's labels key has any subkeys. Any registry error counts as no cache.
		/// </summary>
		private bool IsLabelCache
		{
			get
			{
				// we can tell if any label values have been stored for projects that were viewed previously
				string projectsKeyName = ConfigurationManager.GetProjectsKey(server);
				bool cache = false;
				try
				{
					RegistryKey hkcu	= Registry.CurrentUser;
					RegistryKey root = hkcu.OpenSubKey(projectsKeyName);
					if ( root != null )
					{
						string[] projectnames = root.GetSubKeyNames();
						if ( projectnames.Length > 0 )
						{
							string keyname = ConfigurationManager.GetLabelsKey(server,
								new Project(server,projectnames[0]));
							RegistryKey key	= hkcu.OpenSubKey(keyname);
							if ( key != null )
							{
								cache = key.SubKeyCount > 0;
								key.Close();
							}
						}
						root.Close();
					}
				}
				catch(Exception)
				{
                }

				return cache;
			}
		}


		/// <summary>
		/// With CACHED and a cache present, the mode stays CACHED but the server is still asked
		/// synchronously. The result is false only when caching fails or when SYNC gets no groups;
		/// for example, ASYNC or CACHED with an empty server answer returns true.
		/// </summary>
		public bool RefreshLabels(RefreshMode refresh,
			LabelsRefreshed notify)
		{
			bool labelsCached = true;

			if ( refresh == RefreshMode.CACHED )
			{
				if ( !IsLabelCache )
				{
					refresh = RefreshMode.SYNC;
				}
			}
			// the rest of the action if any is just the same as if refresh == SYNC
			

			ILabelGroup[] groups;
			bool async = refresh == RefreshMode.ASYNC;
			if ( async )
			{
				LabelGroupsRefreshedHandler handler = new LabelGroupsRefreshedHandler(notify,
					this);
				// Goes through server.Configuration rather than this instance's ServerAPI, so the
				// API used is whatever configuration the server currently holds.
				groups = server.Configuration.ServerAPI.GetLabelGroups(async,
					new LabelGroupsRefreshed(handler.Refreshed));
			}
			else
			{
				groups = server.Configuration.ServerAPI.GetLabelGroups(async, null);
			}

			if ( groups != null && groups.Length > 0 )
			{
				// write Labels to cache
				labelsCached = SetCachedLabelGroups(groups);
				if ( labelsCached )
				{
					if ( !async && notify != null )
					{
						notify(server);
					}
				}
			}
			else
			{
				if ( refresh == RefreshMode.SYNC )
				{
					labelsCached = false;
				}
			}
			return labelsCached;
		}

		/// <summary>
		/// Writes asynchronously delivered groups to the cache before notifying, mirroring
		/// ProjectsRefreshedHandler; the result of SetCachedLabelGroups is not checked here.
		/// </summary>
		private class LabelGroupsRefreshedHandler
		{
			private LabelsRefreshed notify;
			private ServerConfig config;
			public LabelGroupsRefreshedHandler(LabelsRefreshed notify,
				ServerConfig config)
			{
				this.notify = notify;
				this.config = config;
			}

			public void Refreshed(Server server, ILabelGroup[] groups)
			{
				config.SetCachedLabelGroups(groups);
				notify(server);
			}
		}

		/// <summary>
		/// The user check passes when no user is given, when the names match ignoring case, or when
		/// NTLM is used. Then the address and port must match, or AdvancedMapping must equal
		/// "server:port"; for example, "host" and 8080 match a mapping of "HOST:8080".
		/// </summary>
		public bool Matches(string servername, int port, string user, string auth)
		{
			bool matches = false;

			if (user == null || user.ToLower() == Username.ToLower() || 
				Authentication == AuthenticationMethod.NTLM)  
			{
				matches = (CaseInsensitiveComparer.Default.Compare(servername, Address) == 0) &&
					(port == Port);
                if (!matches)
                    matches = (CaseInsensitiveComparer.Default.Compare(AdvancedMapping, servername + ":" + port) == 0);
			}

			return matches;

		}

		public RSAParameters RsaKey
		{
		    get => rsaKey;
		    set => rsaKey = value;
		}
	}
}
