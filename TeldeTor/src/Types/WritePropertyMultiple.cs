using System;
using System.Collections.Generic;
using TeldeTor.Asn;
using TeldeTor.Ipc;

namespace TeldeTor.Types
{
    /// <summary> "WritePropertyMultiple service" as defined in clause 15.10 of the standard. </summary>
    public abstract class WritePropertyMultiple : Services.ConfService<
        WritePropertyMultiple.Request, Services.SimpleAck, WritePropertyMultipleError>
    {
        /// <summary>
        /// The ASN name ties this request type to the WritePropertyMultiple-Request production, so
        /// renaming the class does not change its encoded identity.
        /// </summary>
        [AsnName("WritePropertyMultiple-Request")]
        public new sealed class Request : Services.ConfService<
            Request, Services.SimpleAck, WritePropertyMultipleError>.Request
        {
            /// <summary>
            /// The encoder reads this field through its AsnField attribute, so it must stay a field
            /// with this name and must not be turned into a property.
            /// </summary>
            [AsnField("listOfWriteAccessSpecifications")]
            IEnumerable<WriteAccessSpecification> writeAccessSpecs;

            /// <summary>
            /// Both the service choice and this instance are passed to the device, which builds the
            /// outgoing confirmed request buffer.
            /// </summary>
            internal override OutBuffer GetAsn(RemoteDevice device)
            {
                return device.NewConfReq<Request>(ConfServiceChoice.WritePropertyMultiple, 0, this);
            }

            /// <summary>
            /// The sequence is exposed exactly as the caller supplied it; a caller that mutates its
            /// collection after construction changes what gets written.
            /// </summary>
            public IEnumerable<WriteAccessSpecification> WriteAccessSpecs { get { return writeAccessSpecs; } }

            /// <summary>
            /// A parameterless private constructor gives the decoder a way to create an empty
            /// request before filling the field.
            /// </summary>
            Request() { }

            /// <summary>
            /// A null list is rejected here, but an empty list is accepted and passed on unchanged.
            /// </summary>
            public Request(IEnumerable<WriteAccessSpecification> writeAccessSpecs)
            {
                if (writeAccessSpecs == null)
                    throw new ArgumentNullException("writeAccessSpecs");
                this.writeAccessSpecs = writeAccessSpecs;
            }

            /// <summary>
            /// With params, a call with no arguments yields an empty array rather than null, so the
            /// null check only catches an explicit null array.
            /// </summary>
            public Request(params WriteAccessSpecification[] writeAccessSpecs)
            {
                if (writeAccessSpecs == null)
                    throw new ArgumentNullException("writeAccessSpecs");
                this.writeAccessSpecs = writeAccessSpecs;
            }
        }

        /// <summary> This class defines WritePropertyMultiple-Error object as it defined in clause 15.11.5.1.1
        /// of the standard. The only difference is that the "ErrorClass" and
        /// "ErrorCode" parameters are combined into the enumerable type, namely
        /// object of <seealso cref="Types.Error"/> class. </summary>
        [Obsolete("WritePropertyMultiple.Error is deprecated, please use WritePropertyMultipleError instead.")]
        [AsnName("WritePropertyMultiple-Error")]
        public sealed class Error : IErrorType
        {
            /// <summary>
            /// Context tag 0 must stay on the error type and tag 1 on the failed reference, because
            /// the encoding relies on this order.
            /// </summary>
            [AsnField(0, "errorType")]
            Types.Error _errorType;
            [AsnField(1, "firstFailedWriteAttempt")]
            ObjectPropertyRef _firstFailed;

            public Types.Error ErrorType { get { return _errorType; } }
            public ObjectPropertyRef FirstFailed { get { return _firstFailed; } }

            Error() { }

            /// <summary>
            /// Existing callers that expect the deprecated type can still receive a
            /// WritePropertyMultipleError, with both fields copied across.
            /// </summary>
            public static implicit operator Error(WritePropertyMultipleError error)
            {
                return new Error(error.ErrorType, error.FirstFailed);
            }

            /// <summary> Construct from parameters. </summary>
            /// <param name="errorType"> Error class and code. </param>
            /// <param name="firstFailed"> The first property reference for which the server was known to be
            /// unsuccessful in the attempt to perform the write operation. The listing order is defined by the field
            /// listOfWriteAccessSpecifications parameter for the WritePropertyMultiple-Request. </param>
            public Error(Types.Error errorType, ObjectPropertyRef firstFailed)
            {
                _errorType = errorType;
                _firstFailed = firstFailed;
            }
        }

        /// <summary>
        /// The server side of the service, raised for an incoming WritePropertyMultiple request.
        /// </summary>
        public new sealed class Indication : Services.ConfService<
            Request, Services.SimpleAck, WritePropertyMultipleError>.Indication
        {
            /// <summary>
            /// Only the library creates indications, from the service point and the request data
            /// supplied by the driver.
            /// </summary>
            internal Indication(ServicePoint servicePoint, ConfRequest request)
                : base(servicePoint, request)
            {
            }

            /// <summary>
            /// Success has no payload, so the reply is always the shared SimpleAck value.
            /// </summary>
            public void Response()
            {
                base.Response(Services.SimpleAck.Value);
            }
        }
    }
}
