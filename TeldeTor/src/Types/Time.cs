using System;

namespace TeldeTor.Types
{
    /// <summary>
    /// A BACnet Time
    /// </summary>
    public struct Time : IEquatable<Time>
    {
        /// <summary>
        /// When specifying a time, 0xFF (255) means unspecified in this field
        /// </summary>
        public const byte Unspecified = 255;

        // the internal constant that represents unspecified value
        const byte unspecified_ = 0;

        // an error message that is used when a value is outside the range
        const string messageOutOfRange = "The Time is outside of the range." ;
        
        /// <summary>
        /// Hour plus one in 1...24 or 0 if unspecified
        /// </summary>
        byte hour_;

        /// <summary>
        /// Minute plus one in 1...60 or 0 if unspecified
        /// </summary>
        byte minute_;

        /// <summary>
        /// Second plus one in 1...60 or 0 if unspecified
        /// </summary>
        byte second_;

        /// <summary>
        /// hundredths plus one in 1...100 or 0 if unspecified
        /// </summary>
        byte hundredths_;

        /// <summary>
        /// Builds the exception but does not throw it; each caller throws. The field name is both
        /// the parameter name and part of the message.
        /// </summary>
        static System.ArgumentOutOfRangeException outOfRange(string what, object value)
        {
            return new ArgumentOutOfRangeException(
                what,
                value,
                string.Format("Invalid value of {0}.", what)
            );
        }

        /// <summary>
        /// Initialize a Time variable.
        /// </summary>
        /// <param name="hour">Hour .. [0..23] or Time.Unspecified</param>
        /// <param name="minute">Minute .. [0..59] or Time.Unspecified</param>
        /// <param name="second">Second .. [0..59] or Time.Unspecified</param>
        public Time(byte hour, byte minute, byte second)
        {
            // 255 (Unspecified) passes this check, and 24..254 throw. Fields are checked in order,
            // so the first bad field is the one reported.
            if (hour != Unspecified && hour > 23)
            {
                throw outOfRange("hour", hour);
            }
            // Stored plus one in byte arithmetic: 255 wraps to 0, the internal unspecified marker,
            // and 23 becomes 24.
            hour_ = (byte)(hour+1);

            if (minute != Unspecified && minute > 59)
            {
                throw outOfRange("minute", minute);
            }
            minute_ = (byte)(minute + 1);

            if (second != Unspecified && second > 59)
            {
                throw outOfRange("second", second);
            }
            second_ = (byte)(second+1);

            // Stores 1, which reads back as 0 hundredths rather than unspecified. So new Time(13,
            // 5, 7) is not a pattern and prints "13:5:7.00".
            hundredths_ = unspecified_ + 1;

            // ref. 21.4 Application Data Inconsistency

            /* Reject with Error class PROPERTY and Error code 
               VALUE_OUT_OF_RANGE in the event that, when reading or writing a 
               property value received from an initiating BACnet-user, this 
               BACnet-user determines that the value received is inconsistent 
               with the applicable data type (i.e. the value will not fit into 
               the value field as defined by the tag, the value is not a multiple 
               of one hundred in the Time property of the BACnetDateTime datatype 
               or one ... */
        }

        /// <summary>
        /// Initialize a Time variable.
        /// </summary>
        /// <param name="hour">Hour .. [0..23] or Time.Unspecified</param>
        /// <param name="minute">Minute .. [0..59] or Time.Unspecified</param>
        /// <param name="second">Second .. [0..59] or Time.Unspecified</param>
        /// <param name="hundredths">Hundredths .. [0..99] or Time.Unspecified</param>
        public Time(byte hour, byte minute, byte second, byte hundredths)
        {
            if (hour != Unspecified && hour > 23)
            {
                throw outOfRange("hour", hour);
            }
            hour_ = (byte)(hour+1);

            if (minute != Unspecified && minute > 59)
            {
                throw outOfRange("minute", minute);
            }
            minute_ = (byte)(minute+1);

            if (second != Unspecified && second > 59)
            {
                throw outOfRange("second", second);
            }
            second_ = (byte)(second+1);

            // Same rule as the other fields: 255 is allowed and 100..254 throw.
            if (hundredths != Unspecified && hundredths > 99)
            {
                throw outOfRange("hundredths", hundredths);
            }
            hundredths_ = (byte)(hundredths+1);

            // ref. 21.4 Application Data Inconsistency

            /* Reject with Error class PROPERTY and Error code 
               VALUE_OUT_OF_RANGE in the event that, when reading or writing a 
               property value received from an initiating BACnet-user, this 
               BACnet-user determines that the value received is inconsistent 
               with the applicable data type (i.e. the value will not fit into 
               the value field as defined by the tag, the value is not a multiple 
               of one hundred in the Time property of the BACnetDateTime datatype 
               or one ... */
        }

