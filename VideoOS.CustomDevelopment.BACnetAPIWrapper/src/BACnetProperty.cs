/*
 * Wraps one property of a BACnetObject. It keeps the raw AnyValue and a parsed .NET value, and
 * evaluates up to four value-event filters against new readings. Parsing asks a shared
 * DeviceProperties table for the expected type. When no type is found, it decodes by the value's
 * ASN tag instead. Enumerable results are copied into a List<T>, and a CharString is turned into a
 * plain string. DoValueUpdate parses each incoming value. When the value differs from the previous
 * one, it returns a pair of filter and value text for the value-changed filter and for each match
 * filter that ValueMatch accepts. It then stores the new value. The owning BACnetObject assigns
 * the filters through ValueEventFilters.
 */
using TeldeTor.Asn;
using TeldeTor.Types;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Reflection;
using DeviceProperties = VideoOS.CustomDevelopment.BACnetDeviceScan.DeviceProperties;

namespace VideoOS.CustomDevelopment.BACnetAPIWrapper
{
    public class BACnetProperty
    {
        private static string _className = "BACnetProperty";
        /// <summary>
        /// Static and shared by every property instance. It is passed to each GetPropertyType
        /// lookup.
        /// </summary>
        public static DeviceProperties Properties = new DeviceProperties();
        /// <summary>
        /// ValueMatch compares a filter's MatchType to these entries by position, so the order of
        /// the entries must not change.
        /// </summary>
        private static string[] BooleanFilter = new string[2] { "Is True", "Is False" };
        private static string[] StringFilter = new string[6] { "Starts with", "Ends with", "Contains", "Equal to", "Substring of" , "Not Equal To"};

        private BACnetObject _parent;
        private PropertyId _propertyId;
        private AnyValue _lastReadValue;            //The raw value from the bacnetstack library
        private Object _lastParsedObject;           //The parsed value after using property type conversion

        private DateTime _lastReadTime;

        /// <summary>
        /// One slot per filter type; a null slot means no filter of that type is assigned.
        /// </summary>
        private ValueEventFilter _valueChangedFilter;
        private ValueEventFilter _valueMatchAFilter;
        private ValueEventFilter _valueMatchBFilter;
        private ValueEventFilter _valueMatchCFilter;

        /// <summary>
        /// Parent must not be null, because parsing reads its ObjectType. A value that cannot be
        /// parsed is logged and kept as the raw AnyValue.
        /// </summary>
        public BACnetProperty(BACnetObject Parent, PropertyId PropertyId, AnyValue Value)
        {
            _parent = Parent;
            _propertyId = PropertyId;
            _lastReadValue = Value;
            _lastReadTime = DateTime.Now;
            _lastParsedObject = ParseObject(_parent.ObjectId.ObjectType, _propertyId, _lastReadValue);
        }

        public string PropertyName
        {
            get
            {
                return _propertyId.ToString();
            }
        }

        public BACnetObject Parent
        {
            get
            {
                return _parent;
            }
        }

        public PropertyId PropertyId
        {
            get
            {
                return _propertyId;
            }
        }

        public string PropertyIdString
        {
            get
            {
                return GetPropertyIdString(_propertyId);
            }
        }

        /// <summary>
        /// Follows Parent.Parent to reach the device number, so both the object and its device must
        /// be set.
        /// </summary>
        private string IdString
        {
            get
            {
                return string.Format("[DeviceId {0}, Object ({1}|{2}), Property {3}]", Parent.Parent.InstanceNumber,
                    Parent.ObjectId.InstanceNumber, Parent.ObjectId.ObjectType, PropertyIdString);
            }
        }

        /// <summary>
        /// When false, DoValueUpdate returns at once without parsing or storing the new value. The
        /// stored value then stays as it was parsed at construction.
        /// </summary>
        public bool HasFilters
        {
            get
            {
                return _valueChangedFilter != null || _valueMatchAFilter != null || _valueMatchBFilter != null || _valueMatchCFilter != null;
            }
        }

