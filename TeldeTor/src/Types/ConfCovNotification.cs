using System;
using TeldeTor.Asn;
using TeldeTor.Services;
using TeldeTor.Ipc;

namespace TeldeTor.Types
{
    /// <summary>
    /// An confirmed COV notification.
    /// </summary>
    public abstract class ConfCovNotification
        : ConfService<ConfCovNotification.Request, SimpleAck, Error>
    {
        #region ConfCovNotification.Request

        /// <summary>Represents a ConfirmedCOVNotification-Request.</summary>
        [AsnName("ConfirmedCOVNotification-Request")]
        public sealed class Request : ConfService<ConfCovNotification.Request, SimpleAck, Error>.Request
        {
            /// <summary>
            /// The only encoded field; every property of the request reads through to it.
            /// </summary>
            [AsnField(null)]
            private CovNotificationParameters parameters;

            internal override OutBuffer GetAsn(RemoteDevice device)
            {
                // The request is encoded as a confirmed service using the ConfCovNotification
                // service choice.
                return device.NewConfReq<Request>(ConfServiceChoice.ConfCovNotification,
                    0,
                    this);
            }

            /// <summary>
            /// Parameterless constructor reserved for decoding; the parameters field is filled by
            /// the decoder.
            /// </summary>
            private Request() { }

            /// <summary>
            /// Creates a request that represents a confirmed COV notification.
            /// </summary>
            /// <param name="subscriberProcessId">the subscriber process identifier with which the
            /// notification is associated.  Must be non-zero.</param>
            /// <param name="initiatingDeviceId">the initiating device identifier of the notification.
            /// Constant <see cref="DeviceId.Unknown"/> can be used to specify a device identifier
            /// that is not configured.</param>
            /// <param name="monitoredObjectId">the object identifier of the monitored object.</param>
            /// <param name="timeRemaining">the number of seconds remaining before the termination of
            /// the subscription.  Must not be negative.</param>
            /// <param name="values">the collection of values of the monitored object,
            /// expressed in the form of property identifiers, values, priorities.  This collection must not
            /// be empty.</param>
            /// <remarks>
            /// A confirmed COV notification is identical to an unconfirmed COV notification except
            /// that it is confirmed.
            /// </remarks>
            public Request(int subscriberProcessId,
                DeviceId initiatingDeviceId,
                ObjectId monitoredObjectId,
                int timeRemaining,
                System.Collections.Generic.IList<PropertyValue> values)
            {
                // Zero is rejected only here, not in CovNotificationParameters, so a zero process
                // id can still appear in parameters built directly or received off the wire.
                if (subscriberProcessId == 0)
                    throw new ArgumentOutOfRangeException("subscriberProcessId", "Subscriber Process Identifier cannot be zero.");

                // Further checks on timeRemaining and on values are made by the parameters
                // constructor, so a negative time or an empty list throws from there.
                parameters = new CovNotificationParameters(subscriberProcessId,
                    initiatingDeviceId, monitoredObjectId, timeRemaining, values);
            }

            /// <summary>
            /// Gets the additional required parameters needed for the service request.
            /// </summary>
            public CovNotificationParameters Parameters
            {
                get
                {
                    return parameters;
                }
            }

            /// <summary>
            /// Gets the subscriber process identifier with which the
            /// notification is associated.
            /// </summary>
            public int SubscriberProcessId
            {
                get
                {
                    return parameters.SubscriberProcessId;
                }
            }

            /// <summary>
            /// Gets the initiating device identifier of the notification.
            /// </summary>
            public DeviceId InitiatingDeviceId
            {
                get
                {
                    return parameters.InitiatingDeviceId;
                }
            }

            /// <summary>
            /// Gets the monitored object identifier.
            /// </summary>
            public ObjectId MonitoredObjectId
            {
                get
                {
                    return parameters.MonitoredObjectId;
                }
            }

            /// <summary>
            /// Gets the time remaining in seconds before the termination of the subscription.
            /// </summary>
            public int TimeRemaining
            {
                get
                {
                    return parameters.TimeRemaining;
                }
            }

            /// <summary>
            /// Gets the collection of values of the monitored object, expressed in the form of
            /// property identifiers, values, priorities.
            /// </summary>
            public System.Collections.Generic.IEnumerable<PropertyValue> Values
            {
                get
                {
                    return parameters.Values;
                }
            }
        }

        #endregion

        #region ConfCovNotification.Indication

        /// <summary>Represents an indication of a confirmed COV notification.</summary>
        public sealed class Indication
            : ConfService<ConfCovNotification.Request, SimpleAck, Error>.Indication
        {
            /// <summary>
            /// Created internally when a request arrives at a service point; callers answer it
            /// through Response.
            /// </summary>
            internal Indication(ServicePoint servicePoint, ConfRequest request)
                : base(servicePoint, request)
            {
            }

            /// <summary>
            /// Responds affirmatively to cause an transmission of a SimpleACK.
            /// </summary>
            /// <remarks>
            /// This method causes a Simple ACK-PDU service response to be sent.
            /// </remarks>
            public void Response()
            {
                // The affirmative answer carries no data, so the shared SimpleAck value is sent.
                Response(SimpleAck.Value);
            }
        }

        #endregion
    }
}
