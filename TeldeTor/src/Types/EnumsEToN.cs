/*
 * Declares protocol enumerations, most of them named after BACnet types through their AsnName
 * attributes, each pairing a member with a fixed number and an exact hyphenated name string. Plain
 * enums hold one code per member. Each of the three [Flags] byte enums has a companion ...Bit enum
 * giving every flag's bit position, so a flag's value equals 1 shifted left by its Bit value.
 * Several enums end with PrivateValue and MaxValue members that carry no AsnName. The types hold
 * no state and run no code; the attributes from TeldeTor.Asn are metadata only.
 */
using System;
using TeldeTor.Asn;

namespace TeldeTor.Types
{
    /// <summary>
    /// Members are listed in alphabetical order of their ASN names, not by number, so the numbers
    /// jump about: AbortApduTooLong is 123, the next member is 124, then 51. Every value is
    /// explicit. Moving a member changes nothing, but editing a number changes what that member
    /// stands for. Find a code by its value, not by where it sits in the list.
    /// </summary>
    [AsnName("Error.error-code")]
    public enum ErrorCode
    {
        [AsnName("abort-apdu-too-long")]
        AbortApduTooLong = 123,
        [AsnName("abort-application-exceeded-reply-time")]
        AbortApplicationExceededReplyTime = 124,
        [AsnName("abort-buffer-overflow")]
        AbortBufferOverflow = 51,
        [AsnName("abort-insufficient-security")]
        AbortInsufficientSecurity = 135,
        [AsnName("abort-invalid-apdu-in-this-state")]
        AbortInvalidApduInThisState = 52,
        [AsnName("abort-other")]
        AbortOther = 56,
        [AsnName("abort-out-of-resources")]
        AbortOutOfResources = 125,
        [AsnName("abort-preempted-by-higher-priority-task")]
        AbortPreemptedByHigherPriorityTask = 53,
        [AsnName("abort-proprietary")]
        AbortProprietary = 55,
        [AsnName("abort-security-error")]
        AbortSecurityError = 136,
        [AsnName("abort-segmentation-not-supported")]
        AbortSegmentationNotSupported = 54,
        [AsnName("abort-tsm-timeout")]
        AbortTsmTimeout = 126,
        [AsnName("abort-window-size-out-of-range")]
        AbortWindowSizeOutOfRange = 127,
        [AsnName("access-denied")]
        AccessDenied = 85,
        [AsnName("addressing-error")]
        AddressingError = 115,
        [AsnName("bad-destination-address")]
        BadDestinationAddress = 86,
        [AsnName("bad-destination-device-id")]
        BadDestinationDeviceId = 87,
        [AsnName("bad-signature")]
        BadSignature = 88,
        [AsnName("bad-source-address")]
        BadSourceAddress = 89,
        [AsnName("bad-timestamp")]
        BadTimestamp = 90,
        [AsnName("busy")]
        Busy = 82,
        [AsnName("cannot-use-key")]
        CannotUseKey = 91,
        [AsnName("cannot-verify-message-id")]
        CannotVerifyMessageId = 92,
        /// <summary>
        /// The C# name shortens the ASN string "character-set-not-supported", so a member name
        /// can't be turned into its protocol name by rule. Keep the attribute text exact when
        /// renaming.
        /// </summary>
        [AsnName("character-set-not-supported")]
        CharSetNotSupported = 41,
        [AsnName("communication-disabled")]
        CommunicationDisabled = 83,
        [AsnName("configuration-in-progress")]
        ConfigurationInProgress = 2,
        [AsnName("correct-key-revision")]
        CorrectKeyRevision = 93,
        [AsnName("cov-subscription-failed")]
        CovSubscriptionFailed = 43,
        /// <summary>
        /// Here the ASN string writes "datatype" as one word while the C# name splits it, another
        /// case where the names don't map mechanically.
        /// </summary>
        [AsnName("datatype-not-supported")]
        DataTypeNotSupported = 47,
        [AsnName("delete-fdt-entry-failed")]
        DeleteFdtEntryFailed = 120,
        [AsnName("device-busy")]
        DeviceBusy = 3,
        [AsnName("destination-device-id-required")]
        DestinationDeviceIdRequired = 94,
        [AsnName("distribute-broadcast-failed")]
        DistributeBroadcastFailed = 121,
        [AsnName("duplicate-message")]
        DuplicateMessage = 95,
        [AsnName("duplicate-name")]
        DuplicateName = 48,
        [AsnName("duplicate-object-id")]
        DuplicateObjectId = 49,
        [AsnName("dynamic-creation-not-supported")]
        DynamicCreationNotSupported = 4,
        [AsnName("encryption-not-configured")]
        EncryptionNotConfigured = 96,
        [AsnName("encryption-required")]
        EncryptionRequired = 97,
        [AsnName("file-access-denied")]
        FileAccessDenied = 5,
        [AsnName("file-full")]
        FileFull = 128,
        [AsnName("inconsistent-configuration")]
        InconsistentConfiguration = 129,
        [AsnName("inconsistent-object-type")]
        InconsistentObjectType = 130,
        [AsnName("inconsistent-parameters")]
        InconsistentParameters = 7,
        [AsnName("inconsistent-selection-criterion")]
        InconsistentSelectionCriterion = 8,
        [AsnName("incorrect-key")]
        IncorrectKey = 98,
        [AsnName("internal-error")]
        InternalError = 131,
        [AsnName("invalid-array-index")]
        InvalidArrayIndex = 42,
        [AsnName("invalid-configuration-data")]
        InvalidConfigurationData = 46,
        [AsnName("invalid-data-type")]
        InvalidDataType = 9,
        [AsnName("invalid-event-state")]
        InvalidEventState = 73,
        [AsnName("invalid-file-access-method")]
        InvalidFileAccessMethod = 10,
        [AsnName("invalid-file-start-position")]
        InvalidFileStartPosition = 11,
        [AsnName("invalid-key-data")]
        InvalidKeyData = 99,
        [AsnName("invalid-parameter-data-type")]
        InvalidParameterDataType = 13,
        [AsnName("invalid-tag")]
        InvalidTag = 57,
        [AsnName("invalid-time-stamp")]
        InvalidTimeStamp = 14,
        [AsnName("key-update-in-progress")]
        KeyUpdateInProgress = 100,
        [AsnName("list-element-not-found")]
        ListElementNotFound = 81,
        [AsnName("log-buffer-full")]
        LogBufferFull = 75,
        [AsnName("logged-value-purged")]
        LoggedValuePurged = 76,
        [AsnName("malformed-message")]
        MalformedMessage = 101,
        [AsnName("message-too-long")]
        MessageTooLong = 113,
        [AsnName("missing-required-parameter")]
        MissingRequiredParameter = 16,
        [AsnName("network-down")]
        NetworkDown = 58,
        [AsnName("no-alarm-configured")]
        NoAlarmConfigured = 74,
        [AsnName("no-objects-of-specified-type")]
        NoObjectsOfSpecifiedType = 17,
        [AsnName("no-property-specified")]
        NoPropertySpecified = 77,
        [AsnName("no-space-for-object")]
        NoSpaceForObject = 18,
        [AsnName("no-space-to-add-list-element")]
        NoSpaceToAddListElement = 19,
        [AsnName("no-space-to-write-property")]
        NoSpaceToWriteProperty = 20,
        [AsnName("no-vt-sessions-available")]
        NoVtSessionsAvailable = 21,
        [AsnName("not-configured")]
        NotConfigured = 132,
        [AsnName("not-configured-for-triggered-logging")]
        NotConfiguredForTriggeredLogging = 78,
        [AsnName("not-cov-property")]
        NotCovProperty = 44,
        [AsnName("not-key-server")]
        NotKeyServer = 102,
        [AsnName("not-router-to-dnet")]
        NotRouterToDnet = 110,
        [AsnName("object-deletion-not-permitted")]
        ObjectDeletionNotPermitted = 23,
        /// <summary>
        /// The ASN string spells out "object-identifier" while the member says ObjectId. Keep both
        /// as they stand.
        /// </summary>
        [AsnName("object-identifier-already-exists")]
        ObjectIdAlreadyExists = 24,
        /// <summary>
        /// Other is the zero member, so default(ErrorCode) and any unset field of this type read as
        /// Other, not as Success.
        /// </summary>
        [AsnName("other")]
        Other = 0,
        [AsnName("operational-problem")]
        OperationalProblem = 25,
        [AsnName("optional-functionality-not-supported")]
        OptionalFunctionalityNotSupported = 45,
        [AsnName("out-of-memory")]
        OutOfMemory = 133,
        [AsnName("parameter-out-of-range")]
        ParameterOutOfRange = 80,
        [AsnName("password-failure")]
        PasswordFailure = 26,
        [AsnName("property-is-not-a-list")]
        PropertyIsNotAList = 22,
        [AsnName("property-is-not-an-array")]
        PropertyIsNotAnArray = 50,
        [AsnName("read-access-denied")]
        ReadAccessDenied = 27,
        [AsnName("read-bdt-failed")]
        ReadBdtFailed = 117,
        [AsnName("read-fdt-failed")]
        ReadFdtFailed = 119,
        [AsnName("register-foreign-device-failed")]
        RegisterForeignDeviceFailed = 118,
        [AsnName("reject-buffer-overflow")]
        RejectBufferOverflow = 59,
        [AsnName("reject-inconsistent-parameters")]
        RejectInconsistentParameters = 60,
        [AsnName("reject-invalid-parameter-data-type")]
        RejectInvalidParameterDataType = 61,
        [AsnName("reject-invalid-tag")]
        RejectInvalidTag = 62,
        [AsnName("reject-missing-required-parameter")]
        RejectMissingRequiredParameter = 63,
        [AsnName("reject-parameter-out-of-range")]
        RejectParameterOutOfRange = 64,
        [AsnName("reject-too-many-arguments")]
        RejectTooManyArguments = 65,
        [AsnName("reject-undefined-enumeration")]
        RejectUndefinedEnumeration = 66,
        [AsnName("reject-unrecognized-service")]
        RejectUnrecognizedService = 67,
        [AsnName("reject-proprietary")]
        RejectProprietary = 68,
        [AsnName("reject-other")]
        RejectOther = 69,
        [AsnName("router-busy")]
        RouterBusy = 111,
        [AsnName("security-error")]
        SecurityError = 114,
        [AsnName("security-not-configured")]
        SecurityNotConfigured = 103,
        [AsnName("service-request-denied")]
        ServiceRequestDenied = 29,
        [AsnName("source-security-required")]
        SourceSecurityRequired = 104,
        /// <summary>
        /// Success sits at 84 among the failure codes rather than at 0. A success check must
        /// compare against this member; a test for zero matches Other.
        /// </summary>
        [AsnName("success")]
        Success = 84,
        [AsnName("timeout")]
        Timeout = 30,
        [AsnName("too-many-keys")]
        TooManyKeys = 105,
        [AsnName("unknown-authentication-type")]
        UnknownAuthenticationType = 106,
        [AsnName("unknown-device")]
        UnknownDevice = 70,
        [AsnName("unknown-file-size")]
        UnknownFileSize = 122,
        [AsnName("unknown-key")]
        UnknownKey = 107,
        [AsnName("unknown-key-revision")]
        UnknownKeyRevision = 108,
        [AsnName("unknown-network-message")]
        UnknownNetworkMessage = 112,
        [AsnName("unknown-object")]
        UnknownObject = 31,
        [AsnName("unknown-property")]
        UnknownProperty = 32,
        [AsnName("unknown-subscription")]
        UnknownSubscription = 79,
        [AsnName("unknown-route")]
        UnknownRoute = 71,
        [AsnName("unknown-source-message")]
        UnknownSourceMessage = 109,
        [AsnName("unknown-vt-class")]
        UnknownVtClass = 34,
        [AsnName("unknown-vt-session")]
        UnknownVtSession = 35,
        [AsnName("unsupported-object-type")]
        UnsupportedObjectType = 36,
        [AsnName("value-not-initialized")]
        ValueNotInitialized = 72,
        [AsnName("value-out-of-range")]
        ValueOutOfRange = 37,
        [AsnName("value-too-long")]
        ValueTooLong = 134,
        [AsnName("vt-session-already-closed")]
        VtSessionAlreadyClosed = 38,
        [AsnName("vt-session-termination-failure")]
        VtSessionTerminationFailure = 39,
        [AsnName("write-access-denied")]
        WriteAccessDenied = 40,
        [AsnName("write-bdt-failed")]
        WriteBdtFailed = 116,
        /// <summary>
        /// PrivateValue and MaxValue have no AsnName, unlike every other member here. Both lie
        /// above the highest named code, 136. A number such as 200 casts to ErrorCode without error
        /// but matches no member, so Enum.IsDefined returns false for it.
        /// </summary>
        PrivateValue = 256,
        MaxValue = 65535,
    }
    /// <summary>
    /// Named values run 0 to 5 with no gaps, and Normal is the zero and default value. The ASN
    /// string "offnormal" has no hyphen, and it must stay that way to match exactly.
    /// </summary>
    [AsnName("BACnetEventState")]
    public enum EventState
    {
        [AsnName("normal")]
        Normal = 0,
        [AsnName("fault")]
        Fault = 1,
        [AsnName("offnormal")]
        Offnormal = 2,
        [AsnName("high-limit")]
        HighLimit = 3,
        [AsnName("low-limit")]
        LowLimit = 4,
        [AsnName("life-safety-alarm")]
        LifeSafetyAlarm = 5,
        /// <summary>
        /// PrivateValue here is 64, not ErrorCode's 256. The number differs between enums, so one
        /// shared constant can't stand in for all of them.
        /// </summary>
        PrivateValue = 64,
        MaxValue = 65535,
    }
    /// <summary>
    /// Flags combine with bitwise OR within a byte. For example, ToOffnormal | ToNormal = 1 | 4 =
    /// 5, and ToString gives "ToOffnormal, ToNormal". None = 0 makes an empty set print as "None".
    /// </summary>
    [Flags]
    [AsnName("BACnetEventTransitionBits")]
    [AsnFlags]
    public enum EventTransitionBits : byte
    {
        None = 0,
        [AsnName("to-offnormal")]
        ToOffnormal = 1 << 0,
        [AsnName("to-fault")]
        ToFault = 1 << 1,
        [AsnName("to-normal")]
        ToNormal = 1 << 2,
    }
    /// <summary>
    /// Gives the shift count for each EventTransitionBits flag. (EventTransitionBits)(1 &lt;&lt;
    /// (int)EventTransitionBitsBit.ToFault) is 1 &lt;&lt; 1 = 2, which is ToFault. Adding a flag to
    /// one enum without the other breaks this pairing.
    /// </summary>
    public enum EventTransitionBitsBit
    {
        ToOffnormal = 0,
        ToFault = 1,
        ToNormal = 2,
    }
    /// <summary>
    /// Values skip 6, 7 and 12, so those numbers cast to EventType match no member. None is 20, not
    /// 0. The zero and default value is ChangeOfBitString, so an unset field reads as a
    /// change-of-bitstring event rather than none.
    /// </summary>
    [AsnName("BACnetEventType")]
    public enum EventType
    {
        [AsnName("change-of-bitstring")]
        ChangeOfBitString = 0,
        [AsnName("change-of-state")]
        ChangeOfState = 1,
        [AsnName("change-of-value")]
        ChangeOfValue = 2,
        [AsnName("command-failure")]
        CommandFailure = 3,
        [AsnName("floating-limit")]
        FloatingLimit = 4,
        [AsnName("out-of-range")]
        OutOfRange = 5,
        /// <summary>
        /// ChangeOfLifeSafety is 8 and directly follows OutOfRange at 5; the gap is explicit in the
        /// numbers, not a slip in ordering.
        /// </summary>
        [AsnName("change-of-life-safety")]
        ChangeOfLifeSafety = 8,
        [AsnName("extended")]
        Extended = 9,
        [AsnName("buffer-ready")]
        BufferReady = 10,
        [AsnName("unsigned-range")]
        UnsignedRange = 11,
        [AsnName("access-event")]
        AccessEvent = 13,
        [AsnName("double-out-of-range")]
        DoubleOutOfRange = 14,
        [AsnName("signed-out-of-range")]
        SignedOutOfRange = 15,
        [AsnName("unsigned-out-of-range")]
        UnsignedOutOfRange = 16,
        /// <summary>
        /// The ASN string reads "characterstring" in full while the member says CharString. The
        /// attribute, not the member name, holds the protocol spelling.
        /// </summary>
        [AsnName("change-of-characterstring")]
        ChangeOfCharString = 17,
        [AsnName("change-of-status-flags")]
        ChangeOfStatusFlags = 18,
        [AsnName("change-of-reliability")]
        ChangeOfReliability = 19,
        [AsnName("none")]
        None = 20,
        /// <summary>
        /// PrivateValue is 64 here, as in EventState, with MaxValue at 65535.
        /// </summary>
        PrivateValue = 64,
        MaxValue = 65535,
    }
    /// <summary>
    /// Six contiguous values 0 to 5, with no PrivateValue or MaxValue members. None is the zero and
    /// default value.
    /// </summary>
    [AsnName("BACnetFaultType")]
    public enum FaultType
    {
        [AsnName("none")]
        None = 0,
        [AsnName("fault-characterstring")]
        FaultCharString = 1,
        [AsnName("fault-extended")]
        FaultExtended = 2,
        [AsnName("fault-life-safety")]
        FaultLifeSafety = 3,
        [AsnName("fault-state")]
        FaultState = 4,
        [AsnName("fault-status-flags")]
        FaultStatusFlags = 5,
    }
    /// <summary>
    /// Only two members. The zero and default value is RecordAccess, so an unset field means record
    /// access rather than no choice.
    /// </summary>
    [AsnName("BACnetFileAccessMethod")]
    public enum FileAccessMethod
    {
        [AsnName("record-access")]
        RecordAccess = 0,
        [AsnName("stream-access")]
        StreamAccess = 1,
    }
    /// <summary>
    /// Implementers expose an Error through a get-only property. The interface gives callers no way
    /// to set it.
    /// </summary>
    public interface IErrorType
    {
        Error ErrorType { get; }
    }
    /// <summary>
    /// Values run 0 to 14 without gaps, and Off is the default. PrivateValue is 256 here.
    /// </summary>
    [AsnName("BACnetLifeSafetyMode")]
    public enum LifeSafetyMode
    {
        [AsnName("off")]
        Off = 0,
        [AsnName("on")]
        On = 1,
        [AsnName("test")]
        Test = 2,
        [AsnName("manned")]
        Manned = 3,
        [AsnName("unmanned")]
        Unmanned = 4,
        [AsnName("armed")]
        Armed = 5,
        [AsnName("disarmed")]
        Disarmed = 6,
        [AsnName("prearmed")]
        Prearmed = 7,
        [AsnName("slow")]
        Slow = 8,
        [AsnName("fast")]
        Fast = 9,
        [AsnName("disconnected")]
        Disconnected = 10,
        [AsnName("enabled")]
        Enabled = 11,
        [AsnName("disabled")]
        Disabled = 12,
        [AsnName("automatic-release-disabled")]
        AutomaticReleaseDisabled = 13,
        [AsnName("default")]
        Default = 14,
        PrivateValue = 256,
        MaxValue = 65535,
    }
    /// <summary>
    /// The C# type name adds "Type" to the ASN name BACnetLifeSafetyOperation. Values 0 to 9 are
    /// contiguous with None as the default, and PrivateValue is 64.
    /// </summary>
    [AsnName("BACnetLifeSafetyOperation")]
    public enum LifeSafetyOperationType
    {
        [AsnName("none")]
        None = 0,
        [AsnName("silence")]
        Silence = 1,
        [AsnName("silence-audible")]
        SilenceAudible = 2,
        [AsnName("silence-visual")]
        SilenceVisual = 3,
        [AsnName("reset")]
        Reset = 4,
        [AsnName("reset-alarm")]
        ResetAlarm = 5,
        [AsnName("reset-fault")]
        ResetFault = 6,
        [AsnName("unsilence")]
        Unsilence = 7,
        [AsnName("unsilence-audible")]
        UnsilenceAudible = 8,
        [AsnName("unsilence-visual")]
        UnsilenceVisual = 9,
        PrivateValue = 64,
        MaxValue = 65535,
    }
    /// <summary>
    /// Values run 0 to 23 without gaps, and Quiet is the default. Strings such as "fault" also
    /// appear in EventState, so ASN names are unique only within one enum, not across the file.
    /// </summary>
    [AsnName("BACnetLifeSafetyState")]
    public enum LifeSafetyState
    {
        [AsnName("quiet")]
        Quiet = 0,
        [AsnName("pre-alarm")]
        PreAlarm = 1,
        [AsnName("alarm")]
        Alarm = 2,
        [AsnName("fault")]
        Fault = 3,
        [AsnName("fault-pre-alarm")]
        FaultPreAlarm = 4,
        [AsnName("fault-alarm")]
        FaultAlarm = 5,
        [AsnName("not-ready")]
        NotReady = 6,
        [AsnName("active")]
        Active = 7,
        [AsnName("tamper")]
        Tamper = 8,
        [AsnName("test-alarm")]
        TestAlarm = 9,
        [AsnName("test-active")]
        TestActive = 10,
        [AsnName("test-fault")]
        TestFault = 11,
        [AsnName("test-fault-alarm")]
        TestFaultAlarm = 12,
        [AsnName("holdup")]
        Holdup = 13,
        [AsnName("duress")]
        Duress = 14,
        [AsnName("tamper-alarm")]
        TamperAlarm = 15,
        [AsnName("abnormal")]
        Abnormal = 16,
        [AsnName("emergency-power")]
        EmergencyPower = 17,
        [AsnName("delayed")]
        Delayed = 18,
        [AsnName("blocked")]
        Blocked = 19,
        [AsnName("local-alarm")]
        LocalAlarm = 20,
        [AsnName("general-alarm")]
        GeneralAlarm = 21,
        [AsnName("supervisory")]
        Supervisory = 22,
        [AsnName("test-supervisory")]
        TestSupervisory = 23,
        /// <summary>
        /// PrivateValue is 256 and MaxValue is 65535, matching LifeSafetyMode rather than
        /// LifeSafetyOperationType.
        /// </summary>
        PrivateValue = 256,
        MaxValue = 65535,
    }
    /// <summary>
    /// Five contiguous values with no PrivateValue or MaxValue. Idle is the zero and default value.
    /// </summary>
    [AsnName("BACnetLightingInProgress")]
    public enum LightingInProgress
    {
        [AsnName("idle")]
        Idle = 0,
        [AsnName("fade-active")]
        FadeActive = 1,
        [AsnName("ramp-active")]
        RampActive = 2,
        [AsnName("not-controlled")]
        NotControlled = 3,
        [AsnName("other")]
        Other = 4,
    }
    /// <summary>
    /// Values run 0 to 10 with None as the default, and PrivateValue is 256.
    /// </summary>
    [AsnName("BACnetLightingOperation")]
    public enum LightingOperation
    {
        [AsnName("none")]
        None = 0,
        [AsnName("fade-to")]
        FadeTo = 1,
        [AsnName("ramp-to")]
        RampTo = 2,
        [AsnName("step-up")]
        StepUp = 3,
        [AsnName("step-down")]
        StepDown = 4,
        [AsnName("step-on")]
        StepOn = 5,
        [AsnName("step-off")]
        StepOff = 6,
        [AsnName("warn")]
        Warn = 7,
        [AsnName("warn-off")]
        WarnOff = 8,
        [AsnName("warn-relinquish")]
        WarnRelinquish = 9,
        [AsnName("stop")]
        Stop = 10,
        PrivateValue = 256,
        MaxValue = 65535,
    }
    /// <summary>
    /// MaxValue here is 255, not 65535, as in LoggingType. The bound differs per enum, so check
    /// each one rather than assuming a common limit.
    /// </summary>
    [AsnName("BACnetLightingTransition")]
    public enum LightingTransition
    {
        [AsnName("none")]
        None = 0,
        [AsnName("fade")]
        Fade = 1,
        [AsnName("ramp")]
        Ramp = 2,
        PrivateValue = 64,
        MaxValue = 255,
    }
    /// <summary>
    /// There is no zero member, so the default (LimitEnable)0 means neither limit is enabled and
    /// ToString prints "0". Both flags together are 1 | 2 = 3. Its ASN strings are camelCase,
    /// unlike the hyphenated names elsewhere, and must stay as written.
    /// </summary>
    [Flags]
    [AsnName("BACnetLimitEnable")]
    [AsnFlags]
    public enum LimitEnable : byte
    {
        [AsnName("lowLimitEnable")]
        LowLimitEnable = 1 << 0,
        [AsnName("highLimitEnable")]
        HighLimitEnable = 1 << 1,
    }
    /// <summary>
    /// Bit positions for LimitEnable: 1 &lt;&lt; (int)LimitEnableBit.HighLimitEnable is 2, which is
    /// HighLimitEnable.
    /// </summary>
    public enum LimitEnableBit
    {
        LowLimitEnable = 0,
        HighLimitEnable = 1,
    }
    [AsnName("BACnetLockStatus")]
    public enum LockStatus
    {
        [AsnName("locked")]
        Locked = 0,
        [AsnName("unlocked")]
        Unlocked = 1,
        [AsnName("lock-fault")]
        LockFault = 2,
        [AsnName("unused")]
        Unused = 3,
        [AsnName("unknown")]
        Unknown = 4,
    }
    /// <summary>
    /// Three flags fit in the low bits of a byte, with no named zero member. For example,
    /// LogDisabled | LogInterrupted = 1 | 4 = 5. Unlike the other two flags enums here, its
    /// AsnFlags attribute takes arguments.
    /// </summary>
    [Flags]
    [AsnName("BACnetLogStatus")]
    [AsnFlags(2, 3)]
    public enum LogStatus : byte
    {
        [AsnName("log-disabled")]
        LogDisabled = 1 << 0,
        [AsnName("buffer-purged")]
        BufferPurged = 1 << 1,
        [AsnName("log-interrupted")]
        LogInterrupted = 1 << 2,
    }
    /// <summary>
    /// Bit positions for LogStatus, 0 to 2. 1 &lt;&lt; (int)LogStatusBit.BufferPurged is 2, which
    /// is BufferPurged.
    /// </summary>
    public enum LogStatusBit
    {
        LogDisabled = 0,
        BufferPurged = 1,
        LogInterrupted = 2,
    }
    /// <summary>
    /// Polled is the zero and default value. PrivateValue is 64 and MaxValue is 255, as in
    /// LightingTransition.
    /// </summary>
    [AsnName("BACnetLoggingType")]
    public enum LoggingType
    {
        [AsnName("polled")]
        Polled = 0,
        [AsnName("cov")]
        Cov = 1,
        [AsnName("triggered")]
        Triggered = 2,
        PrivateValue = 64,
        MaxValue = 255,
    }
    /// <summary>
    /// Values 0 to 3 with None as the default. PrivateValue is 256 and MaxValue is 65535.
    /// </summary>
    [AsnName("BACnetMaintenance")]
    public enum Maintenance
    {
        [AsnName("none")]
        None = 0,
        [AsnName("periodic-test")]
        PeriodicTest = 1,
        [AsnName("need-service-operational")]
        NeedServiceOperational = 2,
        [AsnName("need-service-inoperative")]
        NeedServiceInoperative = 3,
        PrivateValue = 256,
        MaxValue = 65535,
    }
    /// <summary>
    /// Month is the only enum here with no AsnName attributes at all. January to December take 1 to
    /// 12, so DateTime.Month values cast straight across. OddMonths and EvenMonths at 13 and 14
    /// name sets of months, and Unspecified uses 255, the top of the byte range. There is no 0
    /// member, so default(Month) matches no name.
    /// </summary>
    public enum Month : byte
    {
        January = 1,
        February = 2,
        March = 3,
        April = 4,
        May = 5,
        June = 6,
        July = 7,
        August = 8,
        September = 9,
        October = 10,
        November = 11,
        December = 12,
        OddMonths = 13,
        EvenMonths = 14,
        Unspecified = 255,
    }
    /// <summary>
    /// Twelve contiguous values 0 to 11, with Unknown as the default. There are no PrivateValue or
    /// MaxValue members.
    /// </summary>
    [AsnName("BACnetNodeType")]
    public enum NodeType
    {
        [AsnName("unknown")]
        Unknown = 0,
        [AsnName("system")]
        System = 1,
        [AsnName("network")]
        Network = 2,
        [AsnName("device")]
        Device = 3,
        [AsnName("organizational")]
        Organizational = 4,
        [AsnName("area")]
        Area = 5,
        [AsnName("equipment")]
        Equipment = 6,
        [AsnName("point")]
        Point = 7,
        [AsnName("collection")]
        Collection = 8,
        [AsnName("property")]
        Property = 9,
        [AsnName("functional")]
        Functional = 10,
        [AsnName("other")]
        Other = 11,
    }
    /// <summary>
    /// Alarm is the zero value, so an unset NotifyType field reads as Alarm rather than as no
    /// notification type.
    /// </summary>
    [AsnName("BACnetNotifyType")]
    public enum NotifyType
    {
        [AsnName("alarm")]
        Alarm = 0,
        [AsnName("event")]
        Event = 1,
        [AsnName("ack-notification")]
        AckNotification = 2,
    }
}
