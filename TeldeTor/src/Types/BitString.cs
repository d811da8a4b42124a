/*
 * Models a fixed-width string of bit flags over an enumeration, holding the enum value and a bit
 * length. The static constructor sets MinLength and MaxLength for each enum type and builds the
 * check delegate. Both public constructors use check to reject values with bits at or above
 * MaxLength. Length is stored as its distance from MaxLength, so a default instance spans
 * MaxLength bits. Get, ToBitArray and ToString all treat bit 0 as the least significant bit.
 */
using System;
using System.Collections;
using System.Text;
using TeldeTor.Asn;

namespace TeldeTor.Types
{
	[CLSCompliant(false)]
	public struct BitString<TEnum> : IEquatable<BitString<TEnum>> where TEnum: struct, IComparable, IFormattable, IConvertible
	{
		/// <summary>
		/// Set once per enum type by the static constructor; every length passed to a constructor
		/// is measured against this pair.
		/// </summary>
		public static readonly int MaxLength;
		public static readonly int MinLength;

		/// <summary>
		/// Stores MaxLength minus the real length, so the zero of a default struct reads back as a
		/// full-width Length.
		/// </summary>
		private readonly int length_;
		private readonly TEnum value_;

		/// <summary>
		/// Counts the bits needed for the largest enum value; for example, a largest value of 5
		/// (binary 101) shifts out in three steps and gives 3.
		/// </summary>
		private static int bitLength()
		{
			var m = 0UL;
			var values = Enum.GetValues(typeof(TEnum));
			foreach (Enum v in values) {
				var l = Convert.ToUInt64(v);
				if (l > m) {
					m = l;
				}
			}

			var length = 0;
			while (m != 0) {
				length++;
				m >>= 1;
			}

			return length;
		}

		private static Exception outOfRange(TEnum value)
		{
			return new ArgumentOutOfRangeException("value", value, "The enumeration value is outside of the allowed range.");
		}

		internal delegate void Checker(TEnum value);
		/// <summary>
		/// Throws when the value has any bit at or above MaxLength; for example, with MaxLength 3
		/// the mask is ~7, so a value of 9 (binary 1001) is rejected.
		/// </summary>
		internal static readonly Checker check;

		/// <summary>
		/// An exception thrown here reaches callers as a TypeInitializationException on first use
		/// of the type.
		/// </summary>
		static BitString()
		{
			if ( ! typeof(TEnum).IsEnum) {
				throw new InvalidOperationException(string.Format("BitString requires an enumeration type but {0} was given", typeof(TEnum)));
			}

			var flags = AsnCoder.GetAsnFlags(typeof(TEnum));
			// Without ASN length flags the length is fixed, with minimum and maximum both equal to
			// the enum's bit width.
			if (flags == null || flags.MaxLength == 0) {
				MinLength = MaxLength = bitLength();
			} else {
				MaxLength = flags.MaxLength;
				MinLength = flags.MinLength;
			}

			switch (Type.GetTypeCode(typeof(TEnum))) {
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.Int32:
					check = v => {
						if ((v.ToInt32(null) & (~((1 << MaxLength) - 1))) != 0) {
							throw outOfRange(v);
						}
					};
					break;
				case TypeCode.Int64:
					check = v => {
						if ((v.ToInt64(null) & ~((1L << MaxLength) - 1)) != 0) {
							throw outOfRange(v);
						}
					};
					break;
				case TypeCode.Byte:
				case TypeCode.UInt16:
				case TypeCode.UInt32:
					check = v => {
						if (((long)v.ToUInt32(null) & (~((1L << MaxLength) - 1))) != 0) {
							throw outOfRange(v);
						}
					};
					break;
				case TypeCode.UInt64:
				default:
					check = v => {
						if (((long)v.ToUInt64(null) & ~((1L << MaxLength) - 1)) != 0) {
							throw outOfRange(v);
						}
					};
					break;
			}
		}

		public int Length { get { return MaxLength - length_; } }
		public TEnum Value { get { return value_; } }

		public BitString(TEnum value)
		{
			check(value);
			value_  = value;
			length_ = 0;
		}

		public BitString(TEnum value, int length)
		{
			// This constructor masks the value to the requested length; for example, with
			// MaxLength 4, length 2 and value binary 1011, the stored value is binary 11.
			if (length < MinLength) {
				throw new ArgumentOutOfRangeException("length", length, "Length must be larger or equal to MinLength");
			} else if (length > MaxLength) {
				throw new ArgumentOutOfRangeException("length", length, "Length must be less or equal to MaxLength");
			}

			check(value);

			var mask = (1UL << length) - 1;

			value_  = (TEnum)Enum.ToObject(typeof(TEnum), value.ToUInt64(null) & mask);
			length_ = MaxLength - length;
		}

