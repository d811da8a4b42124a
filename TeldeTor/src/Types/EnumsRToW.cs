/*
 * Declares enumeration types with fixed numeric values and explicit underlying sizes, each tagged
 * with AsnName attributes that attach a hyphenated name string to the type and to most members.
 * Three of them, ResultFlags, ServicesSupported and StatusFlags, are bit masks marked with both
 * AsnFlags and Flags. Each of those three has a companion enum ending in Bit that gives every mask
 * member's bit position, so that mask equals 1L shifted left by the bit. The types hold no logic.
 */
using System;
using TeldeTor.Asn;

namespace TeldeTor.Types
{
    #region ENUM's
    /// <summary>
    /// Byte-backed, so every value, MaxValue 0xff included, fits in one octet.
    /// </summary>
    [AsnName("BACnetRejectReason")]
    public enum RejectReason : byte
    {
        [AsnName("other")]
        Other = 0,
        [AsnName("buffer-overflow")]
        BufferOverflow = 1,
        [AsnName("inconsistent-parameters")]
        InconsistentParameters = 2,
        [AsnName("invalid-parameter-data-type")]
        InvalidParameterDataType = 3,
        [AsnName("invalid-tag")]
        InvalidTag = 4,
        [AsnName("missing-required-parameter")]
        MissingRequiredParameter = 5,
        [AsnName("parameter-out-of-range")]
        ParameterOutOfRange = 6,
        [AsnName("too-many-arguments")]
        TooManyArguments = 7,
        [AsnName("undefined-enumeration")]
        UndefinedEnumeration = 8,
        [AsnName("unrecognized-service")]
        UnrecognizedService = 9,
        /// <summary>
        /// PrivateValue and MaxValue carry no AsnName attribute, unlike the named members above.
        /// The same pair recurs in Reliability, RestartReason, SilencedState and VtClass.
        /// </summary>
        PrivateValue = 64,
        MaxValue = 0xff
    }

    /// <summary>
    /// Int-backed. No member has value 11, so casting 11 to Reliability gives an unnamed value
    /// whose ToString is "11".
    /// </summary>
    [AsnName("BACnetReliability")]
    public enum Reliability
    {
        [AsnName("no-fault-detected")]
        NoFaultDetected = 0,
        [AsnName("no-sensor")]
        NoSensor = 1,
        [AsnName("over-range")]
        OverRange = 2,
        [AsnName("under-range")]
        UnderRange = 3,
        [AsnName("open-loop")]
        OpenLoop = 4,
        [AsnName("shorted-loop")]
        ShortedLoop = 5,
        [AsnName("no-output")]
        NoOutput = 6,
        [AsnName("unreliable-other")]
        UnreliableOther = 7,
        [AsnName("process-error")]
        ProcessError = 8,
        [AsnName("multi-state-fault")]
        MultiStateFault = 9,
        [AsnName("configuration-error")]
        ConfigurationError = 10,
        [AsnName("communication-failure")]
        CommunicationFailure = 12,
        [AsnName("member-fault")]
        MemberFault = 13,
        [AsnName("monitored-object-fault")]
        MonitoredObjectFault = 14,
        [AsnName("tripped")]
        Tripped = 15,
        PrivateValue = 64,
        MaxValue = 65535
    }

    /// <summary>
    /// Int-backed even though its largest member, MaxValue, is 255, so values above 255 are
    /// representable without a named member.
    /// </summary>
    [AsnName("BACnetRestartReason")]
    public enum RestartReason
    {
        [AsnName("unknown")]
        Unknown = 0,
        [AsnName("coldstart")]
        Coldstart = 1,
        [AsnName("warmstart")]
        Warmstart = 2,
        [AsnName("detected-power-lost")]
        DetectedPowerLost = 3,
        [AsnName("detected-powered-off")]
        DetectedPoweredOff = 4,
        [AsnName("hardware-watchdog")]
        HardwareWatchdog = 5,
        [AsnName("software-watchdog")]
        SoftwareWatchdog = 6,
        [AsnName("suspended")]
        Suspended = 7,
        PrivateValue = 64,
        MaxValue = 255
    }

    /// <summary>
    /// Because of [Flags], a combined value prints as its member names: FirstItem | LastItem is
    /// 0x03 and ToString gives "FirstItem, LastItem". default(ResultFlags) is None (0x00).
    /// </summary>
    [AsnName("BACnetResultFlags")]
    [AsnFlags]
    [Flags]
    public enum ResultFlags : byte
    {
        None = 0x00,
        [AsnName("first-item")]
        FirstItem = 0x01,
        [AsnName("last-item")]
        LastItem = 0x02,
        [AsnName("more-items")]
        MoreItems = 0x04
    }

