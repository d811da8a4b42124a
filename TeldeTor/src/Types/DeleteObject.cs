/*
 * Models the delete-object confirmed service: a Request carries only the identifier of the object
 * to remove and is encoded under the DeleteObject service choice, while the receiving Indication
 * answers with the shared SimpleAck on success.
 */
using TeldeTor.Services;

namespace TeldeTor.Types
{
    public abstract class DeleteObject : ConfService<DeleteObject.Request, Services.SimpleAck, Error>
    {
        protected DeleteObject() { }

        [Asn.AsnName("DeleteObject-Request")]
        public sealed class Request : ConfService<Request, Services.SimpleAck, Error>.Request
        {
            [Asn.AsnField("objectIdentifier")]
            private ObjectId objectId;

            internal override Ipc.OutBuffer GetAsn(RemoteDevice device)
            {
                return device.NewConfReq(ConfServiceChoice.DeleteObject, 0, this);
            }

            public ObjectId ObjectId { get { return objectId; } }
                            
            private Request() { }

            public Request(ObjectId objectId)
            {
                this.objectId = objectId;
            }

            public override string ToString()
            {
                // Shows only the identifier, so a logged request reads as the object it targets.
                return this.objectId.ToString();
            }
        }
        
        public sealed class Indication : ConfService<Request, Services.SimpleAck, Error>.Indication
        {
            internal Indication(ServicePoint servicePoint, Ipc.ConfRequest request) : base(servicePoint, request) { }

            public void Response()
            {
                // Success carries no data, so the shared SimpleAck.Value is sent.
                Response(Services.SimpleAck.Value);
            }
        }
    }
}
