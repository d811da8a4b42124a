/*
 * Models the SubscribeCOV confirmed service, answered by SimpleAck or Error. A Request holds a
 * subscriber process id, a monitored object, and either cancellation or a notification mode with
 * an optional lifetime. The isCancellation and hasLifetime flags drive both AsnSerialize and the
 * decoder constructor. AsnSerialize writes context fields 0 and 1, then 2 and 3 only when present;
 * the decoder infers cancellation when neither 2 nor 3 follows the object id. The constructor
 * overloads pick the form: two arguments for cancellation, three for no lifetime, four for a
 * lifetime.
 */
using System;
using TeldeTor.Asn;
using TeldeTor.Ipc;
using TeldeTor.Services;

namespace TeldeTor.Types {
    public abstract class SubscribeCov : ConfService<SubscribeCov.Request, SimpleAck, Error> {
        [AsnName("SubscribeCOV-Request")]
        public sealed class Request : ConfService<SubscribeCov.Request, SimpleAck, Error>.Request {
            /// <summary>
            /// Of these constants, only MaxLifetime is checked here, and only during decoding.
            /// </summary>
            public const int InfiniteLifetime = 0;
            public const int MinLifetime = 1;
            public const int MaxLifetime = Int32.MaxValue;

            uint processId;
            ObjectId objectId;
            bool isCancellation;
            bool issueConfNotifications;
            bool hasLifetime;
            /// <summary>
            /// lifetime is capped at Int32.MaxValue on decode and comes from a non-negative int in
            /// the constructor, so the cast in Lifetime keeps its value.
            /// </summary>
            uint lifetime;

            internal override OutBuffer GetAsn(RemoteDevice device) {
                return device.NewConfReq<SubscribeCov.Request>(
                    ConfServiceChoice.SubscribeCov,
                    17,
                    this
                    );
            }

            public int SubscriberProcessId { get { return (int)processId; } }
            public ObjectId MonitoredObjectId { get { return objectId; } }
            public bool IsCancellation { get { return isCancellation; } }

            ///<exception cref="InvalidOperationException">if this is cancellation request.</exception>
            public bool IssueConfNotifications {
                // Throws for a cancellation, because such a request neither encodes nor decodes
                // this flag.
                get {
                    if (isCancellation) {
                        throw new InvalidOperationException("SubscribeCov.Request is cancellation.");
                    }
                    return issueConfNotifications;
                }
            }

            public bool HasLifetime { get { return hasLifetime; } }

            /// <summary>
            /// Returns 0 when HasLifetime is false, which looks the same as InfiniteLifetime, so
            /// check HasLifetime first.
            /// </summary>
            public int Lifetime {
                get {
                    return (int)lifetime;
                }
            }

            /// <summary>
            /// Field 3 is written only inside the branch for field 2. This matches the decoder,
            /// which rejects a lifetime without issueConfirmedNotifications.
            /// </summary>
            void AsnSerialize(AsnEncoder encoder) {
                encoder.Write(0, processId);
                encoder.Write(1, objectId);
                if (!this.isCancellation) {
                    encoder.Write(2, issueConfNotifications);
                    if (hasLifetime) {
                        encoder.Write(3, lifetime);
                    }
                }
            }

            /// <summary>
            /// A request is recognized by comparing its leading tag with 0, the
            /// subscriberProcessIdentifier field.
            /// </summary>
            private static bool MatchTag(AsnTag tag) {
                return tag == 0;
            }

            private Request(AsnDecoder decoder) {
                decoder.CurrentField = "subscriberProcessIdentifier";
                decoder.Read(0, out processId);
                // Process id 0 is rejected here, as the constructors also reject it.
                if (processId == 0) {
                    throw new ValueOutOfRangeException(decoder, processId);
                }
                decoder.CurrentField = "monitoredObjectIdentifier";
                decoder.Read(1, out objectId);
                // After field 1, a tag 2 means a subscription with notifications, a tag 3 is an
                // inconsistency error, and any other tag marks a cancellation.
                AsnTag tag = decoder.PeekTag();
                if (tag == new AsnTag(2)) {
                    decoder.CurrentField = "issueConfirmedNotifications";
                    decoder.Read(2, out issueConfNotifications);
                    if (decoder.IsCtxTag(3)) { 
                        decoder.CurrentField = "lifetime";
                        decoder.Read(3, out lifetime);
                        // Values up to Int32.MaxValue are accepted. For example, 3000000000 throws
                        // ValueOutOfRangeException.
                        if (lifetime > MaxLifetime) {
                            throw new ValueOutOfRangeException(decoder, lifetime);
                        }
                        hasLifetime = true;
                    }
                } else if (tag == new AsnTag(3)) {
                    throw new InconsistentParametersException(decoder, "'lifetime' is used without 'issueConfirmedNotifications'.");
                } else {
                    isCancellation = true;
                }
            }

            /// <summary>
            /// Builds a cancellation, so only fields 0 and 1 are encoded.
            /// </summary>
            public Request(int processId, ObjectId objectId) {
                if (processId == 0) {
                    throw new ArgumentOutOfRangeException("processId", "Subscriber Process Identifier cannot be zero.");
                }
                this.objectId = objectId;
                this.processId = (uint)processId;
                this.isCancellation = true;
            }
            public Request(int processId, ObjectId objectId, bool issueConfNotifications) {
                if (processId == 0) {
                    throw new ArgumentOutOfRangeException("processId", "Subscriber Process Identifier cannot be zero.");
                }
                this.objectId = objectId;
                this.processId = (uint)processId;
                this.issueConfNotifications = issueConfNotifications;
            }
            /// <summary>
            /// Lifetime 0 is accepted and encoded as present. Negative values are rejected, so the
            /// uint cast keeps the value.
            /// </summary>
            public Request(int processId, ObjectId objectId, bool issueConfNotifications, int lifetime) {
                if (processId == 0) {
                    throw new ArgumentOutOfRangeException("processId", "Subscriber Process Identifier cannot be zero.");
                }
                if (lifetime < 0) {
                    throw new ArgumentOutOfRangeException("lifetime", lifetime, "Lifetime cannot be negative.");
                }
                this.objectId = objectId;
                this.processId = (uint)processId;
                this.issueConfNotifications = issueConfNotifications;
                this.hasLifetime = true;
                this.lifetime = (uint)lifetime;
            }
        }

        public sealed class Indication : ConfService<SubscribeCov.Request, SimpleAck, Error>.Indication {
            internal Indication(ServicePoint servicePoint, ConfRequest request) :
                base(servicePoint, request) {
            }
            /// <summary>
            /// Answers the indication with the shared SimpleAck.Value.
            /// </summary>
            public void Response() {
                Response(SimpleAck.Value);
            }
        }

        protected SubscribeCov() { }
    }
}