        /// <summary>
        /// Emit encoding of the Time into the output buffer
        /// </summary>
        /// <param name="s">the output stream</param>
        internal void ToAsn(System.IO.Stream s)
        {
            // Writes four bytes in the fixed order hour, minute, second, hundredths. The getters
            // turn an unspecified field into 0xFF on the wire.
            s.WriteByte(Hour);
            s.WriteByte(Minute);
            s.WriteByte(Second);
            s.WriteByte(Hundredths);
        }

        public override string ToString()
        {
            // Hour, minute and second are not zero-padded, so 9:05:03 prints "9:5:3". An
            // unspecified field prints "*".
            string t = string.Concat(
                    (hour_ == 0) ? "*" : Hour.ToString(), ':',
                    (minute_ == 0) ? "*" : Minute.ToString(), ':',
                    (second_ == 0) ? "*" : Second.ToString()
                );
            // Only hundredths is padded to two digits, e.g. ".07". The suffix is left off only
            // when hundredths is unspecified.
            if (hundredths_ != 0)
            {
                t += string.Format(".{0:00}", Hundredths);
            }
            return t;
        }


        /// <summary>
        /// Hour in 0...23 or 0xFF if unspecified
        /// </summary>
        public byte Hour
        {
            // Byte arithmetic maps the stored 0 back to 255, so default(Time) reads as every field
            // unspecified.
            get { return (byte)(hour_ - 1); }
        }

        /// <summary>
        /// Minute in 0...59 or 0xFF if unspecified
        /// </summary>
        public byte Minute
        {
            get { return (byte)(minute_ - 1); }
        }

        /// <summary>
        /// Second in 0..59 or 0xFF if unspecified
        /// </summary>
        public byte Second
        {
            get { return (byte)(second_ - 1); }
        }

        /// <summary>
        /// hundredths in 0...99 or 0xFF if unspecified
        /// </summary>
        public byte Hundredths
        {
            get { return (byte)(hundredths_ - 1); }
        }

        /// <summary>
        /// Test whether the value is a pattern (i.e. one or more fields
        /// are unspecified)
        /// </summary>
        public bool IsPattern
        {
            // Any single unspecified field makes the value a pattern; default(Time) is one.
            get
            {
                return hour_ == unspecified_ ||
                       minute_ == unspecified_ ||
                       second_ == unspecified_ ||
                       hundredths_ == unspecified_;
            }
        }

        /// <summary>
        /// Test if equal to another Time
        /// </summary>
        /// <param name="a">a value to compare with</param>
        /// <param name="b">a value to compare to</param>
        /// <returns>true iff the values are equal</returns>
        public static bool operator ==(Time a, Time b)
        {
            return a.Equals(b);
        }

        /// <summary>
        /// Test if not equal to another Time
        /// </summary>
        /// <param name="a">a value to compare with</param>
        /// <param name="b">a value to compare to</param>
        /// <returns>true iff the values are not equal</returns>
        public static bool operator !=(Time a, Time b)
        {
            return !a.Equals(b);
        }

        /// <summary>
        /// Test if equal to another Time
        /// </summary>
        /// <param name="other">a value to compare to</param>
        /// <returns>true iff the values are equal</returns>
        public bool Equals(Time other)
        {
            // Compares stored values exactly. An unspecified field matches only another
            // unspecified field, not any value.
            return hour_ == other.hour_ &&
                   minute_ == other.minute_ &&
                   second_ == other.second_ &&
                   hundredths_ == other.hundredths_;
        }

        /// <summary>
        /// Test if equal to another Time
        /// </summary>
        /// <param name="obj">a value to compare with</param>
        /// <returns>true iff the values are equal</returns>
        public override bool Equals(object obj)
        {
            return obj is Time && Equals((Time)obj);
        }

        /// <summary>
        /// Get a unique hash code
        /// </summary>
        /// <returns>the hash</returns>
        public override int GetHashCode()
        {
            // Stored ranges 0..24, 0..60, 0..60 and 0..100 fit in 5, 6, 6 and 7 bits without
            // overlap, so distinct Times hash differently. Example: 1:2:3.04 is stored as 2, 3, 4,
            // 5 and gives 2 + 96 + 8192 + 655360 = 663650.
            return hour_ | (minute_ << 5) | (second_ << 11) | (hundredths_ << 17);
        }
    }
}
