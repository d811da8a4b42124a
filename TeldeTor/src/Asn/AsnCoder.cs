/*
 * Reads .NET types by reflection to drive ASN.1 coding: it finds AsnField and AsnFlags attributes,
 * lists a type's tagged fields in coding order, maps types to application tags and checks
 * bit-string enum types. GetOrderedFields caches the ordered field list per type in a shared
 * dictionary guarded by locks, so reflection runs once per type. AsnTagInfo holds the fields read
 * from an encoded tag header and derives its flags from the first byte's bit pattern.
 */
namespace TeldeTor.Asn {
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Collections.Generic;

    using TeldeTor.IO;
    using TeldeTor.Types;

    ///////////////////
    //
    // AsnCoder
    //

    internal class AsnCoder {
        /// <summary>
        /// Non-public members are included so private and protected fields marked with AsnField are
        /// found.
        /// </summary>
        public const BindingFlags InstanceFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        public const BindingFlags StaticFlags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        internal const byte NoTag = 0xff;

        public static AsnFieldAttribute GetAsnField(FieldInfo fi) {
            return GetAsnField(Attribute.GetCustomAttributes(fi));
        }

        public static AsnFieldAttribute GetAsnField(Type type) {
            return GetAsnField(Attribute.GetCustomAttributes(type));
        }

        /// <summary>
        /// Returns the first AsnFieldAttribute in the sequence, or null when none is present.
        /// </summary>
        static private AsnFieldAttribute GetAsnField(IEnumerable<Attribute> attrs) {
            foreach (var attr in attrs) {
                if (attr is AsnFieldAttribute)
                    return attr as AsnFieldAttribute;
            }
            return null;
        }


        /// <summary>
        /// For an enum, GetTypeCode gives its underlying integer type. Signed types lose one bit to
        /// the sign, so Int32 gives 31. Non-integral types give 0, which makes any positive
        /// MaxLength fail in GetAsnFlags.
        /// </summary>
        private static int getEnumBitSize(Type type) {
            switch (Type.GetTypeCode(type)) {
                case TypeCode.SByte:
                    return 7;
                case TypeCode.Byte:
                    return 8;
                case TypeCode.Int16:
                    return 15;
                case TypeCode.UInt16:
                    return 16;
                case TypeCode.Int32:
                    return 31;
                case TypeCode.UInt32:
                    return 32;
                case TypeCode.Int64:
                    return 63;
                case TypeCode.UInt64:
                    return 64;
            }
            return 0;
        }

        public static AsnFlagsAttribute GetAsnFlags(Type type) {
            foreach (Attribute a in Attribute.GetCustomAttributes(type)) {
                AsnFlagsAttribute attr = a as AsnFlagsAttribute;
                if (attr != null) {
                    // For example, an enum over Byte with MaxLength 9 throws here, since only 8
                    // bits fit.
                    if (attr.MaxLength > getEnumBitSize(type))
                        throw new InvalidOperationException("AsnFlagsAttribute.MaxLength is too large for this type");
                    return attr;
                }
            }
            return null;
        }

        public struct FieldPair {
            public  FieldPair(FieldInfo info, AsnFieldAttribute attr) {
                Field = info;
                Attr = attr;
            }

            public  FieldInfo Field;
            public  AsnFieldAttribute Attr;
        }

        /// <summary>
        /// Only serializes building new entries; typeFields has its own short locks so lookups of
        /// cached types never wait on reflection work.
        /// </summary>
        private static  object createOrderedFieldsLock = new Object();
        private static Dictionary<Type, FieldPair[]> typeFields = new Dictionary<Type, FieldPair[]>();

        public static FieldPair[] GetOrderedFields(Type type)
        {
            FieldPair[] flds;
            // Fast path: a cached type returns without touching the creation lock.
            lock (typeFields) {
                if (typeFields.TryGetValue(type, out flds))
                    return flds;
            }
            lock (createOrderedFieldsLock) {
                // Checked again because another thread may have built and added this type while
                // this one waited; without it, Add would throw on the duplicate key.
                lock (typeFields) {
                    if (typeFields.TryGetValue(type, out flds))
                        return flds;
                }
                flds = createOrderedFields(type);
                lock (typeFields)
                    typeFields.Add(type, flds);
                return flds;
            }
        }

        /// <summary>
        /// Walks from the type up to object, taking only each level's own fields, so derived-class
        /// fields are seen before base-class fields.
        /// </summary>
        private static FieldPair[] createOrderedFields(Type type) {
            var ordered = new SortedDictionary<long, FieldPair>();
            for (Type currentType = type; currentType != typeof(object); currentType = currentType.BaseType) {
                var fields = currentType.GetFields(InstanceFlags);
                foreach (var info in fields) {
                    if (info.DeclaringType == currentType) {
                        var fld = GetAsnField(info);
                        if (fld != null) {
                            // The key puts Order in the high 32 bits and the discovery count in
                            // the low bits, so equal Order values stay distinct and keep discovery
                            // order. For example, Order 2 found third gives key (2 << 32) + 2,
                            // which sorts after every Order 1 field and before every Order 3
                            // field.
                            ordered.Add(((long)fld.Order << 32) + ordered.Count, new FieldPair(info, fld));
                        }
                    }
                }
            }
            // A type with no AsnField members cannot be coded, so this fails rather than caching
            // an empty list.
            if (ordered.Count == 0)
                throw new InvalidOperationException(String.Format("{0} does not have AsnField attributes", type));
            var rgFields = new FieldPair[ordered.Count];
            ordered.Values.CopyTo(rgFields, 0);
            return rgFields;
        }