        public bool HasPollFilters
        {
            get
            {
                if (_valueChangedFilter != null && _valueChangedFilter.UseObjectPolling) return true;
                if (_valueMatchAFilter != null && _valueMatchAFilter.UseObjectPolling) return true;
                if (_valueMatchBFilter != null && _valueMatchBFilter.UseObjectPolling) return true;
                if (_valueMatchCFilter != null && _valueMatchCFilter.UseObjectPolling) return true;
                return false;
            }
        }

        public string ValueString
        {
            get
            {
                // A list prints as "(a, b)"; any other value prints with its own ToString.
                return ValueToString(_lastParsedObject);
            }
        }

        public object Value
        {
            get
            {
                return _lastParsedObject;
            }
        }

        public Type ValueType
        {
            get
            {
                // This table lookup can throw; ParseObject catches that and falls back to typeless
                // decoding.
                return DeviceProperties.GetPropertyType(Parent.ObjectId.ObjectType, _propertyId, Properties);
            }
        }

        public List<ValueEventFilter> ValueEventFilters
        {
            get
            {
                // Builds a new list on every call, ordered value-changed first and then A, B and
                // C.
                List<ValueEventFilter> l = new List<ValueEventFilter>();
                if (_valueChangedFilter != null) l.Add(_valueChangedFilter);
                if (_valueMatchAFilter != null) l.Add(_valueMatchAFilter);
                if (_valueMatchBFilter != null) l.Add(_valueMatchBFilter);
                if (_valueMatchCFilter != null) l.Add(_valueMatchCFilter);
                return l;
            }
            set
            {
                // All four slots are cleared before the new list is sorted into them. If two
                // filters share a type, the later one wins. Filters of any other type are dropped.
                _valueChangedFilter = _valueMatchAFilter = _valueMatchBFilter = _valueMatchCFilter = null;
                foreach (ValueEventFilter filter in value)
                {
                    if (filter.FilterType == ValueEventFilter.FilterTypeEnum.ValueChanged)
                    {
                        _valueChangedFilter = filter;
                    }
                    else if (filter.FilterType == ValueEventFilter.FilterTypeEnum.ValueMatchA)
                    {
                        _valueMatchAFilter = filter;
                    }
                    else if (filter.FilterType == ValueEventFilter.FilterTypeEnum.ValueMatchB)
                    {
                        _valueMatchBFilter = filter;
                    }
                    else if (filter.FilterType == ValueEventFilter.FilterTypeEnum.ValueMatchC)
                    {
                        _valueMatchCFilter = filter;
                    }
                }
            }
        }

