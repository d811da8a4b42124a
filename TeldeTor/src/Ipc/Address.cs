/*
 * Keeps a BACnet network number and up to seven MAC bytes inside the struct itself, in a fixed
 * buffer. Mac copies bytes out to a new array and in from a caller's array. Equality, hashing and
 * ToString read only the first Length bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace TeldeTor.Ipc
{
	/// <summary> BACnet address as the holder process carries it: network number and MAC (at most 7 bytes). </summary>
	unsafe struct Address : IEquatable<Address>
	{
		public const int MaxMacLength = 7;

		public ushort Net;
		byte length;
		fixed byte mac[MaxMacLength];

		/// <summary> MAC length; 0 means broadcast. </summary>
		public byte Length { get { return length; } }

		public bool Remote { get { return Net != 0; } }

		public byte[] Mac
		{
			get {
				var ret = new byte[length];
				fixed (byte* p = mac) {
					for (int i = 0; i < length; i++) ret[i] = p[i];
				}
				return ret;
			}
			set {
				// A null array is taken as length 0. The loop below zeroes all seven slots, so no
				// bytes from an earlier MAC remain past the new length.
				int n = value == null ? 0 : value.Length;
				if (n > MaxMacLength)
					throw new ArgumentOutOfRangeException("value", n, "MAC is longer than 7 bytes");
				fixed (byte* p = mac) {
					for (int i = 0; i < MaxMacLength; i++) p[i] = i < n ? value[i] : (byte)0;
				}
				length = (byte)n;
			}
		}

		public bool Equals(Address other)
		{
			if (Net != other.Net || length != other.length) return false;
			fixed (byte* p = mac) {
				for (int i = 0; i < length; i++)
					if (p[i] != other.mac[i]) return false;
			}
			return true;
		}

		public override bool Equals(object obj)
		{
			return obj is Address && Equals((Address)obj);
		}

		public override int GetHashCode()
		{
			int h = Net;
			fixed (byte* p = mac) {
				// Example: Net 5 with MAC 01-02 starts at 5, then 5*31+1=156, then 156*31+2=4838.
				for (int i = 0; i < length; i++) h = h * 31 + p[i];
			}
			return h;
		}

		public override string ToString()
		{
			return length == 0
				? string.Format("{0}:*", Net)
				: string.Format("{0}:{1}", Net, BitConverter.ToString(Mac));
		}
	}
}
