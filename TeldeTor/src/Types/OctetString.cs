using System.IO;

namespace TeldeTor.Types {
    /// <summary>Represents an octet string that can written to a stream or array.</summary>
    /// <remarks>
    /// This is an abstract base class covering two different implementations.
    /// If you always want a copy of the data, use ToArray() method.
    /// </remarks>
    public abstract class OctetString {
        /// <summary>Total length of the octet string.</summary>
        public abstract int Length { get; }
        /// <summary>Copies bytes from OctetString to an array of bytes.</summary>
        public abstract void CopyTo(int sourceOffset, byte[] buffer, int bufferOffset, int count);
        /// <summary>Writes bytes from OctetString to a stream.</summary>
        public abstract void WriteTo(Stream stream, int offset, int count);
        /// <summary>Copies bytes from OctetString to a new byte array.</summary>
        public virtual byte[] ToArray() {
            // Length is read once so the array size and the copy count agree for this call.
            int length = Length;
            byte[] buffer = new byte[length];
            // Copies from offset 0 of the octet string into offset 0 of the new array; an empty
            // string yields a zero-length array.
            CopyTo(buffer, length);
            return buffer;
        }
        /// <summary>Copies bytes to an array of bytes.</summary>
        public virtual void CopyTo(byte[] buffer, int count) {
            // Always starts at the first octet of both the string and the buffer; count must not
            // exceed either length.
            CopyTo(0, buffer, 0, count);
        }
        /// <summary>Writes all bytes to a stream.</summary>
        public virtual void WriteTo(Stream stream) {
            WriteTo(stream, 0, Length);
        }
    }
}
