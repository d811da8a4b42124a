/*
 * Represents a timestamp that is one of three alternatives: a time, a sequence number or a
 * date-time, each a sealed subclass tagged 0, 1 or 2. Callers branch on the alternative by passing
 * an IHandler to Handle, and each subclass calls only the handler method for its own kind. The
 * base typed Equals overloads return false, and each subclass overrides only the overloads for its
 * own value type. Comparing a timestamp with a raw value is therefore true only when the
 * alternative matches and the values are equal. Equality with another timestamp and hash codes
 * delegate to the wrapped value.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace TeldeTor.Types
{
    [Asn.AsnName("BACnetTimeStamp")]
    public abstract class TimeStamp
        : Choice,
          IEquatable<ushort>,
          IEquatable<int>,
          IEquatable<Types.Time>,
          IEquatable<DateTimePattern>
    {

        #region Handling


        /// <summary>
        /// Callback set for Handle: one call is made, to the method matching the concrete
        /// alternative.
        /// </summary>
        public interface IHandler
        {
            void Time(Types.Time value);
            void SequenceNumber(int value);
            void DateTime(DateTimePattern value);
        }

        public abstract void Handle(IHandler handler);

        #endregion

        #region Equality


        /// <summary>
        /// Returning false here means an alternative that does not override an overload never
        /// equals that raw type. For example, a Time alternative compared with the int 5 is false.
        /// </summary>
        [CLSCompliant(false)]
        public virtual bool Equals(ushort other)
        {
            return false;
        }


        public virtual bool Equals(int other)
        {
            return false;
        }


        public virtual bool Equals(Types.Time other)
        {
            return false;
        }


        public virtual bool Equals(DateTimePattern other)
        {
            return false;
        }

        #endregion


        [Asn.AsnField(0, "time")]
        public sealed class Time : TimeStamp
        {

            private Types.Time _value;


            public Types.Time Value { get { return _value; } }


            public Time(Types.Time value)
            {
                _value = value;
            }


            public override void Handle(IHandler handler)
            {
                handler.Time(Value);
            }


            #region Represenation


            public override string ToString()
            {
                return String.Format("{{time: {0}}}", _value.ToString());
            }


            /// <summary>
            /// The as-cast yields null for other alternatives and for null, so a Time never equals
            /// a SequenceNumber or a DateTime.
            /// </summary>
            public override bool Equals(object obj)
            {
                Time value = obj as Time;
                return value != null && _value.Equals(value._value);
            }


            public override bool Equals(Types.Time time)
            {
                return _value.Equals(time);
            }


            public override int GetHashCode()
            {
                return _value.GetHashCode();
            }

            #endregion

        }

        [Asn.AsnField(1, "sequenceNumber")]
        public sealed class SequenceNumber
            : TimeStamp
        {

            /// <summary>
            /// Stored as a 16-bit unsigned value; Value widens it to int, so callers and handlers
            /// see 0..65535.
            /// </summary>
            private ushort _value;


            public int Value { get { return _value; } }


            [CLSCompliant(false)]
            public SequenceNumber(ushort value)
            {
                _value = value;
            }


            /// <summary>
            /// Rejects values outside 0..65535 before the cast, so -1 or 65536 throws instead of
            /// wrapping.
            /// </summary>
            public SequenceNumber(int value)
            {
                if (value < ushort.MinValue || value > ushort.MaxValue)
                    throw new ArgumentOutOfRangeException("value",
                                                          value,
                                                          "value must be a 16-bit unsigned value");
                _value = (ushort)value;
            }


            public override void Handle(IHandler handler)
            {
                handler.SequenceNumber(Value);
            }


            #region Representation


            public override string ToString()
            {
                return String.Format("{{sequenceNumber: {0}}}",
                                     _value.ToString());
            }


            public override bool Equals(object obj)
            {
                SequenceNumber value = obj as SequenceNumber;
                return value != null && _value.Equals(value._value);
            }


            [CLSCompliant(false)]
            public override bool Equals(ushort value)
            {
                return _value.Equals(value);
            }


            /// <summary>
            /// Out-of-range ints return false instead of being cast. Without this check, 70000
            /// would wrap to 4464 and could compare equal.
            /// </summary>
            public override bool Equals(int value)
            {
                if (value < ushort.MinValue || value > ushort.MaxValue)
                    return false;
                return _value.Equals((ushort)value);
            }


            public override int GetHashCode()
            {
                return _value.GetHashCode();
            }

            #endregion

        }


        [Asn.AsnField(2, "dateTime")]
        public sealed class DateTime : TimeStamp
        {

            private DateTimePattern _value;


            public DateTimePattern Value { get { return _value; } }


            public DateTime(DateTimePattern value)
            {
                _value = value;
            }


            /// <summary>
            /// Combines the date and time into a single DateTimePattern.
            /// </summary>
            public DateTime(Date date, Types.Time time)
            {
                _value = new DateTimePattern(date, time);
            }


            public override void Handle(IHandler handler)
            {
                handler.DateTime(Value);
            }


            #region Representation

            public override string ToString()
            {
                return String.Format("{{dateTime: {0}}}", _value.ToString());
            }


            /// <summary>
            /// Only another DateTime alternative can be equal, and it is compared through the
            /// wrapped pattern.
            /// </summary>
            public override bool Equals(object obj)
            {
                DateTime value = obj as DateTime;
                return value != null && _value.Equals(value._value);
            }


            public override bool Equals(DateTimePattern dateTime)
            {
                return _value.Equals(dateTime);
            }


            public override int GetHashCode()
            {
                return _value.GetHashCode();
            }

            #endregion

        }

    }
}
