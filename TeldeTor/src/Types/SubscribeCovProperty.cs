/*
 * Defines the confirmed service that subscribes to, or cancels, change-of-value reporting for one
 * property of one object, answered with a SimpleAck. Request encodes its fields by hand in
 * AsnSerialize, using context tags 0 to 5. Its decoder constructor reads them back in the same
 * order and rebuilds the flags from which optional tags are present. A request is a cancellation
 * exactly when tag 2 is absent. Lifetime (tag 3) requires tag 2, and a cancellation may not carry
 * a COV increment (tag 5). Indication lets the receiving side answer with a SimpleAck through
 * Response.
 */
using System;
using TeldeTor.Asn;
using TeldeTor.Ipc;
using TeldeTor.Services;

namespace TeldeTor.Types
{
    public abstract class SubscribeCovProperty
        : ConfService<SubscribeCovProperty.Request,
          SimpleAck,
          Error>
    {
        protected SubscribeCovProperty() {}
        
    [AsnName("SubscribeCOVProperty-Request")]
    public sealed class Request
        : ConfService<Request, SimpleAck, Error>.Request
    {

        /// <summary>
        /// Lifetime limits. The constructors accept any non-negative lifetime, including
        /// InfiniteLifetime. The decoder rejects values above MaxLifetime.
        /// </summary>
        public const int InfiniteLifetime = 0;
        public const int MinLifetime = 1;
        public const int MaxLifetime = int.MaxValue;

        /// <summary>
        /// Held as uint to match the unsigned decode. Zero is rejected both by the decoder and by
        /// every public constructor.
        /// </summary>
        private uint processId;
        private ObjectId  objectId;
        private PropertyRef propertyId;
        /// <summary>
        /// Set by the constructors that take no issueConfNotifications, and by the decoder when tag
        /// 2 is missing. When true, issueConfNotifications and lifetime are not encoded.
        /// </summary>
        private bool isCancellation;
        private bool issueConfNotifications;
        /// <summary>
        /// Separates "no lifetime given" from a lifetime of 0, since both leave lifetime at 0.
        /// </summary>
        private bool hasLifetime;
        private uint lifetime;
        /// <summary>
        /// Null means there is no COV increment, so tag 5 is neither written nor read.
        /// </summary>
        private float? covIncrement;

        internal override OutBuffer GetAsn(RemoteDevice device)
        {
            // The initial size passed here is the largest encoded size of the request, the
            // buffer's first size (see RemoteDevice.NewConfReq).
            return device.NewConfReq<Request>(
                ConfServiceChoice.SubscribeCovProperty,
                initialSize: 33,
                content: this
            );
        }

        /// <summary>
        /// Constructors store an int through uint, so this cast returns the same int they were
        /// given.
        /// </summary>
        public int SubscriberProcessId { get { return (int)processId; }}

        public ObjectId MonitoredObjectId { get { return objectId; }}

        public PropertyRef MonitoredPropertyId { get { return propertyId; }}
        /// <summary>
        /// Builds a new ObjectPropertyRef from the stored object and property on each call.
        /// </summary>
        public ObjectPropertyRef MonitoredPropertyRef { get {
            return new ObjectPropertyRef(objectId, propertyId);
        }}

        public bool IsCancellation { get { return isCancellation; }}

        /// <summary>
        /// Throws for a cancellation, because the flag is not part of a cancellation request.
        /// </summary>
        public bool IssueConfNotifications { get {
            if (isCancellation) {
                throw new InvalidOperationException ("SubscribeCovProperty.Request is cancellation.");
            }
            return issueConfNotifications;
        }}

        public bool HasLifetime { get { return hasLifetime; }}

        /// <summary>
        /// Returns 0 when HasLifetime is false. The decoder's MaxLifetime check keeps a decoded
        /// value within int range for this cast; for example, 3000000000 is rejected at decode
        /// instead of turning negative here.
        /// </summary>
        public int Lifetime { get { return (int)lifetime; }}

        public float? CovIncrement { get { return covIncrement; }}

        /// <summary>
        /// Writes fields in tag order 0, 1, 2, 3, 4, 5, because the decoder reads them in that
        /// order. Leaving out tag 2 is what marks a cancellation in the encoding. The cancellation
        /// constructors leave covIncrement null, so their encoding also omits tag 5, which the
        /// decoder would reject on a cancellation.
        /// </summary>
        private void AsnSerialize(AsnEncoder encoder) {
            encoder.Write(0, processId);
            encoder.Write(1, objectId);

            if (!isCancellation) {
                encoder.Write(2,issueConfNotifications);
                if (hasLifetime) {
                    encoder.Write(3,lifetime);
                }
            }
            encoder.Write(4, propertyId);

            if (covIncrement != null) {
                encoder.Write(5, (float) covIncrement);
            }
        }

        /// <summary>
        /// Recognises the start of this request by context tag 0, the first field AsnSerialize
        /// writes.
        /// </summary>
        private static bool MatchTag(AsnTag tag) {
            return (tag == new AsnTag(0));
        }

        /// <summary>
        /// Each CurrentField assignment names the field about to be read. The exceptions thrown
        /// here are given the decoder.
        /// </summary>
        private Request (AsnDecoder decoder)
        {
            decoder.CurrentField = "subscriberProcessIdentifier";
            decoder.Read(0, out processId);
            if (processId == 0) {
                throw new ValueOutOfRangeException(decoder, processId);
            }

            decoder.CurrentField = "monitoredObjectIdentifier";
            decoder.Read(1, out objectId);

            // Peeks without consuming, so the tag 2 and tag 3 reads below still see the tag. Tags
            // 0, 1, 2, 3, 4 give a subscription with a lifetime. Tags 0, 1, 4 give a cancellation.
            // Tags 0, 1, 3, 4 throw.
            AsnTag tag = decoder.PeekTag();
            if (tag == 2) {
                //  optional fields present
                decoder.CurrentField = "issueConfirmedNotifications";
                decoder.Read(2, out issueConfNotifications);

                // Lifetime stays optional even when tag 2 is present; without it, hasLifetime
                // stays false.
                if (decoder.IsCtxTag(3)) {
                    decoder.CurrentField = "lifetime";
                    decoder.Read(3, out lifetime);
                    if (lifetime > MaxLifetime) {
                        throw new ValueOutOfRangeException(decoder, lifetime);
                    }
                    hasLifetime = true;
                }
            } else {
                if (tag == 3) {
                    throw new InconsistentParametersException(decoder,
                        "'lifetime' is used without 'issueConfirmedNotifications'.");
                }
                // is it a cancellation?
                isCancellation = true;
            }

            decoder.CurrentField = "monitoredPropertyIdentifier";
            decoder.Read(4, out propertyId);

            // is there a cov increment
            if (decoder.IsCtxTag(5)) {
                // the cov increment is used when a covNotification is issued
                if (isCancellation) {
                    throw new InconsistentParametersException(decoder,
                        "'covIncrement' is used without 'issueConfirmedNotifications'.");
                }

                // Read into a local first, because the field is a nullable float.
                decoder.CurrentField = "covIncrement";
                float increment;
                decoder.Read(5, out increment);
                covIncrement = increment;
            }
        }

        /// <summary>
        /// Constructors without issueConfNotifications build a cancellation. The ObjectPropertyRef
        /// overloads split the reference into its object and property.
        /// </summary>
        public Request(
                int processId,
                ObjectId objectId,
                PropertyRef propertyId) {
            if (processId == 0) {
                throw new ArgumentOutOfRangeException("processId", "Subscriber Process Identifier cannot be zero.");
            }
            this.processId = (uint)processId;
            this.objectId = objectId;
            this.propertyId = propertyId;
            this.isCancellation = true;
        }
        public Request (int processId, ObjectPropertyRef propertyRef) {
            if (processId == 0) {
                throw new ArgumentOutOfRangeException("processId", "Subscriber Process Identifier cannot be zero.");
            }
            this.processId = (uint)processId;
            this.objectId = propertyRef.ObjectId;
            this.propertyId = propertyRef.PropertyRef;
            this.isCancellation = true;
        }
        
        /// <summary>
        /// A subscription with no lifetime and no COV increment; isCancellation keeps its default
        /// of false.
        /// </summary>
        public Request (int processId,
                ObjectId objectId,
                PropertyRef propertyId,
                bool issueConfNotifications) {
            if (processId == 0) {
                throw new ArgumentOutOfRangeException("processId", "Subscriber Process Identifier cannot be zero.");
            }
            this.processId = (uint)processId;
            this.objectId = objectId;
            this.propertyId = propertyId;
            this.issueConfNotifications = issueConfNotifications;
        }
        public Request (int processId, ObjectPropertyRef propertyRef, bool issueConfNotifications) {
            if (processId == 0) {
                throw new ArgumentOutOfRangeException("processId", "Subscriber Process Identifier cannot be zero.");
            }
            this.processId = (uint)processId;
            this.objectId = propertyRef.ObjectId;
            this.propertyId = propertyRef.PropertyRef;
            this.issueConfNotifications = issueConfNotifications;
        }

        /// <summary>
        /// A lifetime of 0 passes the check and sets hasLifetime, so tag 3 is written with value 0.
        /// Only negative values are rejected before the uint cast.
        /// </summary>
        public Request (int processId,
                ObjectId objectId,
                PropertyRef propertyId,
                bool issueConfNotifications,
                int lifetime) {
            if (processId == 0) {
                throw new ArgumentOutOfRangeException("processId", "Subscriber Process Identifier cannot be zero.");
            }
            if (lifetime < 0) {
                throw new ArgumentOutOfRangeException("lifetime", lifetime, "Lifetime cannot be negative.");
            }
            this.processId = (uint)processId;
            this.objectId = objectId;
            this.propertyId = propertyId;
            this.issueConfNotifications = issueConfNotifications;
            this.hasLifetime = true;
            this.lifetime = (uint)lifetime;
        }
        public Request (int processId,
                ObjectPropertyRef propertyRef,
                bool issueConfNotifications,
                int lifetime) {
            if (processId == 0) {
                throw new ArgumentOutOfRangeException("processId", "Subscriber Process Identifier cannot be zero.");
            }
            if (lifetime < 0) {
                throw new ArgumentOutOfRangeException("lifetime", lifetime, "Lifetime cannot be negative.");
            }
            this.processId = (uint)processId;
            this.objectId = propertyRef.ObjectId;
            this.propertyId = propertyRef.PropertyRef;
            this.issueConfNotifications = issueConfNotifications;
            this.hasLifetime = true;
            this.lifetime = (uint)lifetime;
        }

        /// <summary>
        /// Passing null for covIncrement gives the same request as the overload without it.
        /// </summary>
        public Request (int processId,
                ObjectId objectId,
                PropertyRef propertyId,
                bool issueConfNotifications,
                float? covIncrement) {
            if (processId == 0) {
                throw new ArgumentOutOfRangeException("processId", "Subscriber Process Identifier cannot be zero.");
            }
            this.processId = (uint)processId;
            this.objectId = objectId;
            this.propertyId = propertyId;
            this.issueConfNotifications = issueConfNotifications;
            this.covIncrement = covIncrement;
        }

        public Request (int processId,
                ObjectPropertyRef propertyRef,
                bool issueConfNotifications,
                float? covIncrement) {
            if (processId == 0) {
                throw new ArgumentOutOfRangeException("processId", "Subscriber Process Identifier cannot be zero.");
            }
            this.processId = (uint)processId;
            this.objectId = propertyRef.ObjectId;
            this.propertyId = propertyRef.PropertyRef;
            this.issueConfNotifications = issueConfNotifications;
            this.covIncrement = covIncrement;
        }

        /// <summary>
        /// The full form: lifetime and COV increment together, with the same zero-id and
        /// negative-lifetime checks.
        /// </summary>
        public Request (int processId,
                ObjectId objectId,
                PropertyRef propertyId,
                bool issueConfNotifications,
                int lifetime,
                float? covIncrement) {
            if (processId == 0) {
                throw new ArgumentOutOfRangeException("processId", "Subscriber Process Identifier cannot be zero.");
            }
            if (lifetime < 0) {
                throw new ArgumentOutOfRangeException("lifetime", lifetime, "Lifetime cannot be negative.");
            }
            this.processId = (uint)processId;
            this.objectId = objectId;
            this.propertyId = propertyId;
            this.issueConfNotifications = issueConfNotifications;
            this.hasLifetime = true;
            this.lifetime = (uint)lifetime;
            this.covIncrement = covIncrement;
        }
        public Request (int processId,
                ObjectPropertyRef propertyRef,
                bool issueConfNotifications,
                int lifetime,
                float? covIncrement) {
            if (processId == 0) {
                throw new ArgumentOutOfRangeException("processId", "Subscriber Process Identifier cannot be zero.");
            }
            if (lifetime < 0) {
                throw new ArgumentOutOfRangeException("lifetime", lifetime, "Lifetime cannot be negative.");
            }
            this.processId = (uint)processId;
            this.objectId = propertyRef.ObjectId;
            this.propertyId = propertyRef.PropertyRef;
            this.issueConfNotifications = issueConfNotifications;
            this.hasLifetime = true;
            this.lifetime = (uint)lifetime;
            this.covIncrement = covIncrement;
        }
    }

        public sealed class Indication
            : ConfService<Request, SimpleAck, Error>.Indication
        {
            internal Indication(ServicePoint servicePoint, ConfRequest request) :
                base(servicePoint, request)
            {}

            /// <summary>
            /// Answers with the shared SimpleAck.Value, the acknowledgement type this service
            /// declares.
            /// </summary>
            public void Response() {
                base.Response(SimpleAck.Value);
            }
        }
    }
}
