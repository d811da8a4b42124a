/*
 * Wraps an internal network address value as a public network/MAC pair, with range checks on
 * construction and value equality. The decoding constructor and AsnSerialize handle the same two
 * fields in the same order, net then mac, so they round-trip. AddressBinding pairs a device
 * identifier with an Address and compares and hashes both parts.
 */
using System;
using TeldeTor.Asn;


namespace TeldeTor.Types
{
    [AsnName("BACnetAddress")]
    public sealed class Address : IAsnSerializable, IEquatable<Address>
    {
        internal Ipc.Address ipcAddress;

        internal Address(Ipc.Address address)
        {
            this.ipcAddress = address;
        }

        public Address()
        {
            this.ipcAddress.Net = 0;
        }

        public Address(int net)
        {
            // Net must fit in an unsigned 16-bit value (0 to 65535), because it is stored as
            // ushort.
            if (net < 0 || net > ushort.MaxValue)
            {
                throw new ArgumentOutOfRangeException("net", net, "Argument is out of range");
            }

            this.ipcAddress.Net = (ushort)net;
        }

        public Address(byte[] mac)
        {
            this.ipcAddress.Net = 0;
            this.ipcAddress.Mac = mac;
        }

        public Address(int net, byte[] mac)
        {
            if (net < 0 || net > ushort.MaxValue)
            {
                throw new ArgumentOutOfRangeException("net", net, "Argument is out of range");
            }

            this.ipcAddress.Net = (ushort)net;
            this.ipcAddress.Mac = mac;

            // When net is 65535, any non-empty MAC is rejected, so that network number only pairs
            // with an empty MAC. This check runs after the fields are assigned, but the throw
            // stops the object from being returned.
            if (net == ushort.MaxValue && mac.Length > 0)
                throw new ArgumentException("Inconsistent values of net and mac");
        }

        /// <summary>
        /// Reads net, then mac, in the order AsnSerialize writes them. CurrentField is set before
        /// each step so that a failure, including the length check below, is reported against that
        /// field.
        /// </summary>
        private Address(AsnDecoder decoder)
        {
            decoder.CurrentField = "net";
            ushort net;
            decoder.Read(out net);
            decoder.CurrentField = "mac";
            OctetStringMemory mac;
            decoder.Read(out mac);

            this.ipcAddress.Net = net;

            // A decoded MAC longer than 7 bytes is rejected; for example, an 8-byte MAC throws
            // with field "mac.Length" and value 8.
            if (mac.Buffer.Length > 7)
            {
                decoder.CurrentField = "mac.Length";
                throw new ValueOutOfRangeException(decoder, mac.Buffer.Length);
            }

            this.ipcAddress.Mac = mac.Buffer;
        }

        public bool Remote { get { return this.ipcAddress.Remote; } }

        public int Net { get { return this.ipcAddress.Net; } }

        /// <summary>
        /// A zero-length address counts as broadcast, whatever the net value.
        /// </summary>
        public bool IsBroadcast { get { return ipcAddress.Length == 0; } }

        public byte Length { get { return this.ipcAddress.Length; } }

        public byte[] Mac { get { return this.ipcAddress.Mac; } }

        public override string ToString()
        {
            return ipcAddress.ToString();
        }

        public void AsnSerialize(AsnEncoder encoder)
        {
            encoder.Write(ipcAddress.Net);
            encoder.Write(new OctetStringMemory(ipcAddress.Mac));
        }

        /// <summary>
        /// Matches the unsigned application tag, which is the encoding of the first field written,
        /// net.
        /// </summary>
        private static bool MatchTag(AsnTag tag)
        {
            return tag == AppTag.Unsigned;
        }

        public static bool operator ==(Address a, Address b)
        {
            // The null check uses an object cast so it does not call this operator again.
            if ((object)a == null)
            {
                return (object)b == null;
            }

            return a.Equals(b);
        }

        public static bool operator !=(Address a, Address b)
        {
            if ((object)a == null)
            {
                return (object)b != null;
            }

            return !a.Equals(b);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as Address);
        }

        public override int GetHashCode()
        {
            return this.ipcAddress.GetHashCode();
        }

        public bool Equals(Address other)
        {
            // other != null goes through operator !=, which for a non-null other calls
            // other.Equals(null); that returns false, so the comparison is true.
            return other != null && this.ipcAddress.Equals(other.ipcAddress);
        }
    }

    [AsnName("BACnetAddressBinding")]
    public struct AddressBinding : IEquatable<AddressBinding>
    {
        [AsnField("deviceObjectIdentifier")]
        private DeviceId _deviceId;
        [AsnField("deviceAddress")]
        private Address _deviceAddress;


        public DeviceId DeviceId
        {
            get { return _deviceId; }
        }


        public Address Address
        {
            get { return _deviceAddress; }
        }


        public AddressBinding(DeviceId deviceId, Address address)
        {
            // Only this constructor rejects a null address; a default-constructed binding still
            // holds null.
            if (address == null)
                throw new ArgumentNullException("address");

            _deviceId = deviceId;
            _deviceAddress = address;
        }


        public override string ToString()
        {
            // Braces are doubled to print literally, giving "{id, address}".
            return String.Format("{{{0}, {1}}}", _deviceId, _deviceAddress);
        }


        public static bool operator ==(AddressBinding a, AddressBinding b)
        {
            return a.Equals(b);
        }


        public static bool operator !=(AddressBinding a, AddressBinding b)
        {
            return !a.Equals(b);
        }


        #region IEquatable Members
        public bool Equals(AddressBinding other)
        {
            return _deviceId == other._deviceId && _deviceAddress.Equals(other._deviceAddress);
        }


        public override bool Equals(object obj)
        {
            return obj is AddressBinding && Equals((AddressBinding)obj);
        }


        public override int GetHashCode()
        {
            // Mixes the device id hash before XOR-ing in the address hash. For example, h = 1
            // becomes 1 + 1024 = 1025, then 1025 ^ (1025 >> 6) = 1025 ^ 16 = 1041.
            int h = _deviceId.GetHashCode();
            h += h << 10;
            h ^= h >> 6;
            return h ^ _deviceAddress.GetHashCode();
        }
        #endregion
    }
} // namespace TeldeTor.Types