        public static byte ReverseBits(byte sb) {
            var tiny = new byte[] { 0, 8, 4, 12, 2, 10, 6, 14, 1, 9, 5, 13, 3, 11, 7, 15 };
            // The low nibble's lookup becomes the high half of the result and the high nibble's
            // lookup becomes the low half.
            return (byte)((tiny[sb & 15] << 4) | tiny[sb >> 4]);
        }

        public static AsnTag GetAppTag(Type type) {
            // Enums carrying AsnFlags are coded as bit strings; all other enums as enumerated
            // values.
            if (type.IsEnum)
                return GetAsnFlags(type) != null ? (AsnTag)AppTag.BitString : (AsnTag)AppTag.Enum;

            switch (Type.GetTypeCode(type)) {
                case TypeCode.Boolean:
                    return AppTag.Boolean;
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.Byte:
                case TypeCode.UInt64:
                    return AppTag.Unsigned;
                case TypeCode.DBNull:
                    return AppTag.Null;
                case TypeCode.Double:
                    return AppTag.Double;
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.SByte:
                    return AppTag.Integer;
                case TypeCode.String:
                    return AppTag.CharString;
                case TypeCode.Single:
                    return AppTag.Real;
            }
            // Any type assignable to OctetString maps to OctetString, including derived types.
            if (typeof(OctetString).IsAssignableFrom(type))
                return AppTag.OctetString;
            AppTag tag;
            // The dictionary matches only the exact Type; anything not found there gives
            // AsnTag.None.
            return typeTagHash.TryGetValue(type, out tag) ? (AsnTag)tag : AsnTag.None;
        }

        private static readonly Dictionary<Type, AppTag> typeTagHash = new Dictionary<Type, AppTag>() {
            { typeof(BitArray), AppTag.BitString }, { typeof(BitString<>), AppTag.BitString }, { typeof(Date), AppTag.Date },
            { typeof(Time), AppTag.Time }, { typeof(ObjectId), AppTag.ObjectId }, { typeof(DeviceId), AppTag.ObjectId },
            { typeof(CharString), AppTag.CharString }, { typeof(WeekNDay), AppTag.OctetString },
        };

        /// <summary>
        /// Format strings for choice definition errors; {0} takes the offending type and, for the
        /// non-sealed case, {1} takes the choice item.
        /// </summary>
        public const string ChoiceErrorNoItems = "\'Invalid Choice definition: {0} has no nested type with the AsnField attribute.";
        public const string ChoiceErrorNonAbstract = "Invalid Choice definition: {0} is a non-abstract class.";
        public const string ChoiceErrorNoAttr = "{0}: A choice item must have the AsnField attribute.";
        public const string ChoiceErrorTooManyFields = "{0}: A choice item must have exactly one field.";
        public const string ChoiceErrorOptional = "{0}: A choice item cannot have the Optional flag in the AsnField attribute.";
        public const string ChoiceErrorNonSealedItem = "{0} has a non-sealed choice item: {1}.";
        public const string NotGenericEnumeration = "{0} is not a generic enumeration.";

        /// <summary>
        /// Built from a lambda over EnumI32; ValidateBitString asks it for a delegate for another
        /// enum type.
        /// </summary>
        private static  readonly  GenericDelegate<Func<int>> gdValidateBitString = new GenericDelegate<Func<int>>(() => validateBitString<EnumI32>());

        private static int validateBitString<TEnum>() where TEnum : struct, IComparable, IFormattable, IConvertible {
            return BitString<TEnum>.MaxLength;
        }

        /// <summary>
        /// T must be a generic type, such as BitString&lt;SomeEnum&gt;; its first type argument
        /// picks the delegate, and calling it reads BitString&lt;TEnum&gt;.MaxLength, discarding
        /// the value. A non-generic T has no arguments, so the index throws.
        /// </summary>
        public static void ValidateBitString<T>() {
            gdValidateBitString.Get(new Type[] { typeof(T).GetGenericArguments()[0] }).Invoke();
        }
    }

    // AsnTagInfo represents the values encoded
    // into the beginning of an ASN.1 value
    // Tag: can represent either a context tag or an application tag.
    // Number: the number portion of the tag
    // TagLength: the length in bytes of the encoded tag
    // ValueLength: the length in bytes of the value portion only.
    internal struct AsnTagInfo {
        private byte b;
        private byte number;
        private byte tagLength;
        private int valueLength;

        internal AsnTagInfo(byte firstByte, byte tagNumber, byte tagLength, int valueLength) {
            b = firstByte;
            this.number = tagNumber;
            this.tagLength = tagLength;
            this.valueLength = valueLength;
        }

        /// <summary>
        /// A context tag keeps the raw number; otherwise the number is read as an application tag.
        /// </summary>
        public AsnTag Tag { get { return IsContext ? new AsnTag((int)number) : new AsnTag((AppTag)number); } }
        public byte Number { get { return number; } }
        /// <summary>
        /// Bit 0x08 of the first byte marks a context tag.
        /// </summary>
        public bool IsContext { get { return ((b & 0x08) != 0); } }
        /// <summary>
        /// A low nibble of 14 marks an opening tag and 15 a closing tag. For example, first byte
        /// 0x3E is context and opening.
        /// </summary>
        public bool IsOpening { get { return (b & 15) == 14; } }
        public bool IsClosing { get { return (b & 15) == 15; } }
        /// <summary>
        /// False for both 14 and 15 in the low nibble, so opening and closing tags never count as
        /// primitive.
        /// </summary>
        public bool IsPrimitive { get { return (b & 14) != 14; } }
        public byte TagLength { get { return tagLength; } }
        public int ValueLength { get { return valueLength; } }
        /// <summary>
        /// Total encoded size; for example, a 2-byte tag with a 5-byte value gives 7.
        /// </summary>
        public int Length { get { return tagLength + valueLength; } }
    }
}
