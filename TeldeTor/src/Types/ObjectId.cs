/*
 * Packs an object type and an instance number into one 32-bit identifier, with the type in the top
 * 10 bits and the instance number in the low 22. The struct stores that raw value plus one, and
 * Value subtracts the one again before ObjectType, InstanceNumber, equality and hashing read it.
 * Equality also accepts a DeviceId by comparing raw values.
 */
using System;
using System.Linq;
using TeldeTor.Asn;

namespace TeldeTor.Types
{
	public struct ObjectId : IEquatable<ObjectId>, IEquatable<DeviceId>
	{
		internal const int TYPE_SHIFT = 22;
		internal const uint TYPE_MASK = 0xffc00000;
		internal const uint INST_NUM_MASK = 0x3fffff;

		public const int MaxInstanceNumber = 0x3fffff;
		public const int UnspecifiedInstanceNumber = 0x3fffff;

		private readonly uint objId_;

		internal ObjectId(uint value)
		{
			// Adds the same offset of one as the public constructor, so Value returns the argument
			// unchanged.
			objId_ = value + 1u;
		}

		public ObjectId(ObjectType objectType, int instanceNumber)
		{
			if ((int)objectType > 1023)
				throw new ArgumentOutOfRangeException("objectType", objectType,
				                                      "Argument is too large");
			if (instanceNumber < 0 || instanceNumber > MaxInstanceNumber)
				throw new ArgumentOutOfRangeException("instanceNumber", instanceNumber,
				                                      "Argument is out of range");
			{
				// Example: type 8 and instance 5 give (8 << 22) | 5 = 0x2000005, which is stored
				// as 0x2000006.
				objId_ = 1u + (((uint)objectType << TYPE_SHIFT) | (uint)instanceNumber);
			}
		}

		public ObjectType ObjectType
		{
			get { return (ObjectType)(Value >> TYPE_SHIFT); }
		}

		public int InstanceNumber
		{
			get { return (int)(Value & INST_NUM_MASK); }
		}

		string AsnObjectTypeName
		{
			get { return AsnNameAttribute.GetName(ObjectType); }
		}

		public bool IsUnspecified
		{
			// Tests the stored field rather than Value. Its low 22 bits are zero for a default
			// ObjectId, and also when the raw instance number is 0x3fffff, because adding one
			// carries out of those bits.
			get { return (objId_ & INST_NUM_MASK) == 0; }
		}

		public override string ToString()
		{
			return String.Concat('(', AsnObjectTypeName, ", ", InstanceNumber.ToString(), ')');
		}

		internal uint Value
		{
			// For a default ObjectId this wraps to 0xffffffff, which reads as type 1023 with
			// instance number 0x3fffff.
			get { return objId_ - 1u; }
		}

		#region Equatable

		public static bool operator ==(ObjectId a, ObjectId b)
		{
			return a.objId_ == b.objId_;
		}

		public static bool operator !=(ObjectId a, ObjectId b)
		{
			return a.objId_ != b.objId_;
		}

		public static bool operator ==(ObjectId objid, DeviceId devid)
		{
			return devid.Value == objid.Value;
		}

		public static bool operator !=(ObjectId objid, DeviceId devid)
		{
			return devid.Value != objid.Value;
		}

		public bool Equals(ObjectId other)
		{
			return Value == other.Value;
		}

		public bool Equals(DeviceId other)
		{
			return Value == other.Value;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			if (obj is ObjectId)
				return ((ObjectId)obj).objId_ == objId_;
			if (obj is DeviceId)
				return ((DeviceId)obj).Value == Value;
			return false;
		}

		public override int GetHashCode()
		{
			return (int)Value;
		}

		#endregion
	}
}