        /// <summary>
        /// Decodes a value whose expected type is unknown by peeking at its first ASN tag. It
        /// returns null for tags not handled here, and ParseObject then keeps the raw AnyValue.
        /// </summary>
        private static object ParseTypelessAnyValue(AnyValue value)
        {
            AsnValue v = value as AsnValue;
            object result = null;
            if (value != null)
            {
                var stream = v.Stream;
                // The stream is shared, so its position is moved back to where this value starts
                // before a decoder reads from it.
                stream.Position = v.Position;
                AsnDecoder dec = new AsnDecoder(stream, v.Length);

                switch (dec.PeekTag().Value)
                {
                    case AsnTag.NullValue:
                        // DBNull rather than null, so a decoded null stays distinct from "not
                        // decoded" and is not replaced by the raw value.
                        result = DBNull.Value;
                        break;
                    case AsnTag.BooleanValue:
                        result = v.Get<Boolean>();
                        break;
                    case AsnTag.UnsignedValue:
                        result = v.Get<UInt32>();
                        break;
                    case AsnTag.IntegerValue:
                        result = v.Get<Int32>();
                        break;
                    case AsnTag.RealValue:
                        result = v.Get<Single>();
                        break;
                    case AsnTag.DoubleValue:
                        result = v.Get<double>();
                        break;
                    case AsnTag.OctetStringValue:
                        result = v.Get<OctetString>();
                        break;
                    case AsnTag.CharStringValue:
                        result = v.Get<CharString>();
                        break;
                    case AsnTag.BitStringValue:
                        result = v.Get<System.Collections.BitArray>();
                        break;
                    case AsnTag.EnumValue:
                        result = v.Get<EnumU32>();
                        break;
                    case AsnTag.DateValue:
                        result = v.Get<Date>();
                        break;
                    case AsnTag.TimeValue:
                        result = v.Get<Time>();
                        break;
                    case AsnTag.ObjectIdValue:
                        result = v.Get<ObjectId>();
                        break;
                    default:
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null only for a null input. Otherwise it returns the converted value, or the raw
        /// AnyValue when the type lookup, the conversion or the typeless decode gives nothing
        /// usable.
        /// </summary>
        private object ParseObject(ObjectType ObjectType, PropertyId PropertyId, AnyValue Value)
        {
            if (Value == null)
            {
                return null;
            }
            Object ret = null;
            Type t = null;
            try
            {
                // If the lookup throws, t stays null and the value is decoded by its tag instead.
                t = DeviceProperties.GetPropertyType(ObjectType, PropertyId, Properties);
            }
            catch(Exception ex)
            {
                Logger.Instance.WriteErrorMessage(_className, "ParseObject", "Unknown Exception when retrieving property type " + IdString + ". Type:" +
                    (t == null ? "<null>" : t.ToString()), ex);
            }
            try
            {
                if (t != null)
                {
                    ret = Value.Get(t);
                }
                else
                {
                    ret = ParseTypelessAnyValue(Value);
                }
            }
            catch(Exception ex)
            {
                // A DateTime out of range is logged only at debug level. Both this case and the
                // error case below fall back to the raw value.
                if(t == typeof(DateTime) && ex is TeldeTor.Asn.ValueOutOfRangeException)
                {
                    Logger.Instance.WriteDebugMessage(3, _className, "ParseObject", "DateTime convertion error - Error in Lib " + IdString + ".");
                }
                else
                {
                    Logger.Instance.WriteErrorMessage(_className, "ParseObject", "Unknown Exception when extracting data from AnyValue object based on type " + IdString +
                        ". Type:" + (t == null ? "<null>" : t.ToString()), ex);
                }
                ret = Value;
            }

            if (ret == null)
            {
                return Value;
            }
            try
            {
                // string also passes this check. It has no element type and is not generic, so a
                // string result goes through unchanged.
                if (t != null && typeof(IEnumerable).IsAssignableFrom(t))
                {
                    //Convert list if needed
                    Type enumType = t.GetElementType();
                    // An array gives its element type directly. A generic type with exactly one
                    // argument, such as List<int>, gives that argument. A type with two arguments,
                    // such as a dictionary, is left as it is.
                    if (enumType == null && t.IsGenericType)
                    {
                        Type[] genericTypes = t.GetGenericArguments();
                        if (genericTypes.Length == 1)
                        {
                            enumType = genericTypes[0];
                        }
                    }
                    if (enumType != null)
                    {
                        // Finds the static generic List<T> below by its name, so renaming that
                        // method breaks this conversion. The invoke copies the items into a new
                        // List<T>.
                        MethodInfo method = typeof(BACnetProperty).GetMethod("List", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public);
                        MethodInfo constructed = method.MakeGenericMethod(enumType);
                        ret = constructed.Invoke(null, new object[] { ret });
                    }
                }
                else if (t != null && t.IsEnum)
                {
                    // The cast does not change the boxed value. If the runtime value is not an
                    // enum, it throws, and the catch logs the error and keeps ret.
                    ret = (Enum)ret;
                }
                //This may be redundant... Only here for safety.
                else if (ret.GetType().IsEnum)
                {
                    ret = (Enum)ret;
                }
                else if (ret is CharString)
                {
                    //Special case for charstrings
                    return ((CharString)ret).String;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteErrorMessage(_className, "ParseObject", "Unknown error " + IdString + ". ", ex);
            }
            return ret;
        }

        /// <summary>
        /// Strings are excluded because a string is itself an IEnumerable of characters. For
        /// example, a list of 1, 2, 3 gives "(1, 2, 3)", and an empty list gives "()".
        /// </summary>
        private string ValueToString(object value)
        {
            string rets = "";
            if (!(value is string) && value is IEnumerable)
            {
                rets = "(";
                foreach (object j in (IEnumerable)value)
                {
                    if (rets != "(")
                        rets = rets + ", " + j.ToString();
                    else
                        rets = rets + j.ToString();
                }
                rets += ")";
            }
            else
            {
                rets = value.ToString();
            }
            return rets;
        }

        /// <summary>
        /// Public and generic so that ParseObject can find it by name through reflection and build
        /// the version for each element type.
        /// </summary>
        public static List<T> List<T>(IEnumerable<T> list)
        {
            List<T> l = new List<T>();
            foreach (T t in list)
            {
                l.Add(t);
            }
            return l;
        }

        /// <summary>
        /// Returns the ASN name attribute of the enum field when it has one, and the field's
        /// numeric value when it does not. An undefined value such as 9999 has no field, so its
        /// ToString "9999" is returned. BACnetObject matches filters against this string, and it is
        /// "" after an error.
        /// </summary>
        private string GetPropertyIdString(PropertyId prop)
        {
            try
            {
                Type type = prop.GetType();
                string name = prop.ToString();
                FieldInfo field = type.GetField(name);
                if (field == null)
                    return name;
                var attr = (AsnNameAttribute[])field.GetCustomAttributes(typeof(AsnNameAttribute), false);
                return attr.Length > 0 ? attr[0].Name : System.Convert.ToUInt64(prop).ToString();
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteErrorMessage(_className, "GetPRopertyIdString", "Unknown error " + IdString + ". ", ex);
                return "";
            }
        }

        /// <summary>
        /// The returned list is empty when there are no filters, when the value did not change, or
        /// when an error occurred. Each entry carries the text of the new value.
        /// </summary>
        public List<Tuple<ValueEventFilter, string>> DoValueUpdate(AnyValue Value)
        {
            List<Tuple<ValueEventFilter, string>> result = new List<Tuple<ValueEventFilter, string>>();
            try
            {
                if (!HasFilters) return result;

                object p = ParseObject(Parent.ObjectId.ObjectType, PropertyId, Value);

                // Match filters only fire when the value changes, not on every update that
                // matches. Collections are compared element by element.
                if (!Equals(_lastParsedObject, p) && !(p is IEnumerable && _lastParsedObject is IEnumerable
                    && ((IEnumerable)p).Cast<object>().SequenceEqual(((IEnumerable)_lastParsedObject).Cast<object>())))
                {
                    if (_valueChangedFilter != null)
                    {
                        result.Add(new Tuple<ValueEventFilter, string>(_valueChangedFilter, ValueToString(p)));
                    }
                    // A match filter needs both MatchType and MatchExpression to be non-null, even
                    // though boolean and enum matching use only MatchType.
                    if (_valueMatchAFilter != null && _valueMatchAFilter.MatchType != null && _valueMatchAFilter.MatchExpression != null && ValueMatch(p, _valueMatchAFilter.MatchType, _valueMatchAFilter.MatchExpression))
                    {
                        result.Add(new Tuple<ValueEventFilter, string>(_valueMatchAFilter, ValueToString(p)));
                    }
                    if (_valueMatchBFilter != null && _valueMatchBFilter.MatchType != null && _valueMatchBFilter.MatchExpression != null && ValueMatch(p, _valueMatchBFilter.MatchType, _valueMatchBFilter.MatchExpression))
                    {
                        result.Add(new Tuple<ValueEventFilter, string>(_valueMatchBFilter, ValueToString(p)));
                    }
                    if (_valueMatchCFilter != null && _valueMatchCFilter.MatchType != null && _valueMatchCFilter.MatchExpression != null && ValueMatch(p, _valueMatchCFilter.MatchType, _valueMatchCFilter.MatchExpression))
                    {
                        result.Add(new Tuple<ValueEventFilter, string>(_valueMatchCFilter, ValueToString(p)));
                    }
                }

                // Stored whether or not any filter fired. An exception before this point keeps the
                // previous value.
                _lastReadValue = Value;
                _lastParsedObject = p;

            }
            catch (Exception ex)
            {
                Logger.Instance.WriteErrorMessage(_className, "DoValueUpdate", "Unkown Error " + IdString + ". ", ex);
            }
            return result;
        }
        //Checks if value matches the given match type and expression
        public bool ValueMatch(object Value, string MatchType, string MatchExpression)
        {
            try
            {
                if (Value is String)
                {
                    //"Starts with", "Ends with", "Contains", "Equal to", "Substring of" , "Not Equal To"
                    if (MatchType == StringFilter[0]) //Starts with
                    {
                        return ((string)Value).StartsWith(MatchExpression);
                    }
                    if (MatchType == StringFilter[1]) //Ends with
                    {
                        return ((string)Value).EndsWith(MatchExpression);
                    }
                    if (MatchType == StringFilter[2]) //Contains
                    {
                        return ((string)Value).Contains(MatchExpression);
                    }
                    if (MatchType == StringFilter[3]) //Equal to
                    {
                        return ((string)Value).Equals(MatchExpression);
                    }
                    if (MatchType == StringFilter[4]) //Substring of
                    {
                        // The roles are reversed here: a value of "AB" with the expression "XABY"
                        // is true.
                        return MatchExpression.Contains((string)Value);
                    }
                    if (MatchType == StringFilter[5]) //Not Equal to
                    {
                        return !((string)Value).Equals(MatchExpression);
                    }
                }
                else if (Value is SByte || Value is Byte || Value is Int16 || Value is UInt16 || Value is Int32 || Value is UInt32 || Value is Int64 || Value is UInt64 || Value is Single || Value is Double || Value is Decimal)
                {
                    if (MatchType == "<")
                    {
                        // Both sides are compared as doubles. For example, a value of 21.5 with
                        // ">" and "20" gives true. An expression that cannot be parsed throws, and
                        // that is logged and gives false.
                        return Convert.ToDouble(Value) < Double.Parse(MatchExpression);
                    }
                    if (MatchType == "=")
                    {
                        return Convert.ToDouble(Value) == Double.Parse(MatchExpression);
                    }
                    if (MatchType == ">")
                    {
                        return Convert.ToDouble(Value) > Double.Parse(MatchExpression);
                    }
                    if (MatchType == "!=")
                    {
                        return Convert.ToDouble(Value) != Double.Parse(MatchExpression);
                    }
                }
                else if (Value is Boolean)
                {
                    if (MatchType == BooleanFilter[0]) //IsTrue
                    {
                        return ((bool)Value) == true;
                    }
                    if (MatchType == BooleanFilter[1]) //Is false
                    {
                        return ((bool)Value) != true;
                    }
                }
                else if (Value.GetType().IsEnum) //Enums
                {
                    // For enums, MatchType holds the enum name to compare against, and
                    // MatchExpression is not used.
                    return Value.ToString() == MatchType;
                }
            }
            catch(Exception ex)
            {
                Logger.Instance.WriteErrorMessage(_className, "ValueMatch", "Unknown Error " + IdString + ". ", ex);
            }
            return false;
        }
    }
}
