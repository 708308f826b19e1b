using System.Collections;
using System.Text;

namespace Caldelin.Net {
    /// <summary>
    /// The headers of a MIME message or part, written in the order they were first set.
    /// </summary>
    public class MimePartHeaders {
        ArrayList names_ = new ArrayList();
        Hashtable values_ = new Hashtable();
        string boundary_ = null;

        public string this[string name] {
            set {
                if (!values_.Contains(name)) {
                    names_.Add(name);
                }
                values_[name] = value;
            }
        }

        public string ContentType {
            set { this["Content-Type"] = value; }
        }

        /// <summary>
        /// Written as the boundary parameter of Content-Type.
        /// </summary>
        public string Boundary {
            set { boundary_ = value; }
        }

        public string ContentTransferEncoding {
            set { this["Content-Transfer-Encoding"] = value; }
        }

        public string ContentLocation {
            set { this["Content-Location"] = value; }
        }

        /// <summary>
        /// One "Name: value" line per header, each ended by CRLF, then the empty line that ends
        /// the header block.
        /// </summary>
        public string HeaderBlock {
            get {
                StringBuilder sb = new StringBuilder();
                foreach (string name in names_) {
                    sb.Append(name).Append(": ").Append(values_[name]);
                    if (name == "Content-Type" && boundary_ != null) {
                        sb.Append(";\r\n\tboundary=\"").Append(boundary_).Append("\"");
                    }
                    sb.Append("\r\n");
                }
                sb.Append("\r\n");
                return sb.ToString();
            }
        }

        public override string ToString() {
            return HeaderBlock;
        }
    }
}
