/*
 * Defines the RemoveListElement confirmed service on top of ChangeList. Its Request differs from
 * the shared list-change request only in GetAsn, which builds the outgoing request with
 * ConfServiceChoice.RemoveListElement and passes 0 as the second argument. Indication adds nothing
 * to its base.
 */
using TeldeTor.Asn;
using TeldeTor.Ipc;
using TeldeTor.Services;

namespace TeldeTor.Types {
    public abstract class RemoveListElement : ChangeList<RemoveListElement.Request> {
        [AsnName("RemoveListElement-Request")]
        public sealed class Request : ChangeList<RemoveListElement.Request>.Request {
            internal override OutBuffer GetAsn(RemoteDevice device) {
                return device.NewConfReq<RemoveListElement.Request>(
                    ConfServiceChoice.RemoveListElement, 0,
                    this
                    );
            }
            /// <summary>
            /// The decoder constructor leaves the whole decode to the base request.
            /// </summary>
            private Request(AsnDecoder decoder) : base(decoder) { }
            public Request(ObjectId objectId, PropertyId propertyId, AnyValue elements)
                : base(objectId, propertyId, elements) { }
            public Request(ObjectId objectId, PropertyId propertyId, ArrayIndex index, AnyValue elements)
                : base(objectId, propertyId, index, elements) { }
            public Request(ObjectPropertyRef objPropRef, AnyValue elements)
                : base(objPropRef, elements) { }
        }

        public sealed class Indication : ChangeList<RemoveListElement.Request>.Indication {
            internal Indication(ServicePoint servicePoint, ConfRequest request) :
                base(servicePoint, request) {
            }
        }

        /// <summary>
        /// The outer class is abstract with a protected constructor and no members of its own, so
        /// it only groups Request and Indication.
        /// </summary>
        protected RemoveListElement() { }
    }
}
