/*
 * Represents a device object identifier as one uint, stored as an offset from the value made of
 * the device type and the unspecified instance number (2^22 - 1). Because of this offset,
 * default(DeviceId), whose field is zero, is the unspecified device. Value adds the offset back to
 * give the full identifier, which the ObjectId comparisons and the hash code use.
 */
using System;

namespace TeldeTor.Types
{
    public struct DeviceId : IEquatable<ObjectId>, IEquatable<DeviceId>
    {
        const uint DEVICE_TYPE = (uint)TeldeTor.Types.ObjectType.Device << ObjectId.TYPE_SHIFT;
        const uint DEF_INST_NUM = 4194303; // 2^22 - 1
        const uint DEF_VALUE = DEVICE_TYPE | DEF_INST_NUM;
        
        public static readonly DeviceId Unspecified = default(DeviceId);
        /// <summary>
        /// Equal to the unspecified number, so new DeviceId(4194303) is accepted and gives an
        /// unspecified id.
        /// </summary>
        public const int MaxInstanceNumber = DeviceId.UnspecifiedInstanceNumber;
        public const int UnspecifiedInstanceNumber = (int)DEF_INST_NUM; // 2^22 - 1

        /// <summary>
        /// Holds the full value minus DEF_VALUE with uint wraparound; for example, instance 4194303
        /// stores 0.
        /// </summary>
        readonly uint objId_;

        internal DeviceId(ObjectId objId)
        {
            // The same wraparound subtraction, so converting back through Value gives the original
            // identifier.
            this.objId_ = objId.Value - DEF_VALUE;
        }

        public DeviceId(int instanceNumber)
        {
            if (instanceNumber < 0 || instanceNumber > MaxInstanceNumber)
                throw new ArgumentOutOfRangeException("instanceNumber", instanceNumber, "Argument is out of range");

            // For instance 5, this is 5 - 4194303, which wraps to a large uint; InstanceNumber
            // adds 4194303 back and gets 5.
            this.objId_ = (uint)(instanceNumber - UnspecifiedInstanceNumber);
        }

        public ObjectType ObjectType { get { return TeldeTor.Types.ObjectType.Device; } }
        public int InstanceNumber { get { return (int)this.objId_ + UnspecifiedInstanceNumber; } }

        public static implicit operator ObjectId(DeviceId devid) { return new ObjectId(devid.Value); }

        /// <summary>
        /// The low 22 bits of objId_ equal the instance number plus one modulo 2^22. They are zero
        /// only for instance 4194303; for example, instance 0 gives 1.
        /// </summary>
        public bool IsUnspecified { get { return (this.objId_ & DEF_INST_NUM) == 0; } }

        public override string ToString()
        {
            return "(device, "+ InstanceNumber.ToString() +  ')';
        }

        internal uint Value { get { return this.objId_ + DEF_VALUE; } }

        /// <summary>
        /// Comparing objId_ gives the same result as comparing Value, because the two differ by the
        /// fixed DEF_VALUE.
        /// </summary>
        public static bool operator ==(DeviceId a, DeviceId b) { return a.objId_ == b.objId_; }
        public static bool operator !=(DeviceId a, DeviceId b) { return a.objId_ != b.objId_; }

        public static bool operator ==(DeviceId devid, ObjectId objid) { return devid.Value == objid.Value; }
        public static bool operator !=(DeviceId devid, ObjectId objid) { return devid.Value != objid.Value; }

        public bool Equals(ObjectId other) { return this.Value == other.Value; }
        public bool Equals(DeviceId other) { return this.Value == other.Value; }

        public override bool Equals(object obj)
        {
            // handles if the object is null or is not the correct type.
            if (obj == null)
                return false;

            if (obj is DeviceId)
            {
                var other = (DeviceId)obj;
                return this.objId_ == other.objId_;
            }

            if (obj is ObjectId)
            {
                var other = (ObjectId)obj;
                return this.Value == other.Value;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Built from Value, so two equal DeviceIds always hash the same.
            return (int)this.Value;
        }
    }
}
