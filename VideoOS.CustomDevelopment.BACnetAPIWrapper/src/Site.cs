/*
 * Site wraps one ServicePoint and keeps the devices found on it. Start registers handlers for I-Am
 * and for confirmed and unconfirmed COV notifications, binds, then broadcasts Who-Is. Each
 * incoming indication is handed to the caller's post delegate, and the posted work runs against
 * this Site. COV handling finds the device by instance number and pushes the reported values into
 * the matching object's properties. PollForFilterEvents checks every device's objects by polling
 * under a lock. Both paths raise ValueEventFilterTriggerd for each filter that fires, with
 * TriggeredByCOV telling which path it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VideoOS.CustomDevelopment.BACnetAPIWrapper
{
	using TeldeTor;
	using TeldeTor.Asn;
	using TeldeTor.Services;
	using TeldeTor.Types;
	using Action = System.Action;

	public class Site : IDisposable
	{
		private static string _className = "Site";
        ///<summary>
        /// A dictionary addressBinding of operable devices per their address.
        ///</summary>
        public readonly Dictionary<Address, Device> addressBinding;
        ///<summary>
        /// A dictionary instNumBinding of operable devices per the instance number.
        ///</summary>
        public readonly SortedDictionary<Int32, List<Device>> instNumBinding;
		/// <summary>
		/// Device list has been changed.
		/// </summary>
		public event EventHandler DeviceListChanged;
		public event EventHandler<NewDeviceEventArgs> NewDevice;
		public event EventHandler<ValueEventFilterEventArgs> ValueEventFilterTriggerd;

		/// <summary>
		/// Every service handler defers its work through this delegate; which thread runs it is
		/// decided by whoever supplies it.
		/// </summary>
		public readonly PostDelegate post;
		readonly ServicePoint servicePoint;
		/// <summary>
		/// Network number passed to the Broadcast built by SendWhoIs.
		/// </summary>
		public int NetworkNumber = 65535;
		public DeviceInstanceRange DeviceInstanceRange;
		/// <summary>
		/// Taken only by PollForFilterEvents, so it keeps polls from overlapping each other but
		/// does not cover the posted COV and I-Am work.
		/// </summary>
		private object lockObject = new Object();
		/// <summary>
		/// Volatile so other threads see it at once; Dispose sets it before disposing the service
		/// point.
		/// </summary>
		public volatile bool IsDisposing = false;
		public delegate void PostDelegate(Action action);

		public Site(Uri servicePointUri, PostDelegate post)
		{
			this.post = post;
			instNumBinding = new SortedDictionary<Int32, List<Device>>();
			addressBinding = new Dictionary<Address, Device>();
			servicePoint = new ServicePoint(servicePointUri);
		}

		public void Dispose()
		{
			this.IsDisposing = true;
			servicePoint.Dispose();
		}

		public ServicePoint ServicePoint { get { return this.servicePoint; } }

		public int DeviceCount 
		{
			get { return addressBinding.Count; }
		}

		void OnValueEventFilterTriggerd(ValueEventFilter filter, string stringValue, bool triggeredByCOV)
		{
			// Copying the delegate first keeps a handler that unsubscribes between the null check
			// and the call from causing a null reference.
			var triggeredEvent = ValueEventFilterTriggerd;
			if (triggeredEvent != null)
				triggeredEvent(this, new ValueEventFilterEventArgs
					                     {
						                     Filter = filter,
										Value = stringValue,
										TriggeredByCOV = triggeredByCOV,
					                     });
		}

        public void OnDeviceListChanged()
        {
            var e = DeviceListChanged;

            if (e != null)
                e(this, EventArgs.Empty);
        }

		public void OnNewDevice(Device device)
		{
			var e = NewDevice;

			if (e != null)
				e(this, new NewDeviceEventArgs { Device = device });
		}

		void IAmHandler(IAm.Indication iAm)
		{
			// Called on the service point's side; the real handling is deferred through post to
			// Device.IAmHandler.
			post(delegate
			{
				Device.IAmHandler(this,iAm);
			});
		}

		void UnconfCovNotificationHandler(UnconfCovNotification.Indication indication)
		{
			post(delegate
				{
					UnconfCovNotificationHandler(this, indication);
				});
		}

		void ConfCovNotificationHandler(ConfCovNotification.Indication indication)
		{
			// The confirmed notification is answered at once, before the posted processing runs,
			// so the reply does not wait on the post queue or depend on processing success.
			indication.Response();
			post(delegate
				{
					ConfCovNotificationHandler(this, indication);
				});
		}

		/// <summary>
		/// The static handlers take the site explicitly and are what the posted delegates run;
		/// every exception is logged and swallowed, so one bad notification does not escape into
		/// the post loop.
		/// </summary>
		public static void UnconfCovNotificationHandler(Site site, UnconfCovNotification.Indication indication)
		{
			Logger.Instance.WriteDebugMessage(3, _className, "UnconfCovNotificationHandler", "Notification received from:" + indication.SourceAddress);

			try
			{
				HandleCovNotification(site, indication.Request.InitiatingDeviceId.InstanceNumber,
				                      indication.Request.MonitoredObjectId, indication.Request.Values);
			}
			catch (Exception ex)
			{
				Logger.Instance.WriteErrorMessage(_className, "UnconfCovNotificationHandler", "Unknown Error.", ex);
			}			
		}
		public static void ConfCovNotificationHandler(Site site, ConfCovNotification.Indication indication)
		{
			Logger.Instance.WriteDebugMessage(3, _className, "ConfCovNotificationHandler", "Notification received from:" + indication.SourceAddress);

			try
			{
				HandleCovNotification(site, indication.Request.InitiatingDeviceId.InstanceNumber,
				                      indication.Request.MonitoredObjectId, indication.Request.Values);
			}
			catch (Exception ex)
			{
				Logger.Instance.WriteErrorMessage(_className, "ConfCovNotificationHandler", "Unknown Error.", ex);
			}
		}

		/// <summary>
		/// Unknown devices are ignored; for a known device, each reported value whose property the
		/// object has is fed to DoValueUpdate, and the collected filter and value pairs are raised
		/// only after all values are applied, with TriggeredByCOV true.
		/// </summary>
		static void HandleCovNotification(Site site, int InstanceNumber, ObjectId MonitoredObjectId, IEnumerable<PropertyValue> Values)
		{
			var device = site.GetDevice(InstanceNumber);

			if (device != null)
			{
				var propertiesWithEvents = new List<Tuple<ValueEventFilter, string>>();
                BACnetProperty property;

                foreach (var obj in device.BACnetObjectBag)
                {
                    if (obj.ObjectId == MonitoredObjectId)
                    {
                        foreach (var value in Values)
                        {
                            if (obj.Properties.TryGetValue(value.PropertyId, out property))
                            {
                                propertiesWithEvents.AddRange(property.DoValueUpdate(value.Value));
                            }
                        }

                        // Only the first object in the bag with the monitored id is updated.
                        break;
                    }
                }

				foreach (var prop in propertiesWithEvents)
				{
					site.OnValueEventFilterTriggerd(prop.Item1, prop.Item2, true);
				}
			}
		}

        /// <summary>
        /// Scans every list in key order instead of using a key lookup, returning the first device
        /// with this instance number, or null.
        /// </summary>
        public Device GetDevice(Int32 InstanceNumber)
        {
            foreach (var devList in instNumBinding.Values)
            {
                foreach (var dev in devList)
				{					
					if (dev.InstanceNumber == InstanceNumber)
						return dev;                    
				}
            }
            return null;
        }

		/// <summary>
		/// Returns a page of devices in instNumBinding order. Example: with five devices, position
		/// 2 and count 10, imax is 3 and icount 3, so the devices at indices 2, 3 and 4 fill
		/// devs[0..2]; position 5 or more gives an empty array.
		/// </summary>
		public Device[] GetDevices
			(
			Int32 position,
			Int32 count
			)
		{
			Int32 imax = DeviceCount - position;

			if (imax <= 0)
				return new Device[0];

			Int32 icount = imax < count ? imax : count;
			Device[] devs = new Device[icount];
			Int32 idev = 0;
			foreach (List<Device> list in this.instNumBinding.Values)
			{
				foreach (Device dev in list)
				{
					Int32 k = idev++ - position;
					// Reaching icount means the page is full, so the walk stops early.
					if (k == icount)
						return devs;
					if (k >= 0)
						devs[k] = dev;
				}
			}
			return devs;
		}

        public void SetApduProperties(Int32 apduTimeout, Int32 maxRetries, Int32 maxApduLength, Segmentation segmentation, UInt16 maxSegmentAccepted, Byte windowSize, Int32 segmentTimeout) 
        {
            try
            {
                // Copies the current properties and overrides the listed fields; a failure is
                // logged and the old properties stay in place.
                servicePoint.ApduProperties = new ApduProperties(servicePoint.ApduProperties)
                                                  {
                                                      Timeout = apduTimeout,
                                                      MaxRetries = maxRetries,
                                                      MaxApduLength = maxApduLength,
                                                      Segmentation = segmentation,
                                                      MaxSegmentsAccepted = maxSegmentAccepted,
                                                      WindowSize = windowSize,
                                                      SegmentTimeout = segmentTimeout
                                                  };
            } 
            catch (Exception exc) 
            {
				Logger.Instance.WriteErrorMessage("Site", "SetApduProperties", "Error setting Apdu Properties.", exc);
            }
        }

        public void SendWhoIs() 
        {
            try
            {
				Logger.Instance.WriteDebugMessage(3, "Site", "SendWhoIs", "Sending Who is ...");
                var broadcast = new Broadcast(servicePoint, NetworkNumber);
                // DeviceInstanceRange is passed as-is into the request, and the request goes out
                // on NetworkNumber.
                var request = new WhoIs.Request(DeviceInstanceRange);
                request.Send(broadcast);
            } 
            catch (Exception exc) 
            {
				Logger.Instance.WriteErrorMessage("Site", "SendWhoIs", "Error while sending WhoIs.", exc);
            }
        }

        public void Clear()
        {
            Device.RemoveAll(this);
        }

        /// <summary>
        /// Handlers are set before Bind so nothing arrives unhandled, and Who-Is comes last so I-Am
        /// replies meet a registered handler; a failure at any step is logged and the remaining
        /// steps are skipped.
        /// </summary>
        public void Start()
        {
            try
            {
                servicePoint.ServiceHandlers.Set((Action<IAm.Indication>) IAmHandler);
				servicePoint.ServiceHandlers.Set((Action<UnconfCovNotification.Indication>)UnconfCovNotificationHandler);
				servicePoint.ServiceHandlers.Set((Action<ConfCovNotification.Indication>)ConfCovNotificationHandler);
                servicePoint.Bind();
				SendWhoIs();
            }
            catch (Exception exc)
            {
				Logger.Instance.WriteErrorMessage(_className, "Start", "Failed to start. ", exc);
            }
        }

		/// <summary>
		/// Events are gathered across all devices first and raised afterwards with TriggeredByCOV
		/// false; an exception anywhere aborts the poll, and events already gathered are then not
		/// raised.
		/// </summary>
		public void PollForFilterEvents()
		{
			lock (lockObject)
			{
				try
				{
					var propertiesWithEvents = new List<Tuple<ValueEventFilter, string>>();

                    foreach (var device in addressBinding.Values)
                    {
                        foreach (var obj in device.BACnetObjectBag)
                        {
                            if (obj != null)
                            {
                                // Only objects with poll filters are logged, but every non-null
                                // object is still passed to the device's poll.
                                if (obj.HasPollFilters)
                                {
									Logger.Instance.WriteDebugMessage(3, "Site", "PollForFilterEvents", "Checking events on '" + obj.ObjectId.ObjectType + ", " + obj.ObjectId.InstanceNumber + "'. Filters: " + ValueEventFilterToString(obj.ValueEventFilters));
                                }

								propertiesWithEvents.AddRange(device.PollForFilterEvents(obj));
                            }
                        }
                    }

					foreach (var prop in propertiesWithEvents)
					{
						Logger.Instance.WriteDebugMessage(3, "Site", "PollForFilterEvents", "Triggering event. Filter:" + prop.Item1.ToString() + ", Value: " + prop.Item2);
						OnValueEventFilterTriggerd(prop.Item1, prop.Item2, false);
					}
				}
				catch (Exception exc)
				{
					Logger.Instance.WriteErrorMessage(_className, "PollForFilterEvents", "Unknown Error. ", exc);
				}
			}
		}

		/// <summary>
		/// An empty list gives "No filters"; otherwise the filters' ToString values are joined with
		/// ", ".
		/// </summary>
		string ValueEventFilterToString(List<ValueEventFilter> filters)
		{
			StringBuilder sb = new StringBuilder();
			if (filters.Count == 0)
				sb.Append("No filters");

			for (int i = 0; i < filters.Count; i++)
			{
				if (i > 0)
					sb.Append(", ");

				sb.Append(filters[i].ToString());
			}

			return sb.ToString();
		}
	}
}
