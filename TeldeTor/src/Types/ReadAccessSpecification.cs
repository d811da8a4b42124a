/*
 * Names one object and the property references to read from it, forming one entry of a
 * multiple-property read request. Both constructors reject a null reference list, and the params
 * form keeps the caller's array as it is.
 */
using System;
using System.Collections.Generic;
using TeldeTor.Asn;

namespace TeldeTor.Types
{
    [AsnName("ReadAccessSpecification")]
    public sealed class ReadAccessSpecification
    {
        [AsnField(0, "objectIdentifier")]
        private ObjectId _objectId;
        [AsnField(1, "listOfPropertyReferences")]
        private IEnumerable<PropertyRef> _propertyRefs;

        public ObjectId ObjectId { get { return _objectId; } }
        public IEnumerable<PropertyRef> PropertyRefs { get { return _propertyRefs; } }

        private ReadAccessSpecification() {}
        public ReadAccessSpecification(ObjectId objectId, IEnumerable<PropertyRef> propRefs) {
            if (propRefs == null) {
                throw new ArgumentNullException("propRefs");
            }

            _objectId = objectId;
            _propertyRefs = propRefs;
        }
        /// <summary>
        /// Calling with no references passes the null check and yields an empty list of references.
        /// </summary>
        public ReadAccessSpecification(ObjectId objectId, params PropertyRef[] propRefs) {
            if (propRefs == null) {
                throw new ArgumentNullException("propRefs");
            }

            _objectId = objectId;
            _propertyRefs = propRefs;
        }
    }
}
