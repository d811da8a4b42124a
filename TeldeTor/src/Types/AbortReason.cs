using TeldeTor.Asn;

namespace TeldeTor.Types
{
    /// <summary> "BACnetAbortReason ::= ENUMERATED" as defined in clause 20.1.8 of the standard. </summary>
    [AsnName("BACnetAbortReason")]
    public enum AbortReason : byte
    {
        /// <summary>
        /// The ASN names are the standard identifiers used for text form, so they must match the
        /// standard's spelling.
        /// </summary>
        [AsnName("other")]
        Other = 0,
        [AsnName("buffer-overflow")]
        BufferOverflow = 1,
        [AsnName("invalid-apdu-in-this-state")]
        InvalidApduInThisState = 2,
        [AsnName("preempted-by-higher-priority-task")]
        PreemptedByHigherPriorityTask = 3,
        [AsnName("segmentation-not-supported")]
        SegmentationNotSupported = 4,
        [AsnName("security-error")]
        SecurityError = 5,
        [AsnName("insufficient-security")]
        InsufficientSecurity = 6,
        [AsnName("window-size-out-of-range")]
        WindowSizeOutOfRange = 7,
        [AsnName("application-exceeded-reply-time")]
        ApplicationExceededReplyTime = 8,
        [AsnName("out-of-resources")]
        OutOfResources = 9,
        [AsnName("tsm-timeout")]
        TsmTimeout = 10,
        [AsnName("apdu-too-long")]
        ApduTooLong = 11,

        /* Enumerated values 0-63 are reserved for definition by ASHRAE.
           All other values can be used to represent vendor proprietary
           codes to indicate a particular error condition. */
        PrivateValue = 64,

        MaxValue = 255
    }
}
