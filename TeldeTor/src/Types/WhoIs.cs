/*
 * Models an unconfirmed who-is request, optionally limited to a device instance range. The request
 * builds its buffer through NewReq with argument 8. The parameterless constructor leaves the
 * optional range at its default, and the other constructors set it. The Indication wraps received
 * requests.
 */
namespace TeldeTor.Types
{
    public abstract class WhoIs : Services.UnconfService<WhoIs.Request>
    {

        #region Service types

        [Asn.AsnName("Who-Is-Request")]
        public sealed class Request : Services.UnconfService<Request>.Request
        {
            internal override Ipc.OutBuffer GetAsn(NewReq newReq)
            {
                return newReq(UnconfServiceChoice.WhoIs, 8, this);
            }


            public DeviceInstanceRange DeviceInstanceRange
            {
                get { return devInstRange; }
            }


            /// <summary>
            /// Optional field; the parameterless constructor leaves it at its default value.
            /// </summary>
            [Asn.AsnField(null, Optional = true)]
            private DeviceInstanceRange devInstRange;


            public Request() {}


            public Request(int lowLimit, int highLimit)
            {
                devInstRange = new DeviceInstanceRange(lowLimit, highLimit);
            }


            public Request(DeviceInstanceRange devInstRange)
            {
                this.devInstRange = devInstRange;
            }
        }


        public sealed class Indication : Services.UnconfService<Request>.Indication
        {
            internal Indication(ServicePoint servicePoint,
                                Ipc.UnconfRequest request)
                : base(servicePoint, request) {}
        }

        #endregion

        protected WhoIs() {}
    }
}
