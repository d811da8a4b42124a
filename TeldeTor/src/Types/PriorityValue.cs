/*
 * Holds either a value of T or Null, with a flag telling them apart. The static constructor picks
 * the ASN tag once for each closed generic type: types listed in ctxTags get a context tag number,
 * and all others use T's application tag. A type with no tag, or with the Null tag, throws
 * NotSupportedException, which surfaces as a TypeInitializationException on first use. Encoding
 * and decoding both branch on Tag.IsContext, so they choose the same form.
 */
using System;
using System.Collections.Generic;
using TeldeTor.Asn;

namespace TeldeTor.Types {
    /// <summary>Specific priority value or Null (for relinquish).</summary>
    [AsnName("BACnetPriorityValue")]
    public struct PriorityValue<T> : IAsnSerializable {
        private T value_;
        private bool notnull_;
        /// <summary>
        /// DateTimePattern and DateTime share context tag 1, so both encode as the same choice.
        /// </summary>
        private static Dictionary<Type, int> ctxTags = new Dictionary<Type, int>() {
            {typeof(AnyValue), 0 },
            {typeof(DateTimePattern), 1 },
            {typeof(DateTime), 1 },
        };
        internal static readonly AsnTag Tag;
        static PriorityValue() {
            int ctxTag;
            if (ctxTags.TryGetValue(typeof(T), out ctxTag)) {
                Tag = new AsnTag(ctxTag);
                return;
            }
            Tag = AsnCoder.GetAppTag(typeof(T));
            if (Tag.IsNone || Tag == AppTag.Null) {
                throw new NotSupportedException("PriorityValue can't be construct from type " + typeof(T).ToString());
            }
        }
        /// <summary>
        /// For value types the result is never Null, even when value equals default(T); only a null
        /// reference gives Null. default(PriorityValue&lt;T&gt;) has notnull_ false, which is what
        /// the DBNull conversion returns.
        /// </summary>
        public PriorityValue(T value) {
            this.value_ = value;
            if (typeof(T).IsValueType) {
                notnull_ = true;
            } else {
                notnull_ = value != null;
            }
        }
        public bool IsNull { get { return !notnull_; } }
        public T Value {
            get {
                if (IsNull) {
                    throw new InvalidOperationException("PriorityValue is Null.");
                }
                return value_;
            }
        }

        private PriorityValue(AsnDecoder decoder) {
            AsnTag tag = decoder.PeekTag();
            // The application Null tag is the Null choice.
            if (tag.Value == AsnTag.NullValue) {
                value_ = default(T);
                DBNull n;
                decoder.Read(out n);
                notnull_ = false;
                return;
            }
            // The incoming tag must equal the static Tag exactly. For a context Tag, its number is
            // passed to Read so that the decoder expects that context tag.
            if (tag == Tag) {
                if (Tag.IsContext) {
                    decoder.Read((int)Tag.Value, out value_);
                } else {
                    decoder.Read(out value_);
                }
                notnull_ = true;
                return;
            }
            throw new UnknownChoiceException(decoder);
        }

        public static implicit operator PriorityValue<T>(DBNull nullValue) {
            return default(PriorityValue<T>);
        }
        public static implicit operator PriorityValue<T>(T value) {
            return new PriorityValue<T>(value);
        }

        private static bool MatchTag(AsnTag tag) {
            return tag == AppTag.Null
                || tag == Tag;
        }

        /// <summary>
        /// Mirrors the decoder: a context Tag writes the value under its number, otherwise it is
        /// written plainly. Null writes DBNull.
        /// </summary>
        public void AsnSerialize(AsnEncoder encoder) {
            if (notnull_) {
                if (Tag.IsContext) {
                    encoder.Write((int)Tag.Value, value_);
                } else {
                    encoder.Write(value_);
                }
            } else {
                encoder.Write(DBNull.Value);
            }
        }

        public override string ToString() {
            return IsNull ? "NULL" : Value.ToString();
        }
    }
}
