/*
 * Wraps a CharString reference that may be null, so the value can travel as a struct. Both
 * default(OptionalCharString) and the DBNull conversion mean Null. Equality, hashing and ordering
 * treat Null as equal only to Null and smaller than any string, and pass everything else to
 * CharString. AsnSerialize writes either the application Null or the CharString, and the private
 * decoder constructor reads back whichever of those two tags comes next, rejecting any other.
 */
using System;
using TeldeTor.Asn;

namespace TeldeTor.Types {
    /// <summary>String of individual characters. May be null.</summary>
    [AsnName("BACnetOptionalCharacterString")]
    public struct OptionalCharString : IAsnSerializable, IComparable, IEquatable<OptionalCharString>, IComparable<OptionalCharString> {
        private CharString value_;
        public OptionalCharString(string str) {
            // A null string becomes Null here. The overloads taking a CharSet always create a
            // CharString and pass the string on unchanged.
            this.value_ = str != null ? new CharString(str) : null;
        }
        public OptionalCharString(string str, CharSet charSet) {
            this.value_ = new CharString(str, charSet);
        }
        public OptionalCharString(string str, CharSet charSet, int codePage) {
            this.value_ = new CharString(str, charSet, codePage);
        }
        public OptionalCharString(CharString value) {
            this.value_ = value;
        }
        public static implicit operator OptionalCharString(DBNull nullValue) {
            return default(OptionalCharString);
        }
        public static implicit operator OptionalCharString(string str) {
            return new OptionalCharString(str);
        }
        public static implicit operator OptionalCharString(CharString value) {
            return new OptionalCharString(value);
        }
        /// <summary>
        /// These operators go through CharString's own == and != operators, not through Equals.
        /// </summary>
        public static bool operator ==(OptionalCharString a, OptionalCharString b) {
            return a.value_ == b.value_;
        }
        public static bool operator !=(OptionalCharString a, OptionalCharString b) {
            return a.value_ != b.value_;
        }
        ///<summary>True if string is NULL.</summary>
        public bool IsNull { get { return (object)value_ == null; } }
        public string String { get { return this.IsNull ? null : this.value_.String; } }
        public CharSet? CharSet { get { return this.IsNull ? null : this.value_.CharSet; } }
        /// <summary>
        /// CodePage reads as 0 for Null.
        /// </summary>
        public int CodePage { get { return this.IsNull ? 0 : this.value_.CodePage; } }
        public CharString CharString { get { return value_; } }

        /// <summary>
        /// A null argument is answered by whether the wrapped value is null. Objects of any other
        /// type give false.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj == null) {
                return value_ == null;
            }
            return obj is OptionalCharString && Equals((OptionalCharString)obj);
        }
        public override int GetHashCode() {
            return value_ == null ? 0 : value_.GetHashCode();
        }
        public override string ToString() {
            return this.IsNull ? "{ Null }" : "{ "+this.value_.ToString()+" }";
        }
        /// <summary>
        /// Against null, returns 1 when this holds a string and 0 for Null, which matches the
        /// overload below that ranks Null first. Any other type throws ArgumentException.
        /// </summary>
        public int CompareTo(object value) {
            if (value is OptionalCharString) {
                return CompareTo((OptionalCharString)value);
            }
            if (value == null) {
                return (object)value_ != null ? 1 : 0;
            }
            throw new ArgumentException("Object is not an OptionalCharString.");
        }
        public bool Equals(OptionalCharString other) {
            return (object)this.value_ == null ? (object)other.value_ == null : this.value_.Equals(other.value_);
        }
        public int CompareTo(OptionalCharString value) {
            if ((object)this.value_ == null) {
                return value.value_ == null ? 0 : -1;
            }
            if ((object)value.value_ == null) {
                return 1;
            }
            return this.value_.CompareTo(value.value_);
        }

        public void AsnSerialize(AsnEncoder encoder) {
            if (this.IsNull) {
                encoder.Write(DBNull.Value);
            } else {
                encoder.Write(this.value_);
            }
        }

        /// <summary>
        /// Accepts exactly the two tags that the decoder constructor can read.
        /// </summary>
        private static bool MatchTag(AsnTag tag) {
            return tag == AppTag.Null || tag == AppTag.CharString;
        }

        /// <summary>
        /// PeekTag only inspects the next tag; the chosen Read consumes it. The Null branch reads a
        /// DBNull only to move past it.
        /// </summary>
        private OptionalCharString(AsnDecoder decoder) {
            AsnTag tag = decoder.PeekTag();
            if (tag == AppTag.Null) {
                DBNull n;
                decoder.Read(out n);
                this.value_ = null;
            } else if (tag == AppTag.CharString) {
                decoder.Read(out this.value_);
            } else {
                throw new UnknownChoiceException(decoder);
            }
        }
    }
}
