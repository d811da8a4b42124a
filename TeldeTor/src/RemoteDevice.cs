using System;
using TeldeTor.Ipc;
using TeldeTor.Types;

namespace TeldeTor
{
	/// <summary>
	/// A BACnet device reached through a service point: the target of confirmed requests and of
	/// unicast unconfirmed requests.
	/// </summary>
	public class RemoteDevice
	{
		readonly ServicePoint servicePoint;
		readonly TeldeTor.Types.Address address;
		readonly DeviceId deviceId;

		public RemoteDevice(ServicePoint servicePoint, TeldeTor.Types.Address address)
		{
			if (servicePoint == null) throw new ArgumentNullException("servicePoint");
			if ((object)address == null) throw new ArgumentNullException("address");
			this.servicePoint = servicePoint;
			this.address = address;
			this.deviceId = DeviceId.Unspecified;
		}

		/// <summary> The device that sent the I-Am, reached through the service point that received it. </summary>
		public RemoteDevice(IAm.Indication iAm)
			: this(iAm.ServicePoint, iAm.SourceAddress)
		{
			this.deviceId = iAm.Request.DeviceId;
		}

		public ServicePoint ServicePoint { get { return servicePoint; } }

		public TeldeTor.Types.Address Address { get { return address; } }

		public DeviceId DeviceId { get { return deviceId; } }

		/// <summary>
		/// A confirmed request to this device. initialSize is the largest encoded size of the request,
		/// used as the initial buffer size (0: unknown); the limit follows from the APDU properties.
		/// </summary>
		internal OutBuffer NewConfReq<T>(ConfServiceChoice svcChoice, int initialSize, T content)
		{
			var apdu = servicePoint.ApduProperties;
			var req = new ConfRequest();
			req.Tsm.Priority = 0;
			req.Tsm.ServiceChoice = (byte)svcChoice;
			req.Tsm.MyAddress = servicePoint.Address.ipcAddress;
			req.Tsm.PeerAddress = address.ipcAddress;
			req.Tsm.Timeout = apdu.Timeout;
			req.Tsm.MaxRetries = (uint)apdu.MaxRetries;
			req.Tsm.MaxApduLength = apdu.MaxApduLength;
			req.Tsm.WindowSize = apdu.WindowSize;
			req.Tsm.Segmentation = (ushort)apdu.Segmentation;
			req.Tsm.MaxSegAccepted = apdu.MaxSegmentsAccepted;
			req.Tsm.SegTimeout = apdu.SegmentTimeout;

			// Confirmed request header: 4 bytes unsegmented, 6 bytes per segment.
			int maxSize = apdu.Segmentation == Segmentation.None || apdu.Segmentation == Segmentation.Receive
				? apdu.MaxApduLength - 4
				: (apdu.MaxApduLength - 6) * apdu.MaxSegmentsAccepted;
			var buffer = new OutBuffer(RequestType.CliConfReq, req, initialSize > 0 ? initialSize : 184, maxSize);
			new Asn.AsnEncoder(buffer, servicePoint.AsnEncoderOptions).Write(content);
			return buffer;
		}

		/// <summary> The unicast twin of Broadcast.NewUnconfRequest. </summary>
		internal OutBuffer NewUnconfRequest<T>(UnconfServiceChoice svcChoice, int maxSize, T request)
		{
			var req = new UnconfRequest();
			servicePoint.AllocUnconfClientTsm(out req.TsmId);
			req.Tsm.ServiceChoice = (byte)svcChoice;
			req.Tsm.Priority = 0;
			req.Tsm.MyAddress = servicePoint.Address.ipcAddress;
			req.Tsm.PeerAddress = address.ipcAddress;

			// 0 or less: the largest that fits, the physical APDU length minus the 4-byte BVLC header.
			if (maxSize <= 0)
				maxSize = servicePoint.MaxPhysicalApduLength - 4;

			var buffer = new OutBuffer(RequestType.CliUncReq, req, 184, maxSize);
			new Asn.AsnEncoder(buffer, servicePoint.AsnEncoderOptions).Write(request);
			return buffer;
		}
	}
}
