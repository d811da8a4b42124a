using System;
using System.Diagnostics.Contracts;

using TeldeTor.Asn;

namespace TeldeTor.Types
{
	/// <summary>
	/// Index within a BACnetARRAY type.
	/// </summary>
	public struct ArrayIndex
		: IAsnPrimitiveSerializable, IComparable, IEquatable<ArrayIndex>, IEquatable<int>, IComparable<ArrayIndex>, IComparable<int>
	{
		#region Constants

		/// <summary>
		/// Special value indicating that an array is absent.
		/// </summary>
		public const int None = -1;

		/// <summary>
		/// Special value indicating that the whole array is referred to.
		/// </summary>
		public const int ArraySize = 0;

		/// <summary>
		/// The minimum value taken by an ArrayIndex.
		/// </summary>
		public const int MinValue = -1;

		/// <summary>
		/// The maximum value taken by a ArrayIndex.
		/// </summary>
		public const int MaxValue = int.MaxValue;

		#endregion

		#region Companion property

		// array_index == value_ - 1 (mod 2^32)
		// nonzero value indicates a valid array index 
		// pretty dirty, but who cares; easy comparisons without branching
		private uint value_;

		#endregion

		/// <summary>
		/// Prepare an array index.
		/// </summary>
		public ArrayIndex(int arrayIndex)
		{
			if (arrayIndex < ArrayIndex.MinValue)
				throw new ArgumentOutOfRangeException("arrayIndex", arrayIndex, "Invalid value of the array index.");

			// Stored shifted by one: None (-1) becomes 0, 0 becomes 1, and int.MaxValue becomes
			// 2^31.
			this.value_ = unchecked((uint)(arrayIndex + 1));
		}

		/// <summary>
		/// The default struct has value_ 0, so default(ArrayIndex) is None.
		/// </summary>
		public bool IsNone { get { return ((this.value_ == 0u));} }

		/// <summary>
		/// Get the numeric value of the ArrayIndex.
		/// </summary>
		public int Value { get { return unchecked((int)this.value_ - 1); } }

		public static implicit operator int(ArrayIndex value)
		{
			return value.Value;
		}
        
		/// <summary>
		/// Implicit conversion throws for values below -1.
		/// </summary>
		public static implicit operator ArrayIndex(int value)
		{
			return new ArrayIndex(value);
		}

		/// <summary>
		/// Increment the index.
		/// </summary>
		/// <exception cref="OverflowException">The index or the value of its result are too big for an ArrayIndex.</exception>
		public static ArrayIndex operator ++(ArrayIndex index)
		{
			// 2^31 is the stored form of int.MaxValue; incrementing it would leave the range.
			if (index.value_ == (uint)ArrayIndex.MaxValue + 1u)
				throw new OverflowException("Overflow of ArrayIndex");

			index.value_ = (unchecked(index.value_ + 1u));
			return index;
		}

		/// <summary>
		/// Decrement the index.
		/// </summary>
		/// <exception cref="OverflowException">The index or the value of its result are too big for an ArrayIndex.</exception>
		public static ArrayIndex operator --(ArrayIndex index)
		{
			// Stored 0 is None, so decrementing below None is an underflow.
			if (index.value_ == 0u)
				throw new OverflowException("Underflow of ArrayIndex");

			index.value_ =(unchecked(index.value_ - 1u));
			return index;
		}

		public override string ToString()
		{
			// None prints as an empty string.
			return this.value_ != 0u ? this.Value.ToString() : "";
		}

		#region AsnDecoder-capable

		private ArrayIndex(AsnDecoder decoder)
		{
			if (decoder.IsAppTag(AppTag.Unsigned))
			{
				UInt32 i;
				decoder.Read(out i);

				// Values above int.MaxValue are out of range; without this check 2^32-1 would wrap
				// to 0 and read as None.
				if (i > Int32.MaxValue)
					throw new ValueOutOfRangeException(decoder, i);

				this.value_ = unchecked(i + 1u);
			}
			else
			{
				// means "None"
				this.value_ = 0u;
			}
		}

		private ArrayIndex(Int32 ctxTag, AsnDecoder decoder)
		{
			if (decoder.IsCtxTag(ctxTag))
			{
				UInt32 i;
				decoder.Read(ctxTag, out i);

				if (i > Int32.MaxValue)
					throw new ValueOutOfRangeException(decoder, i);

				this.value_ = unchecked(i + 1u);
			}
			else
			{
				// means "None"
				this.value_ = 0u;
			}
		}

		private static bool MatchTag(AsnTag tag)
		{
			return (tag == AppTag.Unsigned);
		}

		#endregion

		#region AsnEncoder-capable

		public void AsnSerialize(AsnEncoder encoder)
		{
			// None is encoded by writing nothing, which makes the field optional on the wire.
			if (this.value_ == 0u)
				return;
			else
				encoder.Write(unchecked(this.value_ - 1u));
		}

		public void AsnSerialize(Int32 ctxTag, AsnEncoder encoder)
		{
			if (this.value_ == 0u)
				return;
			else
				encoder.Write(ctxTag, unchecked(this.value_ - 1u));
		}

		#endregion

		#region IComparable[<ArrayIndex>]
		public Int32 CompareTo(Object value)
		{
			// Null sorts first; any other type throws.
			if (value is ArrayIndex)
				return this.CompareTo((ArrayIndex)value);
			else if (value == null)
				return 1;

			throw new ArgumentException("Object must be of type ArrayIndex");
		}
		#endregion

		#region IEquatable<ArrayIndex>

		public Boolean Equals(ArrayIndex other)
		{
			return (this.value_ == other.value_);
		}

		#endregion

		#region IEquatable<int>

		public Boolean Equals(Int32 other)
		{
			return (this.Value == other);
		}
		#endregion

		#region IComparable<ArrayIndex>

		public Int32 CompareTo(ArrayIndex value)
		{
			// Unsigned comparison of the stored form puts None first and keeps the numeric order,
			// e.g. -1→0, 0→1, 5→6.
			var thisC = this.value_;
			var otherC = value.value_;

			if (thisC == otherC)
				return 0;
			else if (thisC < otherC)
				return -1;
			else
				return 1;
		}

		#endregion

		#region IComparable<int>

		/// <summary>
		/// Compared by numeric value; None compares as -1.
		/// </summary>
		public Int32 CompareTo(Int32 value)
		{
			return this.Value.CompareTo(value);
		}
		#endregion
	}
}
