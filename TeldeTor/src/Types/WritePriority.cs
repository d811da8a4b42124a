/*
 * Holds a write priority of 1 to 16, or the None marker -1, in one byte stored offset by one. With
 * that offset, a default-initialised struct has byte 0 and therefore means None. The public
 * constructor and the implicit conversion from int check the range. Both decoding constructors
 * produce None when their tag is absent, and both serializers write nothing for None. Equality and
 * ordering between priorities use the stored byte, so None sorts below priority 1.
 */
using System;

namespace TeldeTor.Types
{
    public struct WritePriority
        : Asn.IAsnPrimitiveSerializable,
          IComparable,
          IEquatable<WritePriority>, IEquatable<int>,
          IComparable<WritePriority>, IComparable<int>
    {
        public const int None   = -1;
        public const int MinValue = 1;
        public const int MaxValue = 16;
        public const int DefValue = MaxValue;


        /// <summary>
        /// Stores the priority plus one: 0 means None, and 2..17 mean priorities 1..16.
        /// </summary>
        private byte value_;


        public WritePriority(int priority)
        {
            if (priority != None)
                if (priority < MinValue || priority > MaxValue)
                    throw new ArgumentOutOfRangeException(
                        "priority", priority,
                        "Invalid value of the write priority.");
            // Priority 8 is stored as 9, and None (-1) is stored as 0, the same as
            // default(WritePriority).
            this.value_ = (byte)(priority + 1);
        }


        #region Representation


        /// <summary>True if priority was not specified (BACnet value is None)</summary>
        public bool IsNone { get { return this.value_ == 0; } }


        /// <summary>Integer value, from MinValue up to MaxValue, or None</summary>
        public int Value { get { return this.value_ - 1; } }

        #endregion


        #region Conversions


        /// <summary>
        /// None converts to -1.
        /// </summary>
        public static implicit operator int(WritePriority value)
        {
            return value.Value;
        }


        /// <summary>
        /// Goes through the checking constructor, so converting 0 or 17 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static implicit operator WritePriority(int value)
        {
            return new WritePriority(value);
        }

        #endregion


        /// <summary>
        /// None is shown as an empty string; any other priority is shown as its number.
        /// </summary>
        public override string ToString()
        {
            if (this.value_ != 0)
                return Value.ToString();
            return "";
        }


        /// <summary>
        /// None maps to DefValue, 16; any set priority maps to itself, so 3 gives 3.
        /// </summary>
        public int ToPriorityArrayIndex()
        {
            if (this.value_ != 0)
                return Value;
            else
                return DefValue;
        }


        #region ASN.1 implementation


        /// <summary>
        /// If the next tag is not an application Unsigned tag, nothing is read and the result is
        /// None. A decoded 0, or any value from 17 to 255, throws.
        /// </summary>
        private WritePriority(Asn.AsnDecoder decoder)
        {
            if (decoder.IsAppTag(Asn.AppTag.Unsigned))
            {
                byte value;
                decoder.Read(out value);
                if (value < MinValue || value > MaxValue)
                    throw new Asn.ValueOutOfRangeException(decoder, value);
                this.value_ = (byte)(value + 1);
            }
            else
                this.value_ = 0;
        }


        /// <summary>
        /// Same as the application-tag form, but it checks and reads the given context tag.
        /// </summary>
        private WritePriority(int ctxTag, Asn.AsnDecoder decoder)
        {
            if (decoder.IsCtxTag(ctxTag))
            {
                byte value;
                decoder.Read(ctxTag, out value);
                if (value < MinValue || value > MaxValue)
                    throw new Asn.ValueOutOfRangeException(decoder, value);
                this.value_ = (byte)(value + 1);
            }
            else
                this.value_ = 0;
        }


        private static bool MatchTag(Asn.AsnTag tag)
        {
            return tag == Asn.AppTag.Unsigned;
        }


        /// <summary>
        /// For None nothing is written, so the value is left out of the encoding.
        /// </summary>
        public void AsnSerialize(Asn.AsnEncoder encoder)
        {
            if (this.value_ != 0)
                encoder.Write((byte)(this.value_ - 1));
        }


        public void AsnSerialize(int ctxTag, Asn.AsnEncoder encoder)
        {
            if (this.value_ != 0)
                encoder.Write(ctxTag, (byte)(this.value_ - 1));
        }


        #endregion


        #region Value comparisons implementation


        /// <summary>
        /// Null sorts before any priority, so the result is 1; any other type throws
        /// ArgumentException.
        /// </summary>
        public int CompareTo(Object value)
        {
            if (value is WritePriority)
                return CompareTo((WritePriority)value);
            else if (value == null)
                return 1;

            throw new ArgumentException("Object must be of type WritePriority");
        }


        public bool Equals(WritePriority other)
        {
            return this.value_ == other.value_;
        }


        /// <summary>
        /// Compares the stored bytes: None (0) is below priority 1 (2), and priority 16 (17) is the
        /// highest.
        /// </summary>
        public int CompareTo(WritePriority value)
        {
            byte z = value.value_;
            if (this.value_ != z)
            {
                if (this.value_ >= z)
                    return 1;
                return -1;
            }
            return 0;
        }


        /// <summary>
        /// Compares the decoded Value, so Equals(-1) is true for None.
        /// </summary>
        public bool Equals(int other)
        {
            return Value == other;
        }


        public int CompareTo(int value)
        {
            return Value.CompareTo(value);
        }


        #endregion

    }
}
