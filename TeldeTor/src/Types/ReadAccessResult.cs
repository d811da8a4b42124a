/*
 * Models one object's result within a multiple-property read reply: an object identifier plus an
 * optional list of per-property results, each holding either a value or an access error. The
 * nested Result keeps that outcome in the private ReadResult choice, which has two sealed
 * alternatives, and exposes it through IsSuccess, Value and Error. The field attributes supply the
 * tag numbers and names used when encoding.
 */
using System;
using System.Collections.Generic;
using TeldeTor.Asn;

namespace TeldeTor.Types
{
    [AsnName("ReadAccessResult")]
    public sealed class ReadAccessResult
    {
        [AsnField(0, "objectIdentifier")]
        private ObjectId _objectId;

        /// <summary>
        /// Marked optional. The constructor that takes only an object identifier leaves it null.
        /// The params constructor stores the caller's array itself, so later changes to that array
        /// show through Results.
        /// </summary>
        [AsnField(1, "listOfResults", Optional = true) ]
        private IEnumerable<Result> _results;

        public ObjectId ObjectId { get { return _objectId; }}
        public IEnumerable<Result> Results { get { return _results; }}

        private ReadAccessResult() {}

        public ReadAccessResult(ObjectId objectId) {
            _objectId = objectId;
            _results = null;
        }

        public ReadAccessResult(
                ObjectId objectId,
                IEnumerable<Result> results) {
            _objectId = objectId;
            _results = results;
        }

        public ReadAccessResult(
                ObjectId objectId,
                params Result[] results) {
            _objectId = objectId;
            _results = results;
        }

        /// <summary>
        /// Reports one property read. The PropertyId overloads set ArrayIndex.None, the PropertyRef
        /// overloads copy the reference's own index, and the three-argument overloads take the
        /// index explicitly.
        /// </summary>
        public sealed class Result
        {
            [AsnField(2, "propertyIdentifier")]
            private PropertyId _propertyId;

            [AsnField(3, "propertyArrayIndex")]
            private ArrayIndex _arrayIndex;

            /// <summary>
            /// No tag is given here. The tag comes from the chosen ReadResult alternative: 4 for a
            /// value, 5 for an access error.
            /// </summary>
            [AsnField("readResult", Order=4)]
            private ReadResult _readResult;

            public PropertyId PropertyId { get { return _propertyId; }}
            public ArrayIndex ArrayIndex { get { return _arrayIndex; }}
            public bool IsSuccess { get { return _readResult is ReadResult.PropertyValue; }}

            public AnyValue Value { get {
                // Returns null for an error result. PropertyValue refuses a null value, so null
                // here always means the read failed.
                return _readResult is ReadResult.PropertyValue ?
                    ((ReadResult.PropertyValue) _readResult).Value :
                        null;
            }}

            /// <summary>
            /// Unlike Value, this throws rather than returning null. For Result(prop, someValue),
            /// Value gives someValue and Error throws InvalidOperationException.
            /// </summary>
            public Error Error { get {
                if (_readResult is ReadResult.PropertyAccessError) {
                    return ((ReadResult.PropertyAccessError)_readResult).Value;
                } else {
                    throw new InvalidOperationException("Result does not contain an access error");
                }
            }}

            private Result() {}
            public Result(PropertyId prop, AnyValue value) {
                _propertyId = prop;
                _arrayIndex = ArrayIndex.None;
                _readResult = new ReadResult.PropertyValue(value);
            }

            public Result(PropertyId prop, Error error) {
                _propertyId = prop;
                _arrayIndex = ArrayIndex.None;
                _readResult = new ReadResult.PropertyAccessError(error);
            }

            public Result(PropertyRef propRef, AnyValue value) {
                _propertyId = propRef.PropertyId;
                _arrayIndex = propRef.ArrayIndex;
                _readResult = new ReadResult.PropertyValue(value);
            }

            public Result(PropertyRef propRef, Error error) {
                _propertyId = propRef.PropertyId;
                _arrayIndex = propRef.ArrayIndex;
                _readResult = new ReadResult.PropertyAccessError(error);
            }

            public Result(PropertyId prop, ArrayIndex index, AnyValue value) {
                _propertyId = prop;
                _arrayIndex = index;
                _readResult = new ReadResult.PropertyValue(value);
            }

            public Result(PropertyId prop, ArrayIndex index, Error error) {
                _propertyId = prop;
                _arrayIndex = index;
                _readResult = new ReadResult.PropertyAccessError(error);
            }
        }

        /// <summary>
        /// A private choice between a value and an access error, so callers only see it through
        /// Result's IsSuccess, Value and Error.
        /// </summary>
        private abstract class ReadResult : Choice
        {
            protected ReadResult() {}

            [AsnField(4, "propertyValue")]
            public sealed class PropertyValue : ReadResult
            {
                private AnyValue _value;

                public AnyValue Value { get { return _value; }}

                public PropertyValue(AnyValue value) {
                    // Rejecting null here is what lets Result.Value use null to signal a failed
                    // read.
                    if (value == null) {
                        throw new ArgumentNullException("value");
                    }
                    _value = value;
                }
            }

            [AsnField(5, "propertyAccessError")]
            public sealed class PropertyAccessError : ReadResult
            {
                private Error _value;

                public Error Value { get { return _value; }}

                public PropertyAccessError(Error value) {
                    _value = value;
                }
            }
        }
    }
}
