/*
 * Pairs a property identifier with an optional array index, field-numbered for ASN mapping, and
 * compares as a value. A bare PropertyId converts implicitly into a reference with no index.
 */
using TeldeTor.Asn;
using System;

namespace TeldeTor.Types
{
    [AsnName("BACnetPropertyReference")]
    public struct PropertyRef : IEquatable<PropertyRef>
    {
        [AsnField(0, "propertyIdentifier")]
        private PropertyId _propertyId;

        [AsnField(1, "propertyArrayIndex")]
        private ArrayIndex _arrayIndex;

        public PropertyRef(PropertyId prop)
        {
            _propertyId = prop;
            // Without an index argument the reference covers the whole property, marked by
            // ArrayIndex.None.
            _arrayIndex = ArrayIndex.None;
        }

        public PropertyRef(PropertyId prop, ArrayIndex index)
        {
            _propertyId = prop;
            _arrayIndex = index;
        }

        public PropertyId PropertyId => _propertyId;
        private string AsnPropIdName => AsnNameAttribute.GetName(_propertyId);
        public ArrayIndex ArrayIndex => _arrayIndex;

        public static implicit operator PropertyRef(PropertyId prop)
        {
            return new PropertyRef(prop);
        }

        public override string ToString()
        {
            // The index is printed only when one is set; otherwise the braces hold the ASN
            // property name alone.
            if (!_arrayIndex.IsNone)
                return $"{{{AsnPropIdName}, {_arrayIndex}}}";

            return $"{{{AsnPropIdName}}}";
        }

        public override bool Equals(object obj)
        {
            // Null or a boxed value of any other type is never equal.
            if (!(obj is PropertyRef))
                return false;

            return Equals((PropertyRef)obj);
        }

        public override int GetHashCode()
        {
            return _propertyId.GetHashCode() ^ _arrayIndex.GetHashCode();
        }

        public static bool operator ==(PropertyRef a, PropertyRef b)
            => a.Equals(b);
        public static bool operator !=(PropertyRef a, PropertyRef b)
            => !a.Equals(b);

        /// <summary>
        /// Array indexes are compared by their int values, while property ids use their own
        /// equality operator.
        /// </summary>
        public bool Equals(PropertyRef other)
            => other._propertyId == _propertyId && (int)other._arrayIndex == (int)_arrayIndex;
    }
}
