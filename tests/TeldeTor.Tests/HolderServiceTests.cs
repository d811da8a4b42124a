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
			Holder = new Holder(new Uri("tcp://127.0.0.1:0"));
			Holder.Start();
			Uri = new Uri("tcp://127.0.0.1:" + Holder.Port);
		}

		public void Dispose() { Holder.Dispose(); }
	}

	/// <summary> Service points bound to the stand-in holder, talking to each other through it. </summary>
	public sealed class HolderServiceTests : IClassFixture<HolderFixture>, IDisposable
	{
		const int Wait = 5000;
		static readonly ObjectId Av1 = new ObjectId(ObjectType.AnalogValue, 1);
		readonly HolderFixture fx;
		readonly List<ServicePoint> points = new List<ServicePoint>();

		public HolderServiceTests(HolderFixture fx) { this.fx = fx; }

		public void Dispose() { foreach (var sp in points) sp.Dispose(); }

		ServicePoint bound(Action<ServiceHandlers> handlers = null, int timeout = 3000)
		{
			var sp = new ServicePoint(fx.Uri);
			points.Add(sp);
			sp.ApduProperties = new ApduProperties(sp.ApduProperties) { Timeout = timeout, MaxRetries = 0 };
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
			Assert.True(ar.AsyncWaitHandle.WaitOne(Wait), "no confirmation");
			return end();
		}

		static T got<T>(TaskCompletionSource<T> tcs)
		{
			Assert.True(tcs.Task.Wait(Wait), "nothing arrived");
			return tcs.Task.Result;
		}

		[Fact]
		public void BindGivesEachPointItsAddressAndApduProperties()
		{
			var a = bound();
			var b = new ServicePoint(fx.Uri);
			points.Add(b);
			b.ApduProperties = new ApduProperties(b.ApduProperties) { MaxApduLength = 480 };
			b.Bind();

			Assert.Equal(6, a.Address.Length);
			Assert.NotEqual(a.Address, b.Address);
			Assert.Equal(a.Address, new Address(a.Address.Mac));
			Assert.NotEqual(a.ProcessId, b.ProcessId);
			Assert.Equal(1476, a.MaxPhysicalApduLength);
			Assert.Equal(1476, a.ApduProperties.MaxApduLength);
			Assert.Equal(480, b.ApduProperties.MaxApduLength); // pushed to the holder with SetSrvTsmProps
			Assert.Equal(new Version(6, 6, 0), a.ServiceVersion);

			a.SetDccState(DeviceCommunicationControl.State.Disable);
			Assert.Equal(DeviceCommunicationControl.State.Disable, a.GetDccState());
			Assert.Throws<InvalidOperationException>(() => a.Bind());
		}

		[Fact]
		public void WhoIsIsAnsweredByIAmThroughTheServersHandler()
		{
			ServicePoint server = null;
			server = bound(h => h.Set<WhoIs.Indication>(ind => {
				var r = ind.Request.DeviceInstanceRange;
				if (r == null || (r.LowLimit <= 1234 && 1234 <= r.HighLimit))
					new IAm.Request(1234, server.ApduProperties.MaxApduLength, Segmentation.Both, 784).Send(new Broadcast(server, Broadcast.GlobalNet));
			}));
			var iAm = new TaskCompletionSource<IAm.Indication>();
			var client = bound(h => h.Set((IAm.Indication ind) => iAm.TrySetResult(ind)));

			new WhoIs.Request(1000, 2000).Send(new Broadcast(client));

			var dev = new RemoteDevice(got(iAm));
			Assert.Equal(1234, dev.DeviceId.InstanceNumber);
			Assert.Equal(server.Address, dev.Address);
			Assert.Equal(1476, iAm.Task.Result.Request.MaxApduLengthAccepted);
		}

		[Fact]
		public void WhoHasIsAnsweredByIHave()
		{
			ServicePoint server = null;
			server = bound(h => h.Set((WhoHas.Indication ind) => {
				if (!ind.Request.HasObjectId && ind.Request.ObjectName == "Room 1")
					new IHave.Request(1234, Av1, "Room 1").Send(new Broadcast(server));
			}));
			var iHave = new TaskCompletionSource<IHave.Request>();
			var client = bound(h => h.Set((IHave.Indication ind) => iHave.TrySetResult(ind.Request)));

			new WhoHas.Request(new CharString("Room 1")).Send(new Broadcast(client));

			var r = got(iHave);
			Assert.Equal(1234, r.DeviceId.InstanceNumber);
			Assert.Equal(Av1, r.ObjectId);
			Assert.True(r.ObjectName == "Room 1");
		}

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
		public void WritePropertyAndWritePropertyMultipleReachTheServerWithTheValue()
		{
			var written = new List<string>();
			var server = bound(h => {
				h.Set((WriteProperty.Indication ind) => {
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

			Assert.Equal(new[] { "PresentValue=42.5@8", "1:PresentValue=1.5", "2:CovIncrement=0.5" }, written);
		}
	}
}
