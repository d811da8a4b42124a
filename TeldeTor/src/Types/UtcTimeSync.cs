/*
 * Models an unconfirmed UTC time synchronization service carrying one DateTime meant as UTC. The
 * request builds its buffer through NewReq with argument 10 and is recognised by a leading
 * application Date tag. Decoding reads the time as DateTimeKind.Utc. The public constructor
 * refuses Local-kind values, and the Indication wraps received requests.
 */
using System;

namespace TeldeTor.Types
{
    public abstract class UtcTimeSync : Services.UnconfService<UtcTimeSync.Request>
    {
        #region Service types

        [Asn.AsnName("UTCTimeSynchronization-Request")]
        public sealed class Request : Services.UnconfService<Request>.Request
        {
            #region ASN.1 impementation

            internal override Ipc.OutBuffer GetAsn(NewReq newReq)
            {
                return newReq(UnconfServiceChoice.UtcTimeSync, 10, this);
            }


            public DateTime Time { get { return _time; } }


            private Request(Asn.AsnDecoder decoder)
            {
                decoder.Read(out _time, DateTimeKind.Utc);
            }


            private static bool MatchTag(Asn.AsnTag tag)
            {
                return tag == Asn.AppTag.Date;
            }

            #endregion


            [Asn.AsnField("time")]
            private DateTime _time;


            public Request(DateTime time)
            {
                // Only Local is refused, so both Utc and Unspecified kinds are accepted and stored
                // unchanged.
                if (time.Kind == DateTimeKind.Local)
                    throw new ArgumentException("UTC time was expected.");
                _time = time;
            }
        }


        public sealed class Indication : Services.UnconfService<Request>.Indication
        {
            internal Indication(ServicePoint servicePoint,
                                Ipc.UnconfRequest request)
                : base(servicePoint, request) {}
        }

        #endregion

        protected UtcTimeSync() {}
    }
}
