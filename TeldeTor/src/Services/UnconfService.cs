using System;
using System.IO;

using TeldeTor.Asn;
using TeldeTor.Ipc;
using TeldeTor.Types;

namespace TeldeTor.Services
{
	/// <summary>
	/// Base of the unconfirmed BACnet services.
	/// </summary>
	public abstract class UnconfService<TRequest>
		where TRequest : UnconfService<TRequest>.Request
	{
		/// <summary>
		/// Internal abstract member, so only types in this assembly can derive.
		/// </summary>
		internal abstract void DoNotInheritFromThisClass();

		/// <summary>
		/// Request of an unconfirmed service.
		/// </summary>
		public abstract class Request
		{
			internal delegate OutBuffer NewReq(UnconfServiceChoice svcChoice, int maxSize, TRequest request);

			internal abstract OutBuffer GetAsn(NewReq newReq);

			/// <summary>
			/// Send the request to a single remote device.
			/// </summary>
			public void Send(RemoteDevice device)
			{
				// A null device is rejected before any encoding is done.
				if (device == null)
					throw new ArgumentNullException("device");

				OutBuffer buffer;
				try
				{
					// GetAsn encodes through the device's buffer factory; the service choice comes
					// from the concrete request.
					buffer = this.GetAsn(new NewReq(device.NewUnconfRequest<TRequest>));
				}
				catch (BufferOverflowException)
				{
					// A request too large for the buffer is dropped without sending and without an
					// exception to the caller.
					return;
				}

				device.ServicePoint.UnconfirmedSend(buffer);
			}

			/// <summary>
			/// Send the request as a broadcast.
			/// </summary>
			public void Send(Broadcast broadcast)
			{
				if (broadcast == null)
					throw new ArgumentNullException("broadcast");

				OutBuffer buffer;
				try
				{
					// Same as the single-device send, but encoded for the broadcast target.
					buffer = this.GetAsn(new NewReq(broadcast.NewUnconfRequest<TRequest>));
				}
				catch (BufferOverflowException)
				{
					return;
				}

				broadcast.ServicePoint.UnconfirmedSend(buffer);
			}
		}

		/// <summary>
		/// An indication of a received unconfirmed service request.
		/// </summary>
		public class Indication : UnconfServiceIndication
		{
			private TRequest request;

			internal Indication(ServicePoint servicePoint, UnconfRequest request)
				: base(servicePoint, request) {}

			internal override void SetRequest(Stream stream)
			{
				// The whole stream must decode as TRequest; the request stays null until this is
				// called.
				this.request = new AsnDecoder(stream).GetAll<TRequest>();
			}

			/// <summary>
			/// The received request.
			/// </summary>
			public TRequest Request { get { return this.request; } }
		}
	}
}
