/*
 * Groups the message types of the confirmed multiple-property read service. Request lists the read
 * access specifications, Ack lists the read access results, and Indication wraps an incoming
 * request at a ServicePoint. Request turns itself into an outgoing buffer by calling
 * RemoteDevice.NewConfReq with the ReadPropertyMultiple choice, passing itself as the content to
 * encode. Each list type refuses a null list in its public constructors but accepts an empty one.
 */
using System;
using System.Collections.Generic;
using TeldeTor.Asn;
using TeldeTor.Ipc;
using TeldeTor.Services;

namespace TeldeTor.Types
{
    /// <summary>
    /// Abstract with a protected constructor, so it serves only as a container for the nested types
    /// and as the service's type arguments.
    /// </summary>
    public abstract class ReadPropertyMultiple
        : ConfService<ReadPropertyMultiple.Request,
          ReadPropertyMultiple.Ack,
          Error>
    {
        //  Empty constructor
        protected ReadPropertyMultiple() {}

        [AsnName("ReadPropertyMultiple-Request")]
        public sealed class Request
            : ConfService<Request,Ack,Error>.Request
        {
            /// <summary>
            /// A field with no tag, named listOfReadAccessSpecs. The params constructor stores the
            /// caller's array itself rather than a copy.
            /// </summary>
            [AsnField("listOfReadAccessSpecs")]
            private IEnumerable<ReadAccessSpecification> readAccessSpecs;

            internal override OutBuffer GetAsn(RemoteDevice device)
            {
                // Size 0 (unknown) leaves the initial buffer size to NewConfReq's default.
                return device.NewConfReq (
                    ConfServiceChoice.ReadPropertyMultiple,
                    0,
                    this
                );
            }

            public IEnumerable<ReadAccessSpecification> ReadAccessSpecs {
                get { return readAccessSpecs; }
            }

            private Request() {}
            public Request (IEnumerable<ReadAccessSpecification> readAccessSpecs) {
                if (readAccessSpecs == null) {
                    throw new ArgumentNullException("readAccessSpecs");
                }
                this.readAccessSpecs = readAccessSpecs;
            }

            public Request (params ReadAccessSpecification[] readAccessSpecs) {
                if (readAccessSpecs == null) {
                    throw new ArgumentNullException("readAccessSpecs");
                }
                this.readAccessSpecs = readAccessSpecs;
            }
        }

        [AsnName("ReadPropertyMultiple-ACK")]
        public sealed class Ack
        {
            /// <summary>
            /// The Ack's public constructors refuse a null list, and its params form keeps the
            /// caller's array as given.
            /// </summary>
            [AsnField("listOfReadAccessResults")]
            private IEnumerable<ReadAccessResult> readAccessResults;

            public IEnumerable<ReadAccessResult> ReadAccessResults {
                get { return readAccessResults; }
            }

            private Ack() {}
            public Ack (IEnumerable<ReadAccessResult> readAccessResults) {
                if (readAccessResults == null) {
                    throw new ArgumentNullException("readAccessResults");
                }
                this.readAccessResults = readAccessResults;
            }

            public Ack (params ReadAccessResult[] readAccessResults) {
                if (readAccessResults == null) {
                    throw new ArgumentNullException("readAccessResults");
                }
                this.readAccessResults = readAccessResults;
            }
        }

        /// <summary>
        /// Built internally from a ServicePoint and the received ConfRequest; the only member shown
        /// is this constructor passing both to the base.
        /// </summary>
        public sealed class Indication
            : ConfService<Request, Ack, Error>.Indication
        {
            internal Indication(ServicePoint servicePoint, ConfRequest request) :
                base(servicePoint, request)
            {}
        }
    }
}