    /// <summary>
    /// Bit positions matching ResultFlags. FirstItem 0 gives 1 &lt;&lt; 0 = 0x01 and MoreItems 2
    /// gives 1 &lt;&lt; 2 = 0x04, so a member added to one enum needs its partner in the other.
    /// </summary>
    public enum ResultFlagsBit
    {
        FirstItem = 0,
        LastItem = 1,
        MoreItems = 2
    }

    /// <summary>
    /// Values run 0–5 with no gaps, and default(SecurityLevel) is Incapable.
    /// </summary>
    [AsnName("BACnetSecurityLevel")]
    public enum SecurityLevel
    {
        [AsnName("incapable")]
        Incapable = 0,
        [AsnName("plain")]
        Plain = 1,
        [AsnName("signed")]
        Signed = 2,
        [AsnName("encrypted")]
        Encrypted = 3,
        [AsnName("signed-end-to-end")]
        SignedEndToEnd = 4,
        [AsnName("encrypted-end-to-end")]
        EncryptedEndToEnd = 5
    }

    /// <summary>
    /// Values run 0–3, and default(SecurityPolicy) is PlainNonTrusted.
    /// </summary>
    [AsnName("BACnetSecurityPolicy")]
    public enum SecurityPolicy
    {
        [AsnName("plain-non-trusted")]
        PlainNonTrusted = 0,
        [AsnName("plain-trusted")]
        PlainTrusted = 1,
        [AsnName("signed-trusted")]
        SignedTrusted = 2,
        [AsnName("encrypted-trusted")]
        EncryptedTrusted = 3
    }


    /// <summary>
    /// Byte-backed. Value 0 is Both, not None, so an unassigned Segmentation field or
    /// default(Segmentation) reads as Both.
    /// </summary>
    [AsnName("BACnetSegmentation")]
    public enum Segmentation : byte
    {
        [AsnName("segmented-both")]
        Both = 0,
        [AsnName("segmented-transmit")]
        Transmit = 1,
        [AsnName("segmented-receive")]
        Receive = 2,
        [AsnName("no-segmentation")]
        None = 3
    }

