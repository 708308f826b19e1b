/*
 * Wraps one page URL and resolves other URLs against it. Protocol, ServerUrl and BaseUrl are each
 * derived from the wrapped URL on first read and cached, and FullyQualify combines them to turn
 * relative links into absolute ones. The static helpers percent-encode and decode strings one
 * character at a time.
 */
namespace Caldelin
{

using System;

/// <summary>
/// Summary description for UrlWrapper.
/// </summary>
public class UrlWrapper
{
	private static char[] SLASHES = new char[] {'/', '\\'};

	private string url_ = null;
	private string protocol_ = null;
	private string serverUrl_ = null;
	private string baseUrl_ = null;

	public UrlWrapper(string url)
	{
		url_ = url;
	}

	/// <summary>
	/// Escapes every character as %XX, even letters; Uri.HexEscape throws for characters above
	/// 0xFF.
	/// </summary>
	public static string HexEncode(string str)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		for (int i = 0; i < str.Length; i++)
		{
			sb.Append(System.Uri.HexEscape(str[i]));
		}
		return sb.ToString();
	}
	/// <summary>
	/// Uri.HexUnescape moves i past a %XX escape or past one plain character, so the loop always
	/// advances.
	/// </summary>
	public static string HexDecode(string str)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		int i = 0;
		while (i < str.Length)
		{
			sb.Append(System.Uri.HexUnescape(str, ref i));
		}
		return sb.ToString();
	}

	public string Url
	{
		get { return url_; }
	}
	public override string ToString()
	{
		return url_;
	}
	/// <summary>
	/// Text before the first colon, or "http" when there is none; empty only when the wrapped URL
	/// is null.
	/// </summary>
	public string Protocol
	{
		get
		{
			if (protocol_ == null && url_ != null)
			{
				int i = url_.IndexOf(':');
				protocol_ = (i != -1 ? url_.Substring(0, i) : "http");
			}		
			return protocol_ != null ? protocol_ : "";
		}
	}
	public string ServerUrl
	{
		get
		{
			if (serverUrl_ == null && url_ != null)
			{
				if (Protocol == "file")
				{
					int i = url_.LastIndexOfAny(SLASHES);
					serverUrl_ = (i != -1 ? url_.Substring(0, i) : url_);
				}
				else
				{
					int k = url_.IndexOf("://");
					int i = url_.IndexOf('/', (k == -1 ? 0 : k + 3));
					serverUrl_ = (i != -1 ? url_.Substring(0, i) : url_);
				}
			}		
			return serverUrl_ != null ? serverUrl_ : "";
		}
	}
	public string BaseUrl
	{
		get
		{		
			if (baseUrl_ == null && url_ != null)
			{
				if (Protocol == "file")
				{
					int i = url_.LastIndexOfAny(SLASHES);
					baseUrl_ = (i != -1 ? url_.Substring(0, i + 1) : url_);
				}
				else
				{
					int j = url_.IndexOf('?');
					int i = (j != -1 ? url_.LastIndexOf('/', j) : url_.LastIndexOf('/'));
					baseUrl_ = (i != -1 ? url_.Substring(0, i + 1) : url_);
				}
			}		
			return baseUrl_ != null ? baseUrl_ : "";
		}
	}

	public string FullyQualify(string url)
	{
		if (url == null) return url;
		if (url.StartsWith("mailto:")) return url;
        if (url.StartsWith("javascript:")) return url;
        if (url.StartsWith("cid:")) return url;
        if (url.StartsWith("mhtml:")) return url;
		if (url.StartsWith("about:blank"))
		{
			url = url.Substring("about:blank".Length);
		}
		string fullUrl = null;
		int j = url.IndexOf('?');
		int i = url.IndexOf("://");
		
		if (i == -1 || (j != -1 && j < i)) {
			 
			if (url.StartsWith("//"))
			{
				fullUrl = Protocol + ":" + url;			
			}
			else if (url.StartsWith("/")) 
			{
				fullUrl = ServerUrl + url;
			}
			else if (url.StartsWith("./"))
			{
				fullUrl = BaseUrl + url.Substring(2);
			}
			else if (url.StartsWith("../"))
			{
				fullUrl = ProcessDotDot(BaseUrl, url);
			}
			else 
			{
				fullUrl = BaseUrl + url;
			}
			// Each "/../" still left is collapsed to a single "/".
			fullUrl = RemoveDotDot(fullUrl);
		}
		else
		{
			fullUrl = url;
		}
		
		return fullUrl;
	}
	private string RemoveDotDot(string str)
	{
		return str.Replace("/../", "/");
	}

	private string ProcessDotDot(string baseurl, string relativeurl)
	{
		if (baseurl.EndsWith("/"))
		{
			baseurl = baseurl.Substring(0, baseurl.Length - 1);
		}
		
		while (relativeurl.StartsWith("../"))
		{
			relativeurl = relativeurl.Substring(3);
			int i = baseurl.LastIndexOf('/');
			// Steps above the server's root are dropped, as a browser does.
			if (i > baseurl.IndexOf("://") + 2)
			{
				baseurl = baseurl.Substring(0, i);
			}
		}

		return baseurl + "/" + relativeurl;
	}
}
}
