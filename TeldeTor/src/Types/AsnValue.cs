using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using TeldeTor.Asn;

namespace TeldeTor.Types
{
    /// <summary>
    /// A class that encapsulates an ASN encoding of an arbitrary value.  Can be used as 
    /// a property in a put/set operation, in addition to the APDU parameter types and
    /// data types that derive from <see cref="AnyValue"/>.
    /// </summary>
    public class AsnValue : AnyValue
    {
        #region Static Members

        /// <summary>
        /// Shared zero-length value over an empty stream; all instances that use it share one
        /// stream, so its position is saved and restored around each read.
        /// </summary>
        public static readonly AsnValue Empty = new AsnValue(new MemoryStream(new byte[0]));

        #endregion

        #region Private Fields

        /// <summary>
        /// The instance does not own the stream; other values may sit over the same stream at other
        /// offsets, which is why every read saves and restores the stream position.
        /// </summary>
        private Stream stream;
        private long position;
        private int length;

        #endregion

        #region Constructors

        // Perform common checks
        private void check(Stream stream)
        {
            // Checked once at construction; every later read relies on the stream being readable
            // and seekable.
            if (stream == null)
                throw new ArgumentNullException("stream");

            if (!stream.CanRead)
                throw new ArgumentException("The stream must support reading");

            // Seeking is required because each read jumps to the stored start position and then
            // back again.
            if (!stream.CanSeek)
                throw new ArgumentException("The stream must support seeking");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AsnValue"/> class.
        /// </summary>
        /// <param name="stream"><see cref="Stream"/> containing ASN encoded data to be associated
        /// with the instance.</param>
        public AsnValue(Stream stream)
            : base()
        {
            check(stream);

            // The value spans from the current position to the end of the stream, so a stream at
            // position 10 of length 25 gives a 15-byte value.
            long length = stream.Length - stream.Position;

            // The length is kept as an int, so a remainder past Int32.MaxValue cannot be
            // represented.
            if (length > Int32.MaxValue)
                throw new ArgumentException("Stream is too long");

            this.stream = stream;
            this.position = stream.Position;
            this.length = (int)length;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AsnValue"/> class.
        /// </summary>
        /// <param name="stream"><see cref="Stream"/> containing ASN encoded data to be associated
        /// with the instance.</param>
        /// <param name="position">Start position within the stream where the ASN
        /// encoding begins.</param>
        /// <param name="count">Length of the ASN encoding within the stream.</param>
        public AsnValue(Stream stream, long position, int count)
            : base()
        {
            check(stream);

            if (count < 0)
                throw new ArgumentOutOfRangeException("count", count, "Argument is out of range");

            // A start position equal to the stream length is accepted, which allows a zero-length
            // value at the very end.
            if (stream.Length < position)
                throw new ArgumentException("The start position is after the end of the stream");

            // Written as a subtraction rather than position + count so the check cannot overflow;
            // with length 100 and position 90, a count of 10 passes and 11 throws.
            if (stream.Length - position < count)
                throw new ArgumentException("The end position is after the end of the stream");

            this.stream = stream;
            this.position = position;
            this.length = count;
        }

        #endregion

        #region AnyValue Overrides

        /// <summary>
        /// Gets the value as type <paramref name="type"/>.
        /// </summary>
        /// <param name="type">Type to decode the value as.</param>
        /// <returns>Object with type <paramref name="type"/> containing the value.</returns>
        /// <seealso href="address.htm#Type_Parameter"/>
        public override object Get(Type type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            // The caller's position is restored in the finally block, so decoding leaves the
            // shared stream where it was, even when decoding throws.
            long savedPosition = stream.Position;

            stream.Position = position;

            try
            {
                // The decoder is limited to this value's length, so it stops at the value's end
                // instead of reading later data in the same stream.
                return new AsnDecoder(stream, length).GetAll(type);
            }
            finally
            {
                stream.Position = savedPosition;
            }
        }

        /// <summary>
        /// Gets the value as type <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">Type to decode the value as.</typeparam>
        /// <returns>Object with type <typeparamref name="T"/> containing the value.</returns>
        /// <seealso href="address.htm#Type_Parameter"/>
        public override T Get<T>()
        {
            long savedPosition = stream.Position;

            stream.Position = position;

            try
            {
                return new AsnDecoder(stream, length).GetAll<T>();
            }
            finally
            {
                stream.Position = savedPosition;
            }
        }

        /// <summary>
        /// Enumerates a collection in the value as type <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">Type to decode the value as.</typeparam>
        /// <param name="action">Delegate to be invoked for each value in the collection.</param>
        /// <seealso href="address.htm#Type_Parameter"/>
        /// <seealso href="address.htm#Action_Delegate"/>
        public override void ForEach<T>(Action<T> action)
        {
            long savedPosition = stream.Position;

            stream.Position = position;

            try
            {
                AsnDecoder decoder = new AsnDecoder(stream, length);
                decoder.ForEach(action);
                // Throws if bytes remain after the enumeration, so trailing data is not silently
                // dropped.
                decoder.checkAtEnd(length, typeof(IEnumerable<T>));
            }
            finally
            {
                stream.Position = savedPosition;
            }
        }

        /// <summary>
        /// Gets the stream that contains the ASN encoding.
        /// </summary>
        public Stream Stream
        {
            get
            {
                return stream;
            }
        }

        /// <summary>
        /// Gets the position within the stream that ASN encoding begins.
        /// </summary>
        public long Position
        {
            get
            {
                return position;
            }
        }

        /// <summary>
        /// Gets the length of the ASN encoding.
        /// </summary>
        public int Length
        {
            get
            {
                return length;
            }
        }

        /// <summary>
        /// Copies in chunks of at most 4096 bytes; a count of 0 allocates an empty buffer and
        /// writes nothing.
        /// </summary>
        static void copyStream(Stream inStream, Stream outStream, int count)
        {
            int bufferSize = Math.Min(count, 4096);
            byte[] buffer = new byte[bufferSize];

            while (count > 0)
            {
                int bytes = Math.Min(count, bufferSize);
                // Only the bytes Read returns are written; a stream that ends early throws.
                bytes = inStream.Read(buffer, 0, bytes);
                if (bytes == 0)
                    throw new EndOfStreamException();
                outStream.Write(buffer, 0, bytes);
                count -= bytes;
            }
        }

        /// <summary>
        /// Performs serialization of an instance of this class.
        /// </summary>
        /// <param name="encoder"><see cref="AsnEncoder"/> to be used for encoding the object.</param>
        public override void AsnSerialize(AsnEncoder encoder)
        {
            // The read position is saved before seeking so serializing does not disturb other
            // users of the stream.
            long savedPosition = stream.Position;

            try
            {
                stream.Position = position;
                copyStream(stream, encoder.Stream, length);
            }
            finally
            {
                stream.Position = savedPosition;
            }
        }

        const string asnPrintHead = "(ASN.1) X'";
        const string asnPrintTail = "'";
        /// <summary>
        /// At most 16 bytes are shown; longer values get "..." appended before the closing quote.
        /// </summary>
        const int maxPrintBytes = 16;
        const string asnMore = "...";

        /// <summary>
        /// Gets a string representation of the object instance.
        /// </summary>
        /// <returns><see cref="String"/> containing the object instance.</returns>
        public override string ToString()
        {
            int numBytes = length;
            if (numBytes > maxPrintBytes)
                numBytes = maxPrintBytes;

            // Capacity covers the head, the tail, two hex digits per shown byte, and the ellipsis,
            // so the builder does not grow.
            StringBuilder sb = new StringBuilder(asnPrintHead.Length + asnPrintTail.Length + (numBytes * 2) + asnMore.Length);
            sb.Append(asnPrintHead);
            long savedPosition = stream.Position;
            stream.Position = position;

            try
            {
                for (int i = 0; i < numBytes; i++)
                    sb.AppendFormat("{0:x2}", stream.ReadByte());
            }
            finally
            {
                stream.Position = savedPosition;
            }

            // True only when the value was truncated to maxPrintBytes, so "..." marks an
            // incomplete dump.
            if (numBytes != length)
                sb.Append(asnMore);

            sb.Append(asnPrintTail);

            return sb.ToString();
        }

    #endregion
    }
}
