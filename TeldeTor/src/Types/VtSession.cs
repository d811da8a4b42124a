using System;

namespace TeldeTor.Types
{
    /// <summary>
    /// A BACnet VtSession. A session is a set of parameters that identify an active
    /// communications channel between two BACnet peers. BACnet supports multiple VT
    /// sessions to a remote target.
    /// <para>At any point in time a BACnet device knows both the local session
    /// identifier for a session and the remote session identifier for a session. By
    /// convention, the local session identifier for each session is unique within the
    /// scope of the local device. Similarly, by convention, the remote session
    /// identifier for each session is unique within the scope of the remote device. Both
    /// nodes that participate in a VT session keep track of their own session identifier
    /// for the session as well as the session identifier for their peer.</para>
    /// <para>The device's local VTSessionID is a non-zero value in the range 0..255. The
    /// remote VTSessionID is also a value in the range 0..255 with the convention that
    /// the value 255 SHALL be reserved to indicate "Unknown" remote session
    /// identifier.</para>
    /// <para>BACnet application software does not interpret these session identifiers in
    /// any way, but simply copies them into and out of BACnet messages that use them.</para>
    /// </summary>
    [Asn.AsnName("BACnetVTSession")]
    public struct VtSession : IEquatable<VtSession>
    {

        /// <summary>The local VT Session ID</summary>
        [Asn.AsnField("local-vtSessionID")]
        byte _localVTSessionID;
        /// <summary>The remote VT Session ID</summary>
        [Asn.AsnField("remote-vtSessionID")]
        byte _remoteVTSessionID;
        /// <summary>The remote VT address</summary>
        [Asn.AsnField("remote-vtAddress")]
        Address _remoteVTAddress;

        /// <summary>
        /// Get the local session id
        /// </summary>
        public byte LocalVtSessionId
        {
            get { return _localVTSessionID; }
        }

        /// <summary>
        /// Get the remote session id
        /// </summary>
        public byte RemoteVtSessionId
        {
            get { return _remoteVTSessionID; }
        }

        /// <summary>
        /// Get the remote address
        /// </summary>
        public Address RemoteVtAddress
        {
            get { return _remoteVTAddress; }
        }

        /// <summary>
        /// Create a new VT session
        /// </summary>
        /// <param name="localId">the local session id</param>
        /// <param name="remoteId">the remote session id</param>
        /// <param name="address">the remote address</param>
        public VtSession(byte localId, byte remoteId, Address address)
        {
            // Only the address is checked. Both ids are stored as given, including 255 for an
            // unknown remote id.
            if (address == null)
                throw new ArgumentNullException("address");
            _localVTSessionID = localId;
            _remoteVTSessionID = remoteId;
            _remoteVTAddress = address;
        }

        /// <summary>
        /// Test for equality
        /// </summary>
        /// <param name="a">left value</param>
        /// <param name="b">right value</param>
        /// <returns>true if the values are equal</returns>
        public static bool operator ==(VtSession a, VtSession b)
        {
            return a.Equals(b);
        }

        /// <summary>
        /// Test for inequality
        /// </summary>
        /// <param name="a">left value</param>
        /// <param name="b">right value</param>
        /// <returns>true if the values are not equal</returns>
        public static bool operator !=(VtSession a, VtSession b)
        {
            return !a.Equals(b);
        }

        /// <summary>
        /// Test for equality
        /// </summary>
        /// <param name="other">the value to verify</param>
        /// <returns>true if the values are equal</returns>
        public bool Equals(VtSession other)
        {
            // All three fields must match, so sessions with the same ids but different remote
            // addresses are not equal.
            return _localVTSessionID == other._localVTSessionID &&
                    _remoteVTSessionID == other._remoteVTSessionID &&
                    _remoteVTAddress == other._remoteVTAddress;
        }

        /// <summary>
        /// Test for equality
        /// </summary>
        /// <param name="obj">the value to verify</param>
        /// <returns>true if the values are equal</returns>
        public override bool Equals(object obj)
        {
            // Anything that is not a boxed VtSession, null included, gives false instead of
            // throwing.
            if (!(obj is VtSession))
                return false;
            return Equals((VtSession)obj);
        }

        /// <summary>
        /// Create a unique hash
        /// </summary>
        /// <returns>the hash value</returns>
        public override int GetHashCode()
        {
            // XOR is symmetric, so swapping the local and remote ids gives the same hash. Equal
            // ids cancel each other: local 3 with remote 3 hashes as the address alone.
            return _remoteVTSessionID.GetHashCode() ^
                   _localVTSessionID.GetHashCode() ^
                   _remoteVTAddress.GetHashCode();
        }

        public override string ToString()
        {
            // Doubled braces print literal braces, so ids 3 and 255 give "{3, 255, <address
            // text>}".
            return string.Format("{{{0}, {1}, {2}}}",
                _localVTSessionID, _remoteVTSessionID, _remoteVTAddress);
        }
    }

