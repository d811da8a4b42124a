/*
 * Runs BACnet discovery. It opens and configures a ServicePoint and broadcasts WhoIs requests. For
 * each new I-Am source address it creates one Device with its own tree node and starts that
 * device's scan. Incoming indications are marshalled through the postToMainThread callback, which
 * Device also uses for its replies, so scanning state is updated from that callback's context.
 * Start must run before SendWhoIs, and Stop disposes the service point.
 */
using System;
using System.Collections.Generic;

using TeldeTor;
using TeldeTor.Types;
using TeldeTor.Services;

namespace VideoOS.CustomDevelopment.BACnetDeviceScan
{
	public class DumpAll
	{
		ServicePoint sp;
		Dictionary<Address, Device> devices;
		IGUITree tree;

		Action<Action> postToMainThread;

		public DumpAll(IGUITree tree, Action<Action> postToMainThread)
		{
			this.tree = tree;
			this.postToMainThread = postToMainThread;

			devices = new Dictionary<Address, Device>();

			// Registers the decoding type that Dumper uses for the device's
			// ProtocolObjectTypesSupported property.
			Dumper.Set(ObjectType.Device,
				PropertyId.ProtocolObjectTypesSupported,
				typeof(BitArray<ObjectTypesSupportedBit>)
			);
		}

		public ServicePoint ServicePoint
		{
			get
			{
				return sp;
			}
		}

		public void Start(string uri, int MaxApduLength, int Timeout, int MaxRetries, Segmentation Segmentation, int MaxSegmentsAccepted, int SegmentTimeout)
		{
			// An empty uri uses the default ServicePoint constructor; any other value is parsed as
			// a Uri and throws if malformed.
			sp = (uri == "")? 
				new ServicePoint():
				new ServicePoint(new Uri(uri));

			// Better for a GUI...
			var spApdu = new ApduProperties(sp.ApduProperties)
			{
				MaxApduLength = MaxApduLength,
				Timeout = Timeout,
				MaxRetries = MaxRetries,
				Segmentation = Segmentation,
				MaxSegmentsAccepted = MaxSegmentsAccepted,
				SegmentTimeout = SegmentTimeout,
			};
			sp.ApduProperties = spApdu;

			Action<IAm.Indication> iAmHandler = (iam) =>
			{
				postToMainThread(() =>
				{
					IAmProcessor(iam);
				});
			};

			// The I-Am handler is registered before Bind, so indications arriving right after
			// binding are processed.
			sp.ServiceHandlers.Set(iAmHandler);

			sp.Bind();
		}

		public void Stop()
		{
			sp.Dispose();

			sp = null;
		}

		public void Clear()
		{
			if (devices != null)
			{
				// Disposing each device cancels any request still in flight before the map and
				// tree are reset.
				foreach (var x in devices)
				{
					x.Value.Dispose();
				}				
			}

			devices = new Dictionary<Address, Device>();

			tree.Clear();
		}

		public void SendWhoIs(int networkNumber, DeviceInstanceRange devInstRange)
		{
			var brq = new WhoIs.Request(devInstRange);
			brq.Send(new Broadcast(sp, networkNumber));
		}

		void IAmProcessor(IAm.Indication iam)
		{
			// Create a Device if new...
			if (devices.ContainsKey(iam.SourceAddress))
			{
				return;
			}

			// Produces a label such as "[1234] " followed by the source address text, for device
			// instance 1234.
			var name = string.Format(
				"[{0}] {1}",
				iam.Request.DeviceId.InstanceNumber,
				iam.SourceAddress
			);

			// GUI node !!!
			var guiDevice = tree.CreateDevice(
				iam.SourceAddress.Net,
				name
			);

			var control = new Device(this, guiDevice, iam);

			devices.Add(iam.SourceAddress, control);

			control.OnInit();
		}

		public Action<Action> PostToMainThread
		{
			get
			{
				return postToMainThread;
			}
		}
	}
}
