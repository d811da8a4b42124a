/*
 * Represents the ASN ChangeList-Error type, an error code plus the number of the first failed
 * element, tagged 0 and 1. The decoder constructor reads both fields in tag order and keeps the
 * count within the int range that FirstFailed exposes.
 */
using TeldeTor.Asn;

namespace TeldeTor.Types
{
	[AsnName("ChangeList-Error")]
	public struct ChangeListError : IErrorType, System.IEquatable<ChangeListError>
	{
		[AsnField(0, "errorType")]
		Error errorType;

		[AsnField(1, "firstFailedElementNumber")]
		uint firstFailed;

		public Error ErrorType { get { return errorType; } }
		public	int FirstFailed { get { return (int)firstFailed; } }

		/// <summary>
		/// Leaves the first failed element number at 0.
		/// </summary>
		public ChangeListError(Error errorType)
		{
			this.errorType = errorType;
			firstFailed = 0;
		}

		public ChangeListError(Error errorType, int firstFailed)
		{
			if (firstFailed < 0) {
				throw new System.ArgumentOutOfRangeException("firstFailed", firstFailed, "FirstFailed cannot be negative.");
			}
			this.firstFailed = (uint)firstFailed;
			this.errorType = errorType;
		}

		internal ChangeListError(AsnDecoder decoder)
		{
			// CurrentField is set before each read so that decode errors name the field being
			// read.
			decoder.CurrentField = "errorType";
			decoder.Read(0, out errorType);

			decoder.CurrentField = "firstFailedElementNumber";
			decoder.Read(1, out firstFailed);
			// Values above int.MaxValue are rejected here because FirstFailed casts the stored
			// uint to int.
			if (firstFailed > int.MaxValue) {
				throw new ValueOutOfRangeException(decoder, firstFailed);
			}
		}

		internal static bool MatchTag(AsnTag tag) { return tag == 0; }

		public static bool operator==(ChangeListError a, ChangeListError b) { return a.Equals(b); }
		public static bool operator!=(ChangeListError a, ChangeListError b) { return !a.Equals(b); }
		/// <summary>
		/// Equality and the hash both use the error type and the element number.
		/// </summary>
		public bool Equals(ChangeListError other) { return errorType.Equals(other.errorType) && firstFailed == other.firstFailed; }
		public override bool Equals(object obj) { return (obj is ChangeListError) && Equals((ChangeListError)obj); }
		public override int GetHashCode() { return errorType.GetHashCode() ^ (int)firstFailed; }
	}
}
