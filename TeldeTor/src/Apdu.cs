/*
 * Holds a mutable set of APDU transfer limits: maximum APDU length, retries, timeout, segmentation
 * mode, window size, segments accepted and segment timeout. An instance is seeded from a
 * ReadOnlyApduProperties source, and each numeric setter checks its value against the MinValue and
 * MaxValue tables. Two exception types follow: ServicePointException derives from Exception and
 * ConfRequestFailedException from BACnetException, and both can only be constructed inside the
 * assembly.
 */
using System;

namespace TeldeTor
{
	using Types;

	public sealed class ApduProperties
	{
		/// <summary>
		/// Inclusive lower bounds enforced by the setters; Timeout and SegmentTimeout are in
		/// milliseconds, as in MaxValue.
		/// </summary>
		public static class MinValue {
			public const int MaxApduLength = 50;
			public const int MaxRetries = 0;
			public const int Timeout = 10; // ms
			public const byte WindowSize = 1;
			public const int MaxSegmentsAccepted = 2;
			public const int SegmentTimeout = 10; // ms
		} // MinValue
		public static class MaxValue {
			/// <summary>
			/// 1024 + 452 = 1476 is the largest MaxApduLength the setter accepts, and it fits the
			/// UInt16 backing field.
			/// </summary>
			public const int MaxApduLength = 1024 + 452; // according to Clause 20.1.2.1;
			public const int MaxRetries = 255;
			public const int Timeout = 3600000; // 1 hour in ms
			public const byte WindowSize = 127;
			public const int MaxSegmentsAccepted = 65535;
			public const int SegmentTimeout = 3600000; // 1 hour in ms
		} // MaxValue

		/// <summary>
		/// Counts are held as UInt16; the setter ranges (at most 1476, 255 and 65535) keep every
		/// value that passes a setter within UInt16, so those casts never truncate.
		/// </summary>
		private UInt16 maxApduLength;
		private UInt16 maxRetries;
		private int timeout;

		private Segmentation segmentation;
		private byte windowSize;
		private UInt16 maxSegAccepted;
		private int segTimeout;

		public ApduProperties() 
		{
			// With no source given, every value is taken from ReadOnlyApduProperties.Default.
			init(ReadOnlyApduProperties.Default);
		}
		public ApduProperties(ReadOnlyApduProperties apdu) 
		{
			if (apdu == null) 
				throw new ArgumentNullException("apdu");
			init(apdu);
		}

		/// <summary>
		/// Copies values as they are, without the setters' range checks; the UInt16 casts wrap
		/// anything the source holds outside 0..65535.
		/// </summary>
		void init(ReadOnlyApduProperties apdu) 
		{
			this.segmentation = apdu.Segmentation;
			this.maxApduLength = (UInt16)apdu.MaxApduLength;
			this.maxSegAccepted = (UInt16)apdu.MaxSegmentsAccepted;
			this.windowSize = apdu.WindowSize;
			this.segTimeout = apdu.SegmentTimeout;
			this.timeout = apdu.Timeout;
			this.maxRetries = (UInt16)apdu.MaxRetries;
		} // init

		public int MaxApduLength 
		{
			// Both bounds are inclusive: 50 and 1476 are stored, while 49 or 1477 throw
			// ArgumentOutOfRangeException and leave the previous value in place.
			set {
				if (value < MinValue.MaxApduLength 
					|| value > MaxValue.MaxApduLength) 
					throw new ArgumentOutOfRangeException("value", value, "Invalid MaxApduLength");
				maxApduLength = (UInt16)value;
			} // set 
			get { return maxApduLength; }
		} // MaxApduLength

		public int MaxRetries 
		{
			set {
				if (value < MinValue.MaxRetries 
					|| value > MaxValue.MaxRetries) 
					throw new ArgumentOutOfRangeException("value", value, "Invalid MaxRetries");
				maxRetries = (UInt16)value;
			} // set
			get { return maxRetries; }
		} // MaxRetries

		public int Timeout 
		{
			set {
				if (value < MinValue.Timeout
					|| value > MaxValue.Timeout)
					throw new ArgumentOutOfRangeException("value", value, "Invalid Timeout");
				timeout = value;
			} // set
			get { return timeout; }
		} // Timeout

		public Segmentation Segmentation 
		{
			// Segmentation has no range check; any value is stored.
			set { segmentation = value; }
			get { return segmentation; }
		} // Segmentation

		public byte WindowSize 
		{
			set {
				if (value < MinValue.WindowSize || value > MaxValue.WindowSize)
					throw new ArgumentOutOfRangeException("value", value, "Invalid WindowSize");
				windowSize = value;
			} // set
			get { return windowSize; }
		} // WindowSize

		public int MaxSegmentsAccepted 
		{
			set {
				if (value < MinValue.MaxSegmentsAccepted || value > MaxValue.MaxSegmentsAccepted)
					throw new ArgumentOutOfRangeException("value", value, "Invalid MaxSegmentsAccepted");
				maxSegAccepted = (UInt16)value;
			} // set
			get { return maxSegAccepted; }
		} // MaxSegmentsAccepted

		public int SegmentTimeout 
		{
			set {
				if (value < MinValue.SegmentTimeout || value > MaxValue.SegmentTimeout)
					throw new ArgumentOutOfRangeException("value", value, "Invalid SegmentTimeout");
				segTimeout = value;
			} // set
			get { return segTimeout; }
		} // SegmentTimeout

		/// <summary>
		/// MemberwiseClone copies every field value into a new instance, and since setters only
		/// replace field values, later changes to either object do not show in the other.
		/// </summary>
		public ApduProperties Clone() 
		{
			return (ApduProperties)MemberwiseClone();
		} // Clone

	} // ApduProperties

	public sealed class ServicePointException : Exception
	{
		internal ServicePointException(string message) : base(message) {}
	} // ServicePointException

	public sealed class ConfRequestFailedException : BACnetException
	{
		internal ConfRequestFailedException(string message) : base(message) {}
	} // ConfRequestFailedException

}
