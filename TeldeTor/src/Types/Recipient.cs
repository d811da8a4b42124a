/*
 * Holds a recipient that is either a device identifier or an address, stored as one of two private
 * sealed cases under an abstract base. Callers build values only through the implicit conversions
 * or the New overloads, and read them back through Apply, which calls whichever delegate matches
 * the stored case. Equality and hashing are passed on to the wrapped value. Values of different
 * cases never compare equal.
 */
using System;

using TeldeTor.Asn;

namespace TeldeTor.Types
{
    [AsnName("BACnetRecipient")]
    public abstract class Recipient : Choice, IEquatable<Recipient>, IEquatable<Types.Address>, IEquatable<DeviceId>
    {
        /// <summary>
        /// Case holding a DeviceId. Only this case overrides Equals(DeviceId), so only it can
        /// answer true there.
        /// </summary>
        [AsnField(0, "device")]
        private sealed class Device : Recipient
        {
            private DeviceId _value;

            public Device(DeviceId value)
            {
                _value = value;
            }

            /// <summary>
            /// Only deviceIdAction runs here, and addressAction is never called.
            /// </summary>
            public override void Apply(Action<DeviceId> deviceIdAction, Action<Types.Address> addressAction)
            {
                deviceIdAction(_value);
            }

            public override TResult Apply<TResult>(Func<DeviceId, TResult> deviceIdFunc, Func<Types.Address, TResult> addressFunc)
            {
                return deviceIdFunc(_value);
            }

            public override bool Equals(DeviceId other)
            {
                return _value.Equals(other);
            }

            public override bool Equals(Recipient obj)
            {
                // The type check means a Device never equals an Address case. It also returns
                // false when obj is null, which the == operator relies on.
                return obj is Device && _value.Equals(((Device)obj)._value);
            }

            public override int GetHashCode()
            {
                return _value.GetHashCode();
            }         

            public override string ToString()
            {
                // The doubled braces print literal braces, so the text reads {device: ...} around
                // the id's own ToString.
                return string.Format("{{device: {0}}}", _value.ToString());
            }
        }

        /// <summary>
        /// Case holding a Types.Address. Inside Recipient the bare name Address refers to this
        /// nested class, which is why the outer type is written as Types.Address.
        /// </summary>
        [AsnField(1, "address")]
        private sealed class Address : Recipient
        {
            private Types.Address _value;

            public Address(Types.Address value)
            {
                _value = value;
            }

            public override void Apply(Action<DeviceId> deviceIdAction, Action<Types.Address> addressAction)
            {
                addressAction(_value);
            }

            public override TResult Apply<TResult>(Func<DeviceId, TResult> deviceIdFunc, Func<Types.Address, TResult> addressFunc)
            {
                return addressFunc(_value);
            }

            public override bool Equals(Types.Address other)
            {
                return _value.Equals(other);
            }

            public override bool Equals(Recipient obj)
            {
                return obj is Address && _value.Equals(((Address)obj)._value);
            }

            public override int GetHashCode()
            {
                return _value.GetHashCode();
            }    

            public override string ToString() { 
                return string.Format("{{address: {0}}}", _value.ToString());
            }
        }

        public static implicit operator Recipient(DeviceId devid)
        {
            return new Device(devid);
        }

        public static implicit operator Recipient(Types.Address address)
        {
            return new Address(address);
        }

        public static Recipient New(DeviceId deviceId)
        {
            return new Device(deviceId);
        }

        public static Recipient New(Types.Address address)
        {
            return new Address(address);
        }

        /// <summary>
        /// A null left side equals only a null right side. Otherwise the case's Equals(Recipient)
        /// decides, and it returns false for a null right side.
        /// </summary>
        public static bool operator ==(Recipient a, Recipient b)
        {
            if (ReferenceEquals(a, null))
                return ReferenceEquals(b, null);

            return a.Equals(b);
        }

        public static bool operator !=(Recipient a, Recipient b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Any object that is not a Recipient becomes null here, so it compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as Recipient);
        }

        public override int GetHashCode()
        {
            // Both cases override this, so the throw is reached only from some further subclass
            // that does not.
            throw new NotImplementedException(string.Format("{0} must define GetHashCode()", GetType()));
        }

        public abstract void Apply(Action<DeviceId> deviceIdAction, Action<Types.Address> addressAction);
        public abstract TResult Apply<TResult>(Func<DeviceId, TResult> deviceIdFunc, Func<Types.Address, TResult> addressFunc);

        public abstract bool Equals(Recipient other);
        /// <summary>
        /// The base answers false, and only the Address case overrides it, so a Device never equals
        /// an address.
        /// </summary>
        public virtual bool Equals(Types.Address other)
        {
            return false;
        }

        public virtual bool Equals(DeviceId other)
        {
            return false;
        }
    }
}
