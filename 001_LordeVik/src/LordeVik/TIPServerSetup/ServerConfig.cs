/*
 * Holds one server's connection settings, kept under a per-user registry key that
 * ConfigurationManager.GetServerKey derives from the Server. The constructor loads them at once,
 * which may prompt for a password or query the service for its SOAP version. Save writes them back
 * with the password encrypted and removes any plain "password" value. Url builds the address from
 * protocol, host and port, and Matches selects a config for a host, port and user. Setting Offline
 * notifies OfflineStatusChanged subscribers.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace LordeVik.TIPServerSetup
{
    public class ServerConfig : IServerConfig, IComparable
    {
        private Server server;
	    private string name;
	    private string protocol;
	    private string address;
        /// <summary>
        /// Read from "soapver". When that value is missing, Load asks the service and caches the
        /// answer in the registry.
        /// </summary>
        private int SoapVersion;
	    private int port;
        private bool oscenabled;
	    private string username;
	    private string password;
        private string advancedMapping;
        private AuthenticationMethod auth;
        private bool offline;
        private OfflineStatusChangedHandler offlineStatusChanged;

        public event OfflineStatusChangedHandler OfflineStatusChanged
        {
            add { offlineStatusChanged += value; }
            remove { offlineStatusChanged -= value; }
        }

        public bool Offline
        {
            get { return offline; }
            // Subscribers are called on every assignment, even when the value does not change.
            set
            {
                offline = value;

                if(offlineStatusChanged != null)
                    offlineStatusChanged(offline);
            }
        }
	
        public Server Server
        {
            get { return server; }
        }

        /// <summary>
        /// Loaded from the "oscEnabled" string, but Save writes no value for it.
        /// </summary>
        public Boolean OSCEnabled
        {
            get { return oscenabled; }
            set { oscenabled = value; }
        }

	    public string Name
	    {
		    get { return name; }
		    set { name = value; }
	    }

	    public string Protocol
	    {
		    get { return protocol; }
		    set { protocol = value; }
	    }

	    public string Address
	    {
		    get { return address; }
		    set { address = value; }
	    }

	    public int Port
	    {
		    get { return port; }
		    set { port = value; }
	    }

	    public string Username
	    {
		    get { return username; }
		    set { username = value; }
	    }

	    public string Password
	    {
		    get { return password;  }
		    set { password=value; }
	    }

	    public string Url
	    {
		    get {
			    String	url = "";

			    if ( protocol != null && address != null )
			    {
				    url = protocol + "://" + address;
				    if ( !(protocol.Equals("http") && port == 80) &&
					    !(protocol.Equals("https") && port == 443))
				    {
					    if ( port != 0 )
						    url += ":"+port;
				    }
			    }
			    return url;
		    }
	    }

        public string AdvancedMapping
        {
            get { return advancedMapping; }
            set { advancedMapping = value; }
        }

        public AuthenticationMethod Authentication
        {
            get { return auth; }
            set { auth = value; }
        }

        /// <summary>
        /// Only "ntlm" and "NTLM" give NTLM; every other value, including "Ntlm" and null, falls to
        /// COOKIES.
        /// </summary>
        public static AuthenticationMethod string2auth(String auth)
        {
            switch(auth)
            {
                case "ntlm":
                case "NTLM":
                    return AuthenticationMethod.NTLM;
                default:
                    return AuthenticationMethod.COOKIES;
            }
        }

        /// <summary>
        /// Same "user:password" form that CaldelinHelper.VerifyLogin sends.
        /// </summary>
        public string userpw
        {
    	    get {	return Username + ":" +Password;		}
        }

        
        /// <summary>
        /// Load's result is ignored. When the key is missing or reading fails, the fields keep
        /// their defaults or whatever was read before the failure.
        /// </summary>
        public ServerConfig(Server server)
        {
            this.server = server;
            this.Load();
        }

        /// <summary>
        /// Copies the connection fields only; OSCEnabled, Offline, SoapVersion and the Server stay
        /// as they were, and nothing is saved.
        /// </summary>
        public void UpdateFrom(ServerConfig config)
        {
            this.Name = config.Name;
            this.Username = config.Username;
            this.Password = config.Password;
            this.Address = config.Address;
            this.Port = config.Port;
            this.Protocol = config.Protocol;
            this.AdvancedMapping = config.AdvancedMapping;
            this.Authentication = config.Authentication;
        }

        /// <summary>
        /// Returns true only after reading the key. It returns false when the key is absent or when
        /// a read outside the inner catches throws, for example a missing "port" or "auth" value,
        /// whose null cannot be unboxed to int.
        /// </summary>
        bool Load()
        {
            bool bNewPassword = false;
            try
            {
                string serverKey = ConfigurationManager.GetServerKey(server);
                Microsoft.Win32.RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser;
                // Opened writable because a missing "soapver" is written back below.
                Microsoft.Win32.RegistryKey key = hkcu.OpenSubKey(serverKey, true);

                if (key != null)
                {
                    Name = (string)key.GetValue("name");
                    Username = (string)key.GetValue("username");
                    Address = (string)key.GetValue("address");
                    Port = (int)key.GetValue("port");
                    Protocol = (string)key.GetValue("protocol");
                    AdvancedMapping = (string)key.GetValue("advancedMapping");
                    Authentication = (AuthenticationMethod) (int)key.GetValue("auth");

                    EncDec encdec = new EncDec(EncDec.SymmProvEnum.DES3);
                    //Check if the password is already encrypted.
                    if ((string)key.GetValue("password_encrypted") != null)
                    {
                        try
                        {
                            //If encrypted, decrypt it.
                            Password = encdec.Decrypting((string)key.GetValue("password_encrypted"), "YOUR_KEY");
                        }
                        catch
                        {
                            //The password could not be decrypted, ask the user to enter it again.
                            LoginDialog dialog = new LoginDialog(Username, Url, Name);
                            // Accepting the dialog stores the new password through Save below;
                            // cancelling leaves Password empty.
                            dialog.Message = "Sorry, we were unable to load your password. Please reenter it.";
                            if (dialog.ShowDialog() == DialogResult.OK)
                            {
                                Password = dialog.Password;
                                bNewPassword = true;
                            }
                            else
                            {
                                Password = "";
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            // The raw value is assigned first, so if decryption throws and the
                            // dialog is cancelled, Password keeps the value as stored.
                            Password = (string)key.GetValue("password");
                            Password = encdec.Decrypting((string)key.GetValue("password"), "YOUR_KEY");
                        }
                        catch (Exception)
                        {
                            LoginDialog dialog = new LoginDialog(Username, Url, Name);
                            dialog.Message = "Sorry, we were unable to load your password. Please reenter it.";
                            if (dialog.ShowDialog() == DialogResult.OK)
                            {
                                Password = dialog.Password;
                                bNewPassword = true;
                            }
                        }
                    }
                    // A missing value reads as null and gives false; a non-string value makes the
                    // cast throw, which also gives false.
                    try
                    {
                        if ((string)key.GetValue("oscEnabled") == "True")
                        {
                            oscenabled = true;
                        }
                        else
                        {
                            oscenabled = false;
                        }
                    }
                    catch
                    {
                        oscenabled = false;
                    }

                    try
                    {
                        SoapVersion = (int)key.GetValue("soapver");
                    }
                    catch
                    {
                        LordeVik.CaldelinSOAP.CaldelinServices serv = new LordeVik.CaldelinSOAP.CaldelinServices();
                        if (!this.Url.EndsWith("/rpc"))
                            serv.Url = this.Url + "/rpc";
                        else
                            serv.Url = this.Url;
                        SoapVersion = serv.GetVersion(3);
                        key.SetValue("soapver", SoapVersion);
                    }   

                    // Saving right after a re-entered password writes it encrypted and deletes the
                    // plain value, so the prompt does not return next time.
                    if (bNewPassword)
                        this.Save();

                    key.Close();
                    return true;
                }

                return false;
            }
            catch(System.Exception)
            {
                return false;
            }
        }
	
        /// <summary>
        /// Every exception is swallowed, so a failed save is silent and any values written before
        /// the failure stay. SetValue rejects null, so a null Name, Username, Address or Protocol
        /// stops the save at that point. AdvancedMapping is guarded for the same reason.
        /// </summary>
        internal void Save()
        {
            try
            {
                string serverKey = ConfigurationManager.GetServerKey(server);
                Microsoft.Win32.RegistryKey hkcu = Microsoft.Win32.Registry.CurrentUser;
                Microsoft.Win32.RegistryKey key = hkcu.OpenSubKey(serverKey, true);

                if (key == null)
                    key = hkcu.CreateSubKey(serverKey);

                EncDec encrypt = new EncDec(EncDec.SymmProvEnum.DES3);
                string encryptedPass = encrypt.Encrypting(Password, "YOUR_KEY");

                if (key != null)
                {
                    key.SetValue("name", Name);
                    key.SetValue("username", Username);
                    key.SetValue("password_encrypted", encryptedPass);
                    key.SetValue("address", Address);
                    key.SetValue("port", Port);
                    key.SetValue("protocol", Protocol);
                    key.SetValue("auth", (int)Authentication);
                    // Writes 0 when Load never obtained a version.
                    key.SetValue("soapver", this.SoapVersion);
                    if (AdvancedMapping != null)
                        key.SetValue("advancedMapping", AdvancedMapping);

                    // false means no error is raised when the plain value is already gone.
                    key.DeleteValue("password", false);

                    key.Close();
                }
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Orders by Name, ignoring case. A null other, or one that is not an IServerConfig, throws
        /// inside the try and yields -1, placing this instance first.
        /// </summary>
        public int CompareTo(object other)
        {
            int retValue = -1;
            try
            {
                IServerConfig otherConfig = (IServerConfig)other;
                retValue = CaseInsensitiveComparer.Default.Compare(Name, otherConfig.Name);
            }
            catch(Exception)
            {
            }
            return retValue;
        }

        /// <summary>
        /// A null user matches any account, and NTLM configs skip the user check; otherwise
        /// Username must be non-null. The host and port must then equal Address (in any case) and
        /// Port, or AdvancedMapping must equal "host:port". For example, "Srv" and 8080 against
        /// Address "srv" and Port 80 fail the first test but match an AdvancedMapping of
        /// "SRV:8080".
        /// </summary>
        public bool Matches(string servername, int port, string user, string auth)
        {
            bool res = false;
		    bool match_user = (user==null || user.ToLower() == Username.ToLower() );
			
		    if ( match_user || Authentication == AuthenticationMethod.NTLM )
		    {
			    res = (0 == CaseInsensitiveComparer.Default.Compare(servername, Address)) && (port == Port);
			    if ( !res )
			    {
				    res = ( 0 == CaseInsensitiveComparer.Default.Compare(AdvancedMapping, servername + ":" + port) );
			    }
		    }

		    return res;
	    }

        /// <summary>
        /// Shallow copy: the Server reference and the event delegate are shared, so Offline changes
        /// on the copy notify the same subscribers.
        /// </summary>
        public ServerConfig GetCopy()
        {
            return (ServerConfig)this.MemberwiseClone();
        }
    }
}
