/*
 * Drives a BACnetWrapper against a FakeDevice. The tests cover discovery, COV and polled value
 * events, subscription renewal and Stop. Each test gets a fresh device and a started wrapper from
 * the constructor. Wrapper events are queued so nextEvent can wait for them with a timeout, while
 * waitFor polls the state of the device or the wrapper.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BACnetTests;
using TeldeTor.Types;
using VideoOS.CustomDevelopment.BACnetAPIWrapper;
using Xunit;

namespace BACnetAPIWrapper.Tests
{
	/// <summary>
	/// A BACnetWrapper against the fake device. The wrapper binds where TELDETOR_HOLDER_URI points,
	/// a process-wide setting, so the tests of this class run one after the other.
	/// </summary>
	public sealed class BACnetWrapperTests : IDisposable
	{
		readonly FakeDevice dev = new FakeDevice();
		readonly BACnetWrapper wrapper;
		readonly BlockingCollection<ValueEventFilterEventArgs> events = new BlockingCollection<ValueEventFilterEventArgs>();

		public BACnetWrapperTests()
		{
			// Set before the wrapper is built and started, so it binds to this test's fake device.
			Environment.SetEnvironmentVariable("TELDETOR_HOLDER_URI", dev.Uri.ToString());
			wrapper = new BACnetWrapper(3, 0, 10, 1, 1476, Segmentation.None, 2, 1, 3);
			wrapper.ValueEventFilterTriggerd += (s, e) => events.Add(e);
			wrapper.Start();
		}

		public void Dispose()
		{
			wrapper.Stop();
			dev.Dispose();
		}

		static void waitFor(Func<bool> done, string what)
		{
			// Gives up after 10 s, checking the condition every 50 ms, and fails with the given
			// text.
			var deadline = DateTime.Now.AddSeconds(10);
			while (!done())
			{
				Assert.True(DateTime.Now < deadline, what);
				Thread.Sleep(50);
			}
		}

		Device found()
		{
			// The three objects are the device, Ai1 and Bv2 that the fake device serves, so the
			// wait ends only once the whole object list has been read.
			waitFor(() => wrapper.GetDeviceCount() == 1 && wrapper.GetDevices()[0].BACnetObjectBag.Count == 3, "device not read");
			return wrapper.GetDevices()[0];
		}

		static ValueEventFilter presentValueOfAi1(bool cov, int lifetime = 300)
		{
			// The cov flag goes in one position and its negation in a later one, so a filter made
			// here is either COV-driven or polled.
			return new ValueEventFilter(FakeDevice.Instance, 1, "AnalogInput", "present-value", cov, false, !cov, lifetime,
				ValueEventFilter.FilterTypeEnum.ValueChanged);
		}

		ValueEventFilterEventArgs nextEvent()
		{
			ValueEventFilterEventArgs e;
			Assert.True(events.TryTake(out e, 10000), "no event");
			return e;
		}

		[Fact]
		public void StartedWrapperFindsTheDeviceAndReadsItsObjectsAndProperties()
		{
			var d = found();

			Assert.Equal(FakeDevice.Instance, d.InstanceNumber);
			Assert.Equal("Fake device", d.Name);
			var ai = d.BACnetObjectBag.Single(o => o.ObjectId == FakeDevice.Ai1);
			Assert.Equal("Temperature", ai.ObjectName);
			Assert.Equal(21.5f, ai.Properties[PropertyId.PresentValue].Value);
			Assert.Equal(EngineeringUnits.DegreesCelsius, ai.Properties[PropertyId.Units].Value);
			Assert.Equal("Door", d.BACnetObjectBag.Single(o => o.ObjectId == FakeDevice.Bv2).ObjectName);
		}

		[Fact]
		public void CovFilterGetsAnEventOnACovNotification()
		{
			wrapper.ValueEventFilters = new List<ValueEventFilter> { presentValueOfAi1(true) };
			found();
			waitFor(() => dev.Subscriptions.Length == 1, "no SubscribeCOV");

			// The last argument true announces the change to subscribers, and the event's
			// TriggeredByCOV confirms this; 30f reaches the event as the text "30".
			dev.Set(FakeDevice.Ai1, PropertyId.PresentValue, AnyValue.New(30f), true);

			var e = nextEvent();
			Assert.True(e.TriggeredByCOV);
			Assert.Equal("30", e.Value);
			Assert.Equal("present-value", e.Filter.PropertyIdName);
		}

		[Fact]
		public void CovSubscriptionIsRenewedBeforeItsLifetimeEnds()
		{
			found();
			wrapper.ValueEventFilters = new List<ValueEventFilter> { presentValueOfAi1(true, 4) };
			// With a 4 s lifetime, 3 s leaves room for one renewal but not for the lifetime to run
			// out, so the expected 2 subscriptions are the first one and its renewal.
			Thread.Sleep(3000);
			Assert.Equal(2, dev.Subscriptions.Length);
		}

		[Fact]
		public void RenewalsEndWithTheCovFiltersAfterFailedSubscriptions()
		{
			dev.RefuseCov = true;
			found();
			// The device refuses every subscription, yet each assignment makes one attempt, and
			// both are recorded before the assert.
			wrapper.ValueEventFilters = new List<ValueEventFilter> { presentValueOfAi1(true, 2) };
			wrapper.ValueEventFilters = new List<ValueEventFilter> { presentValueOfAi1(true, 2) };
			Assert.Equal(2, dev.Subscriptions.Length);

			wrapper.ValueEventFilters = new List<ValueEventFilter>();
			// 2.5 s is past the 2 s lifetime; with the filters cleared, no renewal of the refused
			// subscriptions may reach the device.
			Thread.Sleep(2500);
			Assert.Equal(2, dev.Subscriptions.Length);
		}

		[Fact]
		public void PollingFilterGetsAnEventWhenThePolledValueChanges()
		{
			found();
			wrapper.ValueEventFilters = new List<ValueEventFilter> { presentValueOfAi1(false),
				new ValueEventFilter(FakeDevice.Instance, FakeDevice.Instance, "Device", "object-list", false, false, true, 300, ValueEventFilter.FilterTypeEnum.ValueChanged) };
			// Clearing the list that the getter returns must leave the wrapper's filters in place,
			// as the count of 2 shows.
			wrapper.ValueEventFilters.Clear();
			Assert.Equal(2, wrapper.ValueEventFilters.Count);
			// The first polls only learn the current values, so no event may come before a value
			// changes.
			Thread.Sleep(1500);
			Assert.Empty(events);

			dev.Set(FakeDevice.Ai1, PropertyId.PresentValue, AnyValue.New(30f), false);

			var e = nextEvent();
			Assert.False(e.TriggeredByCOV);
			Assert.Equal("30", e.Value);
			Assert.Empty(dev.Subscriptions);
		}

		[Fact]
		public void PollingGoesOnWhenAnObjectNoLongerAnswers()
		{
			found();
			wrapper.ValueEventFilters = new List<ValueEventFilter> { presentValueOfAi1(false),
				new ValueEventFilter(FakeDevice.Instance, 2, "BinaryValue", "present-value", false, false, true, 300, ValueEventFilter.FilterTypeEnum.ValueChanged) };
			dev.Remove(FakeDevice.Bv2);

			dev.Set(FakeDevice.Ai1, PropertyId.PresentValue, AnyValue.New(30f), false);

			Assert.Equal("30", nextEvent().Value);
		}

		[Fact]
		public void DeviceIsKeptWhenOneOfItsObjectsCannotBeRead()
		{
			found();
			dev.Remove(FakeDevice.Bv2);
			var second = new BACnetWrapper(3, 0, 10, 1, 1476, Segmentation.None, 2, 1, 3);
			var secondEvents = new BlockingCollection<ValueEventFilterEventArgs>();
			second.ValueEventFilterTriggerd += (s, e) => secondEvents.Add(e);
			second.ValueEventFilters = new List<ValueEventFilter> { presentValueOfAi1(false) };
			second.Start();
			try
			{
				// The second wrapper reads the device after Bv2 is gone, so it holds 2 objects,
				// and the device must still be kept and polled.
				waitFor(() => second.GetDeviceCount() == 1 && second.GetDevices()[0].BACnetObjectBag.Count == 2, "device not read");
				dev.Set(FakeDevice.Ai1, PropertyId.PresentValue, AnyValue.New(30f), false);
				ValueEventFilterEventArgs e;
				Assert.True(secondEvents.TryTake(out e, 10000), "device dropped");
				Assert.Equal(1, second.GetDeviceCount());
			}
			finally { second.Stop(); }
		}

		[Fact]
		public void StopEndsTheCovSubscriptionAndTheWrapper()
		{
			wrapper.ValueEventFilters = new List<ValueEventFilter> { presentValueOfAi1(true) };
			found();
			waitFor(() => dev.Subscriptions.Length == 1, "no SubscribeCOV");

			// Stop runs on its own thread, so a hang fails the test after 10 s instead of blocking
			// it.
			var stop = new Thread(wrapper.Stop);
			stop.Start();
			Assert.True(stop.Join(10000), "Stop hangs");

			Assert.True(dev.Subscriptions.Last().IsCancellation);
			int polls = 0;
			// Counts log entries from checkTimer_Elapsed; none may appear in the 1.5 s after Stop.
			EventHandler<LogMessageEventArgs> count = (s, e) => { if (e.Method == "checkTimer_Elapsed") Interlocked.Increment(ref polls); };
			Logger.Instance.LogMessage += count;
			Thread.Sleep(1500);
			Logger.Instance.LogMessage -= count;
			Assert.Equal(0, polls);
		}
	}
}
