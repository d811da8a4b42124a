/*
 * Runs the service layer against a real Holder on a loopback port, shared by all tests of the
 * class through HolderFixture. Each test creates ServicePoints with bound, which applies short
 * timeouts without retries, registers handlers, binds, and records each point so Dispose releases
 * it after the test. A client point then sends requests to a server point through the holder.
 * Confirmed results are awaited with done, and indications are handed out of handlers through
 * TaskCompletionSources read with got; both waits are bounded by Wait.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BACnetHolder;
using TeldeTor;
using TeldeTor.Services;
using TeldeTor.Types;
using Xunit;

namespace TeldeTor.Tests
{
	/// <summary> The stand-in holder on a free loopback port, shared by the tests of a class. </summary>
	public sealed class HolderFixture : IDisposable
	{
		public readonly Holder Holder;
		public readonly Uri Uri;

		public HolderFixture()
		{
			// Port 0 lets the system pick a free port; the real port is only read after Start, so
			// Uri is built from Holder.Port afterwards.
			Holder = new Holder(new Uri("tcp://127.0.0.1:0"));
			Holder.Start();
			Uri = new Uri("tcp://127.0.0.1:" + Holder.Port);
		}

		public void Dispose() { Holder.Dispose(); }
	}

	/// <summary> Service points bound to the stand-in holder, talking to each other through it. </summary>
	public sealed class HolderServiceTests : IClassFixture<HolderFixture>, IDisposable
	{
		/// <summary>
		/// Milliseconds allowed for every wait, so a lost message fails a test instead of hanging
		/// it.
		/// </summary>
		const int Wait = 5000;
		static readonly ObjectId Av1 = new ObjectId(ObjectType.AnalogValue, 1);
		readonly HolderFixture fx;
		/// <summary>
		/// Every point bound during one test; xunit creates a new instance per test, so Dispose
		/// only releases that test's points.
		/// </summary>
		readonly List<ServicePoint> points = new List<ServicePoint>();

		public HolderServiceTests(HolderFixture fx) { this.fx = fx; }

		public void Dispose() { foreach (var sp in points) sp.Dispose(); }

		/// <summary>
		/// Copies the current ApduProperties and overrides timeout, retry count and maximum APDU
		/// length; the caller's handlers are registered before Bind is called.
		/// </summary>
		ServicePoint bound(Action<ServiceHandlers> handlers = null, int timeout = 3000, int maxApduLength = ApduProperties.MaxValue.MaxApduLength)
		{
			var sp = new ServicePoint(fx.Uri);
			points.Add(sp);
			sp.ApduProperties = new ApduProperties(sp.ApduProperties) { Timeout = timeout, MaxRetries = 0, MaxApduLength = maxApduLength };
			if (handlers != null) handlers(sp.ServiceHandlers);
			sp.Bind();
			return sp;
		}

		static RemoteDevice at(ServicePoint client, ServicePoint server)
		{
			return new RemoteDevice(client, server.Address);
		}

		/// <summary> Waits for a confirmed request's result without hanging. </summary>
		static TResult done<TResult>(IAsyncResult ar, Func<TResult> end)
		{
			// Fails if the request has not completed within Wait, and only then calls the given
			// End method to fetch the result.
			Assert.True(ar.AsyncWaitHandle.WaitOne(Wait), "no confirmation");
			return end();
		}

		static T got<T>(TaskCompletionSource<T> tcs)
		{
			// Same bound for indications that a handler passes out through the completion source.
			Assert.True(tcs.Task.Wait(Wait), "nothing arrived");
			return tcs.Task.Result;
		}

		[Fact]
		public void BindGivesEachPointItsAddressAndApduProperties()
		{
			var a = bound();
			var b = bound(maxApduLength: 480);

			// Addresses are six bytes, and rebuilding one from its Mac gives an equal address;
			// each bound point gets its own address and process id.
			Assert.Equal(6, a.Address.Length);
			Assert.NotEqual(a.Address, b.Address);
			Assert.Equal(a.Address, new Address(a.Address.Mac));
			Assert.NotEqual(a.ProcessId, b.ProcessId);
			// Without an override a point reports 1476, while b keeps the 480 that bound set.
			Assert.Equal(1476, a.MaxPhysicalApduLength);
			Assert.Equal(1476, a.ApduProperties.MaxApduLength);
			Assert.Equal(480, b.ApduProperties.MaxApduLength); // pushed to the holder with SetSrvTsmProps
			Assert.Equal(new Version(6, 6, 0), a.ServiceVersion);

			// A DCC state set on a point reads back; calling Bind again on a point that is already
			// bound throws.
			a.SetDccState(DeviceCommunicationControl.State.Disable);
			Assert.Equal(DeviceCommunicationControl.State.Disable, a.GetDccState());
			Assert.Throws<InvalidOperationException>(() => a.Bind());
		}

		[Fact]
		public void WhoIsIsAnsweredByIAmThroughTheServersHandler()
		{
			ServicePoint server = null;
			// server is declared first so the handler lambda can use it; the handler only runs
			// once a WhoIs arrives, after bound has returned and assigned it.
			server = bound(h => h.Set((WhoIs.Indication ind) => {
				var r = ind.Request.DeviceInstanceRange;
				// A null range matches every device; otherwise 1234 must lie within the limits, as
				// it does for the 1000 to 2000 request sent below.
				if (r == null || (r.LowLimit <= 1234 && 1234 <= r.HighLimit))
					new IAm.Request(1234, server.ApduProperties.MaxApduLength, Segmentation.Both, 784).Send(new Broadcast(server, Broadcast.GlobalNet));
			}));
			var iAm = new TaskCompletionSource<IAm.Indication>();
			// TrySetResult keeps the first IAm and ignores any later ones instead of throwing.
			var client = bound(h => h.Set((IAm.Indication ind) => iAm.TrySetResult(ind)));

			new WhoIs.Request(1000, 2000).Send(new Broadcast(client));

			var ind = got(iAm);
			// Built from the indication, so it carries both the announced device id and the
			// address the IAm came from.
			var dev = new RemoteDevice(ind);
			Assert.Equal(1234, dev.DeviceId.InstanceNumber);
			Assert.Equal(server.Address, dev.Address);
			// The server announced its own MaxApduLength, the 1476 default.
			Assert.Equal(1476, ind.Request.MaxApduLengthAccepted);
		}

		[Fact]
		public void WhoHasIsAnsweredByIHave()
		{
			ServicePoint server = null;
			server = bound(h => h.Set((WhoHas.Indication ind) => {
				// Answers only a WhoHas by name for "Room 1", not one by object id.
				if (!ind.Request.HasObjectId && ind.Request.ObjectName == "Room 1")
					new IHave.Request(1234, Av1, "Room 1").Send(new Broadcast(server));
			}));
			var iHave = new TaskCompletionSource<IHave.Request>();
			var client = bound(h => h.Set((IHave.Indication ind) => iHave.TrySetResult(ind.Request)));

			new WhoHas.Request(new CharString("Room 1")).Send(new Broadcast(client));

			var r = got(iHave);
			Assert.Equal(1234, r.DeviceId.InstanceNumber);
			Assert.Equal(Av1, r.ObjectId);
			// Uses the == comparison between CharString and string rather than Assert.Equal across
			// the two types.
			Assert.True(r.ObjectName == "Room 1");
		}

		/// <summary>
		/// Serves only PresentValue and ObjectName of Av1; any other object or property gives null,
		/// which both handlers turn into UnknownObject.
		/// </summary>
		static AnyValue read(ObjectId o, PropertyId p)
		{
			return o == Av1 && p == PropertyId.PresentValue ? AnyValue.New(21.5f)
				: o == Av1 && p == PropertyId.ObjectName ? AnyValue.New(new CharString("Room 1")) : null;
		}

		[Fact]
		public void ReadPropertyAndReadPropertyMultipleAreAnsweredByTheServer()
		{
			var server = bound(h => {
				h.Set((ReadProperty.Indication ind) => {
					var v = read(ind.Request.ObjectId, ind.Request.PropertyId);
					if (v == null) ind.Error(Error.Object.UnknownObject);
					else ind.Response(new ReadProperty.Ack(ind.Request.ObjectId, ind.Request.PropertyId, v));
				});
				// Builds one result per requested ref, an error result wherever read returns null,
				// so a partly unknown request still succeeds as a whole.
				h.Set((ReadPropertyMultiple.Indication ind) => ind.Response(new ReadPropertyMultiple.Ack(
					ind.Request.ReadAccessSpecs.Select(s => new ReadAccessResult(s.ObjectId, s.PropertyRefs.Select(p =>
						read(s.ObjectId, p.PropertyId) is AnyValue v
							? new ReadAccessResult.Result(p.PropertyId, v)
							: new ReadAccessResult.Result(p.PropertyId, Error.Object.UnknownObject)).ToList())).ToList())));
			});
			var client = bound();
			var dev = at(client, server);

			var rp = new ReadProperty.Request(Av1, PropertyId.PresentValue).BeginInvoke(dev);
			Assert.Equal(21.5f, done(rp, rp.EndInvoke).GetAck().Value.Get<float>());

			var unknown = new ReadProperty.Request(new ObjectId(ObjectType.AnalogValue, 9), PropertyId.PresentValue).BeginInvoke(dev);
			var err = done(unknown, unknown.EndInvoke);
			// An error response ends the request with ServerError, and GetError carries the code
			// the handler chose.
			Assert.Equal(RequestStatus.ServerError, err.RequestStatus);
			Assert.Equal(ErrorCode.UnknownObject, err.GetError().Code);

			var rpm = new ReadPropertyMultiple.Request(new ReadAccessSpecification(Av1,
				new PropertyRef(PropertyId.PresentValue), new PropertyRef(PropertyId.ObjectName), new PropertyRef(PropertyId.Units))).BeginInvoke(dev);
			var res = done(rpm, rpm.EndInvoke).GetAck().ReadAccessResults.Single();
			Assert.Equal(Av1, res.ObjectId);
			var results = res.Results.ToList();
			Assert.Equal(21.5f, results[0].Value.Get<float>());
			Assert.True(results[1].Value.Get<CharString>() == "Room 1");
			Assert.False(results[2].IsSuccess);
			Assert.Equal(ErrorCode.UnknownObject, results[2].Error.Code);
		}

		[Fact]
		public void AnAckLargerThanTheServersOwnApduIsAborted()
		{
			// The ack carries a 600-character string while the server's APDU limit is 480 and the
			// client refuses segmentation, so the answer cannot go out in one APDU and the request
			// ends in an abort with SegmentationNotSupported.
			var server = bound(h => h.Set((ReadProperty.Indication ind) => ind.Response(
				new ReadProperty.Ack(ind.Request.ObjectId, ind.Request.PropertyId, AnyValue.New(new CharString(new string('x', 600)))))), maxApduLength: 480);
			var client = bound();
			client.ApduProperties = new ApduProperties(client.ApduProperties) { Segmentation = Segmentation.None };

			var rp = new ReadProperty.Request(Av1, PropertyId.Description).BeginInvoke(at(client, server));
			var abort = done(rp, rp.EndInvoke);
			Assert.Equal(RequestStatus.ServerAbort, abort.RequestStatus);
			Assert.Equal(AbortReason.SegmentationNotSupported, abort.GetAbort());
		}

		[Fact]
		public void WritePropertyAndWritePropertyMultipleReachTheServerWithTheValue()
		{
			var written = new List<string>();
			// Both handlers append under a lock; the final assert expects the entries in the order
			// the requests were sent.
			var server = bound(h => {
				h.Set((WriteProperty.Indication ind) => {
					// Formats as property=value@priority, for example "PresentValue=42.5@8" for
					// the WritePriority(8) request below.
					lock (written) written.Add(ind.Request.PropertyId + "=" + ind.Request.Value.Get<float>() + "@" + (int)ind.Request.Priority);
					ind.Response();
				});
				h.Set((WritePropertyMultiple.Indication ind) => {
					lock (written)
						foreach (var s in ind.Request.WriteAccessSpecs)
							foreach (var p in s.Properties)
								written.Add(s.ObjectId.InstanceNumber + ":" + p.PropertyId + "=" + p.Value.Get<float>());
					ind.Response();
				});
			});
			var dev = at(bound(), server);

			var wp = new WriteProperty.Request(Av1, PropertyId.PresentValue, AnyValue.New(42.5f), new WritePriority(8)).BeginInvoke(dev);
			Assert.True(done(wp, wp.EndInvoke).IsSuccess);
			var wpm = new WritePropertyMultiple.Request(
				new WriteAccessSpecification(Av1, new PropertyValue(PropertyId.PresentValue, AnyValue.New(1.5f))),
				new WriteAccessSpecification(new ObjectId(ObjectType.AnalogValue, 2), new PropertyValue(PropertyId.CovIncrement, AnyValue.New(0.5f)))).BeginInvoke(dev);
			Assert.True(done(wpm, wpm.EndInvoke).IsSuccess);

			// One entry for the single write and one per object of the multiple write.
			Assert.Equal(new[] { "PresentValue=42.5@8", "1:PresentValue=1.5", "2:CovIncrement=0.5" }, written);
		}

		[Fact]
		public void SubscribeCovThenConfirmedAndUnconfirmedNotificationsReachTheSubscriber()
		{
			var subscribed = new TaskCompletionSource<SubscribeCov.Indication>();
			var server = bound(h => h.Set((SubscribeCov.Indication ind) => { ind.Response(); subscribed.TrySetResult(ind); }));
			var conf = new TaskCompletionSource<ConfCovNotification.Request>();
			var unconf = new TaskCompletionSource<UnconfCovNotification.Request>();
			var client = bound(h => {
				// The confirmed handler must call Response, otherwise the server's notification
				// request would not end in success.
				h.Set((ConfCovNotification.Indication ind) => { conf.TrySetResult(ind.Request); ind.Response(); });
				h.Set((UnconfCovNotification.Indication ind) => unconf.TrySetResult(ind.Request));
			});

			// true asks for confirmed notifications and 300 is the lifetime in seconds, both
			// checked below at the server.
			var sub = new SubscribeCov.Request(client.ProcessId, Av1, true, 300).BeginInvoke(at(client, server));
			Assert.True(done(sub, sub.EndInvoke).IsSuccess);
			var s = got(subscribed);
			Assert.Equal(client.ProcessId, s.Request.SubscriberProcessId);
			Assert.Equal(Av1, s.Request.MonitoredObjectId);
			Assert.True(s.Request.IssueConfNotifications);
			Assert.Equal(300, s.Request.Lifetime);

			// The server reaches the subscriber at the subscription's source address, through the
			// server's own point.
			var subscriber = new RemoteDevice(server, s.SourceAddress);
			var values = new List<PropertyValue> { new PropertyValue(PropertyId.PresentValue, AnyValue.New(22f)) };
			var n = new ConfCovNotification.Request(s.Request.SubscriberProcessId, new DeviceId(1234), Av1, 299, values).BeginInvoke(subscriber);
			Assert.True(done(n, n.EndInvoke).IsSuccess);
			Assert.Equal(22f, got(conf).Values.Single().Value.Get<float>());
			Assert.Equal(1234, conf.Task.Result.InitiatingDeviceId.InstanceNumber);

			// TimeRemaining 298 differs from the 299 of the confirmed notification, so the check
			// below shows which one arrived.
			new UnconfCovNotification.Request(s.Request.SubscriberProcessId, new DeviceId(1234), Av1, 298, values).Send(subscriber);
			var u = got(unconf);
			Assert.Equal(298, u.TimeRemaining);
			Assert.Equal(Av1, u.MonitoredObjectId);

			// A confirmed notification for another process id is answered with an error.
			var other = new ConfCovNotification.Request(s.Request.SubscriberProcessId + 1000, new DeviceId(1234), Av1, 1, values).BeginInvoke(subscriber);
			Assert.Equal(ErrorCode.UnknownSubscription, done(other, other.EndInvoke).GetError().Code);
		}

		[Fact]
		public void SubscribeCovPropertyReachesTheServerWithItsParameters()
		{
			var subscribed = new TaskCompletionSource<SubscribeCovProperty.Request>();
			var server = bound(h => h.Set((SubscribeCovProperty.Indication ind) => { subscribed.TrySetResult(ind.Request); ind.Response(); }));
			var client = bound();

			// Arguments: subscriber process id, object, property ref, unconfirmed notifications,
			// 60 second lifetime and a COV increment of 0.5.
			var ar = new SubscribeCovProperty.Request(client.ProcessId, Av1, new PropertyRef(PropertyId.PresentValue), false, 60, 0.5f).BeginInvoke(at(client, server));
			Assert.True(done(ar, ar.EndInvoke).IsSuccess);
			var r = got(subscribed);
			Assert.Equal(Av1, r.MonitoredObjectId);
			Assert.Equal(PropertyId.PresentValue, r.MonitoredPropertyId.PropertyId);
			Assert.False(r.IssueConfNotifications);
			Assert.Equal(60, r.Lifetime);
			Assert.Equal(0.5f, r.CovIncrement);
		}

		[Fact]
		public void OtherConfirmedServicesReachTheServerWithTheirParameters()
		{
			var seen = new List<string>();
			// Handlers append under a lock; the final assert expects the order in which the
			// requests were sent.
			Action<string> add = x => { lock (seen) seen.Add(x); };
			var server = bound(h => {
				h.Set((AddListElement.Indication ind) => { add("add " + ind.Request.PropertyId + " " + ind.Request.Elements.Get<ObjectId>().InstanceNumber); ind.Response(); });
				h.Set((RemoveListElement.Indication ind) => { add("remove " + ind.Request.ObjectId.InstanceNumber + " " + ind.Request.Elements.Get<ObjectId>().InstanceNumber); ind.Response(); });
				// Answers with instance 7, which the DeleteObject request below then deletes.
				h.Set((CreateObject.Indication ind) => { add("create " + ind.Request.ObjectType + " " + ind.Request.InitialValues.Single().Value.Get<CharString>().String); ind.Response(new ObjectId(ind.Request.ObjectType, 7)); });
				h.Set((DeleteObject.Indication ind) => { add("delete " + ind.Request.ObjectId.InstanceNumber); ind.Response(); });
				h.Set((DeviceCommunicationControl.Indication ind) => { add("dcc " + ind.Request.TimeDuration + " " + ind.Request.State + " " + ind.Request.Password.String); ind.Response(); });
				h.Set((ReinitializeDevice.Indication ind) => { add("reinit " + ind.Request.State + " " + ind.Request.Password.String); ind.Response(); });
			});
			var dev = at(bound(), server);
			var list = AnyValue.New(new ObjectId(ObjectType.AnalogValue, 5));
			var group = new ObjectId(ObjectType.Group, 1);

			var a = new AddListElement.Request(group, PropertyId.ListOfGroupMembers, list).BeginInvoke(dev);
			Assert.True(done(a, a.EndInvoke).IsSuccess);
			var r = new RemoveListElement.Request(group, PropertyId.ListOfGroupMembers, list).BeginInvoke(dev);
			Assert.True(done(r, r.EndInvoke).IsSuccess);
			var c = new CreateObject.Request(ObjectType.AnalogValue, new PropertyValue(PropertyId.ObjectName, AnyValue.New(new CharString("new")))).BeginInvoke(dev);
			Assert.Equal(7, done(c, c.EndInvoke).GetAck().ObjectId.InstanceNumber);
			var d = new DeleteObject.Request(new ObjectId(ObjectType.AnalogValue, 7)).BeginInvoke(dev);
			Assert.True(done(d, d.EndInvoke).IsSuccess);
			var dcc = new DeviceCommunicationControl.Request(5, DeviceCommunicationControl.State.Disable, new CharString("pw")).BeginInvoke(dev);
			Assert.True(done(dcc, dcc.EndInvoke).IsSuccess);
			var re = new ReinitializeDevice.Request(ReinitializeDevice.State.WarmStart, new CharString("pw")).BeginInvoke(dev);
			Assert.True(done(re, re.EndInvoke).IsSuccess);

			Assert.Equal(new[] { "add ListOfGroupMembers 5", "remove 1 5", "create AnalogValue new", "delete 7", "dcc 5 Disable pw", "reinit WarmStart pw" }, seen);
		}

		[Fact]
		public void TimeSyncAndUtcTimeSyncReachEveryOtherPoint()
		{
			var local = new TaskCompletionSource<DateTime>();
			var utc = new TaskCompletionSource<DateTime>();
			// This point is not kept in a variable but is still disposed through points at the end
			// of the test.
			bound(h => { h.Set((TimeSync.Indication ind) => local.TrySetResult(ind.Request.Time)); h.Set((UtcTimeSync.Indication ind) => utc.TrySetResult(ind.Request.Time)); });
			var sender = bound();

			// Unspecified kind for the local time sync; the UTC request is two hours earlier and
			// marked Utc.
			var t = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Unspecified);
			new TimeSync.Request(t).Send(new Broadcast(sender));
			new UtcTimeSync.Request(DateTime.SpecifyKind(t.AddHours(-2), DateTimeKind.Utc)).Send(new Broadcast(sender));

			Assert.Equal(t, got(local));
			// DateTime equality compares ticks only and ignores Kind, so the UTC value matches the
			// unspecified expected time.
			Assert.Equal(t.AddHours(-2), got(utc));
		}

		[Fact]
		public void RequestsEndInRejectAbortOrTimeoutWhenNoHandlerAnswers()
		{
			var pending = new TaskCompletionSource<bool>();
			var server = bound(h => {
				h.Set((ReadProperty.Indication ind) => ind.Abort(AbortReason.SegmentationNotSupported));
				h.Set((WriteProperty.Indication ind) => pending.TrySetResult(true)); // never answered
			});
			// A 300 ms timeout keeps the final timeout case short, well inside Wait.
			var client = bound(timeout: 300);
			var dev = at(client, server);

			// Not registered at the server: the holder rejects it.
			var rpm = new ReadPropertyMultiple.Request(new ReadAccessSpecification(Av1, new PropertyRef(PropertyId.All))).BeginInvoke(dev);
			var rej = done(rpm, rpm.EndInvoke);
			Assert.Equal(RequestStatus.ServerReject, rej.RequestStatus);
			Assert.Equal(RejectReason.UnrecognizedService, rej.GetReject());

			// The server's handler aborts instead of answering, so the client sees ServerAbort
			// with that reason.
			var rp = new ReadProperty.Request(Av1, PropertyId.PresentValue).BeginInvoke(dev);
			var abort = done(rp, rp.EndInvoke);
			Assert.Equal(RequestStatus.ServerAbort, abort.RequestStatus);
			Assert.Equal(AbortReason.SegmentationNotSupported, abort.GetAbort());

			// Disposed while the server sits on it: a client abort.
			var wp = new WriteProperty.Request(Av1, PropertyId.PresentValue, AnyValue.New(1f)).BeginInvoke(dev);
			// Waits until the write has reached the server, so the dispose happens while the
			// request is still outstanding.
			Assert.True(pending.Task.Wait(Wait));
			wp.Dispose();
			Assert.Equal(RequestStatus.ClientAbort, done(wp, wp.EndInvoke).RequestStatus);

			// Nobody holds this address: the request times out.
			var nobody = new RemoteDevice(client, new Address(new byte[] { 10, 0, 0, 1, 0xBA, 0xC0 }));
			var lost = new ReadProperty.Request(Av1, PropertyId.PresentValue).BeginInvoke(nobody);
			// With no reply and no retries, the request ends once the 300 ms timeout has passed.
			Assert.Equal(RequestStatus.AwaitConfTimeout, done(lost, lost.EndInvoke).RequestStatus);
		}
	}
}
