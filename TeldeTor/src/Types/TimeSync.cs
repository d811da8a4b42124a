/*
 * Models an unconfirmed time synchronization service carrying one DateTime meant as local time.
 * The request builds its buffer through the NewReq delegate with argument 10 and is recognised by
 * a leading application Date tag. Decoding reads the time as DateTimeKind.Local. The public
 * constructor refuses UTC-kind values, and the Indication wraps received requests.
 */
using System;

namespace TeldeTor.Types
{
    public abstract class TimeSync : Services.UnconfService<TimeSync.Request>
    {
        #region Service types

        [Asn.AsnName("TimeSynchronization-Request")]
        public sealed class Request : Services.UnconfService<Request>.Request
        {
            #region ASN.1 implementation

            internal override Ipc.OutBuffer GetAsn(NewReq newReq)
            {
                return newReq(UnconfServiceChoice.TimeSync, 10, this);
            }


            public DateTime Time { get { return _time; } }


            private Request(Asn.AsnDecoder decoder)
            {
                decoder.Read(out _time, DateTimeKind.Local);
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
                // Only Utc is refused, so both Local and Unspecified kinds are accepted and stored
                // unchanged.
                if (time.Kind == DateTimeKind.Utc)
                    throw new ArgumentException("Local time was expected.");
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

        protected TimeSync() {}
    }
}
