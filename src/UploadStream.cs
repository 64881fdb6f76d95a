using System.IO;
using System.Text;

namespace QuaneFen
{
    /// <summary>
    /// A memory stream that request bodies are written into before they are sent. Text goes in
    /// the given encoding (UTF-8 by default) and every line ends in CRLF, as multipart needs.
    /// </summary>
    public class UploadStream : MemoryStream
    {
        private readonly Encoding _encoding;

        public UploadStream() : this(Encoding.UTF8)
        {
        }

        public UploadStream(Encoding encoding)
        {
            _encoding = encoding;
        }

        public void Write(byte[] bytes)
        {
            Write(bytes, 0, bytes.Length);
        }

        public void WriteLine()
        {
            WriteLine(string.Empty);
        }

        public void WriteLine(string text)
        {
            Write(_encoding.GetBytes(text + "\r\n"));
        }

        public void WriteLine(string format, params object[] args)
        {
            WriteLine(string.Format(format, args));
        }
    }
}
