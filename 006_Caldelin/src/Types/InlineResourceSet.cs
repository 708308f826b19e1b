/*
 * Keeps inline resources in two Hashtables. Every resource is stored under its original src and
 * its fully qualified src, and locally stored ones are also stored under their local src and local
 * path. A later Add overwrites an earlier one under the same key. The indexer normalizes a src
 * before lookup, while the IsKnown checks and ReplaceResourceSrc use the string exactly as given.
 */
using System;
using System.Collections;

using Caldelin.Util;

namespace Caldelin.Types
{
    /// <summary>
    /// Flat list of inline resources, but hashed by original src and local path
    /// </summary>
    public class InlineResourceSet
    {
        public InlineResourceSet() {}

        /// <summary>
        /// Enumerates the values of originalImages_, so a resource whose OriginalSrc and
        /// OriginalSrcFQ differ is returned twice.
        /// </summary>
        public IEnumerator GetEnumerator() {
            return originalImages_.Values.GetEnumerator();
        }

        public void Add(InlineResource img) {
            // A null image is ignored; a null key on the resource would make Hashtable throw.
            if (img != null) {
                originalImages_[img.OriginalSrc] = img;
                originalImages_[img.OriginalSrcFQ] = img;
                if (img.IsStoredLocally) { // one from a url has no local path yet
                    localImages_[img.LocalSrc] = img;
                    localImages_[img.LocalPath] = img;
                }
            }
        }

        public InlineResource this[string imgsrc] {
            get {
                string src = imgsrc;
                // Drops the first eight characters, then turns %20 into a space and forward
                // slashes into backslashes, so abcdefghx%20y/z.png becomes x y\z.png. A shorter or
                // null src throws.
                src = src.Remove(0, 8);
                src = src.Replace("%20", " ");
                src = src.Replace('/','\\');
                // Local keys are tried before original ones; a missing key yields null from the
                // Hashtable.
                InlineResource ret = (InlineResource) localImages_[src];
                if (ret == null)
                    ret = (InlineResource) originalImages_[src];
                return ret;
            }
        }

        public bool IsKnownLocalPath(string imgsrc)
        {
            return localImages_.Contains(imgsrc);
        }

        public bool IsKnownOriginalPath(string imgsrc)
        {
            return originalImages_.Contains(imgsrc);
        }

        public bool IsKnownPath(string imgsrc)
        {
            return IsKnownLocalPath(imgsrc) || IsKnownOriginalPath(imgsrc);
        }

        public string ReplaceResourceSrc(string imgsrc) {
            string local = null;
            // A src that is already a local key returns null, as does one not registered as an
            // original; otherwise the registered resource's LocalSrc is returned.
            if (!IsKnownLocalPath(imgsrc))
            {
                InlineResource res = (InlineResource) originalImages_[imgsrc];
                if (res != null) {
                    local = res.LocalSrc;
                }
            }
            return local;
        }
        
        private Hashtable originalImages_ = new Hashtable();
        private Hashtable localImages_ = new Hashtable();
    }
}
