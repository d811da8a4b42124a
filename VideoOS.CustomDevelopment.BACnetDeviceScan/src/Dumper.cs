using System;
using System.Collections.Generic;
using TeldeTor.Types;
using System.Collections;
using System.Reflection;
using System.IO;
using TeldeTor;
using TeldeTor.Asn;

namespace VideoOS.CustomDevelopment.BACnetDeviceScan
{
    /// <summary>
    /// Decodes properties from BACNET objects
    /// 
    /// As individual properties' types may vary depending on the type of the object, 
    /// this is resolved by a PropertyList.
    /// 
    /// Dumper has a static property, Properties, containing type information for all BACNET
    /// object types.  It's possible to access and change this to suit a given BACNET interface.
    /// Normally this shouldn't be necessary, because Dumper will infer the correct type for an
    /// object from the definitions in TeldeTor.Types.
    /// </summary>

    public class Dumper
    {
        /// <summary>
        /// Shared by every caller in the process; changes made through Set affect all later Dump
        /// calls.
        /// </summary>
        public static DeviceProperties Properties = new DeviceProperties();

        /// <summary>
        /// Replaces or adds the type used for one property of one object type, always as a scalar
        /// with no flags beyond Scalar.
        /// </summary>
        public static void Set(ObjectType objType, PropertyId id, Type type)
        {
            Properties.Set(objType, new PropertyInfo(id, type));
        }

        public static Tuple<object, string> Dump(AnyValue value, ObjectType objType, PropertyId propId)
        {
            // A null type here is not an error: Dump then falls back to guessing the type from the
            // encoded tag.
            Type type = DeviceProperties.GetPropertyType(objType, propId, Properties);     

            return Dump(value, type);
        }

        /// <summary>
        /// Sometimes the type being queried's runtime type is unknown.  In such cases, attempt
        /// to parse the AnyValue into one of the BACnet primitive types
        /// </summary>

        private static object ParseTypelessAnyValue(AnyValue value)
        {
            // asnValue is used only after the null check on value below; a non-AsnValue value makes
            // asnValue null and the catch turns the failure into a null result.
            AsnValue asnValue = value as AsnValue;

            object result = null;
            try
            {
                if (value != null)
                {
                    Stream stream = asnValue.Stream;
                    // The stream may be shared and positioned elsewhere, so it is rewound to this
                    // value's start before peeking the tag.
                    stream.Position = asnValue.Position;
                    AsnDecoder decoder = new AsnDecoder(stream, asnValue.Length);
                    AsnTag tag = decoder.PeekTag();
                    // Only the application tags listed are recognised; any other tag leaves result
                    // null so the caller formats the raw value instead.
                    switch (tag.Value)
                    {
                        case AsnTag.NullValue:
                            // DBNull stands for a decoded BACnet Null, so it can be told apart
                            // from the null that means decoding failed.
                            result = DBNull.Value;
                            break;
                        case AsnTag.BooleanValue:
                            result = value.Get<bool>();
                            break;
                        case AsnTag.UnsignedValue:
                            result = value.Get<uint>();
                            break;
                        case AsnTag.IntegerValue:
                            result = value.Get<int>();
                            break;
                        case AsnTag.RealValue:
                            result = value.Get<float>();
                            break;
                        case AsnTag.DoubleValue:
                            result = value.Get<double>();
                            break;
                        case AsnTag.OctetStringValue:
                            result = value.Get<OctetString>();
                            break;
                        case AsnTag.CharStringValue:
                            result = value.Get<CharString>();
                            break;
                        case AsnTag.BitStringValue:
                            result = value.Get<BitArray>();
                            break;
                        case AsnTag.EnumValue:
                            result = value.Get<EnumU32>();
                            break;
                        case AsnTag.DateValue:
                            result = value.Get<Date>();
                            break;
                        case AsnTag.TimeValue:
                            result = value.Get<Time>();
                            break;
                        case AsnTag.ObjectIdValue:
                            result = value.Get<ObjectId>();
                            break;
                    }
                }
            }
            catch
            {
                // Any decode failure is reported as null, which Dump treats as "no type found".
                result = null;
            }

            return result;
        }

