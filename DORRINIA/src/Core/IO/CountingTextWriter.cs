/*
 * Forwards text to an inner TextWriter and keeps a running total of the bytes that text takes in
 * the inner writer's encoding. Each Write overload measures first, forwards, and adds to the total
 * last, so a write that throws is not counted.
 */
using System;
using System.IO;
using System.Text;

namespace DORRINIA.Core.IO
{
    public sealed class CountingTextWriter : TextWriter
    {
        private readonly TextWriter m_inner;
        private bool m_disposed = false;
        private UInt64 m_byteCount = 0L;

        public CountingTextWriter(TextWriter writer)
            : base(writer.FormatProvider)
        {
            if (writer == null) throw new ArgumentNullException("writer");
            m_inner = writer;
            // WriteLine writes the base writer's line ending, so it starts as the inner one.
            base.NewLine = writer.NewLine;
        }

        /// <summary>
        /// base.Dispose runs first. The flag stops a second call from disposing the inner writer
        /// again, and the inner writer is disposed only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!m_disposed)
            {
                if (disposing)
                {
                    m_inner.Dispose();
                }
                m_disposed = true;
            }
        }
        public override void Close()
        {
            base.Close();
            m_inner.Close();
        }
        public override void Flush()
        {
            base.Flush();
            m_inner.Flush();
        }

        public override Encoding Encoding
        {
            get { return m_inner.Encoding; }
        }
        public override IFormatProvider FormatProvider
        {
            get { return m_inner.FormatProvider; }
        }
        public override string NewLine
        {
            get { return m_inner.NewLine; }
            set
            {
                m_inner.NewLine = value;
                base.NewLine = value;
            }
        }

        public override void Write(char value)
        {
            // With UTF-8, 'a' adds 1 and 'é' adds 2.
            int count = this.Encoding.GetByteCount(new[] { value });
            m_inner.Write(value);
            m_byteCount += (UInt64)count;
        }
        public override void Write(string value)
        {
            // Null writes nothing, as with any TextWriter.
            if (value == null) return;
            int count = this.Encoding.GetByteCount(value);
            m_inner.Write(value);
            m_byteCount += (UInt64)count;
        }
        public override void Write(char[] buffer, int index, int count)
        {
            // Only the slice is measured: with UTF-8, buffer "héllo", index 1 and count 2 add 3
            // bytes.
            int counted = this.Encoding.GetByteCount(buffer, index, count);
            m_inner.Write(buffer, index, count);
            m_byteCount += (UInt64)counted;
        }

        /// <summary>
        /// The total comes from GetByteCount, so it leaves out any encoding preamble and does not
        /// depend on when the inner writer flushes.
        /// </summary>
        public UInt64 BytesCount { get { return m_byteCount; } }
    }
}
