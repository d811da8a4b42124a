using System;
using System.Linq;

using TeldeTor.Ipc;
using TeldeTor.Types;

namespace TeldeTor.Services
{
	/// <summary>
	/// BACnet services supported by and handlers for a service access point.
	/// </summary>
	public sealed class ServiceHandlers
	{
		private ServicePoint servicePoint;
		private ServicesSupported servicesSupported;

		private ServicePoint.IConfServiceHandler[] confHandlers;
		private ServicePoint.IUnconfServiceHandler[] uncHandlers;

		/// <summary>
		/// Handler tables are sized by the largest enum member, so every defined service choice is
		/// a valid index; Last() assumes the enum values are listed in ascending order.
		/// </summary>
		private static readonly int MaxConfServiceChoice =
			Enum.GetValues(typeof(ConfServiceChoice)).Cast<byte>().Last();
		private static readonly int MaxUnconfServiceChoice =
			Enum.GetValues(typeof(UnconfServiceChoice)).Cast<byte>().Last();

		internal ServiceHandlers(ServicePoint servicePoint)
		{
			this.servicePoint = servicePoint;
			// One slot per choice, from 0 to the largest; unset slots stay null and are rejected
			// on dispatch.
			this.confHandlers = new ServicePoint.IConfServiceHandler[MaxConfServiceChoice + 1];
			this.uncHandlers = new ServicePoint.IUnconfServiceHandler[MaxUnconfServiceChoice + 1];
		}

		internal void ConfInvoke(InBuffer buffer)
		{
			var ipcReq = buffer.GetIpcReq<ConfRequest>();
			var svcChoice = ipcReq.Tsm.ServiceChoice;

			// Rejects choices outside the table or with no handler; the indexing below relies on
			// ipcFailure not returning normally.
			if (svcChoice >= this.confHandlers.Length || this.confHandlers[svcChoice] == null)
				this.servicePoint.ipcFailure(
					"Invalid Confirmed service choice: {0}",
					(ConfServiceChoice)svcChoice);

			// Passes the request by ref so the handler can update the TSM state that the caller
			// reads back.
			this.confHandlers[svcChoice].Invoke(this.servicePoint, ref ipcReq, buffer);
		}

		internal void UnconfInvoke(InBuffer buffer)
		{
			var ipcReq = buffer.GetIpcReq<UnconfRequest>();
			var svcChoice = ipcReq.Tsm.ServiceChoice;

			// Same guard as ConfInvoke, for unconfirmed choices.
			if (svcChoice >= this.uncHandlers.Length || this.uncHandlers[svcChoice] == null)
				this.servicePoint.ipcFailure(
					"Invalid Unconfirmed service choice: {0}",
					(UnconfServiceChoice)svcChoice);

			this.uncHandlers[svcChoice].Invoke(this.servicePoint, ref ipcReq, buffer);
		}

		/// <summary>
		/// Get the set of services currently accepted.
		/// </summary>
		public TeldeTor.Types.ServicesSupported ServicesSupported { get { return this.servicesSupported; } }

		/// <summary>
		/// The name must match a ServicesSupported member exactly, because it comes from the
		/// service choice enum's ToString and Enum.Parse throws on any mismatch.
		/// </summary>
		private void setServicesSupported(string name, bool value)
		{
			// The supported set is advertised, so it may only change before the service point is
			// bound.
			this.servicePoint.CheckNotBound();
			var service = (ServicesSupported)Enum.Parse(typeof(ServicesSupported), name);

			// A null handler clears the bit, so passing null both removes the handler and stops
			// advertising the service.
			if (value)
				this.servicesSupported |= service;
			else
				this.servicesSupported &= ~service;
		}

		private void set<T>(ConfServiceChoice svc, Action<T> action)
			where T : ConfServiceIndication
		{
			// The flag and the handler slot are updated together so that what is advertised
			// matches what is dispatched.
			this.setServicesSupported(svc.ToString(), action != null);
			// A null action leaves the slot empty, so dispatch rejects the service.
			this.confHandlers[(byte)svc] = action == null ? null :
				(ServicePoint.IConfServiceHandler)new ServicePoint.ConfServiceHandler<T>(action);
		}

		private void set<T>(UnconfServiceChoice svc, Action<T> action)
			where T : UnconfServiceIndication
		{
			this.setServicesSupported(svc.ToString(), action != null);
			this.uncHandlers[(byte)svc] = action == null ? null :
				(ServicePoint.IUnconfServiceHandler)new ServicePoint.UnconfServiceHandler<T>(action);
		}

		/// <summary>
		/// Specify the handler for confirmed BACnet COV notifications.
		/// </summary>
		public void Set(Action<ConfCovNotification.Indication> confCovNotification)
		{
			// Null stays null so the service is cleared instead of wrapped.
			Action<ConfCovNotification.Indication> filtered = null;
			if (confCovNotification != null)
				filtered = ind =>
				{
					// check that notification for us
					var procId = ind.Request.SubscriberProcessId;
					// Only our own process id is delivered; 0 is rejected as out of range, and any
					// other id is answered as an unknown subscription.
					if (procId == ind.ServicePoint.ProcessId)
						confCovNotification(ind);
					else if (procId == 0)
						ind.Reject(RejectReason.ParameterOutOfRange);
					else
						ind.Error(Error.Services.UnknownSubscription);
				};

			this.set(ConfServiceChoice.ConfCovNotification, filtered);
		}