    /// <summary>
    /// Backed by long because the masks reach bit 39, past the 32 bits an int holds. Members are
    /// not declared in bit order: high bits such as 37–39 sit among the low ones. Together the 40
    /// members cover bits 0–39 exactly once.
    /// </summary>
    [AsnName("BACnetServicesSupported")]
    [AsnFlags]
    [Flags]
    public enum ServicesSupported : long
    {
        [AsnName("acknowledgeAlarm")]
        AcknowledgeAlarm = 0x0000000001,
        [AsnName("confirmedCOVNotification")]
        ConfCovNotification = 0x0000000002,
        [AsnName("confirmedEventNotification")]
        ConfEventNotification = 0x0000000004,
        [AsnName("getAlarmSummary")]
        GetAlarmSummary = 0x0000000008,
        [AsnName("getEnrollmentSummary")]
        GetEnrollmentSummary = 0x0000000010,
        /// <summary>
        /// 0x0000008000000000 is 1L &lt;&lt; 39, matching ServicesSupportedBit.GetEventInfo = 39.
        /// </summary>
        [AsnName("getEventInformation")]
        GetEventInfo = 0x0000008000000000,
        [AsnName("subscribeCOV")]
        SubscribeCov = 0x0000000020,
        /// <summary>
        /// 0x0000004000000000 is 1L &lt;&lt; 38, and LifeSafetyOperation below is 1L &lt;&lt; 37.
        /// </summary>
        [AsnName("subscribeCOVProperty")]
        SubscribeCovProperty = 0x0000004000000000,
        [AsnName("lifeSafetyOperation")]
        LifeSafetyOperation = 0x0000002000000000,
        [AsnName("atomicReadFile")]
        AtomicReadFile = 0x0000000040,
        [AsnName("atomicWriteFile")]
        AtomicWriteFile = 0x0000000080,
        [AsnName("addListElement")]
        AddListElement = 0x0000000100,
        [AsnName("removeListElement")]
        RemoveListElement = 0x0000000200,
        [AsnName("createObject")]
        CreateObject = 0x0000000400,
        [AsnName("deleteObject")]
        DeleteObject = 0x0000000800,
        [AsnName("readProperty")]
        ReadProperty = 0x0000001000,
        [AsnName("readPropertyConditional")]
        ReadPropertyConditional = 0x0000002000,
        [AsnName("readPropertyMultiple")]
        ReadPropertyMultiple = 0x0000004000,
        /// <summary>
        /// 0x0000000800000000 is 1L &lt;&lt; 35, matching ReadRange = 35 in ServicesSupportedBit.
        /// </summary>
        [AsnName("readRange")]
        ReadRange = 0x0000000800000000,
        [AsnName("writeProperty")]
        WriteProperty = 0x0000008000,
        [AsnName("writePropertyMultiple")]
        WritePropertyMultiple = 0x0000010000,
        [AsnName("deviceCommunicationControl")]
        DeviceCommunicationControl = 0x0000020000,
        [AsnName("confirmedPrivateTransfer")]
        ConfPrivateTransfer = 0x0000040000,
        [AsnName("confirmedTextMessage")]
        ConfTextMessage = 0x0000080000,
        [AsnName("reinitializeDevice")]
        ReinitializeDevice = 0x0000100000,
        [AsnName("vtOpen")]
        VtOpen = 0x0000200000,
        [AsnName("vtClose")]
        VtClose = 0x0000400000,
        [AsnName("vtData")]
        VtData = 0x0000800000,
        [AsnName("authenticate")]
        Authenticate = 0x0001000000,
        [AsnName("requestKey")]
        RequestKey = 0x0002000000,
        [AsnName("i-Am")]
        IAm = 0x0004000000,
        [AsnName("i-Have")]
        IHave = 0x0008000000,
        [AsnName("unconfirmedCOVNotification")]
        UnconfCovNotification = 0x0010000000,
        [AsnName("unconfirmedEventNotification")]
        UnconfEventNotification = 0x0020000000,
        [AsnName("unconfirmedPrivateTransfer")]
        UnconfPrivateTransfer = 0x0040000000,
        [AsnName("unconfirmedTextMessage")]
        UnconfTextMessage = 0x0080000000,
        /// <summary>
        /// 0x0100000000 is 1L &lt;&lt; 32, the first mask that does not fit in an int.
        /// </summary>
        [AsnName("timeSynchronization")]
        TimeSync = 0x0100000000,
        /// <summary>
        /// 0x1000000000 is 1L &lt;&lt; 36. It does not sit next to TimeSync at bit 32, because
        /// WhoHas and WhoIs take bits 33 and 34 and ReadRange takes bit 35.
        /// </summary>
        [AsnName("utcTimeSynchronization")]
        UtcTimeSync = 0x1000000000,
        [AsnName("who-Has")]
        WhoHas = 0x0200000000,
        [AsnName("who-Is")]
        WhoIs = 0x0400000000,
    }

    /// <summary>
    /// Bit position for each ServicesSupported member, in the same declaration order. For example,
    /// WhoIs = 34 gives 1L &lt;&lt; 34 = 0x0400000000. Both enums must change together, since no
    /// code here ties them.
    /// </summary>
    public enum ServicesSupportedBit
    {
        AcknowledgeAlarm                = 0,
        ConfCovNotification             = 1,
        ConfEventNotification           = 2,
        GetAlarmSummary                 = 3,
        GetEnrollmentSummary            = 4,
        GetEventInfo                    = 39,
        SubscribeCov                    = 5,
        SubscribeCovProperty            = 38,
        LifeSafetyOperation             = 37,
        AtomicReadFile                  = 6,
        AtomicWriteFile                 = 7,
        AddListElement                  = 8,
        RemoveListElement               = 9,
        CreateObject                    = 10,
        DeleteObject                    = 11,
        ReadProperty                    = 12,
        ReadPropertyConditional         = 13,
        ReadPropertyMultiple            = 14,
        ReadRange                       = 35,
        WriteProperty                   = 15,
        WritePropertyMultiple           = 16,
        DeviceCommunicationControl      = 17,
        ConfPrivateTransfer             = 18,
        ConfTextMessage                 = 19,
        ReinitializeDevice              = 20,
        VtOpen                          = 21,
        VtClose                         = 22,
        VtData                          = 23,
        Authenticate                    = 24,
        RequestKey                      = 25,
        IAm                             = 26,
        IHave                           = 27,
        UnconfCovNotification           = 28,
        UnconfEventNotification         = 29,
        UnconfPrivateTransfer           = 30,
        UnconfTextMessage               = 31,
        TimeSync                        = 32,
        UtcTimeSync                     = 36,
        WhoHas                          = 33,
        WhoIs                           = 34
    }

