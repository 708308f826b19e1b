using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using mshtml;
using Caldelin.Props;
using Caldelin.Config;

namespace TIP.Mhtml
{
    /// <summary>
    /// Reads MHTML resource settings from the user registry under the TIP3 key's Mhtml subkey. Each
    /// list is loaded once and cached, and an empty stored list falls back to the built-in
    /// defaults.
    /// </summary>
    public class MhtmlConfig : IGetProperty
    {
        private UserRegistryPropStore store_;

        private IList depthTags_ = null;
        private IList excludeTags_ = null;
        private IList includeTags_ = null;
        private IList includeAttributes_ = null;

        public MhtmlConfig()
        {
            store_ = new UserRegistryPropStore(ConfigurationManager.TIP3Key + "\\Mhtml");
        }

        /// <summary>
        /// A list of elements to explore attributes of to see if they point to external resources.
        /// </summary>
        public IList DepthTags
        {
            get
            {
                if (depthTags_ == null)
                {
                    depthTags_ = new ArrayList();
                    SimpleProperties.LoadList(this, "DepthTags", depthTags_, SimpleProperties.ListType.Simple);
                    // The defaults a and area apply only when the stored list is empty.
                    if (depthTags_.Count == 0)
                    {
                        depthTags_.Add("a");
                        depthTags_.Add("area");
                    }
                }
                return depthTags_;
            }
        }

        /// <summary>
        /// A list of elements that we don't want to assume will point to things we want to download.
        /// </summary>
        public IList ExcludeTags
        {
            get
            {
                if (excludeTags_ == null)
                {
                    excludeTags_ = new ArrayList();
                    SimpleProperties.LoadList(this, "ExcludeTags", excludeTags_, SimpleProperties.ListType.Simple);
                    if (excludeTags_.Count == 0)
                    {
                        excludeTags_.Add("frame");
                    }
                }
                return excludeTags_;
            }
        }

        /// <summary>
        /// If this list is filled, we attempt to download anything we find pointed to by one of these tags.
        /// </summary>
        public IList IncludeTags
        {
            get
            {
                // This list has no default. An empty list means the exclude list decides instead.
                if (includeTags_ == null)
                {
                    includeTags_ = new ArrayList();
                    SimpleProperties.LoadList(this, "IncludeTags", includeTags_, SimpleProperties.ListType.Simple);
                }
                return includeTags_;
            }
        }

        /// <summary>
        /// Attributes containing urls we want to consider, if the tag is NOT on our ExcludeTags list.
        /// </summary>
        public IList IncludeAttributes
        {
            get
            {
                if (includeAttributes_ == null)
                {
                    includeAttributes_ = new ArrayList();
                    SimpleProperties.LoadList(this, "IncludeAttributes", includeAttributes_, SimpleProperties.ListType.Simple);
                    if (includeAttributes_.Count == 0)
                    {
                        includeAttributes_.Add("src");
                        includeAttributes_.Add("href");
                    }
                }

                return includeAttributes_;
            }
        }

        /// <summary>
        /// A non-empty IncludeTags overrides ExcludeTags entirely. tagName, which MSHTML gives in
        /// upper case, is matched in lower case, as the defaults and DepthTags are.
        /// </summary>
        private bool IncludeTagResource(IHTMLElement elm)
        {
            if (IncludeTags.Count > 0)
            {
                return IncludeTags.Contains(elm.tagName.ToLower());
            }

            return !ExcludeTags.Contains(elm.tagName.ToLower());
        }

        public string GetResourceUrl(IHTMLElement elm)
        {
            string resURL = null;
            if (IncludeTagResource(elm))
            {
                // The first attribute that gives a non-null string wins, so list order sets
                // priority; by default src is checked before href.
                foreach (string attrib in IncludeAttributes)
                {
                    try
                    {
                        // A value that cannot be cast to string throws and is ignored. A non-null
                        // result from an earlier attribute has already ended the loop.
                        resURL = (string)elm.getAttribute(attrib, 0);
                    }
                    catch { }

                    if (resURL != null)
                    {
                        break;
                    }
                }
            }
            return resURL;
        }

        public string GetProperty(string name)
        {
            return store_.GetProperty(name);
        }
    }
}