		/// <summary>
		/// Specify the handler for SubscribeCOV service requests.
		/// </summary>
		public void Set(Action<SubscribeCov.Indication> subscribeCovHandler)
		{
			this.set(ConfServiceChoice.SubscribeCov, subscribeCovHandler);
		}

		/// <summary>
		/// Specify the handler for SubscribeCOVProperty service requests.
		/// </summary>
		public void Set(Action<SubscribeCovProperty.Indication> subscribeCovPropertyHandler)
		{
			this.set(ConfServiceChoice.SubscribeCovProperty, subscribeCovPropertyHandler);
		}

		/// <summary>
		/// Specify the handler for AddListElement service requests.
		/// </summary>
		public void Set(Action<AddListElement.Indication> addListElementHandler)
		{
			this.set(ConfServiceChoice.AddListElement, addListElementHandler);
		}

		/// <summary>
		/// Specify the handler for RemoveListElement service requests.
		/// </summary>
		public void Set(Action<RemoveListElement.Indication> removeListElementHandler)
		{
			this.set(ConfServiceChoice.RemoveListElement, removeListElementHandler);
		}

		/// <summary>
		/// Specify the handler for CreateObject service requests.
		/// </summary>
		public void Set(Action<CreateObject.Indication> createObjectHandler)
		{
			this.set(ConfServiceChoice.CreateObject, createObjectHandler);
		}

		/// <summary>
		/// Specify the handler for DeleteObject service requests.
		/// </summary>
		public void Set(Action<DeleteObject.Indication> deleteObjectHandler)
		{
			this.set(ConfServiceChoice.DeleteObject, deleteObjectHandler);
		}

		/// <summary>
		/// Specify the handler for ReadProperty service requests.
		/// </summary>
		public void Set(Action<ReadProperty.Indication> readPropHandler)
		{
			this.set(ConfServiceChoice.ReadProperty, readPropHandler);
		}

		/// <summary>
		/// Specify the handler for ReadPropertyMultiple service requests.
		/// </summary>
		public void Set(Action<ReadPropertyMultiple.Indication> readPropMultHandler)
		{
			this.set(ConfServiceChoice.ReadPropertyMultiple, readPropMultHandler);
		}

		/// <summary>
		/// Specify the handler for WriteProperty service requests.
		/// </summary>
		public void Set(Action<WriteProperty.Indication> writePropHandler)
		{
			this.set(ConfServiceChoice.WriteProperty, writePropHandler);
		}

		/// <summary>
		/// Specify the handler for WritePropertyMultiple service requests.
		/// </summary>
		public void Set(Action<WritePropertyMultiple.Indication> writePropMultHandler)
		{
			this.set(ConfServiceChoice.WritePropertyMultiple, writePropMultHandler);
		}

		/// <summary>
		/// Specify the handler for DeviceCommunicationControl service requests.
		/// </summary>
		public void Set(Action<DeviceCommunicationControl.Indication> dccHandler)
		{
			this.set(ConfServiceChoice.DeviceCommunicationControl, dccHandler);
		}

		/// <summary>
		/// Specify the handler for ReinitializeDevice service requests.
		/// </summary>
		public void Set(Action<ReinitializeDevice.Indication> reinitHandler)
		{
			this.set(ConfServiceChoice.ReinitializeDevice, reinitHandler);
		}

		/// <summary>
		/// Specify the handler for IAm broadcasts.
		/// </summary>
		public void Set(Action<IAm.Indication> iAmHandler)
		{
			this.set(UnconfServiceChoice.IAm, iAmHandler);
		}

		/// <summary>
		/// Specify the handler for IHave broadcasts.
		/// </summary>
		public void Set(Action<IHave.Indication> iHaveHandler)
		{
			this.set(UnconfServiceChoice.IHave, iHaveHandler);
		}

		/// <summary>
		/// Specify the handler for unconfirmed BACnet COV notifications.
		/// </summary>
		public void Set(Action<UnconfCovNotification.Indication> unconfCovNotification)
		{
			Action<UnconfCovNotification.Indication> filtered = null;
			if (unconfCovNotification != null)
				filtered = ind =>
				{
					// check that notification for us
					var procId = ind.Request.SubscriberProcessId;
					// Unconfirmed notifications accept 0 as well as our own id; others are dropped
					// silently, since nothing can be answered.
					if (procId == 0 || procId == ind.ServicePoint.ProcessId)
						unconfCovNotification(ind);
				};

			this.set(UnconfServiceChoice.UnconfCovNotification, filtered);
		}

		/// <summary>
		/// Specify the handler for TimeSync broadcasts.
		/// </summary>
		public void Set(Action<TimeSync.Indication> timeSyncHandler)
		{
			this.set(UnconfServiceChoice.TimeSync, timeSyncHandler);
		}

		/// <summary>
		/// Specify the handler for UtcTimeSync broadcasts.
		/// </summary>
		public void Set(Action<UtcTimeSync.Indication> utcTimeSyncHandler)
		{
			this.set(UnconfServiceChoice.UtcTimeSync, utcTimeSyncHandler);
		}

		/// <summary>
		/// Specify the handler for WhoHas broadcasts.
		/// </summary>
		public void Set(Action<WhoHas.Indication> whoHasHandler)
		{
			this.set(UnconfServiceChoice.WhoHas, whoHasHandler);
		}

		/// <summary>
		/// Specify the handler for WhoIs broadcasts.
		/// </summary>
		public void Set(Action<WhoIs.Indication> whoIsHandler)
		{
			this.set(UnconfServiceChoice.WhoIs, whoIsHandler);
		}
	}
}
