/*
 * Holds seven APDU settings in readonly fields behind getters. The constructor is private, so
 * instances come only from Default or from the implicit conversion. The conversion copies an
 * ApduProperties' values at that moment, so later changes to the source are not seen.
 */
using System;

namespace TeldeTor
{
	using Types;

	/// <summary>
	/// Read-only APDU settings; an ApduProperties converts to it implicitly (a copy).
	/// </summary>
	public sealed class ReadOnlyApduProperties
	{
		/// <summary> Every field non-zero. </summary>
		public static readonly ReadOnlyApduProperties Default = new ReadOnlyApduProperties(
			ApduProperties.MaxValue.MaxApduLength, 3, 3000, Segmentation.Both, 16, 64, 2000);

		readonly int maxApduLength;
		readonly int maxRetries;
		readonly int timeout;
		readonly Segmentation segmentation;
		readonly byte windowSize;
		readonly int maxSegmentsAccepted;
		readonly int segmentTimeout;

		/// <summary>
		/// Stores the values as given, with no range checks.
		/// </summary>
		ReadOnlyApduProperties(int maxApduLength, int maxRetries, int timeout, Segmentation segmentation,
			byte windowSize, int maxSegmentsAccepted, int segmentTimeout)
		{
			this.maxApduLength = maxApduLength;
			this.maxRetries = maxRetries;
			this.timeout = timeout;
			this.segmentation = segmentation;
			this.windowSize = windowSize;
			this.maxSegmentsAccepted = maxSegmentsAccepted;
			this.segmentTimeout = segmentTimeout;
		}

		public int MaxApduLength { get { return maxApduLength; } }
		public int MaxRetries { get { return maxRetries; } }
		public int Timeout { get { return timeout; } }
		public Segmentation Segmentation { get { return segmentation; } }
		public byte WindowSize { get { return windowSize; } }
		public int MaxSegmentsAccepted { get { return maxSegmentsAccepted; } }
		public int SegmentTimeout { get { return segmentTimeout; } }

		public static implicit operator ReadOnlyApduProperties(ApduProperties p)
		{
			// A null source converts to null instead of throwing, so assigning a null
			// ApduProperties to this type yields null.
			if (p == null) return null;
			return new ReadOnlyApduProperties(p.MaxApduLength, p.MaxRetries, p.Timeout, p.Segmentation,
				p.WindowSize, p.MaxSegmentsAccepted, p.SegmentTimeout);
		}
	}
}
