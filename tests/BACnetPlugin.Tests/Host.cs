using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BACnetHolder;
using TeldeTor;
using TeldeTor.Types;
using VideoOS.CustomDevelopment.BACnetPlugin;
using VideoOS.CustomDevelopment.BACnetPlugin.Admin;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using Xunit;
using Message = VideoOS.Platform.Messaging.Message;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BACnetPlugin.Tests
{
	/// <summary>
	/// Plays the host for the plug-in, once for all tests: the stand-in's configuration folder with one camera and
	/// one trigger event, the BACnet holder on a free loopback port, the options saved through the plug-in's own
	/// options page (Who-Is every second, so the client's loop ends soon after Close), a watched camera object
	/// (until the client has posted its first event), then as the host starts a
	/// plug-in: the definition's Init, its licence request, the item managers' Init, the background plug-ins' Init
	/// and the system configuration message that starts the device server (up about 10 s later).
	/// </summary>
	public sealed class Host : IDisposable
	{
		public const string NewEventIndication = "Server.NewEventIndication";
		public static readonly Guid PluginId = new Guid("CA07D745-15CA-4A83-BC2D-266746511CEA");
		public static readonly Guid ObjectKind = new Guid("7987C70A-7982-4FEE-A8FB-147A2DEA159E");
		public static readonly Guid PropertyKind = new Guid("E1DD2FCB-85A0-48F2-932C-B73829BE413D");
		public const int DeviceInstance = 1234;
		public static readonly ObjectId CameraObject = new ObjectId((ObjectType)785, 1);

		public readonly string Folder = NewFolder();
		public readonly Holder Holder;
		public readonly Uri HolderUri;
		public readonly Item Camera;
		/// <summary>What the client posted for a watched camera object saved before the background plug-ins started.</summary>
		public readonly AnalyticsEvent StartupEvent;
		public readonly BACnetDefinition Definition = new BACnetDefinition();
		public readonly BlockingCollection<AnalyticsEvent> Events = new BlockingCollection<AnalyticsEvent>();

		public Host()
		{
			Environment.SetEnvironmentVariable("VIDEOOS_PLATFORM_DIR", Folder);
			Holder = new Holder(new Uri("tcp://127.0.0.1:0"));
			Holder.Start();
			HolderUri = new Uri("tcp://127.0.0.1:" + Holder.Port);
			Environment.SetEnvironmentVariable("TELDETOR_HOLDER_URI", HolderUri.ToString());

			Camera = AddHostItem(Kind.Camera, "Camera 1");
			AddHostItem(Kind.TriggerEvent, "Door");
			EnvironmentManager.Instance.RegisterReceiver((m, d, s) => { Events.Add((AnalyticsEvent)m.Data); return null; },
				new MessageIdFilter(MessageId.Server.NewEventCommand));

			Definition.Init();
			Assert.Single(Definition.PluginLicenseRequest);
			ItemNode node = Definition.ItemNodes.Single();
			node.ItemManager.Init();
			node.Children.Single().ItemManager.Init();
			Item watched = SaveWatchedCamera();
			SaveOptions(Definition, DialogResult.OK, "numericUpDownWhoIsInterval", 1);
			foreach (BackgroundPlugin plugin in Definition.BackgroundPlugins)
				plugin.Init();
			EnvironmentManager.Instance.PostMessage(new Message(MessageId.System.SystemConfigurationChangedIndication));
			using (TestClient client = new TestClient(HolderUri))
				DeviceServer(client);
			StartupEvent = RaisedEvent(watched);
			Manager(ObjectKind).DeleteItem(watched);
		}

		public void Dispose()
		{
			foreach (BackgroundPlugin plugin in Definition.BackgroundPlugins)
				plugin.Close();
			Definition.Close();
			Holder.Dispose();
			Delete(Folder);
		}

		public static void Delete(string folder)
		{
			try
			{
				Directory.Delete(folder, true);
			}
			catch (IOException)
			{
			}
		}

		public static string NewFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), "BACnetPlugin.Tests." + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		/// <summary>A camera or trigger event of the host, as the host keeps them in its configuration.</summary>
		public static Item AddHostItem(Guid kind, string name)
		{
			Item item = new Item(new FQID(Guid.Empty, Guid.NewGuid(), kind), name);
			Configuration.Instance.SaveItemConfiguration(Guid.Empty, item);
			return item;
		}

		/// <summary>Saves the object item of the camera (785:1 of device 1234, with COV) whose present-value raises Value Changed.</summary>
		public static Item SaveWatchedCamera()
		{
			Item obj = new Item(new FQID(Guid.Empty, Guid.NewGuid(), ObjectKind), "BACnetDevice 1234.Camera 1");
			obj.Properties["DeviceId"] = "1234";
			obj.Properties["ObjectType"] = "785";
			obj.Properties["ObjectId"] = "1";
			obj.Properties["UseCOV"] = "True";
			obj.Properties["UseConfNotifications"] = "False";
			Item prop = PropertyItem(obj, "present-value", "numeric");
			prop.Properties["ValueChangedEvent"] = "True";
			Configuration.Instance.SaveItemConfiguration(PluginId, obj);
			Configuration.Instance.SaveItemConfiguration(PluginId, prop);
			return obj;
		}

		public static Item PropertyItem(Item parent, string propertyName, string type)
		{
			Item item = new Item(new FQID(parent.FQID.ObjectId, Guid.NewGuid(), PropertyKind), parent.Name + "." + propertyName);
			item.Properties["PropertyName"] = propertyName;
			item.Properties["PropertyType"] = type;
			return item;
		}

		public void CameraEvent(string message)
		{
			EnvironmentManager.Instance.PostMessage(new Message(NewEventIndication)
			{
				Data = new BaseEvent { EventHeader = new EventHeader { Type = "Event", Message = message, Timestamp = DateTime.UtcNow, Source = new EventSource { FQID = Camera.FQID, Name = Camera.Name } } }
			});
		}

		/// <summary>
		/// Posts camera motion, after a motion stop so that the camera object's present-value changes to 1 each time, until
		/// the plug-in posts an event with Value: 1 for the object's property (null after 30 s).
		/// </summary>
		public AnalyticsEvent RaisedEvent(Item obj)
		{
			Guid prop = obj.GetChildren().Single().FQID.ObjectId;
			DateTime end = DateTime.Now.AddSeconds(30);
			while (DateTime.Now < end)
			{
				CameraEvent("Motion Stopped");
				CameraEvent("Motion Detected");
				AnalyticsEvent e;
				if (Events.TryTake(out e, 1000) && e.EventHeader.CustomTag == "Value: 1" && e.EventHeader.Source.FQID.ObjectId == prop)
					return e;
			}
			return null;
		}

		public ItemManager Manager(Guid kind)
		{
			ItemNode node = Definition.ItemNodes.Single();
			return (node.Kind == kind ? node : node.Children.Single(n => n.Kind == kind)).ItemManager;
		}

		/// <summary>Opens the options page, sets one numeric field, presses OK and answers the confirmation box.</summary>
		public static bool SaveOptions(BACnetDefinition definition, DialogResult answer, string field, int value)
		{
			ToolsOptionsDialogPlugin plugin = definition.ToolsOptionsDialogPlugins.Single();
			plugin.Init();
			using (ToolsOptionsDialogUserControl page = plugin.GenerateUserControl())
			{
				((NumericUpDown)Find(page, field)).Value = value;
				using (Answer(answer))
					return plugin.SaveChanges();
			}
		}

		/// <summary>Shows a page in a window, as the host shows its pages.</summary>
		public static Form Show(Control page)
		{
			Form form = new Form();
			page.Dock = DockStyle.Fill;
			form.Controls.Add(page);
			form.Show();
			Application.DoEvents();
			return form;
		}

		public static Control Find(Control parent, string name)
		{
			return parent.Controls.Find(name, true).Single();
		}

		/// <summary>Answers the next message box of this thread with the given button.</summary>
		public static IDisposable Answer(DialogResult result)
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
			timer.Tick += (s, e) =>
			{
				foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
					form.DialogResult = result;
			};
			timer.Start();
			return timer;
		}

		/// <summary>Pumps this thread's window messages until the condition holds or the time is up.</summary>
		public static bool Pump(Func<bool> until, int milliseconds)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (!until())
			{
				if (DateTime.Now > end)
					return false;
				Application.DoEvents();
				Thread.Sleep(20);
			}
			return true;
		}

		/// <summary>The device server, once its start timer (10 s after the first system configuration message) has run.</summary>
		public RemoteDevice DeviceServer(TestClient client)
		{
			RemoteDevice device = client.Find(DeviceInstance, 20000);
			Assert.NotNull(device);
			return device;
		}
	}

	/// <summary>A BACnet client of the tests on the holder, collecting the I-Ams and COV notifications it gets.</summary>
	public sealed class TestClient : IDisposable
	{
		public readonly ServicePoint ServicePoint;
		public readonly BlockingCollection<IAm.Indication> IAms = new BlockingCollection<IAm.Indication>();
		public readonly BlockingCollection<UnconfCovNotification.Request> Notifications = new BlockingCollection<UnconfCovNotification.Request>();

		public TestClient(Uri holder)
		{
			ServicePoint = new ServicePoint(holder);
			ServicePoint.ApduProperties = new ApduProperties(ServicePoint.ApduProperties) { Timeout = 3000, MaxRetries = 0 };
			ServicePoint.ServiceHandlers.Set((IAm.Indication ind) => IAms.Add(ind));
			ServicePoint.ServiceHandlers.Set((UnconfCovNotification.Indication ind) => Notifications.Add(ind.Request));
			ServicePoint.Bind();
		}

		/// <summary>Sends Who-Is for one instance every half second until that device answers (null when the time is up).</summary>
		public RemoteDevice Find(int instance, int milliseconds)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			do
			{
				new WhoIs.Request(instance, instance).Send(new Broadcast(ServicePoint, Broadcast.GlobalNet));
				IAm.Indication iAm;
				while (IAms.TryTake(out iAm, 500))
					if (iAm.Request.DeviceId.InstanceNumber == instance)
						return new RemoteDevice(ServicePoint, iAm.SourceAddress);
			}
			while (DateTime.Now < end);
			return null;
		}

		public void Dispose()
		{
			ServicePoint.Dispose();
		}
	}

	[CollectionDefinition("Host")]
	public class HostCollection : ICollectionFixture<Host>
	{
	}
}
