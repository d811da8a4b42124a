/*
 * Holds one property assignment, declared as four AsnField members numbered 0 to 3: a property
 * identifier, an optional array index, the value and an optional write priority. Every public
 * constructor rejects a null value. Overloads without an index or priority leave those fields at
 * their type's default. The parameterless constructor is private and sets nothing.
 */
using TeldeTor.Asn;
using System;

namespace TeldeTor.Types {
    [AsnName("BACnetPropertyValue")]
    public sealed class PropertyValue {
        [AsnField(0, "propertyIdentifier")]
        PropertyId _propertyId;
        [AsnField(1, "propertyArrayIndex")]
        ArrayIndex _arrayIndex;
        [AsnField(2, "value")]
        AnyValue _value;
        [AsnField(3, "priority")]
        WritePriority _priority;

        public PropertyId PropertyId { get { return _propertyId; } }
        public ArrayIndex ArrayIndex { get { return _arrayIndex; } }
        /// <summary>
        /// Builds a new PropertyRef from the identifier and index on every read.
        /// </summary>
        public PropertyRef PropertyRef { get { return new PropertyRef(_propertyId, _arrayIndex); } }
        public AnyValue Value { get { return _value; } }
        public WritePriority Priority { get { return _priority; } }

        private PropertyValue() { }
        public PropertyValue(PropertyId prop, AnyValue value) {
            if (value == null) {
                throw new ArgumentNullException("value");
            }
            this._propertyId = prop;
            this._value = value;
        }
        /// <summary>
        /// Both parts are taken from propRef, so its ArrayIndex is kept as given.
        /// </summary>
        public PropertyValue(PropertyRef propRef, AnyValue value) {
            if (value == null) {
                throw new ArgumentNullException("value");
            }
            this._propertyId = propRef.PropertyId;
            this._arrayIndex = propRef.ArrayIndex;
            this._value = value;
        }
        public PropertyValue(PropertyId prop, ArrayIndex index, AnyValue value) {
            if (value == null) {
                throw new ArgumentNullException("value");
            }
            this._propertyId = prop;
            this._arrayIndex = index;
            this._value = value;
        }
        /// <summary>
        /// Overloads taking a priority store it alongside the other fields. The ones that also take
        /// an index or a PropertyRef fill the array index as well.
        /// </summary>
        public PropertyValue(PropertyId prop, AnyValue value, WritePriority priority) {
            if (value == null) {
                throw new ArgumentNullException("value");
            }
            this._propertyId = prop;
            this._value = value;
            this._priority = priority;
        }
        public PropertyValue(PropertyId prop, ArrayIndex index, AnyValue value, WritePriority priority) {
            if (value == null) {
                throw new ArgumentNullException("value");
            }
            this._propertyId = prop;
            this._arrayIndex = index;
            this._value = value;
            this._priority = priority;
        }
        public PropertyValue(PropertyRef propRef, AnyValue value, WritePriority priority) {
            if (value == null) {
                throw new ArgumentNullException("value");
            }
            this._propertyId = propRef.PropertyId;
            this._arrayIndex = propRef.ArrayIndex;
            this._value = value;
            this._priority = priority;
        }
    }
}
