/*
 * Pairs an object identifier, tagged 0, with the property values to write to it, tagged 1. Both
 * public constructors reject a null collection and keep the reference they are given without
 * copying it. Later changes to a caller's list therefore show through Properties.
 */
using System;
using System.Collections.Generic;

namespace TeldeTor.Types
{

    [Asn.AsnName("WriteAccessSpecification")]
    public sealed class WriteAccessSpecification
    {
        [Asn.AsnField(0, "objectIdentifier")]
        private ObjectId                        _objectId;
        [Asn.AsnField(1, "listOfProperties")]
        private IEnumerable<PropertyValue>      _properties;


        public ObjectId ObjectId
        {
            get { return _objectId; }
        }


        public IEnumerable<PropertyValue> Properties
        {
            get { return _properties; }
        }


        /// <summary>
        /// Leaves both fields unset.
        /// </summary>
        private WriteAccessSpecification()
        {}


        public WriteAccessSpecification(
            ObjectId objectId, IEnumerable<PropertyValue> propValues)
        {
            if (propValues == null)
                throw new ArgumentNullException("propValues");
            _objectId = objectId;
            _properties = propValues;
        }


        public WriteAccessSpecification(
            ObjectId objectId, params PropertyValue[] propValues)
        {
            if (propValues == null)
                throw new ArgumentNullException("propValues");
            _objectId = objectId;
            _properties = propValues;
        }

    }

}
