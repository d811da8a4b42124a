/*
 * Holds an inclusive range of device instance numbers, each between 0 and
 * DeviceId.MaxInstanceNumber, with the low limit never above the high limit. The private
 * constructor decodes the range from context tags 0 and 1, checking each limit as it is read and
 * their order last. The public constructor applies the same rules to int arguments. Values are
 * stored unsigned and exposed as int, and equality is by value.
 */
using System;
using TeldeTor.Asn;

namespace TeldeTor.Types
{
	
	/// <summary>
	/// ASN.1 type returned by gatewayIamRequest.
	/// </summary>
	/// <see href="http://www.bacnet.org/Bibliography/BACnet-Conf-11/BACnet-Conf-11.html#_4.15.5_Change_to_gatewayIamRequest_(2">Conformance Update bulletin #11, Change to gatewayIamRequest (21 May 2008)</see>
	public sealed class DeviceInstanceRange : IEquatable<DeviceInstanceRange>
	{
		[AsnField(0, "deviceInstanceRangeLowLimit")]
		private uint lowLimit;

		public int LowLimit
		{
			get { return (int)lowLimit; }
		}

		[AsnField(1, "deviceInstanceRangeHighLimit")]
		private uint highLimit;
		
		public int HighLimit
		{
			get { return (int)highLimit; }
		}

		private DeviceInstanceRange(AsnDecoder decoder)
		{
			decoder.CurrentField = "lowLimit";
			decoder.Read(0, out this.lowLimit);
			if (this.lowLimit > DeviceId.MaxInstanceNumber)
				throw new ValueOutOfRangeException(decoder, this.lowLimit);
			decoder.CurrentField = "highLimit";
			decoder.Read(1, out this.highLimit);
			if (this.highLimit > DeviceId.MaxInstanceNumber)
				throw new ValueOutOfRangeException(decoder, this.highLimit);
			if (this.lowLimit > this.highLimit)
				throw new InconsistentParametersException(decoder, "lowLimit is larger than highLimit");
		}
		
		private static bool MatchTag(AsnTag tag)
		{
			return tag == 0;
		}
		
		public DeviceInstanceRange(int lowLimit, int highLimit)
		{
			if (lowLimit < 0 || lowLimit > DeviceId.MaxInstanceNumber)
				throw new ArgumentOutOfRangeException("lowLimit", lowLimit, "Argument is out of range");
			if (highLimit < 0 || highLimit > DeviceId.MaxInstanceNumber)
				throw new ArgumentOutOfRangeException("highLimit", highLimit, "Argument is out of range");
			if (lowLimit > highLimit)
				throw new ArgumentException("lowLimit is larger than highLimit");
			this.lowLimit = (uint)lowLimit;
			this.highLimit = (uint)highLimit;
		}

		public static bool operator ==(DeviceInstanceRange a, DeviceInstanceRange b)
		{
			// Casting to object compares references without calling this operator again; two nulls
			// are equal, and one null is not.
			if ((object)a == null) return (object)b == null;
			if ((object)b == null) return false;
			return (a.lowLimit == b.lowLimit && a.highLimit == b.highLimit);
		}
		
		public static bool operator !=(DeviceInstanceRange a, DeviceInstanceRange b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			// An object of any other type becomes null through as, which
			// Equals(DeviceInstanceRange) then reports as unequal.
			return this.Equals(obj as DeviceInstanceRange);
		}
		
		public override int GetHashCode()
		{
			// XOR of the limits, so any range whose limits are equal, such as (5, 5), hashes to 0.
			return (int)(this.lowLimit ^ this.highLimit);
		}

		public bool Equals(DeviceInstanceRange other)
		{
			// other != null goes through the overloaded operator, which handles null by reference
			// comparison.
			return other != null && this.lowLimit == other.lowLimit && this.highLimit == other.highLimit;
		}
	}
	
}
