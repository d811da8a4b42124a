/*
 * Exposes a window of a seekable stream as an OctetString by storing the stream, a long start
 * position and an int length. Each read seeks the shared stream to the window, reads, and puts the
 * earlier Position back, so the stream must support Length, Position and seeking. A Read that
 * returns fewer bytes than asked for is reported as EndOfStreamException.
 */
using System;
using System.IO;

namespace TeldeTor.Types {
    public sealed class OctetStringStream : OctetString {
        private readonly Stream dataStream;
        private readonly long startPos;
        private readonly int length;

        /// <summary>
        /// The stream length is captured once here, so later growth or shrinking of the stream does
        /// not change Length. Lengths over Int32.MaxValue are rejected because Length is an int.
        /// </summary>
        public OctetStringStream(Stream stream) {
            if (stream == null) {
                throw new ArgumentNullException("stream");
            }
            long total = stream.Length;
            if (total > Int32.MaxValue) {
                throw new ArgumentOutOfRangeException("stream", total, "Stream is too long");
            }
            this.dataStream = stream;
            this.startPos = 0;
            this.length = (int)total;
        }
        /// <summary>
        /// offset is a long stream position while count is an int. For a 100-byte stream with
        /// offset 90, count may be 0 to 10.
        /// </summary>
        public OctetStringStream(Stream stream, long offset, int count) {
            if (stream == null) {
                throw new ArgumentNullException("stream");
            }
            if (offset < 0) {
                throw new ArgumentOutOfRangeException("offset", offset, "Non-negative number required.");
            }
            if (count < 0) {
                throw new ArgumentOutOfRangeException("count", count, "Non-negative number required.");
            }
            if (stream.Length - offset < count) {
                throw new ArgumentException("Stream was not long enough. Check offset, count, and the stream length.");
            }
            this.dataStream = stream;
            this.startPos = offset;
            this.length = count;
        }
        ///<summary>The underlying stream containing the data. Only length octets starting at StartPosition are used.</summary>
        public Stream Stream { get { return dataStream; } }
        public long StartPosition { get { return startPos; } }
        public override int Length { get { return length; } }

        public override void CopyTo(int sourceOffset, byte[] buffer, int bufferOffset, int count) {
            if (buffer == null) {
                throw new ArgumentNullException("buffer");
            }
            if (sourceOffset < 0) {
                throw new ArgumentOutOfRangeException("sourceOffset", sourceOffset, "Non-negative number required.");
            }
            if (bufferOffset < 0) {
                throw new ArgumentOutOfRangeException("bufferOffset", bufferOffset, "Non-negative number required.");
            }
            if (count < 0) {
                throw new ArgumentOutOfRangeException("count", count, "Non-negative number required.");
            }
            if (this.length - sourceOffset < count) {
                throw new ArgumentException("OctetString was not long enough. Check " + (sourceOffset != 0 ? "sourceOffset, count," : "count") + " and the OctetString length.");
            }
            if (buffer.Length - bufferOffset < count) {
                throw new ArgumentException("Destination buffer was not long enough. Check count" + (bufferOffset != 0 ? ", bufferOffset," : "") + " and the buffer length.");
            }
            // The earlier Position is put back before the short-read check, so a truncated read
            // still leaves the stream where the caller had it.
            long savedPos = this.dataStream.Position;
            this.dataStream.Position = this.startPos + sourceOffset;
            // A single Read call must return all count bytes. Any shorter result throws.
            int result = this.dataStream.Read(buffer, bufferOffset, count);
            this.dataStream.Position = savedPos;
            if (result != count) {
                throw new EndOfStreamException("Stream was truncated?");
            }
        }

        public override void WriteTo(Stream stream, int offset, int count) {
            if (stream == null) {
                throw new ArgumentNullException("stream");
            }
            if (offset < 0) {
                throw new ArgumentOutOfRangeException("offset", offset, "Non-negative number required.");
            }
            if (count < 0) {
                throw new ArgumentOutOfRangeException("count", count, "Non-negative number required.");
            }
            // Returns before the length check, so a zero count succeeds even when offset is past
            // the end. CopyTo instead throws in that case.
            if (count == 0) {
                return;
            }
            if (this.length - offset < count) {
                throw new ArgumentException("OctetString was not long enough. Check offset, count, and the OctetString length.");
            }
            // The finally block restores Position even when a Read, a Write or the truncation
            // check throws.
            long savedPos = this.dataStream.Position;

            try {
                int result;
                // Copies through a buffer of at most 4096 bytes. For count 10000, the loop moves
                // two full chunks (count drops to 5904, then 1808), and the final Read handles the
                // remaining 1808. A count of exactly 4096 skips the loop.
                byte[] buffer = new byte[count < 4096 ? count : 4096];
                this.dataStream.Position = this.startPos + offset;
                for (; count > 4096; count -= 4096) {
                    if ((result = this.dataStream.Read(buffer, 0, 4096)) != 4096) {
                        throw new EndOfStreamException("Stream was truncated?");
                    }
                    stream.Write(buffer, 0, 4096);
                }
                result = this.dataStream.Read(buffer, 0, count);
                if (result != count) {
                    throw new EndOfStreamException("Stream was truncated?");
                }
                stream.Write(buffer, 0, count);
            } finally {
                this.dataStream.Position = savedPos;
            }
        }
    }
}
