/*
 * Defines the unconfirmed change-of-value notification. Request holds a CovNotificationParameters
 * value built from the subscriber process id, initiating device, monitored object, time remaining
 * and property values, and its properties read straight through to it. Request encodes itself
 * through the NewReq delegate given to GetAsn, using the UnconfCovNotification choice. Indication
 * wraps a received UnconfRequest at a ServicePoint and defines no response method.
 */
using TeldeTor.Asn;
using TeldeTor.Ipc;
using TeldeTor.Services;
using System.Collections.Generic;

namespace TeldeTor.Types
{
    public abstract class UnconfCovNotification
        : UnconfService<UnconfCovNotification.Request>
    {
        protected UnconfCovNotification() {}

        [AsnName("COVNotification-Request")]
        public sealed class Request
            : UnconfService<Request>.Request
        {
            /// <summary>
            /// An unnamed field holding every parameter. The private constructor leaves it null, so
            /// the pass-through properties depend on it having been filled.
            /// </summary>
            [AsnField(null)]
            private CovNotificationParameters parameters;

            internal override OutBuffer GetAsn(NewReq newReq)
            {
                // Size 0: the largest request that fits.
                return newReq(UnconfServiceChoice.UnconfCovNotification, 0, this);
            }

            private Request() {}
            public Request(
                    int subscriberProcessId,
                    DeviceId initiatingDeviceId,
                    ObjectId monitoredObjectId,
                    int timeRemaining,
                    IList<PropertyValue> values) {
                parameters = new CovNotificationParameters(
                    subscriberProcessId,
                    initiatingDeviceId,
                    monitoredObjectId,
                    timeRemaining,
                    values);
            }

            public CovNotificationParameters Parameters { get { return parameters; }}
            public int SubscriberProcessId { get { return parameters.SubscriberProcessId; }}
            public DeviceId InitiatingDeviceId { get { return parameters.InitiatingDeviceId; }}
            public ObjectId MonitoredObjectId { get { return parameters.MonitoredObjectId; }}
            public int TimeRemaining { get{ return parameters.TimeRemaining; }}
            /// <summary>
            /// Exposed as IEnumerable, although the constructor takes an IList.
            /// </summary>
            public IEnumerable<PropertyValue> Values { get { return parameters.Values; }}
        }

        public sealed class Indication
            : UnconfService<Request>.Indication
        {
            internal Indication(ServicePoint servicePoint,UnconfRequest request) :
                base(servicePoint, request) {}
            
        }
    }
}
