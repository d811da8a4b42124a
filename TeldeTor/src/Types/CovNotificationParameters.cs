using System;
using TeldeTor.Asn;
using System.Collections.Generic;

namespace TeldeTor.Types
{
    /// <summary>
    /// Class that represents parameters for COV notification services.
    /// </summary>
    public sealed class CovNotificationParameters
    {
        /// <summary>
        /// The field tags 0 to 4 must match the Read calls in the decoding constructor, in the same
        /// order.
        /// </summary>
        [AsnField(0, "subscriberProcessIdentifier")]
        private uint processId;

        [AsnField(1, "initiatingDeviceIdentifier")]
        private DeviceId deviceId;

        [AsnField(2, "monitoredObjectIdentifier")]
        private ObjectId objectId;

        [AsnField(3, "timeRemaining")]
        private uint timeRemaining;

        [AsnField(4, "listOfValues")]
        private IList<PropertyValue> values;

        #region Constructors

        /// <summary>
        /// Fields are read in tag order 0 to 4; each CurrentField assignment names the field in any
        /// decode error.
        /// </summary>
        private CovNotificationParameters(AsnDecoder decoder)
        {
            decoder.CurrentField = "subscriberProcessIdentifier";
            decoder.Read(0, out processId);

            decoder.CurrentField = "initiatingDeviceIdentifier";
            decoder.Read(1, out deviceId);

            decoder.CurrentField = "monitoredObjectIdentifier";
            decoder.Read(2, out objectId);

            decoder.CurrentField = "timeRemaining";
            decoder.Read(3, out timeRemaining);
            // The property exposes time remaining as int, so wire values above Int32.MaxValue are
            // rejected rather than turning negative.
            if (timeRemaining > Int32.MaxValue)
                throw new ValueOutOfRangeException(decoder, timeRemaining);

            decoder.CurrentField = "listOfValues";
            decoder.Read(4, out values);

            // An empty list of values is rejected on decode, matching the same check in the public
            // constructor.
            if (values.Count == 0)
                throw new ValueOutOfRangeException(decoder, values);
        }

        /// <summary>
        /// Used to recognise this type by context tag 0.
        /// </summary>
        private static bool MatchTag(AsnTag tag)
        {
            return tag == 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CovNotificationParameters"/> class.
        /// </summary>
        /// <param name="subscriberProcessId">The subscriber process identifier with which the
        /// notification is associated.</param>
        /// <param name="initiatingDeviceId">The initiating device identifier of the notification.
        /// Constant <see cref="DeviceId.Unknown"/> can be used to specify a device identifier
        /// that is not configured.</param>
        /// <param name="monitoredObjectId">The monitored object identifier</param>
        /// <param name="timeRemaining">The number of seconds remaining before the termination of
        /// the subscription.</param>
        /// <param name="values">The collection of values of the monitored object,
        /// expressed in the form of property identifiers, values, priorities.</param>
        public CovNotificationParameters(int subscriberProcessId,
            DeviceId initiatingDeviceId,
            ObjectId monitoredObjectId,
            int timeRemaining,
            IList<PropertyValue> values)
        {
            // A non-negative check keeps the uint cast lossless and the int getter round-tripping,
            // so 300 stays 300.
            if (timeRemaining < 0)
                throw new ArgumentOutOfRangeException("timeRemaining", timeRemaining, "TimeRemaining cannot be negative.");

            // A null list throws NullReferenceException here, not ArgumentNullException.
            if (values.Count == 0)
                throw new ArgumentOutOfRangeException("values",
                    "The collection of values cannot be empty.");

            processId = (uint)subscriberProcessId;
            deviceId = initiatingDeviceId;
            objectId = monitoredObjectId;
            this.timeRemaining = (uint)timeRemaining;
            // The list is stored by reference, not copied, so later changes by the caller show up
            // in Values.
            this.values = values;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the subscriber process identifier with which the
        /// notification is associated.
        /// </summary>
        public int SubscriberProcessId
        {
            get
            {
                return (int)processId;
            }
        }

        /// <summary>
        /// Gets the initiating device identifier of the notification.
        /// </summary>
        public DeviceId InitiatingDeviceId
        {
            get
            {
                return deviceId;
            }
        }

        /// <summary>
        /// Gets the monitored object identifier for the subscription.
        /// </summary>
        public ObjectId MonitoredObjectId
        {
            get
            {
                return objectId;
            }
        }

        /// <summary>
        /// Gets the time remaining in seconds before the termination of the subscription.
        /// </summary>
        public int TimeRemaining
        {
            get
            {
                return (int)timeRemaining;
            }
        }

        /// <summary>
        /// Gets the collection of values of the monitored object, expressed in the form of
        /// property identifiers, values, priorities.
        /// </summary>
        public IEnumerable<PropertyValue> Values
        {
            get
            {
                return values;
            }
        }

        #endregion
    }
}
