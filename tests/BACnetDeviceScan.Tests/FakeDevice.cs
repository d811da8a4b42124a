using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BACnetHolder;
using TeldeTor;
using TeldeTor.Types;

namespace BACnetTests
{
	/// <summary>
	/// Test helper: the stand-in holder on a free loopback port, and on it a BACnet device with a few
	/// objects on its own server ServicePoint. It answers Who-Is, ReadProperty, ReadPropertyMultiple
	/// and SubscribeCOV from its table and sends COV notifications to its subscribers.
	/// </summary>
	public sealed class FakeDevice : IDisposable
	{
		public const int Instance = 1;
		public static readonly ObjectId Dev = new DeviceId(Instance);
		public static readonly ObjectId Ai1 = new ObjectId(ObjectType.AnalogInput, 1);
		public static readonly ObjectId Bv2 = new ObjectId(ObjectType.BinaryValue, 2);

		public readonly Holder Holder;
		public readonly Uri Uri;
		public readonly ServicePoint Sp;
		readonly Dictionary<ObjectId, Dictionary<PropertyId, AnyValue>> objects = new Dictionary<ObjectId, Dictionary<PropertyId, AnyValue>>();
		readonly List<SubscribeCov.Request> subs = new List<SubscribeCov.Request>();
		readonly List<Address> subscribers = new List<Address>();
		readonly ObjectId[] list = { Dev, Ai1, Bv2 };

		/// <summary> The object list is given only element by element, as by a device that cannot segment it. </summary>
		public bool ListByIndexOnly;

		/// <summary> SubscribeCOV requests are still counted, but answered with an error. </summary>
		public bool RefuseCov;

		public FakeDevice()
		{
			Holder = new Holder(new Uri("tcp://127.0.0.1:0"));
			Holder.Start();
			Uri = new Uri("tcp://127.0.0.1:" + Holder.Port);

			var types = new BitArray(24);
			types[(int)ObjectTypesSupportedBit.AnalogInput] = types[(int)ObjectTypesSupportedBit.BinaryValue] = types[(int)ObjectTypesSupportedBit.Device] = true;
			add(Dev, "Fake device", PropertyId.ObjectList, list);
			objects[Dev][PropertyId.SystemStatus] = AnyValue.New(DeviceStatus.Operational);
			objects[Dev][PropertyId.ProtocolObjectTypesSupported] = AnyValue.New(types);
			add(Ai1, "Temperature", PropertyId.PresentValue, 21.5f);
			objects[Ai1][PropertyId.Units] = AnyValue.New(EngineeringUnits.DegreesCelsius);
			objects[Ai1][PropertyId.StatusFlags] = AnyValue.New(StatusFlags.Fault);
			add(Bv2, "Door", PropertyId.PresentValue, BinaryPV.Inactive);

			Sp = new ServicePoint(Uri);
			Sp.ServiceHandlers.Set((WhoIs.Indication ind) =>
				new IAm.Request(Instance, Sp.ApduProperties.MaxApduLength, Segmentation.None, 784).Send(new Broadcast(Sp)));
			Sp.ServiceHandlers.Set((ReadProperty.Indication ind) => {
				var r = ind.Request;
				var v = get(r.ObjectId, r.PropertyId);
				if (ListByIndexOnly && r.PropertyId == PropertyId.ObjectList && r.ArrayIndex.IsNone)
					ind.Abort(AbortReason.SegmentationNotSupported);
				else if (ListByIndexOnly && r.PropertyId == PropertyId.ObjectList)
					ind.Response(new ReadProperty.Ack(r.ObjectId, r.PropertyId, r.ArrayIndex,
						r.ArrayIndex == 0 ? AnyValue.New((uint)list.Length) : AnyValue.New(list[r.ArrayIndex - 1])));
				else if (v == null)
					ind.Error(Error.Property.UnknownProperty);
				else
					ind.Response(new ReadProperty.Ack(r.ObjectId, r.PropertyId, r.ArrayIndex, v));
			});
			Sp.ServiceHandlers.Set((ReadPropertyMultiple.Indication ind) => {
				var specs = ind.Request.ReadAccessSpecs;
				if (specs.Any(s => get(s.ObjectId, PropertyId.ObjectId) == null))
					ind.Error(Error.Object.UnknownObject);
				else
					ind.Response(new ReadPropertyMultiple.Ack(specs.Select(s => new ReadAccessResult(s.ObjectId, props(s).Select(p =>
						get(s.ObjectId, p) is AnyValue v ? new ReadAccessResult.Result(p, v) : new ReadAccessResult.Result(p, Error.Property.UnknownProperty)).ToList())).ToList()));
			});
			Sp.ServiceHandlers.Set((SubscribeCov.Indication ind) => {
				lock (subs) { subs.Add(ind.Request); subscribers.Add(ind.SourceAddress); }
				if (RefuseCov) ind.Error(Error.Services.CovSubscriptionFailed);
				else ind.Response();
			});
			Sp.Bind();
		}

		void add(ObjectId o, string name, PropertyId p, object value)
		{
			objects[o] = new Dictionary<PropertyId, AnyValue> {
				{ PropertyId.ObjectId, AnyValue.New(o) },
				{ PropertyId.ObjectName, AnyValue.New(new CharString(name)) },
				{ PropertyId.ObjectType, AnyValue.New(o.ObjectType) },
				{ p, AnyValue.New(value) },
			};
		}

		/// <summary> Removes an object: requests for it get an unknown-object error. </summary>
		public void Remove(ObjectId o)
		{
			lock (objects) objects.Remove(o);
		}

		AnyValue get(ObjectId o, PropertyId p)
		{
			lock (objects) {
				Dictionary<PropertyId, AnyValue> props;
				AnyValue v;
				return objects.TryGetValue(o, out props) && props.TryGetValue(p, out v) ? v : null;
			}
		}

		IEnumerable<PropertyId> props(ReadAccessSpecification s)
		{
			lock (objects)
				return s.PropertyRefs.Any(r => r.PropertyId == PropertyId.All)
					? objects[s.ObjectId].Keys.ToList() : s.PropertyRefs.Select(r => r.PropertyId).ToList();
		}

		/// <summary> The SubscribeCOV requests received so far. </summary>
		public SubscribeCov.Request[] Subscriptions { get { lock (subs) return subs.ToArray(); } }

		/// <summary> Changes a value; with notify, sends an unconfirmed COV notification to each subscriber of the object. </summary>
		public void Set(ObjectId o, PropertyId p, AnyValue value, bool notify)
		{
			lock (objects) objects[o][p] = value;
			if (!notify) return;
			lock (subs)
				for (int i = 0; i < subs.Count; i++)
					if (subs[i].MonitoredObjectId == o && !subs[i].IsCancellation)
						new UnconfCovNotification.Request(subs[i].SubscriberProcessId, new DeviceId(Instance), o, 0,
							new List<PropertyValue> { new PropertyValue(p, value) }).Send(new RemoteDevice(Sp, subscribers[i]));
		}

		public void Dispose()
		{
			Sp.Dispose();
			Holder.Dispose();
		}
	}
}