        /// <summary>
        /// Convert an AnyValue into its string representation.  Since properties of type AnyValue can have any
        /// type, pass the expected type.  Alternatively, pass null (but result may be of type AnyValue)
        /// </summary>
        /// <param name="value">The AnyValue value to convert</param>
        /// <param name="type">The runtime type to convert to</param>
        /// <returns>A tuple: first value is the converted value, second value is the string representation</returns>
        
        public static Tuple<object, string> Dump(AnyValue value, Type type)
        {
            // If the type is null we know it was some primitive BACnet DT, but just not sure which one
            // Try all possibilities
            if (type == null)
            {
                object oParsedValue = ParseTypelessAnyValue(value);
                if (oParsedValue == null)
                {
                    // Nothing could be decoded, so the raw AnyValue is formatted as it stands.
                    return ToString(value);
                }
                else
                {
                    return ToString(oParsedValue);
                }
            }

            object v = null;
            try
            {
                v = value.Get(type);
            }

            catch (Exception e)
            {
                // The message is built but not returned; a failed Get leaves v null and the raw
                // value is shown instead.
                string msg = "ERROR: " + e.Message;
                if (e.InnerException != null)
                    msg += " (" + e.InnerException.Message + ")";
            }

            if (v == null)
                return ToString(value);

            // Check for array-ness
            if (typeof(IEnumerable).IsAssignableFrom(type))
            {
                // Arrays give their element type here; generic collections return null and are
                // handled next.
                Type eType = type.GetElementType();
                if (eType == null && type.IsGenericType) // for List<T> this will get T
                {
                    Type[] types = type.GetGenericArguments();
                    // Only single-argument generics yield an element type; a dictionary with two
                    // arguments falls through to the raw value.
                    if (types.Length == 1)
                        eType = types[0];
                }
                if (eType == null)
                    return ToString(value);

                // List is generic, so it is bound to the element type at run time to let a value
                // known only as object be enumerated.
                MethodInfo listMethod = typeof(Dumper).GetMethod("List", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).MakeGenericMethod(eType);
                string list = (string)listMethod.Invoke(null, new object[] { v });
                // The formatted list string is returned in both slots, so callers do not get the
                // decoded collection back.
                return new Tuple<object, string>(list, list);
            }
            else
                return ToString(v);
        }


        /// <summary>
        /// Generates a string representing a list of multiple items. 
        /// </summary>

        public static string List<T>(IEnumerable<T> list)
        {
            // An empty list yields "()"; items are joined with ", ", e.g. three values give "(1,
            // 2, 3)".
            string s = "(";
            bool first = true;
            foreach (T v in list)
            {
                if (first)
                    first = false;
                else
                    s += ", ";
                s += ToString(v).Item2;
            }
            return s + ")";
        }


        /// <summary>
        /// Returns the plaintext string corresponding to an enum value; if the enums have 
        /// AsnNameAttribute definitions, these are shown.
        /// </summary>

        public static string ToString(Enum enumValue)
        {
            Type type = enumValue.GetType();
            string sValue = enumValue.ToString();
            // Combined flag values or undefined numbers have no matching field, so their ToString
            // text is returned unchanged.
            FieldInfo fi = type.GetField(sValue);
            if (fi == null)
                return sValue;
            AsnNameAttribute[] attributes = (AsnNameAttribute[])fi.GetCustomAttributes(typeof(AsnNameAttribute), false);
            if (attributes.Length > 0)
                return attributes[0].Name;
            else
                return Convert.ToUInt64(enumValue).ToString();
        }

        /// <summary>
        /// Returns both the raw value (as a runtime object) and the string-formatted raw value.
        /// </summary>

        public static Tuple<object, string> ToString(object value)
        {
            try
            {
                if (value == null)
                    return new Tuple<object, string>(null, "NULL");

                Type t = value.GetType();
                if (t.IsEnum)
                    return new Tuple<object, string>(value, ToString((Enum)value));

                // CharString is shown by its contained text rather than its own ToString.
                if (value is CharString)
                    return new Tuple<object, string>(value, ((CharString)value).String);
                else
                    return new Tuple<object, string>(value, value.ToString());
            }
            catch (Exception e)
            {
                // Formatting errors become the display text so one bad value does not stop a dump.
                return new Tuple<object, string>(value, e.Message);
            }
        }

    }
}
