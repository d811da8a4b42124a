/*
 * Holds the error from a failed object-creation request: an Error value plus the number of the
 * first failed element, stored unsigned but exposed as an int. The private constructor fills both
 * fields from an AsnDecoder, reading context tags 0 then 1 in that order. MatchTag accepts a
 * leading tag of 0. The public constructors build the value directly, and equality compares both
 * fields.
 */
using System;
using TeldeTor.Asn;

namespace TeldeTor.Types
{
	
	[AsnName("CreateObject-Error")]
	public struct CreateObjectError : IErrorType, IEquatable<CreateObjectError>
	{
		[AsnField(0, "errorType")]
		private Error errorType;
		
		public Error ErrorType
		{
			get { return this.errorType; }
		}

		[AsnField(1, "firstFailedElementNumber")]
		private uint firstFailed;

		public int FirstFailed
		{
			get { return (int)this.firstFailed; }
		}
		
		private CreateObjectError(AsnDecoder decoder)
		{
			decoder.CurrentField = "errorType";
			decoder.Read(0, out this.errorType);
			decoder.CurrentField = "firstFailedElementNumber";
			decoder.Read(1, out this.firstFailed);
			// Counts above Int32.MaxValue are rejected here so that the int cast in FirstFailed
			// can never turn negative.
			if (this.firstFailed > Int32.MaxValue)
				throw new ValueOutOfRangeException(decoder, this.firstFailed);
		}

		private static bool MatchTag(AsnTag tag)
		{
			return tag == 0;
		}
		
		public CreateObjectError(Error errorType)
		{
			this.errorType = errorType;
			this.firstFailed = 0;
		}

		public CreateObjectError(Error errorType, int firstFailed)
		{
			if (firstFailed < 0)
				throw new ArgumentOutOfRangeException("firstFailed", firstFailed, "FirstFailed cannot be negative.");
			this.errorType = errorType;
			this.firstFailed = (uint)firstFailed;
		}

		public override string ToString()
		{
			return "{" + this.errorType + ", " + this.firstFailed + "}";
		}

		public static bool operator ==(CreateObjectError a, CreateObjectError b)
		{
			return a.Equals(b);
		}
		
		public static bool operator !=(CreateObjectError a, CreateObjectError b)
		{
			return !a.Equals(b);
		}

		public bool Equals(CreateObjectError other)
		{
			return this.errorType.Equals(other.errorType) && this.firstFailed == other.firstFailed;
		}

		public override bool Equals(object obj)
		{
			return obj is CreateObjectError && this.Equals((CreateObjectError)obj);
		}

		public override int GetHashCode()
		{
			// XOR of both parts; Equals compares the same two fields, so equal values always hash
			// alike.
			return this.errorType.GetHashCode() ^ (int)this.firstFailed;
		}
	}
	
}
