using System;
using System.Text;
using TeldeTor.Asn;

namespace TeldeTor.Types
{
    /// <summary>
    /// Represents a COV subscription of a recipient process for a monitored object property.
    /// </summary>
    [AsnName("BACnetCOVSubscription")]
    public sealed class CovSubscription
    {
        /// <summary>
        /// Tags 0 to 3 are always read; tag 4 is optional and is read only when present.
        /// </summary>
        [AsnField(0, "recipient")]
        private RecipientProcess _recipient;

        [AsnField(1, "monitoredPropertyReference")]
        private ObjectPropertyRef _monitoredPropRef;

        [AsnField(2, "issueConfirmedNotifications")]
        private Boolean _issueConfNotifications;

        [AsnField(3, "timeRemaining")]
        private uint _timeRemaining;

        [AsnField(4, "covIncrement", Optional = true)]
        private Nullable<Single> _covIncrement;

        /// <summary>
        /// Gets the recipient process of the subscription.
        /// </summary>
        public RecipientProcess Recipient 
        {
            get
            {
                return _recipient;
            }
        }

        /// <summary>
        /// Gets the monitored object id and property id of the subscription.
        /// </summary>
        public ObjectPropertyRef MonitoredPropertyRef 
        {
            get
            {
                return _monitoredPropRef;
            }
        }

        /// <summary>
        /// Gets whether this subscription represents a request for confirmed COV
        /// subscription.
        /// </summary>
        public bool IssueConfNotifications
        { 
            get
            {
                return _issueConfNotifications;
            }
        }

        /// <summary>
        /// Gets the time in seconds remaining for this COV subscription.
        /// </summary>
        public int TimeRemaining
        {
            get 
            {
                return (int)_timeRemaining; 
            }
        }

        /// <summary>
        /// Gets the increment to be consider COV notification radix value.
        /// </summary>
        public Nullable<Single> CovIncrement
        { 
            get
            {
                return _covIncrement;
            }
        }

        #region Constructors

        private CovSubscription(AsnDecoder decoder)
        {
            decoder.CurrentField = "recipient";
            decoder.Read(0, out _recipient);

            decoder.CurrentField = "monitoredPropertyReference";
            decoder.Read(1, out _monitoredPropRef);

            decoder.CurrentField = "issueConfirmedNotifications";
            decoder.Read(2, out _issueConfNotifications);

            decoder.CurrentField = "timeRemaining";
            decoder.Read(3, out _timeRemaining);
            // Rejected so the int TimeRemaining getter can never return a negative number.
            if (_timeRemaining > Int32.MaxValue)
                throw new ValueOutOfRangeException(decoder, _timeRemaining);

            // covIncrement is optional: if the next item does not carry context tag 4,
            // _covIncrement stays null.
            if (decoder.IsCtxTag(4))
            {
                decoder.CurrentField = "covIncrement";
                Single value;
                decoder.Read(4, out value);
                _covIncrement = value;
            }
        }

        /// <summary>
        /// Used to recognise this type by context tag 0.
        /// </summary>
        private static bool MatchTag(AsnTag tag)
        {
            return tag == 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CovSubscription"/> class.
        /// </summary>
        /// <param name="recipient">Recipient process destination for the COV notification.</param>
        /// <param name="monitoredPropRef">Object property reference to apply for COV notification
        /// check.</param>
        /// <param name="issueConfNotifications">Specifies whether this subscription is for confirmed
        /// notifications.</param>
        /// <param name="timeRemaining">Specifies the time in second remaining for the subscription
        /// to be removed.  This value is maintain by the peer devices.  Parameter must always be
        /// non-negative.  This value is ignored if the subscription is to be removed.</param>
        /// <param name="covIncrement">Specifies a different radix factor to be applied to the default COV
        /// notification radix value.</param>
        /// <seealso cref="CovNotificationParameters"/>
        public CovSubscription(RecipientProcess recipient, ObjectPropertyRef monitoredPropRef,
            bool issueConfNotifications, int timeRemaining, Single covIncrement)
        {
            if (recipient == null)
                throw new ArgumentNullException("recipient");

            // Negative values are rejected so the cast to uint keeps the same number.
            if (timeRemaining < 0)
                throw new ArgumentOutOfRangeException("timeRemaining", timeRemaining, "TimeRemaining cannot be negative.");

            _timeRemaining = (uint)timeRemaining;
            _recipient = recipient;
            // Unlike recipient, the property reference is not checked for null.
            _monitoredPropRef = monitoredPropRef;
            _issueConfNotifications = issueConfNotifications;
            // This overload always sets an increment; use the overload without it to leave
            // covIncrement absent and null.
            _covIncrement = covIncrement;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CovSubscription"/> class.
        /// </summary>
        /// <param name="recipient">Recipient process destination for the COV notification.</param>
        /// <param name="monitoredPropRef">Object property reference to apply for COV notification
        /// check.</param>
        /// <param name="issueConfNotifications">Specifies whether this subscription is for confirmed
        /// notifications.</param>
        /// <param name="timeRemaining">Specifies the time in second remaining for the subscription
        /// to be removed.  This value is maintain by the peer devices.  Parameter must always be
        /// non-negative.  This value is ignored if the subscription is to be removed.</param>
        /// <seealso cref="CovNotificationParameters"/>
        public CovSubscription(RecipientProcess recipient, ObjectPropertyRef monitoredPropRef,
            bool issueConfNotifications, int timeRemaining)
        {
            if (recipient == null)
                throw new ArgumentNullException("recipient");

            if (timeRemaining < 0)
                throw new ArgumentOutOfRangeException("timeRemaining", timeRemaining, "TimeRemaining cannot be negative.");

            _timeRemaining = (uint)timeRemaining;
            _recipient = recipient;
            _monitoredPropRef = monitoredPropRef;
            // _covIncrement stays null, so the optional tag-4 field is left out and ToString shows
            // four elements.
            _issueConfNotifications = issueConfNotifications;
        }

        #endregion

        #region Overrides.

        /// <summary>
        /// Represents this <see cref="CovSubscription"/> in string value.
        /// </summary>
        /// <returns>
        /// A string that represents this <see cref="CovSubscription"/>.
        /// </returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(128);
            // Doubled braces print a literal "{"; the bool and uint fields are formatted with the
            // current culture.
            sb.AppendFormat("{{{0}, {1}, {2}, {3}",
                _recipient, _monitoredPropRef, _issueConfNotifications, _timeRemaining);

            if (_covIncrement != null)
                sb.AppendFormat(", {0}", ((Single)_covIncrement).ToString(System.Globalization.CultureInfo.InvariantCulture));

            sb.Append("}");

            return sb.ToString();
        }

        #endregion
    }
}
