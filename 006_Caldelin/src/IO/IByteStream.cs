namespace Caldelin.IO {
    /// <summary>
    /// A sink for bytes, written in order.
    /// </summary>
    public interface IByteStream {
        void Write(byte[] bytes, int offset, int count);
        void Flush();
        void Close();
    }
}
