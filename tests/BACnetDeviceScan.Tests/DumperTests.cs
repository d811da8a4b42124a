/*
 * Reads encoded values from one FakeDevice shared by all cases and checks the text that
 * Dumper.Dump makes of each, by property type.
 */
using System;
using BACnetTests;
using TeldeTor;
using TeldeTor.Types;
using VideoOS.CustomDevelopment.BACnetDeviceScan;
using Xunit;

namespace BACnetDeviceScan.Tests
{
	public sealed class DumperTests : IClassFixture<FakeDevice>
	{
		readonly FakeDevice dev;

		public DumperTests(FakeDevice dev) { this.dev = dev; }

		/// <summary> A value as it comes from the device: read over the holder, still encoded. </summary>
		AnyValue read(ObjectId o, PropertyId p)
		{
			// Uses a service point of its own on the holder: once bound, it sends one ReadProperty
			// to the device's address and waits up to 5 s for the ack.
			using (var sp = new ServicePoint(dev.Uri))
			{
				sp.Bind();
				var ar = new ReadProperty.Request(o, p).BeginInvoke(new RemoteDevice(sp, dev.Sp.Address));
				Assert.True(ar.AsyncWaitHandle.WaitOne(5000), "no answer");
				return ar.EndInvoke().GetAck().Value;
			}
		}

		[Theory]
		[InlineData(ObjectType.AnalogInput, 1, PropertyId.Units, "degrees-Celsius")]
		[InlineData(ObjectType.Device, FakeDevice.Instance, PropertyId.ObjectList, "((device, 1), (analog-input, 1), (binary-value, 2))")]
		[InlineData(ObjectType.Device, FakeDevice.Instance, PropertyId.ProtocolObjectTypesSupported, "{analog-input, binary-value, device}")]
		[InlineData(ObjectType.AnalogInput, 1, PropertyId.StatusFlags, "fault")]
		public void DumpFormatsAValueByItsPropertysType(ObjectType type, int instance, PropertyId prop, string expected)
		{
			var o = new ObjectId(type, instance);
			// Item2 is the text; for example, ObjectList gives a parenthesised list of object ids
			// and ProtocolObjectTypesSupported a braced set of type names.
			Assert.Equal(expected, Dumper.Dump(read(o, prop), type, prop).Item2);
		}
	}
}