    /// <summary>
    /// An entity that specifies part of a calendar date.
    /// </summary>
    [Asn.AsnName("BACnetWeekNDay")]
    public struct WeekNDay : IEquatable<WeekNDay>
    {

        /// <summary>
        /// When specifying a monthly date, 0xFF in the week field
        /// indicates the entity will apply on all weeks.
        /// </summary>
        public const byte UnspecifiedWeek = 255;

        /// <summary>
        /// When specifying a monthly date, 6 in the second field (the week identifier)
        /// indicates the last 7 days of the month.
        /// </summary>
        public const byte Last7Days = 6;

        // the internal value of Unspecified
        internal const byte unspecified_ = 0;

        /// <summary>
        /// Same plus-one scheme as Time, with 0 marking unspecified. default(WeekNDay) therefore
        /// has every field unspecified and a null DayOfWeek.
        /// </summary>
        private byte month_; // month plus one, or 0 if unspecified
        private byte week_;  // week plus one, or 0 if unspecified
        private byte dayOfWeek_; // day of the week plus one, or 0 if unspecified

        /// <summary>
        /// Get the month
        /// </summary>
        public Month Month 
        {
            // month_ - 1 is int arithmetic, so a stored 0 gives (Month)(-1) here, while ToAsn
            // writes the same month as 0xFF.
            get { return (Month)(month_ - 1); } 
        }

        /// <summary>
        /// When specifying a monthly date, 6 in the second field (the week identifier)
        /// indicates the last 7 days of the month.
        /// </summary>
        public byte Week 
        {
            // Byte arithmetic turns a stored 0 back into 255, equal to UnspecifiedWeek.
            get { return (byte)(week_ - 1); } 
        }

        /// <summary>
        /// Get the day of the week
        /// </summary>
        public DayOfWeek? DayOfWeek
        {
            // Null stands for an unspecified day, which is stored as 0.
            get { return (dayOfWeek_ == 0) ? (DayOfWeek?)null : (DayOfWeek)(dayOfWeek_ - 1); }
        }

        /// <summary>
        /// Initialize a WeekNDay
        /// </summary>
        /// 
        /// <param name="month">the month</param>
        public WeekNDay(Month month, byte week, DayOfWeek? dayOfWeek)
        {
            // ref. 21.4 Application Data Inconsistency

            /* Reject with Error class PROPERTY and Error code 
               VALUE_OUT_OF_RANGE in the event that, when reading or writing a 
               property value received from an initiating BACnet-user, this 
               BACnet-user determines that the value received is inconsistent 
               with the applicable data type (i.e. the value will not fit into 
               the value field as defined by the tag, the value is not a multiple 
               of one hundred in the Time property of the BACnetDateTime datatype 
               or one ... */

            if (week != UnspecifiedWeek)
            {
                // Weeks 1..6 are accepted, with 6 meaning the last seven days of the month. 0 and
                // 7..254 throw.
                if (week < 1 || week > Last7Days)
                    throw new System.ArgumentOutOfRangeException("week", week, "Invalid value of week.");
            }

            // The month is cast to byte and then incremented, so a month whose underlying value is
            // 255 wraps to 0 and is stored as unspecified.
            month_ = (byte)(((byte)month)+1);
            // 255 wraps to 0, the unspecified marker; 1..6 become 2..7.
            week_ = (byte)(week+1);
            // The enum value is shifted up by one so that 0 stays free for null.
            dayOfWeek_ = (byte)(dayOfWeek.HasValue ? ((int)dayOfWeek.Value)+1 : 0);
        }

        /// <summary>
        /// Generate an ASN encoding
        /// </summary>
        /// <param name="s">the buffer to fill</param>
        internal void ToAsn(System.IO.Stream s)
        {
            // Month and week go out as their public values, 0xFF when unspecified.
            s.WriteByte((byte)(month_-1));
            s.WriteByte((byte)(week_-1));
            // A stored 1 (enum value 0) is written as 7, and null (stored 0) as 0xFF. Every other
            // day is written as its enum number.
            s.WriteByte((dayOfWeek_!=1) ? (byte)(dayOfWeek_-1) : (byte)7);
        }

        public static bool operator == (WeekNDay a, WeekNDay b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(WeekNDay a, WeekNDay b)
        {
            return !a.Equals(b);
        }

        public bool Equals(WeekNDay other)
        {
            // Exact field comparison: an unspecified field matches only another unspecified field.
            return month_ == other.month_ && week_ == other.week_ && dayOfWeek_ == other.dayOfWeek_;
        }

        public override bool Equals(object obj)
        {
            return obj is WeekNDay && Equals((WeekNDay)obj);
        }

        public override int GetHashCode()
        {
            // After the constructor week_ is at most 7, so it fits bits 4..6 and dayOfWeek_ starts
            // at bit 7. month_ overlaps week_ only when stored above 15. Example: stored 2, 3, 1
            // gives 2 | 48 | 128 = 178.
            return month_ | (week_<<4) | (dayOfWeek_<<7);
        }
    }
}
