/*
 * Holds a WritePropertyMultiple error as an immutable value: the error itself and a reference to
 * the object property of the first write that failed, tagged as ASN fields 0 and 1. It can be
 * built directly or implicitly converted from WritePropertyMultiple.Error, and instances compare
 * by value.
 */
using TeldeTor.Asn;
using System;

namespace TeldeTor.Types
{
	[AsnName("WritePropertyMultiple-Error")]
	public sealed class WritePropertyMultipleError
		: IErrorType, IEquatable<WritePropertyMultipleError>
	{
		// Manual properties

		[AsnField(0, "errorType")]
		private Error errorType;

		public Error ErrorType
		{
			get { return errorType; }
		}

		[AsnField(1, "firstFailedWriteAttempt")]
		private ObjectPropertyRef firstFailed;

		public ObjectPropertyRef FirstFailed
		{
			get { return firstFailed; }
		}

		private WritePropertyMultipleError() { }

		// Conversion operators

		public static implicit operator WritePropertyMultipleError(
			WritePropertyMultiple.Error error
		)
		{
			return new WritePropertyMultipleError(error.ErrorType, error.FirstFailed);
		}

		// Constructors

		public WritePropertyMultipleError(
			Error errorType, ObjectPropertyRef firstFailed
		)
		{
			this.errorType = errorType;
			this.firstFailed = firstFailed;
		}

		// Equality members

		public static bool operator ==(WritePropertyMultipleError a, WritePropertyMultipleError b)
		{
			// Two null operands are equal, while a null on only one side is not.
			if (ReferenceEquals(a, null))
				return ReferenceEquals(b, null);
			return a.Equals(b);
		}

		public static bool operator !=(WritePropertyMultipleError a, WritePropertyMultipleError b)
		{
			return !(a == b);
		}

		public bool Equals(WritePropertyMultipleError other)
		{
			// A null argument is never equal to this instance.
			return !ReferenceEquals(other, null)
				&& errorType.Equals(other.errorType)
				&& firstFailed.Equals(other.firstFailed);
		}

		public override bool Equals(object obj)
		{
			// An object of any other type becomes null through the cast, so it returns false.
			return Equals(obj as WritePropertyMultipleError);
		}

		public override int GetHashCode()
		{
			// Both fields that Equals compares are combined here, so equal instances produce equal
			// hashes.
			return errorType.GetHashCode() ^ firstFailed.GetHashCode();
		}
	}
}
