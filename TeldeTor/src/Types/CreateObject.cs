/*
 * Models a create-object confirmed service. A client builds a Request that names either an object
 * type alone or a full object identifier, optionally with initial property values, and GetAsn
 * hands it to the remote device to be encoded as a CreateObject confirmed request. The nested
 * ObjectSpec choice holds the two naming forms, and each form writes its own context tag when
 * serialized. On the receiving side an Indication answers with an Ack carrying the created
 * object's identifier, or with a CreateObjectError.
 */
using System;
using System.Collections.Generic;
using TeldeTor.Asn;
using TeldeTor.Services;

namespace TeldeTor.Types
{
    public abstract class CreateObject : ConfService<CreateObject.Request, CreateObject.Ack, CreateObjectError>
    {
        protected CreateObject() { }

        [AsnName("CreateObject-Request")]
        public sealed class Request : ConfService<Request, Ack, CreateObjectError>.Request
        {
            /// <summary>
            /// Every public constructor sets this to one of the two ObjectSpec forms, and the
            /// ObjectType, ObjectId and HasInstanceNumber properties read through it.
            /// </summary>
            [AsnField(0, "objectSpecifier")]
            private ObjectSpec objectSpec;

            /// <summary>
            /// Optional on the wire. The constructors that take no values leave it null, so
            /// InitialValues can return null and callers must check for that.
            /// </summary>
            [AsnField(1, "listOfInitialValues", Optional = true)]
            private IEnumerable<PropertyValue> values;

            internal override Ipc.OutBuffer GetAsn(RemoteDevice device)
            {
                // Passes this request to the device, which builds the outbound buffer under the
                // CreateObject service choice.
                return device.NewConfReq(ConfServiceChoice.CreateObject, 0, this);
            }

            public ObjectType ObjectType { get { return objectSpec.ObjectType; } }
            public ObjectId ObjectId { get { return objectSpec.ObjectId; } }
            /// <summary>
            /// True only for the identifier form. For the type-only form, ObjectId reports the
            /// unspecified instance number rather than a real one.
            /// </summary>
            public bool HasInstanceNumber { get { return objectSpec.HasInstanceNumber; } }
            public IEnumerable<PropertyValue> InitialValues { get { return values; } }

            private Request() { }

            public Request(ObjectType objectType)
            {
                this.objectSpec = ObjectSpec.New(objectType);
            }

            public Request(ObjectType objectType, IEnumerable<PropertyValue> values)
            {
                // Null is rejected so that the overloads taking values always give a present list;
                // the type-only constructor is the way to leave the list out.
                if(values == null)
                    throw new ArgumentNullException("values");
                
                this.objectSpec = ObjectSpec.New(objectType);
                // The sequence is stored as given and not copied, so a lazy or mutable sequence is
                // read whenever InitialValues is enumerated.
                this.values = values;
            }

            /// <summary>
            /// When the caller passes an existing array, that same array is stored, so later
            /// changes to it show through InitialValues.
            /// </summary>
            public Request(ObjectType objectType, params PropertyValue[] values)
            {
                if(values == null)
                    throw new ArgumentNullException("values");

                this.objectSpec = ObjectSpec.New(objectType);
                this.values = values;
            }

            public Request(ObjectId objectId)
            {
                this.objectSpec = ObjectSpec.New(objectId);
            }

            public Request(ObjectId objectId, IEnumerable<PropertyValue> values)
            {
                if(values == null)
                    throw new ArgumentNullException("values");

                this.objectSpec = ObjectSpec.New(objectId);
                this.values = values;
            }

            public Request(ObjectId objectId, params PropertyValue[] values)
            {
                if(values == null)
                    throw new ArgumentNullException("values");

                this.objectSpec = ObjectSpec.New(objectId);
                this.values = values;
            }
        }

        /// <summary>
        /// A two-way choice between naming the new object by type alone or by full identifier. New
        /// picks the subclass by overload, and each subclass's AsnField tag (0 or 1) matches the
        /// tag it writes in AsnSerialize.
        /// </summary>
        abstract class ObjectSpec : Choice, Asn.IAsnSerializable
        {
            public abstract ObjectType ObjectType { get; }
            public abstract ObjectId ObjectId { get; }
            public abstract bool HasInstanceNumber { get; }

            public abstract void AsnSerialize(AsnEncoder encoder);

            public static ObjectSpec New(ObjectType type)
            {
                return new ObjectTypeSpec(type);
            }

            public static ObjectSpec New(ObjectId id)
            {
                return new ObjectIdSpec(id);
            }

            protected ObjectSpec() { }

            [AsnField(0, "objectType")]
            sealed class ObjectTypeSpec : ObjectSpec
            {
                ObjectType value;

                public ObjectTypeSpec(ObjectType type)
                {
                    this.value = type;
                }

                public override ObjectType ObjectType { get { return value; } }
                /// <summary>
                /// Builds an identifier from the type with DeviceId.UnspecifiedInstanceNumber (2^22
                /// - 1) as the instance, because this form names no instance.
                /// </summary>
                public override ObjectId ObjectId { get { return new ObjectId(value, DeviceId.UnspecifiedInstanceNumber); } }
                public override bool HasInstanceNumber { get { return false; } }

                public override void AsnSerialize(AsnEncoder encoder)
                {
                    // Writes context tag 0 for this choice alternative; it must stay in step with
                    // the AsnField(0) on the class.
                    encoder.Write(0, ObjectType);
                }

                public override string ToString()
                {
                    return "{ objectType: " + ObjectType + " }";
                }
            }

            [AsnField(1, "objectId")]
            sealed class ObjectIdSpec : ObjectSpec
            {
                ObjectId value;
                
                public ObjectIdSpec(ObjectId id)
                {
                    this.value = id;
                }

                public override ObjectType ObjectType { get { return value.ObjectType; } }
                public override ObjectId ObjectId { get { return value; } }
                public override bool HasInstanceNumber { get { return true; } }

                public override void AsnSerialize(AsnEncoder encoder)
                {
                    // Writes context tag 1 with the full identifier; it must match the AsnField(1)
                    // on the class.
                    encoder.Write(1, value);
                }

                public override string ToString()
                {
                    return "{ objectId: " + value + " }";
                }
            }
        }

        /// <summary>
        /// Carries the full identifier reported for the created object; for a request made by type
        /// alone, this is where a concrete instance number appears.
        /// </summary>
        [AsnName("CreateObject-ACK")]
        public sealed class Ack
        {
            [AsnField("objectIdentifier")]
            private ObjectId objectId;

            public ObjectId ObjectId { get { return objectId; } }

            Ack() { }

            public Ack(ObjectId objectId)
            {
                this.objectId = objectId;
            }
        }

        /// <summary>
        /// The server-side handle for a received request. Each method wraps its arguments in an Ack
        /// or a CreateObjectError and passes the result to the base Response or Error overload.
        /// </summary>
        public sealed class Indication : ConfService<Request, Ack, CreateObjectError>.Indication
        {
            internal Indication(ServicePoint servicePoint, Ipc.ConfRequest request) : base(servicePoint, request) { }

            public void Response(ObjectId objectId)
            {
                Response(new Ack(objectId));
            }
            
            public void Error(Error errorType)
            {
                Error(new CreateObjectError(errorType));
            }

            public void Error(Error errorType, int firstFailed)
            {
                // Unlike the single-argument overload, this one also passes firstFailed into the
                // CreateObjectError along with the error type.
                Error(new CreateObjectError(errorType, firstFailed));
            }
        }
    }
}
