/*
 * Models the confirmed write-property service. A request names an object, a property, an optional
 * array index, the value to write and an optional priority, and the reply is a simple
 * acknowledgement or an Error. The Request hands itself to the remote device's NewConfReq with
 * argument 0, and its fields carry context tags 0 to 4. Every constructor rejects a null value.
 * Constructors without an index or a priority leave those fields at their default values. For the
 * priority that default is None, which WritePriority does not serialize. The Indication answers
 * with a simple acknowledgement.
 */
using System;
using TeldeTor.Asn;

namespace TeldeTor.Types
{

    public abstract class WriteProperty
        : Services.ConfService<WriteProperty.Request, Services.SimpleAck, Error>
    {
        #region Service Types


        [Asn.AsnName("WriteProperty-Request")]
        public sealed class Request
            : Services.ConfService<
                WriteProperty.Request, Services.SimpleAck, Error>.Request
        {
            #region ASN.1 implementation


            internal override Ipc.OutBuffer GetAsn(RemoteDevice device)
            {
                return device.NewConfReq(ConfServiceChoice.WriteProperty, 0, this);
            }


            public ObjectId ObjectId
            {
                get { return _objectId; }
            }


            public PropertyId PropertyId
            {
                get { return _propertyId; }
            }


            public ArrayIndex ArrayIndex
            {
                get { return _arrayIndex; }
            }


            /// <summary>
            /// Builds a new ObjectPropertyRef from the stored object, property and index on every
            /// read.
            /// </summary>
            public ObjectPropertyRef ObjectPropertyRef
            {
                get { return new ObjectPropertyRef(_objectId, _propertyId, _arrayIndex); }
            }


            public AnyValue Value
            {
                get { return _value; }
            }


            public WritePriority Priority
            {
                get { return _priority; }
            }


            private Request()
            {}


            #endregion

            [Asn.AsnField(0, "objectIdentifier")]
            private ObjectId _objectId;


            [Asn.AsnField(1, "propertyIdentifier")]
            private PropertyId _propertyId;


            [Asn.AsnField(2, "propertyArrayIndex")]
            private ArrayIndex _arrayIndex;


            /// <summary>
            /// Required value; every public constructor refuses null here.
            /// </summary>
            [Asn.AsnField(3, "propertyValue")]
            private AnyValue _value;


            /// <summary>
            /// Defaults to None when no priority is given, and nothing is written for None.
            /// </summary>
            [Asn.AsnField(4, "priority")]
            private WritePriority _priority;


            /// <summary>
            /// Index and priority keep their default values.
            /// </summary>
            public Request(ObjectId objectId, PropertyId prop, AnyValue value)
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                this._objectId = objectId;
                this._propertyId = prop;
                this._value = value;
            }


            /// <summary>
            /// Copies the object, property and index from the reference; the priority stays None.
            /// </summary>
            public Request(ObjectPropertyRef objPropRef, AnyValue value)
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                this._objectId = objPropRef.ObjectId;
                this._propertyId = objPropRef.PropertyId;
                this._arrayIndex = objPropRef.ArrayIndex;
                this._value = value;
            }


            public Request(
                ObjectId objectId, PropertyId prop, ArrayIndex index, AnyValue value)
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                this._objectId = objectId;
                this._propertyId = prop;
                this._arrayIndex = index;
                this._value = value;
            }


            /// <summary>
            /// Same as the three-argument form, but the caller's priority is stored; the index
            /// stays at its default value.
            /// </summary>
            public Request(
                ObjectId objectId, PropertyId prop, AnyValue value, WritePriority priority)
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                this._objectId = objectId;
                this._propertyId = prop;
                this._value = value;
                this._priority = priority;
            }


            public Request(
                ObjectId objectId, PropertyId prop, ArrayIndex index, AnyValue value,
                WritePriority priority)
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                this._objectId = objectId;
                this._propertyId = prop;
                this._arrayIndex = index;
                this._value = value;
                this._priority = priority;
            }


            public Request(ObjectPropertyRef objPropRef, AnyValue value, WritePriority priority)
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                this._objectId = objPropRef.ObjectId;
                this._propertyId = objPropRef.PropertyId;
                this._arrayIndex = objPropRef.ArrayIndex;
                this._value = value;
                this._priority = priority;
            }


            /// <summary>
            /// Takes the property, index, value and priority from propertyValue, so only the object
            /// identifier comes from the caller separately.
            /// </summary>
            public Request(ObjectId objectId, PropertyValue propertyValue)
            {
                if (propertyValue == null)
                    throw new ArgumentNullException("propertyValue");

                _objectId = objectId;
                _propertyId = propertyValue.PropertyId;
                _arrayIndex = propertyValue.ArrayIndex;
                _value = propertyValue.Value;
                _priority = propertyValue.Priority;
            }

        }


        public sealed class Indication
            : Services.ConfService<
                WriteProperty.Request, Services.SimpleAck, Error>.Indication
        {
            internal Indication(ServicePoint servicePoint,
                                Ipc.ConfRequest request)
                : base(servicePoint, request) {}


            /// <summary>
            /// Replies with the SimpleAck.Value acknowledgement, since a write returns no data.
            /// </summary>
            public void Response()
            {
                base.Response(Services.SimpleAck.Value);
            }
        }

        #endregion

        protected WriteProperty() {}

    }
}
