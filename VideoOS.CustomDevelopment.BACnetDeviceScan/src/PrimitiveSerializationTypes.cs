/*
 * Unsigned<TRange> is an ASN unsigned integer whose allowed interval comes from the TRange class,
 * such as 1 to 16 for IntRange_1_16. The bounds are checked when building from an Int32, including
 * the implicit conversion, and again when decoding, so a held value always lies in range. The
 * parameterless constructor starts at Min.
 */
using System;
using TeldeTor.Asn;

namespace VideoOS.CustomDevelopment.BACnetDeviceScan
{
	public interface IIntRange
	{
		Int32 Min { get; }
		Int32 Max { get; }
	}

	public class IntRange_1_4 : IIntRange
	{ public Int32 Min { get { return 1; } } public Int32 Max { get { return 4; } } }

	public class IntRange_1_16 : IIntRange
	{ public Int32 Min { get { return 1; } } public Int32 Max { get { return 16; } } }

	public class IntRange_1_127 : IIntRange
	{ public Int32 Min { get { return 1; } } public Int32 Max { get { return 127; } } }


	public class Unsigned<TRange> : IAsnPrimitiveSerializable
		where TRange : IIntRange, new ()
	{
		public static readonly IIntRange Range;
		static Unsigned() { Range = new TRange(); }

		public Unsigned() { this.value = (UInt32)Range.Min; }

		public Unsigned(Int32 value)
		{
			// With IntRange_1_16, 0 or 17 throws and 16 is stored; an Int32 converted implicitly
			// goes through this same check at run time.
			if (value < Range.Min || value > Range.Max)
				throw new ArgumentOutOfRangeException
					("value", "Value should be in [" + Range.Min + "; " + Range.Max + "] interval.");
			this.value = (UInt32)value;
		}

		public static implicit operator Unsigned<TRange>(Int32 v) { return new Unsigned<TRange>(v); }

		public static implicit operator Int32(Unsigned<TRange> e) { return (Int32)e.value; }

		// IAsnPrimitiveSerializable Members
		public void AsnSerialize(AsnEncoder encoder) { encoder.Write(this.value); }

		public void AsnSerialize(Int32 ctxTag, AsnEncoder encoder) { encoder.Write(ctxTag, this.value); }

		private Unsigned(AsnDecoder decoder)
		{
			decoder.Read(out this.value);
			// The decoded value is cast to Int32 before comparing, so a value above
			// Int32.MaxValue, such as 3000000000, turns negative and fails the Min check.
			if ((Int32)this.value < Range.Min || (Int32)this.value > Range.Max)
				throw new ValueOutOfRangeException(decoder, this.value);
		}

		private Unsigned(Int32 ctxTag, AsnDecoder decoder)
		{
			decoder.Read(ctxTag, out this.value);
			if ((Int32)this.value < Range.Min || (Int32)this.value > Range.Max)
				throw new ValueOutOfRangeException(decoder, this.value);
		}

		private static bool MatchTag(AsnTag tag)
		{
			// Accepts only the application Unsigned tag.
			return tag == AppTag.Unsigned;
		}

		public override string ToString()
		{
			return value.ToString();
		}

		UInt32 value;
	}
}
