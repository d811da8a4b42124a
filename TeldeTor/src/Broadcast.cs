/*
 * Sends unconfirmed service requests to one network number, from LocalNet (0) to GlobalNet
 * (65535), through a ServicePoint. Each request allocates a client TSM, fills in the service
 * choice and the source and destination addressing, and creates an IPC output buffer with a size
 * limit. The request is then ASN-encoded into that buffer with this object's encoder options.
 */
using System;
using TeldeTor.Types;

namespace TeldeTor
{
	public sealed class Broadcast
	{
		public const int LocalNet = 0;
		public const int GlobalNet = 65535;

		private ServicePoint sp;
		private UInt16 net;
		Asn.AsnEncoder.ReadOnlyOptions asnEncoderOpt;

		public ServicePoint ServicePoint { get { return sp; } }

		public int Net 
		{ 
			set {
				if (value < 0 || value > GlobalNet) throw new ArgumentOutOfRangeException("value", value, "Argument is out of range");
				net = (UInt16)value;
			}

			get { return net; } 
		}

		/// <summary>
		/// A full memory barrier comes before the store, so writes made before the assignment, such
		/// as filling in the options object, cannot be reordered after the reference is published.
		/// </summary>
		public Asn.AsnEncoder.ReadOnlyOptions AsnEncoderOptions { 
			set { 
				System.Threading.Thread.MemoryBarrier();
				asnEncoderOpt = value;
			} 
			get { return asnEncoderOpt; } 
		}

		/// <summary>
		/// The encoder options start as the service point's; only the network number differs
		/// between the two constructors.
		/// </summary>
		public Broadcast(ServicePoint servicePoint) {
			if (servicePoint == null) throw new ArgumentNullException("servicePoint");
			this.sp = servicePoint;
			asnEncoderOpt = servicePoint.AsnEncoderOptions;
			net = LocalNet;
		} // Broadcast

		public Broadcast(ServicePoint servicePoint, int net) {
			if (servicePoint == null) throw new ArgumentNullException("servicePoint");
			if (net < 0 || net > GlobalNet) throw new ArgumentOutOfRangeException("net", net, "Argument is out of range");
			this.sp = servicePoint;
			this.asnEncoderOpt = servicePoint.AsnEncoderOptions;
			this.net = (UInt16)net;
		} // Broadcast

		Ipc.OutBuffer newUnconfRequest(UnconfServiceChoice svcChoice, int maxSize)
		{
			var req = new Ipc.UnconfRequest();

			// The TSM id is written straight into the request through the out parameter before the
			// other TSM fields are filled in.
			sp.AllocUnconfClientTsm(out req.TsmId);

			req.Tsm.ServiceChoice = (byte) svcChoice;
			req.Tsm.Priority = 0;
			req.Tsm.MyAddress = sp.Address.ipcAddress;
			// Only the network number of the peer address is set, which directs the broadcast at
			// that network.
			req.Tsm.PeerAddress.Net = net;

			int initialSize = 184;

			// A non-positive maxSize selects the default: the physical APDU limit minus the 4-byte
			// BVLC header, e.g. a 1476-byte limit gives 1472.
			if (maxSize <= 0)
			{
				// BVLC overhead
				const int BVLciSize = 4;

				maxSize = sp.MaxPhysicalApduLength - BVLciSize;
			}

			return new Ipc.OutBuffer(
				Ipc.RequestType.CliUncReq, req, initialSize, maxSize);
		}

		/// <summary>
		/// The buffer is created and its header filled before the encoder appends req, and the
		/// filled buffer is returned to the caller.
		/// </summary>
		internal Ipc.OutBuffer NewUnconfRequest<T>(UnconfServiceChoice svcChoice, int maxSize, T req)
		{
			var buffer = this.newUnconfRequest(svcChoice, maxSize);
			new Asn.AsnEncoder(buffer, asnEncoderOpt).Write(req);
			return buffer;
		}

	} // Broadcast
}
