/*
 * Tracks one remote BACnet device found by an I-Am and loads its object catalogue. IAmHandler
 * binds the device in the site's maps by source address and instance number. The constructor then
 * starts an asynchronous ObjectList read, and each reply is passed to the site's post so that
 * SetObjectList and SetProperties run through the site. SetObjectList starts one
 * ReadPropertyMultiple per object and records it in a pending map. SetProperties drains that map,
 * adds a BACnetObject for each successful reply, and raises the site's new-device notice once the
 * map is empty.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using TeldeTor;
using TeldeTor.Services;
using TeldeTor.Types;
using ReadPropertyAsyncResult = TeldeTor.Services.ConfService<TeldeTor.Types.ReadProperty.Request, TeldeTor.Types.ReadProperty.Ack, TeldeTor.Types.Error>.AsyncResult;
using ReadPropertyResult = TeldeTor.Services.ConfService<TeldeTor.Types.ReadProperty.Request, TeldeTor.Types.ReadProperty.Ack, TeldeTor.Types.Error>.Result;
using ReadPropertyMultipleAsyncResult = TeldeTor.Services.ConfService<TeldeTor.Types.ReadPropertyMultiple.Request, TeldeTor.Types.ReadPropertyMultiple.Ack, TeldeTor.Types.Error>.AsyncResult;
using ReadPropertyMultipleResult = TeldeTor.Services.ConfService<TeldeTor.Types.ReadPropertyMultiple.Request, TeldeTor.Types.ReadPropertyMultiple.Ack, TeldeTor.Types.Error>.Result;

namespace VideoOS.CustomDevelopment.BACnetAPIWrapper
{
	public class Device : RemoteDevice
	{
		#region Data

		private readonly Site _site;
		/// <summary>
		/// Filled by SetProperties with one entry per object whose properties were read; Remove
		/// leaves it untouched.
		/// </summary>
		private readonly ConcurrentBag<BACnetObject> _bacnetObjectBag	= new ConcurrentBag<BACnetObject>();

		/// <summary>
		/// Set true by the constructor and false by Remove or RemoveAll; replies that arrive later
		/// check it and are dropped.
		/// </summary>
		private         bool                                                      _valid;
		private         string                                                    _name;
		/// <summary>
		/// Holds the message of the last caught exception; a successful object-list parse clears
		/// it.
		/// </summary>
		private         string                                                    _error;
		/// <summary>
		/// Non-null only while the ObjectList read is outstanding, which Status reports.
		/// </summary>
		private         ReadPropertyAsyncResult                                   _asyncObjectListRead;
		/// <summary>
		/// Pending per-object reads keyed by object id; the same id travels as the request's async
		/// state, so SetProperties can find its entry.
		/// </summary>
		private readonly ConcurrentDictionary<ObjectId, ReadPropertyMultipleAsyncResult>	_tmpObjectListIds		= new ConcurrentDictionary<ObjectId, ReadPropertyMultipleAsyncResult>();
		private enum State
		{
			Init,
			ObjectList,
			ObjectListByOne,
			Properties,
			ReadObjectName,
			PropertiesByOne,
			Done,
			Error
		};
		
		#endregion

		#region Properties
		public int InstanceNumber
		{
			get { return DeviceId.InstanceNumber; }
		}

		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Indicates wether or not this device is a duplicate.
		/// </summary>
		public bool IsDuplicate
		{
			// All devices sharing an instance number are kept in one list, so two devices at
			// different addresses that both report instance 5 give a count of 2, and both show as
			// duplicates.
			get { return (_site.instNumBinding[InstanceNumber].Count > 1); }
		}

		/// <summary>
		/// Indicates wether or not the device has reported an error.
		/// Errors are unset automatically when new Who-Is responses are recieved.
		/// </summary>
		public bool IsError
		{
			get { return (_error != null); }
		}

		public ConcurrentBag<BACnetObject> BACnetObjectBag
		{
			get { return _bacnetObjectBag; }
		}

		public string Status
		{
			get
			{
				// Checks run in priority order: an unbound device reads Unreachable even with
				// reads pending, and pending property reads outrank a list read or a stored error.
				if (!_valid) return "Unreachable";
				if (!_tmpObjectListIds.IsEmpty)
					return "Read Properties In Progress";
				if (_asyncObjectListRead != null) return "Read ObjectList In Progress";
				if (_error != null) return _error;
				if (IsDuplicate) return "Duplicate DeviceId";
				return "OK";
			}
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Create a new device if one does not already exist. Add it to the site.
		/// </summary>
		public static Device IAmHandler(Site site, IAm.Indication iAm)
		{
			Logger.Instance.WriteDebugMessage(3, "Device", "IAmHandler", "iAm SourceAddress:" + iAm.SourceAddress + ", DeviceId:"+ iAm.Request.DeviceId);
			Device d;
			// With the same address and the same id, the existing object is returned unchanged;
			// with the same address and a different id, the old device is unbound and a new one is
			// built.
			if (site.addressBinding.TryGetValue(iAm.SourceAddress, out d))
			{
				if (d.DeviceId == iAm.Request.DeviceId) // Feature: Many objects only use the 16bit instance number for IAm requests, therefore the full addressing can change, but should not cause the device to be altered.
				{
					Logger.Instance.WriteDebugMessage(3, "Device", "IAmHandler", "iAm handler received on existing DeviceId. SourceAddress:" + iAm.SourceAddress + ", DeviceId:" + iAm.Request.DeviceId);
					return d;
				}
				d.Remove();
			}
			return new Device(site, iAm); // This will throw if the site has an IP for this DeviceId bound.
		}

		/// <summary>
		/// Creates a new device, and initializes it.
		/// </summary>
		private Device(Site site, IAm.Indication iAm)
			: base(iAm)
		{
			_site = site;
			_name = DeviceId.ToString();
			site.addressBinding.Add(Address, this);

			List<Device> l;
			if (site.instNumBinding.TryGetValue(InstanceNumber, out l))
			{
				l.Add(this);
			}
			else
			{
				l = new List<Device> { this };
				site.instNumBinding.Add(InstanceNumber, l);
			}

			_valid = true;

			ReadProperty.Request rp = new ReadProperty.Request(
				objectId: DeviceId,
				prop: PropertyId.ObjectList);

			// The read starts inside the constructor, so its reply is always deferred through the
			// site rather than handled here.
			_asyncObjectListRead = rp.BeginInvoke(this, ReadObjectListCallback);
			
		}

		/// <summary>
		/// Removes the device completely from the site.
		/// </summary>
		public void Remove()
		{
			// Repeat calls do nothing; the instance-number list stays in the map even after it
			// becomes empty.
			if (!_valid) return;
			if (_asyncObjectListRead != null) _asyncObjectListRead.Dispose();
			foreach (KeyValuePair<ObjectId, ReadPropertyMultipleAsyncResult> r in _tmpObjectListIds)
			{
				r.Value.Dispose();
			}
			_valid = false;
			_site.addressBinding.Remove(Address);
			List<Device> l = _site.instNumBinding[InstanceNumber];
			l.Remove(this);
		}

		public static void RemoveAll(Site site)
		{
			// Devices are only invalidated here, and both maps are then cleared in one step
			// instead of unbinding each device.
			foreach (Device d in site.addressBinding.Values)
			{
				if (d._asyncObjectListRead != null) d._asyncObjectListRead.Dispose();
				foreach (KeyValuePair<ObjectId, ReadPropertyMultipleAsyncResult> r in d._tmpObjectListIds)
				{
					r.Value.Dispose();
				}
				d._valid = false;
			}
			site.addressBinding.Clear();
			site.instNumBinding.Clear();
		}

		#endregion

		#region Read Callbacks
		private void ReadObjectListCallback(ReadPropertyAsyncResult asyncObjectListRead)
		{
			// EndInvoke sits inside the posted lambda, so the result is collected where the site
			// runs posted work.
			_site.post(() => SetObjectList(asyncObjectListRead.EndInvoke()));
		}

		private void ReadPropertiesCallback(ReadPropertyMultipleAsyncResult asyncResult)
		{
			_site.post(() => SetProperties(asyncResult.EndInvoke(), asyncResult.AsyncState));
		}
		#endregion

		#region CoroutineHelpers
		private void SetProperties(ReadPropertyMultipleResult result, object State)
		{
			ObjectId objectId = (ObjectId)State;
			ReadPropertyMultipleAsyncResult v;
			// A reply whose id is no longer pending is ignored, so each object is counted only
			// once.
			if (!_tmpObjectListIds.TryRemove(objectId, out v))
			{
				return;
			}
			v = null;
			// The entry is removed before this check, so a reply that arrives after Remove still
			// drains the map.
			if (!_valid) return;

			if (result.RequestStatus == RequestStatus.AwaitConfTimeout || !result.IsSuccess)
			{
				// Strange objects can fail to respond.
				// e.g. JACE network-port objects generate a 'Service-Timeout' error
				// Such an object is left out and the device keeps the others.
				Logger.Instance.WriteErrorMessage("Device", "SetProperties", "Object " + objectId + " left out of collection. RequestStatus:" + result.RequestStatus + ", IsSuccess:" + result.IsSuccess, null);
				// A failed last reply still completes the scan, so the new-device notice fires
				// without that object.
				if (_tmpObjectListIds.IsEmpty)
				{
					_site.OnDeviceListChanged();
					_site.OnNewDevice(this);
				}
				return;
			}

			try
			{
				// Only successful results are kept; a repeated property id makes Add throw, which
				// sets _error and skips adding the object.
				Dictionary<PropertyId, TeldeTor.Types.AnyValue> properties = new Dictionary<PropertyId, TeldeTor.Types.AnyValue>();
				foreach (ReadAccessResult rar in result.GetAck().ReadAccessResults)
				{
					foreach (ReadAccessResult.Result r in rar.Results)
					{
						if (r.IsSuccess)
						{
							properties.Add(r.PropertyId, r.Value);
							// The device object's own name replaces the default
							// DeviceId.ToString().
							if (objectId == DeviceId && r.PropertyId == PropertyId.ObjectName)
							{
								_name = r.Value.Get<string>();
							}
						}
					}
				}
				BACnetObjectBag.Add(new BACnetObject(objectId, properties, this));
				if (_tmpObjectListIds.IsEmpty)
				{
					_site.OnDeviceListChanged();
					_site.OnNewDevice(this);
				}
			}
			catch (System.Exception e)
			{
				Logger.Instance.WriteErrorMessage("Device", "SetProperties", "Exception:" + e.ToString(), null) ;
				_error = e.Message;
			}
		}

		private void SetObjectList(ReadPropertyResult result)
		{
			_asyncObjectListRead = null;
			// The handle is cleared before the validity check, so a late reply also ends the
			// in-progress status.
			if (!_valid) return;

			if (result.RequestStatus == RequestStatus.AwaitConfTimeout || !result.IsSuccess)
			{
				// Strange objects can fail to respond.
				// e.g. JACE network-port objects generate a 'Service-Timeout' error
				Logger.Instance.WriteErrorMessage("Device", "SetObjectList", "Device removed collection. RequestStatus:" + result.RequestStatus + ", IsSuccess:" + result.IsSuccess, null);
				// A device whose list can't be read is unbound entirely, so a later I-Am can
				// create it again.
				Remove();
				_site.OnDeviceListChanged();
				return;
			}

			try
			{
				AnyValue v = result.GetAck().Value;
				ObjectId[] objectIds = v.Get<ObjectId[]>();

				// All objects are requested at once, each with PropertyId.All; for 3 ids the map
				// holds 3 entries until their replies drain it.
				foreach (ObjectId o in objectIds)
				{
					ReadPropertyMultiple.Request rp = new ReadPropertyMultiple.Request(
					new ReadAccessSpecification(
						objectId: o,
						propRefs: new PropertyRef[]
						{
							PropertyId.All
						}));

					ReadPropertyMultipleAsyncResult c = rp.BeginInvoke(this, ReadPropertiesCallback, o);
					_tmpObjectListIds.TryAdd(o, c);
				}

				_error = null;
			}
			catch (BACnetException e)
			{
				Logger.Instance.WriteErrorMessage("Device", "SetObjectList", "Exception:" + e.ToString(), null);
				_error = e.Message;
			}
			// Raised after both success and a BACnetException, so listeners see the new status.
			_site.OnDeviceListChanged();
		}

		public List<System.Tuple<ValueEventFilter, string>> PollForFilterEvents(BACnetObject bacnetObject)
		{
			List<System.Tuple<ValueEventFilter, string>> theNewEvents = new List<System.Tuple<ValueEventFilter, string>>();
			ConfService<ReadPropertyMultiple.Request, ReadPropertyMultiple.Ack, Error>.Result result = null;

			ReadPropertyMultiple.Request rp = new ReadPropertyMultiple.Request(
					new ReadAccessSpecification(
						objectId: bacnetObject.ObjectId,
						propRefs: new PropertyRef[]
						{
							PropertyId.All
						}));

			// The network is read only when the object has poll filters and the site isn't
			// disposing; Invoke waits for the reply, and otherwise the empty list is returned.
			if (bacnetObject.HasPollFilters && !_site.IsDisposing)
			{
				result = rp.Invoke(this);
				if (result != null && result.IsSuccess)
				{
					// Verify that property values are the same as ValueEventFilter.
					foreach (ReadAccessResult rar in result.GetAck().ReadAccessResults)
					{
						foreach (ReadAccessResult.Result r in rar.Results)
						{
							if (r.IsSuccess)
							{
								BACnetProperty property;
								// Property ids the object doesn't already hold are skipped; each
								// known one adds whatever events its DoValueUpdate returns.
								if (bacnetObject.Properties.TryGetValue(r.PropertyId, out property))
								{
									theNewEvents.AddRange(property.DoValueUpdate(r.Value));
								}
							}
						}
					}
				}
			}
			return theNewEvents;
		}
		#endregion
	}
}
