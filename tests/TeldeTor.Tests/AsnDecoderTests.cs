/*
 * Checks the ASN encoding by writing a value with AsnEncoder into a MemoryStream, rewinding it and
 * decoding it again through AsnValue, then comparing fields with what was sent. Service requests
 * and acks, COV notifications, errors and plain application values go through this round trip,
 * with optional fields both present and absent. The Malformed theory feeds hand-written hex to the
 * decoder instead and expects a specific exception type with a non-empty message for each case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TeldeTor;
using TeldeTor.Asn;
using TeldeTor.Types;
using Xunit;

namespace TeldeTor.Tests
{
	/// <summary>
	/// Round trips through AsnEncoder and AsnDecoder (reached through AsnValue.Get, which decodes
	/// the whole value as the services do), and malformed input for the decoder's error paths.
	/// </summary>
	public class AsnDecoderTests
	{
		static MemoryStream encode<T>(T value)
		{
			var ms = new MemoryStream();
			new AsnEncoder(ms, AsnEncoder.DefaultOptions).Write(value);
			// Rewinds so a reader starts at the first encoded byte rather than at the end where
			// Write left the stream.
			ms.Position = 0;
			return ms;
		}

		static T roundTrip<T>(T value)
		{
			// Decodes the whole encoded value into T, the way services decode what they receive.
			return new AsnValue(encode(value)).Get<T>();
		}

		static byte[] hex(string s)
		{
			// Spaces only group the bytes for reading and are dropped; each following pair of hex
			// digits becomes one byte, so "AB CD" gives 0xAB, 0xCD, and an odd trailing digit is
			// ignored by the integer division.
			s = s.Replace(" ", "");
			return Enumerable.Range(0, s.Length / 2).Select(i => Convert.ToByte(s.Substring(2 * i, 2), 16)).ToArray();
		}

		static readonly ObjectId ai1 = new ObjectId(ObjectType.AnalogInput, 1);

		[Theory]
		[InlineData(-1)]
		[InlineData(3)]
		public void ReadProperty_RequestAndAck(int index)
		{
			// Both theory cases check that ArrayIndex casts back to the exact int given, for -1 as
			// well as a positive index.
			var req = roundTrip(new ReadProperty.Request(ai1, PropertyId.PresentValue, index));
			Assert.Equal(ai1, req.ObjectId);
			Assert.Equal(PropertyId.PresentValue, req.PropertyId);
			Assert.Equal(index, (int)req.ArrayIndex);

			// The ack carries its value as an AnyValue, so the float is read back with Get<float>.
			var ack = roundTrip(new ReadProperty.Ack(ai1, PropertyId.PresentValue, index, AnyValue.New(72.5f)));
			Assert.Equal(ai1, ack.ObjectId);
			Assert.Equal(index, (int)ack.ArrayIndex);
			Assert.Equal(72.5f, ack.Value.Get<float>());
		}

		[Fact]
		public void ReadPropertyMultiple_RequestAndAck()
		{
			var ao2 = new ObjectId(ObjectType.AnalogValue, 2);
			// The first spec takes a bare PropertyId plus a PropertyRef with index 4, the second
			// only a bare id; after decoding, bare ids arrive as PropertyRef without an index.
			var req = roundTrip(new ReadPropertyMultiple.Request(
				new ReadAccessSpecification(ai1, PropertyId.PresentValue, new PropertyRef(PropertyId.StateDescription, 4)),
				new ReadAccessSpecification(ao2, PropertyId.ObjectName)));
			var specs = req.ReadAccessSpecs.ToList();
			Assert.Equal(2, specs.Count);
			// Assert.Equal over the sequence relies on PropertyRef comparing by value.
			Assert.Equal(new[] { new PropertyRef(PropertyId.PresentValue), new PropertyRef(PropertyId.StateDescription, 4) }, specs[0].PropertyRefs);
			Assert.Equal(ao2, specs[1].ObjectId);

			// One result succeeds and one carries an error, and the second ReadAccessResult is
			// built from an object id alone.
			var ack = roundTrip(new ReadPropertyMultiple.Ack(
				new ReadAccessResult(ai1,
					new ReadAccessResult.Result(PropertyId.PresentValue, AnyValue.New(1.5f)),
					new ReadAccessResult.Result(PropertyId.Description, Error.Property.UnknownProperty)),
				new ReadAccessResult(ao2)));
			var results = ack.ReadAccessResults.ToList();
			var r = results[0].Results.ToList();
			Assert.True(r[0].IsSuccess);
			Assert.Equal(1.5f, r[0].Value.Get<float>());
			Assert.False(r[1].IsSuccess);
			Assert.Equal(Error.Property.UnknownProperty, r[1].Error);
			Assert.Equal(ao2, results[1].ObjectId);
			// A result built without results decodes with Results null, not an empty sequence.
			Assert.Null(results[1].Results);
		}

		[Theory]
		[InlineData(-1, -1)]
		[InlineData(2, 8)]
		public void WriteProperty_Request(int index, int priority)
		{
			// The non-ASCII character checks that the CharString's text survives the round trip
			// unchanged.
			var req = roundTrip(new WriteProperty.Request(ai1, PropertyId.Description, index, AnyValue.New(new CharString("Zähler")), priority));
			Assert.Equal(PropertyId.Description, req.PropertyId);
			Assert.Equal(index, (int)req.ArrayIndex);
			Assert.Equal(priority, (int)req.Priority);
			Assert.Equal("Zähler", req.Value.Get<string>());
		}

		[Theory]
		[InlineData(false, -1)]
		[InlineData(true, -1)]
		[InlineData(true, 300)]
		public void SubscribeCov_Request(bool subscribe, int lifetime)
		{
			// Three forms: two arguments build a cancellation, three subscribe with confirmed
			// notifications and no lifetime, four subscribe unconfirmed with a lifetime. Cases
			// with subscribe false use the same form whatever their lifetime.
			var sent = !subscribe ? new SubscribeCov.Request(7, ai1)
				: lifetime < 0 ? new SubscribeCov.Request(7, ai1, true)
				: new SubscribeCov.Request(7, ai1, false, lifetime);
			var req = roundTrip(sent);
			Assert.Equal(7, req.SubscriberProcessId);
			Assert.Equal(ai1, req.MonitoredObjectId);
			Assert.Equal(!subscribe, req.IsCancellation);
			Assert.Equal(lifetime >= 0, req.HasLifetime);
			// IssueConfNotifications is only checked for subscriptions, and Lifetime only when one
			// was sent, because a cancellation carries neither.
			if (subscribe)
				Assert.Equal(lifetime < 0, req.IssueConfNotifications);
			if (lifetime >= 0)
				Assert.Equal(lifetime, req.Lifetime);
		}

		/// <summary>
		/// Two values of different types, a float and a combined StatusFlags, so checkCov can test
		/// both decodings.
		/// </summary>
		static List<PropertyValue> covValues()
		{
			return new List<PropertyValue> {
				new PropertyValue(PropertyId.PresentValue, AnyValue.New(21.5f)),
				new PropertyValue(PropertyId.StatusFlags, AnyValue.New(StatusFlags.InAlarm | StatusFlags.OutOfService)),
			};
		}

		/// <summary>
		/// Shared by both notification kinds, matching the arguments given to their constructors in
		/// the test below.
		/// </summary>
		static void checkCov(CovNotificationParameters p)
		{
			Assert.Equal(3, p.SubscriberProcessId);
			Assert.Equal(new DeviceId(5), p.InitiatingDeviceId);
			Assert.Equal(ai1, p.MonitoredObjectId);
			Assert.Equal(60, p.TimeRemaining);
			var values = p.Values.ToList();
			Assert.Equal(21.5f, values[0].Value.Get<float>());
			Assert.Equal(StatusFlags.InAlarm | StatusFlags.OutOfService, values[1].Value.Get<StatusFlags>());
		}

		[Fact]
		public void CovNotification_ConfirmedAndUnconfirmed()
		{
			// Confirmed and unconfirmed notifications both expose their fields through Parameters,
			// so one check covers both.
			checkCov(roundTrip(new ConfCovNotification.Request(3, new DeviceId(5), ai1, 60, covValues())).Parameters);
			checkCov(roundTrip(new UnconfCovNotification.Request(3, new DeviceId(5), ai1, 60, covValues())).Parameters);
		}

		[Fact]
		public void WhoIs_And_IAm()
		{
			// A WhoIs without limits decodes to a null range; 4194303 is the largest high limit
			// accepted, as the out-of-range case below shows.
			Assert.Null(roundTrip(new WhoIs.Request()).DeviceInstanceRange);
			Assert.Equal(new DeviceInstanceRange(10, 4194303), roundTrip(new WhoIs.Request(10, 4194303)).DeviceInstanceRange);

			var iam = roundTrip(new IAm.Request(new DeviceId(1234), 1476, Segmentation.None, 42));
			Assert.Equal(new DeviceId(1234), iam.DeviceId);
			Assert.Equal(1476, iam.MaxApduLengthAccepted);
			Assert.Equal(Segmentation.None, iam.SegmentationSupported);
			Assert.Equal(42, iam.VendorId);
		}

		[Flags]
		enum Wide : uint { Low = 1, Top = 0x80000000 }

		[Fact]
		public void BitString_OfA32BitEnumKeepsItsTopBit()
		{
			// Only constructs the BitString and reads Value back, without encoding.
			Assert.Equal(Wide.Low | Wide.Top, new BitString<Wide>(Wide.Low | Wide.Top).Value);
		}

		[Fact]
		public void Error_RoundTrip()
		{
			Assert.Equal(Error.Object.UnknownObject, roundTrip(Error.Object.UnknownObject));
		}

		/// <summary>
		/// Feeds AnyValue_Primitives, which decodes each entry back to the entry's own runtime
		/// type.
		/// </summary>
		public static IEnumerable<object[]> Values()
		{
			yield return new object[] { DBNull.Value };
			yield return new object[] { true };
			yield return new object[] { 70000u };
			yield return new object[] { -129 };
			yield return new object[] { 2.5d };
			yield return new object[] { new CharString("wide", CharSet.UCS2) };
			yield return new object[] { new OctetStringMemory(new byte[] { 1, 2, 3, 4, 5, 6 }) };
			yield return new object[] { new BitArray(new[] { true, false, true, true, false, false, false, false, true, false }) };
			yield return new object[] { EngineeringUnits.DegreesCelsius };
			yield return new object[] { new Date(2024, Month.March, 15, DayOfWeek.Sunday) };
			yield return new object[] { new Time(13, 5, 7, 25) };
			yield return new object[] { new DateTime(2024, 2, 29, 23, 59, 58, 990) };
			yield return new object[] { new[] { ai1, new ObjectId(ObjectType.Device, 9) } };
		}

		/// <summary>
		/// BitArray compares by reference, so it becomes a bool array; an OctetString becomes its
		/// bytes; both sides then compare element by element, and other values pass through
		/// unchanged.
		/// </summary>
		static object plain(object v)
		{
			if (v is BitArray)
				return ((BitArray)v).Cast<bool>().ToArray();
			if (v is OctetString)
				return ((OctetString)v).ToArray();
			return v;
		}

		[Theory]
		[MemberData(nameof(Values))]
		public void AnyValue_Primitives(object value)
		{
			var ms = new MemoryStream();
			// Uses the encoder constructor without options, unlike encode, and decodes by the
			// value's runtime type rather than a type argument.
			new AsnEncoder(ms).Write(value);
			ms.Position = 0;
			Assert.Equal(plain(value), plain(new AsnValue(ms).Get(value.GetType())));
		}

		[Theory]
		// truncated: the object identifier announces 4 bytes but 3 follow
		[InlineData("0C000000", typeof(ReadProperty.Request), typeof(InvalidTagException))]
		// wrong tag: the request starts with context tag 1 instead of 0
		[InlineData("1955", typeof(ReadProperty.Request), typeof(MissingRequiredFieldException))]
		// wrong tag: an Unsigned where the I-Am device identifier belongs
		[InlineData("2105 2205C4 9103 212A", typeof(IAm.Request), typeof(MismatchTagException))]
		// an extra field after the request
		[InlineData("0C00000001 1955 2101", typeof(ReadProperty.Request), typeof(TooManyFieldsException))]
		[InlineData("0C00000001 1955 3F", typeof(ReadProperty.Request), typeof(UnexpectedClosingTagException))]
		[InlineData("0C00000001 1955 3E4400000000", typeof(ReadProperty.Ack), typeof(MissingClosingTagException))]
		[InlineData("0C00000001 1955 3E4400000000 4F", typeof(ReadProperty.Ack), typeof(InvalidClosingTagException))]
		// value out of range: high limit above 4194303, an error class above MaxValue, a
		// non-device I-Am identifier, a write priority of 17
		[InlineData("0901 1B4C4B40", typeof(WhoIs.Request), typeof(ValueOutOfRangeException))]
		[InlineData("93010000 9100", typeof(Error), typeof(ValueOutOfRangeException))]
		[InlineData("C400000001 2205C4 9103 212A", typeof(IAm.Request), typeof(ValueOutOfRangeException))]
		[InlineData("0C00000001 1955 3E4400000000 3F 4911", typeof(WriteProperty.Request), typeof(ValueOutOfRangeException))]
		[InlineData("0905 1901", typeof(WhoIs.Request), typeof(InconsistentParametersException))]
		[InlineData("C402000001 C400000001 7309 4142", typeof(IHave.Request), typeof(UnsupportedCharsetException))]
		[InlineData("4C00000001", typeof(WhoHas.Request), typeof(UnknownChoiceException))]
		public void Malformed_RaisesDecodeError(string data, Type type, Type exception)
		{
			// Record.Exception returns null when nothing is thrown, which makes IsType fail; the
			// message check requires each decode error to carry text.
			var ex = Record.Exception(() => new AsnValue(new MemoryStream(hex(data))).Get(type));
			Assert.IsType(exception, ex);
			Assert.False(string.IsNullOrEmpty(ex.Message));
		}

		[Fact]
		public void OutOfRangeEnum_IsUndefinedEnumeration()
		{
			// DecodedType names the type whose value was out of range: the ErrorClass enum for the
			// error, and a non-enum type for the WhoIs limit.
			var ex = Assert.Throws<ValueOutOfRangeException>(() => new AsnValue(new MemoryStream(hex("93010000 9100"))).Get<Error>());
			Assert.Equal(typeof(ErrorClass), ex.DecodedType);
			ex = Assert.Throws<ValueOutOfRangeException>(() => new AsnValue(new MemoryStream(hex("0901 1B4C4B40"))).Get<WhoIs.Request>());
			Assert.False(ex.DecodedType.IsEnum);
		}
	}
}
