/*
 * Defines the confirmed ReadProperty service: a Request naming one object, one property and an
 * array index, an Ack carrying the value that was read, and an Indication for requests that
 * arrive. A client builds a Request, and GetAsn passes it to the remote device, which encodes it
 * under the ReadProperty service choice. The generic arguments make the reply either an Ack or an
 * Error. Request and Ack share tags 0 to 2, and Ack adds tag 3 for the value.
 */
using TeldeTor.Ipc;
using TeldeTor.Services;
using System;
using TeldeTor.Asn;

namespace TeldeTor.Types
{
    /// <summary>
    /// The constructor is protected, so this type cannot be created directly; the nested classes
    /// carry the messages.
    /// </summary>
    public abstract class ReadProperty
        : ConfService<ReadProperty.Request,
          ReadProperty.Ack,
          Error>
    {
        protected ReadProperty() {}

        [AsnName("ReadProperty-Request")]
        public sealed class Request
            : ConfService<Request, Ack, Error>.Request
        {
            [AsnField(0, "objectIdentifier")]
            private ObjectId _objectId;
            [AsnField(1, "propertyIdentifier")]
            private PropertyId _propertyId;
            /// <summary>
            /// The Ack below uses the same three fields at the same tags, so a request and its
            /// reply can be compared through ObjectPropertyRef.
            /// </summary>
            [AsnField(2, "propertyArrayIndex")]
            private ArrayIndex _arrayIndex;

            /// <summary>
            /// The value passed as initialSize is the largest encoded size of the request, the buffer's
            /// initial size (see RemoteDevice.NewConfReq); each request gets its own transaction id
            /// when it is sent.
            /// </summary>
            internal override OutBuffer GetAsn(RemoteDevice device)
            {
                return device.NewConfReq(
                    ConfServiceChoice.ReadProperty,
                    initialSize: 15,
                    content: this
                );
            }

            public ObjectId ObjectId { get { return _objectId; }}
            public PropertyId PropertyId { get { return _propertyId; }}
            public ArrayIndex ArrayIndex { get { return _arrayIndex; }}
            /// <summary>
            /// A new reference is built from the three fields on every read, so it always matches
            /// the values the constructor stored.
            /// </summary>
            public ObjectPropertyRef ObjectPropertyRef { get {
                return new ObjectPropertyRef(_objectId, _propertyId, _arrayIndex);
            }}

            /// <summary>
            /// Private, so outside code cannot create a Request without going through a constructor
            /// that sets the object and property.
            /// </summary>
            private Request() {}

            /// <summary>
            /// The array index is left at its default value in this constructor, unlike the
            /// explicit ArrayIndex.None used in ReadAccessResult.Result.
            /// </summary>
            public Request(ObjectId objectId, PropertyId prop) {
                _objectId = objectId;
                _propertyId = prop;
            }
            public Request(ObjectId objectId, PropertyId prop, ArrayIndex index) {
                _objectId = objectId;
                _propertyId = prop;
                _arrayIndex = index;
            }

            /// <summary>
            /// All three parts come from the reference, so its array index is used as given, not
            /// left at the default.
            /// </summary>
            public Request(ObjectPropertyRef objPropRef) {
                _objectId = objPropRef.ObjectId;
                _propertyId = objPropRef.PropertyId;
                _arrayIndex = objPropRef.ArrayIndex;
            }

            /// <summary>
            /// Formats the request as its object property reference.
            /// </summary>
            public override string ToString()
            {
                return this.ObjectPropertyRef.ToString();
            }
        }

        /// <summary>
        /// Unlike Request, Ack derives from no service base class and has no GetAsn of its own.
        /// </summary>
        [AsnName("ReadProperty-ACK")]
        public sealed class Ack
        {
            [AsnField(0, "objectIdentifier")]
            private ObjectId _objectId;
            [AsnField(1, "propertyIdentifier")]
            private PropertyId _propertyId;
            [AsnField(2, "propertyArrayIndex")]
            private ArrayIndex _arrayIndex;
            /// <summary>
            /// Every public constructor rejects null before this field is set, so an Ack built in
            /// code always carries a value.
            /// </summary>
            [AsnField(3, "propertyValue")]
            private AnyValue _value;

            public ObjectId ObjectId { get { return _objectId; }}
            public PropertyId PropertyId { get { return _propertyId; }}
            public ArrayIndex ArrayIndex { get { return _arrayIndex; }}
            public ObjectPropertyRef ObjectPropertyRef { get {
                return new ObjectPropertyRef(_objectId, _propertyId, _arrayIndex);
            }}
            public AnyValue Value { get { return _value; }}
            
            private Ack() {}
            /// <summary>
            /// A successful read always has a value, so null is refused here; an error outcome goes
            /// back as Error, not as an Ack.
            /// </summary>
            public Ack(ObjectId objectId, PropertyId prop, AnyValue value) {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }

                _objectId = objectId;
                _propertyId = prop;
                _value = value;
            }
            /// <summary>
            /// This constructor takes the array index from the reference, while the first
            /// constructor leaves it at its default.
            /// </summary>
            public Ack(ObjectPropertyRef objPropRef, AnyValue value) {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }

                _objectId = objPropRef.ObjectId;
                _propertyId = objPropRef.PropertyId;
                _arrayIndex = objPropRef.ArrayIndex;
                _value = value;
            }
            /// <summary>
            /// The same null check runs before any field is assigned, so a rejected call leaves no
            /// half-built Ack.
            /// </summary>
            public Ack(ObjectId objectId, PropertyId prop, ArrayIndex index, AnyValue value) {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }

                _objectId = objectId;
                _propertyId = prop;
                _arrayIndex = index;
                _value = value;
            }
        }

        public sealed class Indication
            : ConfService<Request, Ack, Error>.Indication
        {
            /// <summary>
            /// The constructor is internal, so callers outside the assembly receive an Indication
            /// rather than creating one; it pairs the service point with the incoming request.
            /// </summary>
            internal Indication(ServicePoint servicePoint, ConfRequest request) :
                base(servicePoint, request)
            {}
        }
    }
}
