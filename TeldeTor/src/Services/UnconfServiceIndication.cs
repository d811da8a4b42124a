using System;
using System.IO;

using TeldeTor.Ipc;
using TeldeTor.Types;

namespace TeldeTor.Services
{
	/// <summary>
	/// Base of the indications of received unconfirmed service requests.
	/// </summary>
	public abstract class UnconfServiceIndication
	{
		private ServicePoint servicePoint;
		private UnconfRequest request;

		internal UnconfServiceIndication(ServicePoint servicePoint, UnconfRequest request)
		{
			this.servicePoint = servicePoint;
			this.request = request;
		}

		internal abstract void SetRequest(Stream stream);

		/// <summary>
		/// Transaction index used to relate this indication to its TSM entry.
		/// </summary>
		internal uint TsmIndex { get { return this.request.TsmId.Index; } }

		/// <summary>
		/// The service point which received the request.
		/// </summary>
		public ServicePoint ServicePoint { get { return this.servicePoint; } }

		internal NetworkPriority Priority
		{
			get { return (NetworkPriority)this.request.Tsm.Priority; }
			// Writes back into the request's TSM, so it changes the priority seen by later
			// processing.
			set { this.request.Tsm.Priority = (byte)value; }
		}

		internal UnconfServiceChoice ServiceChoice
		{
			get { return (UnconfServiceChoice)this.request.Tsm.ServiceChoice; }
		}

		/// <summary>
		/// The address the request was sent to.
		/// </summary>
		public Address DestinationAddress { get { return new Address(this.request.Tsm.MyAddress); } }

		/// <summary>
		/// The address the request came from.
		/// </summary>
		public Address SourceAddress { get { return new Address(this.request.Tsm.PeerAddress); } }
	}
}
