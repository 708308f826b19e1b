/*
 * Adapts a Stream to IByteStream by forwarding Write, Flush and Close straight to the wrapped
 * stream.
 */
using System.IO;

namespace Caldelin.IO {
	public class StreamWrapper : IByteStream {
        Stream s = null;

        public StreamWrapper(Stream s) {
            this.s = s;
        }

        public void Write(byte[] bytes, int offset, int count) {
            s.Write(bytes, offset, count);
        }

        public void Flush() {
            s.Flush();
        }

        public void Close() {
            s.Close();
        }
    }
}  // namespaces
