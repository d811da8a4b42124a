/*
 * Runs the plug-in end to end against one Host shared by the "Host" collection. One test talks to
 * the plug-in's device server through a TestClient, reading properties and subscribing to the
 * camera object. One test drives the scan page's tree through the item manager until the camera
 * node appears, then adds and stores that object. The last two tests check events that the
 * background client raised on the host. Both tests that save an item delete it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TeldeTor;
using TeldeTor.Types;
using VideoOS.CustomDevelopment.BACnetDeviceScan;
using VideoOS.CustomDevelopment.BACnetPlugin.Admin;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Data;
using Xunit;
using Message = VideoOS.Platform.Messaging.Message;

namespace BACnetPlugin.Tests
{
	/// <summary>
	/// The plug-in on the BACnet network of the stand-in holder: its device server (the host's camera as object
	/// 785:1 of device 1234), the scan that adds an object, and the background client that watches a property.
	/// </summary>
	[Collection("Host")]
	public class NetworkTests
	{

		/// <summary>
		/// Comes from the xunit collection fixture, so all tests in the "Host" collection use the
		/// same instance and see whatever state another test leaves on it.
		/// </summary>
		readonly Host host;

		public NetworkTests(Host host)
		{
			this.host = host;
		}

		/// <summary>
		/// Maps each notified property id to its value so a test can look one up directly;
		/// ToDictionary throws if a notification lists the same property twice.
		/// </summary>
		static Dictionary<PropertyId, AnyValue> Values(UnconfCovNotification.Request notification)
		{
			return notification.Values.ToDictionary(v => v.PropertyId, v => v.Value);
		}

		[Fact]
		public void DeviceServerAnswersAndNotifiesCameraEvents()
		{
			using (TestClient client = new TestClient(host.HolderUri))
			{
				// A RemoteDevice that reaches the plug-in's device server through this client's
				// binding to the holder.
				RemoteDevice device = host.DeviceServer(client);

				var read = new ReadProperty.Request(Host.CameraObject, PropertyId.ObjectName).BeginInvoke(device);
				// Every confirmed request waits at most 5 seconds, so a silent server fails the
				// assertion instead of hanging the test.
				Assert.True(read.AsyncWaitHandle.WaitOne(5000), "no answer to ReadProperty");
				Assert.Equal("Camera 1", read.EndInvoke().GetAck().Value.Get<string>());
				var list = new ReadProperty.Request(new ObjectId(ObjectType.Device, Host.DeviceInstance), PropertyId.ObjectList).BeginInvoke(device);
				Assert.True(list.AsyncWaitHandle.WaitOne(5000), "no answer to ReadProperty object list");
				// The device's object list is expected to hold exactly three object ids.
				Assert.Equal(3, list.EndInvoke().GetAck().Value.Get<ObjectId[]>().Length);

				// Subscribes with unconfirmed notifications (false) for a 60 second lifetime; the
				// server then sends a first notification, which is taken next and matched on
				// subscriber process id and monitored object.
				var subscribe = new SubscribeCov.Request(client.ServicePoint.ProcessId, Host.CameraObject, false, 60).BeginInvoke(device);
				Assert.True(subscribe.AsyncWaitHandle.WaitOne(5000), "no answer to SubscribeCOV");
				var subscribed = subscribe.EndInvoke();
				Assert.True(subscribed.IsSuccess, subscribed.ToString());
				UnconfCovNotification.Request first;
				Assert.True(client.Notifications.TryTake(out first, 5000), "no first notification");
				Assert.Equal(new object[] { client.ServicePoint.ProcessId, Host.CameraObject }, new object[] { first.SubscriberProcessId, first.MonitoredObjectId });

				// A camera event must produce a further notification with PresentValue 1 and
				// property 1001 carrying the event text.
				host.CameraEvent("Motion Detected");
				UnconfCovNotification.Request motion;
				Assert.True(client.Notifications.TryTake(out motion, 5000));
				Assert.Equal(1u, Values(motion)[PropertyId.PresentValue].Get<uint>());
				Assert.Equal("Motion Detected", Values(motion)[(PropertyId)1001].Get<string>());

				// The two-argument request is the cancellation form, without flag or lifetime, and
				// ends the subscription before the client is disposed.
				var cancel = new SubscribeCov.Request(client.ServicePoint.ProcessId, Host.CameraObject).BeginInvoke(device);
				Assert.True(cancel.AsyncWaitHandle.WaitOne(5000));
			}
		}

		[Fact]
		public void ScanFindsTheDeviceServerAndAddsTheCameraObject()
		{
			ItemManager objects = host.Manager(Host.ObjectKind);
			// The same fresh FQID is used to generate the add page and later to create and fetch
			// the item.
			FQID fqid = new FQID(Guid.Empty, Guid.NewGuid(), Host.ObjectKind);
			DeviceScanUserControl page = (DeviceScanUserControl)objects.GenerateAddUserControl(null, fqid);
			using (Form form = Host.Show(page))
			{
				TreeView tree = (TreeView)Host.Find(page, "tree");
				// Searched again on every call, depth first over the whole tree, because the scan
				// keeps adding nodes; the camera node must sit under the node of device 1234.
				Func<TreeNode> camera = () => Nodes(tree.Nodes).FirstOrDefault(n => n.Tag is ObjectId && (ObjectId)n.Tag == Host.CameraObject
					&& ((Device)n.Parent.Tag).DeviceId.InstanceNumber == Host.DeviceInstance);
				// Polls for up to 20 seconds until the node exists and its parent Device holds
				// properties for the camera object.
				Assert.True(Host.Pump(() => camera() != null && ((Device)camera().Parent.Tag).GetProperties(Host.CameraObject) != null, 20000), "camera object not scanned");
				tree.SelectedNode = camera();
				Assert.True(objects.ValidateAddUserControl(page));

				Item item = objects.CreateItem(null, fqid, page);
				Item stored = objects.GetItem(fqid);
				// The stored name joins device and object names, and the device instance, object
				// type and instance are stored as strings.
				Assert.Equal("BACnetDevice 1234.Camera 1", stored.Name);
				Assert.Equal(new[] { "1234", "785", "1" }, new[] { "DeviceId", "ObjectType", "ObjectId" }.Select(k => stored.Properties[k]));
				Assert.Contains(BACnetItemManager.DecodePropertyXml(stored.Properties["PropertiesXml"]), p => p.PropertyID == "present-value");

				// Once the item is stored, validating the same selection again fails; Host.Answer
				// supplies OK to any dialog shown meanwhile.
				using (Host.Answer(DialogResult.OK))
					Assert.False(objects.ValidateAddUserControl(page));
				objects.DeleteItem(item);
			}
		}

		static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
		{
			// Flattens the tree in pre-order, each node before its children, by recursing into
			// every node's child collection.
			return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));
		}

		[Fact]
		public void ClientWatchesTheItemsSavedBeforeItStarted()
		{
			Assert.NotNull(host.StartupEvent);
		}

		[Fact]
		public void ClientTurnsAWatchedPropertyChangeIntoAHostEvent()
		{
			// Deletion sits in finally so a failed assertion does not leave the watched camera
			// item behind for the other tests sharing the host.
			Item obj = Host.SaveWatchedCamera();
			try
			{
				AnalyticsEvent raised = host.RaisedEvent(obj);
				Assert.NotNull(raised);
				Assert.Equal("Value Changed", raised.EventHeader.Message);
			}
			finally
			{
				host.Manager(Host.ObjectKind).DeleteItem(obj);
			}
		}
	}
}