    /// <summary>
    /// Values run 0–3, and default(ShedState) is ShedInactive.
    /// </summary>
    [AsnName("BACnetShedState")]
    public enum ShedState
    {
        [AsnName("shed-inactive")]
        ShedInactive = 0,
        [AsnName("shed-request-pending")]
        ShedRequestPending = 1,
        [AsnName("shed-compliant")]
        ShedCompliant = 2,
        [AsnName("shed-non-compliant")]
        ShedNonCompliant = 3
    }

    /// <summary>
    /// Int-backed. Named states occupy 0–3, and the unattributed PrivateValue and MaxValue follow
    /// at 64 and 65535.
    /// </summary>
    [AsnName("BACnetSilencedState")]
    public enum SilencedState
    {
        [AsnName("unsilenced")]
        Unsilenced = 0,
        [AsnName("audible-silenced")]
        AudibleSilenced = 1,
        [AsnName("visible-silenced")]
        VisibleSilenced = 2,
        [AsnName("all-silenced")]
        AllSilenced = 3,
        PrivateValue = 64,
        MaxValue = 65535
    }

    /// <summary>
    /// Because of [Flags], InAlarm | OutOfService is 0x09 and ToString gives "InAlarm,
    /// OutOfService". None is 0x00, the default.
    /// </summary>
    [AsnName("BACnetStatusFlags")]
    [AsnFlags]
    [Flags]
    public enum StatusFlags : byte
    {
        None = 0x00,
        [AsnName("in-alarm")]
        InAlarm = 0x01,
        [AsnName("fault")]
        Fault = 0x02,
        [AsnName("overridden")]
        Overridden = 0x04,
        [AsnName("out-of-service")]
        OutOfService = 0x08
    }

    /// <summary>
    /// Bit positions matching StatusFlags: OutOfService 3 gives 1 &lt;&lt; 3 = 0x08.
    /// </summary>
    public enum StatusFlagsBit
    {
        InAlarm = 0,
        Fault = 1,
        Overridden = 2,
        OutOfService = 3
    }

    // Unconfirmed services:
    internal enum UnconfServiceChoice : byte
    {
        /// <summary>
        /// This numbering (0–9) is separate from ServicesSupportedBit, even where the name strings
        /// match. Casting between the two enums mixes them up: UnconfServiceChoice.IAm (0) cast to
        /// ServicesSupportedBit gives AcknowledgeAlarm, and UtcTimeSync is 9 here but 36 there. The
        /// enum is internal, so it is not visible outside its assembly.
        /// </summary>
        [AsnName("i-Am")]
        IAm = 0,
        [AsnName("i-Have")]
        IHave = 1,
        [AsnName("unconfirmedCOVNotification")]
        UnconfCovNotification = 2,
        [AsnName("unconfirmedEventNotification")]
        UnconfEventNotification = 3,
        [AsnName("unconfirmedPrivateTransfer")]
        UnconfPrivateTransfer = 4,
        [AsnName("unconfirmedTextMessage")]
        UnconfTextMessage = 5,
        [AsnName("timeSynchronization")]
        TimeSync = 6,
        [AsnName("who-Has")]
        WhoHas = 7,
        [AsnName("who-Is")]
        WhoIs = 8,
        [AsnName("utcTimeSynchronization")]
        UtcTimeSync = 9
    }

    /// <summary>
    /// Int-backed. Named classes use 0–6, and PrivateValue and MaxValue sit at 64 and 65535 without
    /// name strings.
    /// </summary>
    [AsnName("BACnetVTClass")]
    public enum VtClass
    {
        [AsnName("default-terminal")]
        DefaultTerminal = 0,
        [AsnName("ansi-x3-64")]
        AnsiX364 = 1,
        [AsnName("dec-vt52")]
        DecVt52 = 2,
        [AsnName("dec-vt100")]
        DecVt100 = 3,
        [AsnName("dec-vt220")]
        DecVt220 = 4,
        [AsnName("hp-700-94")]
        Hp70094 = 5,
        [AsnName("ibm-3130")]
        Ibm3130 = 6,
        PrivateValue = 64,
        MaxValue = 65535

    }

    /// <summary>
    /// Values run 0–3 in declaration order, and default(WriteStatus) is Idle.
    /// </summary>
    [AsnName("BACnetWriteStatus")]
    public enum WriteStatus
    {
        [AsnName("idle")]
        Idle = 0,
        [AsnName("in-progress")]
        InProgress = 1,
        [AsnName("successful")]
        Successful = 2,
        [AsnName("failed")]
        Failed = 3
    }
    #endregion
}
