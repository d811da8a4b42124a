/*
 * Exposes a slice of an existing byte array as an OctetString, keeping the array reference, a
 * start position and a length. CopyTo and WriteTo check their offsets against the slice length,
 * then turn them into array positions by adding the start position, so callers work only in
 * slice-relative offsets.
 */
using System;
using System.IO;

namespace TeldeTor.Types {
    public sealed class OctetStringMemory : OctetString {
        /// <summary>
        /// The array is held by reference, so later changes to its bytes show through in every copy
        /// or write.
        /// </summary>
        private readonly byte[] data;
        private readonly int startPos;
        private readonly int length;

        public OctetStringMemory(byte[] buffer) {
            if (buffer == null) {
                throw new ArgumentNullException("buffer");
            }
            this.data = buffer;
            this.startPos = 0;
            this.length = buffer.Length;
        }
        /// <summary>
        /// The bounds check is written as buffer.Length - offset &lt; count, a form that cannot
        /// overflow the way offset + count could. For a 10-byte buffer with offset 4, count may be
        /// 0 to 6. An offset past the end makes the left side negative, so it fails for any count.
        /// </summary>
        public OctetStringMemory(byte[] buffer, int offset, int count) {
            if (buffer == null) {
                throw new ArgumentNullException("buffer");
            }
            if (offset < 0) {
                throw new ArgumentOutOfRangeException("offset", offset, "Non-negative number required.");
            }
            if (count < 0) {
                throw new ArgumentOutOfRangeException("count", count, "Non-negative number required.");
            }
            if (buffer.Length - offset < count) {
                throw new ArgumentException("Buffer was not long enough. Check offset, count, and the buffer length.");
            }
            this.data = buffer;
            this.length = count;
            this.startPos = offset;
        }
        ///<summary>The underlying buffer of the memory. Only length bytes starting at OffsetInBuffer are used.</summary>
        public byte[] Buffer { get { return data; } }
        public int OffsetInBuffer { get { return startPos; } }
        public override int Length { get { return length; } }

        /// <summary>
        /// sourceOffset is relative to the slice. With startPos 4 and length 6, sourceOffset 2 and
        /// count 3 copies array positions 6 to 8. Count 5 throws, because 6 - 2 &lt; 5.
        /// </summary>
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
            Array.Copy(this.data, this.startPos + sourceOffset, buffer, bufferOffset, count);
        }

        /// <summary>
        /// Writes straight from the backing array with no intermediate buffer, shifting offset by
        /// startPos. A count of zero passes every check and writes nothing.
        /// </summary>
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
            if (this.length - offset < count) {
                throw new ArgumentException("OctetString was not long enough. Check offset, count, and the OctetString length.");
            }
            stream.Write(this.data, offset + this.startPos, count);
        }
    }
}
