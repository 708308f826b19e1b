/*
 * Parses a URL string once, at construction, into host name, port, path, a scheme-prefixed domain
 * and a table of decoded query parameters, then serves them through read-only properties and
 * string indexers. The query's https parameter sets both the scheme prefix and the default port,
 * so the parameters are parsed before either is set. Repeated query keys are merged into one
 * comma-separated value, which ActionTarget later splits. Server lazily maps the host, port, user
 * and auth parameters to a configured server, or builds a new configuration when none matches.
 */
using System;
using System.Collections;
using System.Text;
using System.Web;
using Caldelin.Config;
using Caldelin.Props;
using Caldelin.Types;

namespace Caldelin.Remote {
	public class RemoteUrl : IGetProperty {
		/// <summary>
		/// Exposes the query table through IGetProperty; an absent key yields null.
		/// </summary>
		public string GetProperty(string name) {
			return this[name];
		}

        public RemoteUrl(string url)
            : this(url, false) {
        }

        public const string TITLE = "title";
        public const string CONTENT = "content";
        public const string ENTRIES = "entries";
        public const string URL = "url";
        /// <summary>
        /// Serves both as the query parameter name that switches on secure mode and as the protocol
        /// string given to a new server configuration.
        /// </summary>
        public const string HTTPs = "https";

        string url_;
        bool doubleEncoded_;
        public string domain;


        public string servername_ = null;
        /// <summary>
        /// Placeholder only; parse always replaces it with the parsed port, or with 443 or 80 when
        /// none is given.
        /// </summary>
        int port_ = 1;
        bool secure_ = false;
        Server server_ = null;
        string path_ = null;
        /// <summary>
        /// Decoded query keys mapped to decoded values; storeparam comma-joins values for a
        /// repeated key.
        /// </summary>
        Hashtable params_ = new Hashtable();

        /// <summary>
        /// A true doubleEncoded adds a second URL-decoding pass to every key and value.
        /// </summary>
        public RemoteUrl(string url, bool doubleEncoded) {
            this.url_ = url;
            doubleEncoded_ = doubleEncoded;
            parse(url);
        }