		/// <summary>
		/// Unchecked constructor used by the bitwise operators, whose lengths already come from
		/// existing instances.
		/// </summary>
		BitString(ulong value, int length)
		{
			length_  = MaxLength - length;
			value_   = (TEnum)Enum.ToObject(typeof(TEnum), value);
		}

		/// <summary>
		/// Checks the length range and reports a failure through the decoder, but does not run
		/// check on the value.
		/// </summary>
		internal BitString(ulong value, int length, AsnDecoder decoder)
		{
			if (length < MinLength || length > MaxLength) {
				throw new ValueOutOfRangeException(decoder.GetOutOfRangeArgs(length, "BitString length"));
			}
			length_  = MaxLength - length;
			value_   = (TEnum)Enum.ToObject(typeof(TEnum), value);
		}

		/// <summary>
		/// Two bit strings are equal only if both the length and the enum value match.
		/// </summary>
		public bool Equals(BitString<TEnum> other)
		{
			if (Length != other.Length) {
				return false;
			} else {
				return Value.Equals(other.Value);
			}
		}
		public static bool operator ==(BitString<TEnum> a, BitString<TEnum> b)
		{
			return a.Equals(b);
		}
		public static bool operator !=(BitString<TEnum> a, BitString<TEnum> b)
		{
			return !(a.Equals(b));
		}
		public override bool Equals(object obj)
		{
			return obj is BitString<TEnum> && Equals((BitString<TEnum>)obj);
		}
		public override int GetHashCode()
		{
			return Value.GetHashCode() ^ Length;
		}

		public bool Get(int index)
		{
			if (index < 0) {
				throw new ArgumentOutOfRangeException("index", index, "Index must be non-negative");
			} else if (index >= Length) {
				throw new ArgumentOutOfRangeException("index", index, "Index must be less than Length");
			}

			// Index 0 tests the lowest bit of the value.
			return (Value.ToUInt64(null) & (1UL << index)) != 0;
		}

		public BitArray ToBitArray()
		{
			int[] values;
			// Above 32 bits the value is split into a low word and a high word, which BitArray
			// lays out in that order; Length then trims the array to the string's width.
			if (Length > 32) {
				var value = Value.ToUInt64(null);
				values = new int[] {
					(int)value,
					(int)(value >> 32),
				};
			} else {
				values = new int[] {
					(int)Value.ToUInt32(null),
				};
			}
			return new BitArray(values) {
				Length = Length,
			};
		}

		public static BitString<TEnum> operator&(BitString<TEnum> x, BitString<TEnum> y)
		{
			// The result takes the longer of the two lengths, and the values are combined without
			// masking.
			var length = x.Length >= y.Length ? x.Length : y.Length;
			var val1   = x.Value.ToUInt64(null);
			var val2   = y.Value.ToUInt64(null);
			return new BitString<TEnum>(val1 & val2, length);
		}

		public static BitString<TEnum> operator|(BitString<TEnum> x, BitString<TEnum> y)
		{
			var length = x.Length >= y.Length ? x.Length : y.Length;
			var val1   = x.Value.ToUInt64(null);
			var val2   = y.Value.ToUInt64(null);
			return new BitString<TEnum>(val1 | val2, length);
		}

		public static BitString<TEnum> operator^(BitString<TEnum> x, BitString<TEnum> y)
		{
			var length = x.Length >= y.Length ? x.Length : y.Length;
			var val1   = x.Value.ToUInt64(null);
			var val2   = y.Value.ToUInt64(null);
			return new BitString<TEnum>(val1 ^ val2, length);
		}

		public static BitString<TEnum> operator~(BitString<TEnum> x)
		{
			var val1  = x.Value.ToUInt64(null);
			// Masking to the operand's own Length keeps the complement from setting bits above it;
			// for example, length 3 and binary 101 give binary 010.
			var mask  = (1UL << x.Length) - 1;
			return new BitString<TEnum>(mask & ~val1, x.Length);
		}

		/// <summary>
		/// Lists the bits from bit 0 upward; for example, value 1 with length 2 prints "{T, F}".
		/// </summary>
		public override string ToString()
		{
			var length = Length;
			var sb = new StringBuilder(length * 3 + 1);
			sb.Append("{");
			var val = value_.ToUInt64(null);
			for (int i = 0; i < length; i++) {
				if (i != 0) {
					sb.Append(", ");
				}
				sb.Append((val & (1UL << i)) != 0 ? "T" : "F");
			}
			sb.Append("}");
			return sb.ToString();
		}
	}
}
