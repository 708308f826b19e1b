using System;
using System.IO;

namespace Caldelin.IO {
    /// <summary>
    /// Writes the bytes it is given to a text writer as base64, in lines of 76 characters ended
    /// by CRLF, as MIME requires.
    /// </summary>
    public class Base64EncoderStream : IByteStream {
        const int LINE_LENGTH = 76;

        TextWriter output_;
        byte[] group_ = new byte[3];
        int groupCount_ = 0;
        int lineLength_ = 0;

        public Base64EncoderStream(TextWriter output) {
            output_ = output;
        }

        public void Write(byte[] bytes, int offset, int count) {
            for (int i = offset; i < offset + count; i++) {
                group_[groupCount_++] = bytes[i];
                if (groupCount_ == 3) {
                    WriteGroup();
                }
            }
        }

        /// <summary>
        /// Ends the encoding: the bytes held back (fewer than three) are written padded and the
        /// last line is ended, so call it once all bytes are written.
        /// </summary>
        public void Flush() {
            if (groupCount_ > 0) {
                WriteGroup();
            }
            if (lineLength_ > 0) {
                output_.Write("\r\n");
                lineLength_ = 0;
            }
            output_.Flush();
        }

        /// <summary>
        /// Flushes but leaves the writer open: it is shared with the rest of the document.
        /// </summary>
        public void Close() {
            Flush();
        }

        private void WriteGroup() {
            // Every group gives four characters and 76 is a multiple of four, so a group never
            // straddles a line break.
            output_.Write(Convert.ToBase64String(group_, 0, groupCount_));
            groupCount_ = 0;
            lineLength_ += 4;
            if (lineLength_ >= LINE_LENGTH) {
                output_.Write("\r\n");
                lineLength_ = 0;
            }
        }
    }
}