        void parse(string url) {
            // The host starts after the first "//", or at index 0 when there is no scheme.
            int start = url.IndexOf("//");
            if (start == -1) {
                start = 0;
            } else {
                start += 2;
            }
            int serverEnd = url.IndexOf(":", start);
            int pathStart = url.IndexOf('/', start);
            // With no '/' after the host, both markers move to the end of the string, so the host
            // runs to the end, the port is taken as unspecified and Path stays null.
            if (pathStart == -1) {
                pathStart = serverEnd = url.Length;
            }
            else {
                int questionStart = url.IndexOf('?', pathStart);
                // A ':' after the '/' belongs to the path or a query value, not to the host.
                if (serverEnd > pathStart) { //ignore a colon in path or params
                    serverEnd = -1;
                }
                if (serverEnd == -1) {
                    serverEnd = pathStart;
                }
                if (questionStart == -1) {
                    questionStart = url.Length;
                } else {
                    //parse params
                    string paramstring = url.Substring(questionStart + 1);
                    char[] chars = paramstring.ToCharArray();
                    int paramStart = 0;
                    int eqPos = -1;
                    // Splits on '&'; only the first '=' of a segment separates key from value, so
                    // "a=b=c" gives key "a" and value "b=c".
                    for (int i = 0; i < chars.Length; ++i) {
                        char c = chars[i];
                        switch (c) {
                            case '&':
                                storeparam(chars, paramStart, eqPos, i);
                                //starting new param
                                paramStart = i + 1;
                                eqPos = -1; //clear eqPos for next param
                                break;
                            case '=':
                                if (eqPos == -1)
                                    eqPos = i;
                                break;
                        }
                    }
                    //store final param, if any
                    storeparam(chars, paramStart, eqPos, chars.Length);
                }
                path_ = url.Substring(pathStart + 1, questionStart - (pathStart + 1)); //remove the '/' character
            }
            // In the same example the host name is "host", since serverEnd stops at the ':'.
            servername_ = url.Substring(start, serverEnd - start);
            int domainStart = url.IndexOf("//", 0);
            int domainEnd = url.IndexOf("/", domainStart + 2);
            if (domainEnd == -1) { //no path: the domain runs to the end
                domainEnd = url.Length - 1;
            }
            domain = url.Substring(domainStart + 2, domainEnd - domainStart - 1);
            try {
                if (serverEnd == pathStart) { //not specified
                    port_ = -1;
                } else {
                    string portStr = url.Substring(serverEnd + 1, pathStart - (serverEnd + 1));
                    // A non-numeric port text throws, is reported and is then treated as
                    // unspecified.
                    port_ = Convert.ToInt32(portStr);
                }
            } catch (Exception e) {
                RuntimeContext.ReportException(e);
                port_ = -1;
            }
            // Secure mode depends only on the query parameter https being exactly "true", not on
            // the URL's own scheme.
            secure_ = this[HTTPs] == "true";
            if (!secure_) {
                domain = "http://" + domain; 
            }
            else {
                domain = "https://" + domain;
            }
            if (port_ == -1) {
                port_ = secure_ ? 443 : 80;
            }
        }
        private void storeparam(char[] c, int start, int eq, int cur) {
            // A segment without '=' becomes a key with an empty value; an empty segment, as from
            // "&&" or a trailing '&', stores the empty key.
            string k = new string(c, start, (eq == -1 ? cur : eq) - start);
            string v = (eq == -1) ? "" : new string(c, eq + 1, cur - (eq + 1));
            //check for non-ascii chars
            bool hasNonAscii = false;
            char[] valueChars = v.ToCharArray();
            for (int cidx = 0; cidx < valueChars.Length; ++cidx) {
                int testChar = (int)valueChars[cidx];
                if (testChar >= 128) {
                    hasNonAscii = true;
                }
            }
            // When any value character is 128 or above, every character is cut to its low byte and
            // percent-encoded one at a time, so the UTF-8 decode below rejoins characters that
            // each carried one byte of a UTF-8 sequence; the key gets no such treatment.
            if (hasNonAscii == true) { //encode any nonascii
                v = "";
                for (int cidx = 0; cidx < valueChars.Length; ++cidx) {
                    byte b = (byte)valueChars[cidx];
                    v += HttpUtility.UrlEncode(new byte[] { b });
                }
            }
            k = HttpUtility.UrlDecode(k, Encoding.UTF8);
            v = HttpUtility.UrlDecode(v, Encoding.UTF8);

            //sometimes we have a 2x encoded string, because server parses it to us 1 time, then we parse another.
            if (doubleEncoded_) {
                k = HttpUtility.UrlDecode(k);
                v = HttpUtility.UrlDecode(v);
            }

            // Example: "a=1&a=2" leaves "a" mapped to "1,2".
            string previous = (string)params_[k];
            if (previous != null) {
                v = previous + "," + v; //for multi-param keys, comma seperate the values.
            }
            params_[k] = v;
        }
        public string Url {
            get {
                return url_;
            }
        }
        public override string ToString() {
            return Url;
        }
        public string User {
            get {
                return this["user"];
            }
        }
        public string Auth {
            get {
                return this["auth"];
            }
        }
        /// <summary>
        /// Falls back from curitem to curentry to rec when the earlier one is null or empty; for
        /// rec only the part before the first comma is kept, so merged values "5,9" give "5", and
        /// an empty rec is returned as it is.
        /// </summary>
        public string ActionTarget { //determine which object of a collection that an action should apply to.
            get {
                string id = this["curitem"];
                if (id == null || id.Length == 0) {
                    id = this["curentry"];
                    if (id == null || id.Length == 0) {
                        id = this["rec"];
                        if (id != null) {
                            int comma = id.IndexOf(',');
                            if (comma != -1) {
                                id = id.Substring(0, comma);
                            }
                        }
                    }
                }
                return id;
            }
        }
        /// <summary>
        /// Resolved once and cached: every configuration is tested and the last match wins; with
        /// none, a new Server gets a copy of its own configuration filled from this URL as its
        /// NewConfiguration. With an empty host name the result is null and the lookup runs again
        /// on each call.
        /// </summary>
        public Server Server {
            get {
                if (server_ == null) {
                    if (servername_ != null && servername_.Length > 0) {
                        string u = User;
                        foreach (IServerConfig cfg in ConfigurationManager.ServerConfigs) {
                            if (cfg.Matches(servername_, port_, u, Auth)) {
                                server_ = cfg.Server;
                            }
                        }
                        //create if not found.
                        if (server_ == null) { //create new
                            server_ = new Server();
                            ServerConfig ncfg = server_.Configuration.GetCopy();
                            ncfg.Address = servername_;
                            ncfg.Port = port_;
                            ncfg.Username = u;
                            ncfg.Protocol = secure_ ? HTTPs : "http";
                            ncfg.Authentication = ServerConfig.string2auth(Auth);
                            server_.NewConfiguration = ncfg;
                        }
                    } else {
                        server_ = null;
                    }
                }
                return server_;
            }
        }
        public string Path {
            get {
                return path_;
            }
        }
        /// <summary>
        /// Returns def only for an absent key; a key present with an empty value gives "".
        /// </summary>
        public string this[string key, string def] {
            get {
                string o = (string)params_[key];
                return o != null ? o : def;
            }
        }
        public string this[string key] {
            get {
                return (string)params_[key];
            }
        }
    }
}
