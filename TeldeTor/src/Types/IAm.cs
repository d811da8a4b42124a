/*
 * Models the I-Am unconfirmed service: a Request holding a device identifier, the largest APDU
 * length it accepts, its segmentation support and a vendor ID, plus an Indication that wraps a
 * received UnconfRequest with its ServicePoint. The public constructors check the two numeric
 * arguments before narrowing them into UInt16 fields. GetAsn hands the request to a
 * caller-supplied NewReq delegate tagged with UnconfServiceChoice.IAm.
 */
using System;
using TeldeTor.Asn;
using TeldeTor.Services;
using TeldeTor.Ipc;

namespace TeldeTor.Types
{
	public abstract class IAm : UnconfService<IAm.Request>
	{
		protected IAm()
		{
		}

		[AsnName("I-Am-Request")]
		public sealed class Request : UnconfService<Request>.Request
		{
			[AsnField("iAmDeviceIdentifier")]
		    private DeviceId _deviceId;

		    [AsnField("maxApduLengthAccepted")]
		    private UInt16 _maxApduLengthAccepted;

		    [AsnField("segmentationSupported")]
		    private Segmentation _segmentationSupported;

		    [AsnField("vendorID")]
		    private UInt16 _vendorID;

		    /// <summary>
		    /// Returns whatever buffer the delegate builds from the service choice, the constant 16
		    /// and this request; IHave passes 0 in the same position.
		    /// </summary>
		    internal override OutBuffer GetAsn(NewReq newReq)
		    {
		        return newReq(UnconfServiceChoice.IAm, 16, this);
		    }

		    public DeviceId DeviceId
			{
				get { return this._deviceId; }
			}

			public int MaxApduLengthAccepted
			{
				get { return this._maxApduLengthAccepted; }
			}

			public Segmentation SegmentationSupported
			{
				get { return this._segmentationSupported; }
			}

			public int VendorId
			{
				get { return this._vendorID; }
			}

			private Request()
			{
			}

			/// <summary>
			/// Both bounds are inclusive, and a value outside them throws before the narrowing cast
			/// in the constructor runs.
			/// </summary>
			void validateMaxApduLength(int maxApduLength)
			{
				if (maxApduLength < ApduProperties.MinValue.MaxApduLength)
					throw new ArgumentOutOfRangeException("maxApduLength", maxApduLength,
						String.Format("maxApduLengthAccepted should be equal or greater than {0}.", ApduProperties.MinValue.MaxApduLength));
				if (maxApduLength > ApduProperties.MaxValue.MaxApduLength)
					throw new ArgumentOutOfRangeException("maxApduLength", maxApduLength,
						String.Format("maxApduLengthAccepted should be equal or less than {0}.", ApduProperties.MaxValue.MaxApduLength));
			}

			/// <summary>
			/// Keeps vendorId within 0..65535 so the later UInt16 cast cannot wrap; 65536 throws
			/// here instead of being stored as 0.
			/// </summary>
			void validateVendorId(int vendorId)
			{
				if (vendorId < 0)
					throw new ArgumentOutOfRangeException("vendorId", vendorId, "VendorId cannot be negative.");
				if (vendorId > UInt16.MaxValue)
					throw new ArgumentOutOfRangeException("vendorId", vendorId, "VendorId is too large.");
			}
			
			public Request(DeviceId deviceId, int maxApduLength, Segmentation segmentation, int vendorId)
			{
				this._deviceId = deviceId;
				validateMaxApduLength(maxApduLength);
				this._maxApduLengthAccepted = (UInt16)maxApduLength;
				this._segmentationSupported = segmentation;
				validateVendorId(vendorId);
				this._vendorID = (UInt16)vendorId;
			}

			/// <summary>
			/// Works like the DeviceId overload, except that it builds the DeviceId from the
			/// instance number before the other arguments are validated.
			/// </summary>
			public Request(int devInstNumber, int maxApduLength, Segmentation segmentation, int vendorId)
			{
				this._deviceId = new DeviceId(devInstNumber);
				validateMaxApduLength(maxApduLength);
				this._maxApduLengthAccepted = (UInt16)maxApduLength;
				this._segmentationSupported = segmentation;
				validateVendorId(vendorId);
				this._vendorID = (UInt16)vendorId;
			}
		}

		public sealed class Indication : UnconfService<Request>.Indication
		{
			internal Indication(ServicePoint servicePoint, UnconfRequest request) : base(servicePoint, request)
			{
			}
		}
	}
}
