/*
 * Defines the enumerated values this library reads and writes, most tagged with AsnName so each
 * type and member has its ASN.1 identifier alongside the C# name. The numbers are fixed
 * explicitly, so the underlying value, not the declaration order, is what a cast or conversion
 * sees. Several types add PrivateValue and MaxValue members after the named ones. DaysOfWeek is a
 * bit-flag byte, and DaysOfWeekBit gives the matching bit positions.
 */
namespace TeldeTor.Types
{
    using System;
    using TeldeTor.Asn;

    /// <summary>
    /// Carries no AsnName attributes, unlike the other enums here. Its values run 0 to 5 on the
    /// default int base, so default(CharSet) is UTF8.
    /// </summary>
    public enum CharSet
    {
        UTF8 = 0,
        DBCS = 1,
        JIS = 2,
        UCS4 = 3,
        UCS2 = 4,
        Latin1 = 5
    }

    /// <summary>
    /// Values run without gaps from 0 to 24, so any integer in that range casts to a named member.
    /// Member names are PascalCase forms of the hyphenated ASN.1 names.
    /// </summary>
    [AsnName("BACnetAuthenticationFactorType")]
    public enum AuthenticationFactorType
    {
        [AsnName("undefined")]                       Undefined = 0,
        [AsnName("error")]                           Error = 1,
        [AsnName("custom")]                          Custom = 2,
        [AsnName("simple-number16")]                 SimpleNumber16 = 3,
        [AsnName("simple-number32")]                 SimpleNumber32 = 4,
        [AsnName("simple-number56")]                 SimpleNumber56 = 5,
        [AsnName("simple-alpha-numeric")]            SimpleAlphaNumeric = 6,
        [AsnName("aba-track2")]                      AbaTrack2 = 7,
        [AsnName("wiegand26")]                       Wiegand26 = 8,
        [AsnName("wiegand37")]                       Wiegand37 = 9,
        [AsnName("wiegand37-facility")]              Wiegand37Facility = 10,
        [AsnName("facility16-card32")]               Facility16Card32 = 11,
        [AsnName("facility32-card32")]               Facility32Card32 = 12,
        [AsnName("fasc-n")]                          FascN = 13,
        [AsnName("fasc-n-bcd")]                      FascNBcd = 14,
        [AsnName("fasc-n-large")]                    FascNLarge = 15,
        [AsnName("fasc-n-large-bcd")]                FascNLargeBcd = 16,
        [AsnName("gsa75")]                           Gsa75 = 17,
        [AsnName("chuid")]                           Chuid = 18,
        [AsnName("chuid-full")]                      ChuidFull = 19,
        [AsnName("guid")]                            Guid = 20,
        /// <summary>
        /// The ASN.1 names keep an uppercase letter after the hyphen, cbeff-A, so they differ from
        /// the lowercase pattern of the other names.
        /// </summary>
        [AsnName("cbeff-A")]                         CbeffA = 21,
        [AsnName("cbeff-B")]                         CbeffB = 22,
        [AsnName("cbeff-C")]                         CbeffC = 23,
        [AsnName("user-password")]                   UserPassword = 24
    }

    /// <summary>
    /// Zero is NotReady, so an uninitialised field of this type reads as NotReady rather than
    /// Ready.
    /// </summary>
    [AsnName("BACnetAuthenticationStatus")]
    public enum AuthenticationStatus
    {
        [AsnName("not-ready")]                       NotReady = 0,
        [AsnName("ready")]                           Ready = 1,
        [AsnName("disabled")]                        Disabled = 2,
        [AsnName("waiting-for-authentication-factor")] WaitingForAuthenticationFactor = 3,
        [AsnName("waiting-for-accompaniment")]       WaitingForAccompaniment = 4,
        [AsnName("waiting-for-verification")]        WaitingForVerification = 5,
        [AsnName("in-progress")]                     InProgress = 6
    }

    /// <summary>
    /// The named exemptions take 0 to 6, and the two extra members follow with no AsnName.
    /// </summary>
    [AsnName("BACnetAuthorizationExemption")]
    public enum AuthorizationExemption
    {
        [AsnName("passback")]                        Passback = 0,
        [AsnName("occupancy-check")]                 OccupancyCheck = 1,
        [AsnName("access-rights")]                   AccessRights = 2,
        [AsnName("lockout")]                         Lockout = 3,
        [AsnName("deny")]                            Deny = 4,
        [AsnName("verification")]                    Verification = 5,
        [AsnName("authorization-delay")]             AuthorizationDelay = 6,
        /// <summary>
        /// 0x40 is 64, well above the highest named value 6, leaving 7 to 63 with no member.
        /// </summary>
        PrivateValue = 0x40,
        /// <summary>
        /// Here the upper member is 0xFF, which is 255, while the other enums with this pair use
        /// 0xFFFF, which is 65535.
        /// </summary>
        MaxValue = 0xFF
    }

    [AsnName("BACnetAuthorizationMode")]
    public enum AuthorizationMode
    {
        [AsnName("authorize")]                       Authorize = 0,
        [AsnName("grant-active")]                    GrantActive = 1,
        [AsnName("deny-all")]                        DenyAll = 2,
        [AsnName("verification-required")]           VerificationRequired = 3,
        [AsnName("authorization-delayed")]           AuthorizationDelayed = 4,
        [AsnName("none")]                            None = 5,
        PrivateValue = 0x40,
        /// <summary>
        /// 0xFFFF is 65535, and it fits because the base type is int.
        /// </summary>
        MaxValue = 0xFFFF
    }

    /// <summary>
    /// Idle is 0, so default(BackupState) reports no backup or restore activity.
    /// </summary>
    [AsnName("BACnetBackupState")]
    public enum BackupState
    {
        [AsnName("idle")]                            Idle = 0,
        [AsnName("preparing-for-backup")]            PreparingForBackup = 1,
        [AsnName("preparing-for-restore")]           PreparingForRestore = 2,
        [AsnName("performing-a-backup")]             PerformingABackup = 3,
        [AsnName("performing-a-restore")]            PerformingARestore = 4,
        [AsnName("backup-failure")]                  BackupFailure = 5,
        [AsnName("restore-failure")]                 RestoreFailure = 6
    }

    /// <summary>
    /// A two-member enum in which default(BinaryPV) is Inactive, since Inactive is 0.
    /// </summary>
    [AsnName("BACnetBinaryPV")]
    public enum BinaryPV
    {
        [AsnName("inactive")]                        Inactive = 0,
        [AsnName("active")]                          Active = 1
    }

    /// <summary>
    /// With Flags and a byte base, members combine with bitwise OR. For example, Monday | Friday is
    /// 1 | 16 = 17. The seven days use bits 0 to 6, so 127 sets all of them and bit 7 (128) belongs
    /// to no member.
    /// </summary>
    [AsnName("BACnetDaysOfWeek")]
    [Flags]
    [AsnFlags]
    public enum DaysOfWeek : byte
    {
        /// <summary>
        /// None is the empty set and has no AsnName, so it stands for zero days, not for a named
        /// ASN.1 bit.
        /// </summary>
        None = 0,
        [AsnName("Monday")] Monday = 1,
        [AsnName("Tuesday")] Tuesday = 2,
        [AsnName("Wednesday")] Wednesday = 4,
        [AsnName("Thursday")] Thursday = 8,
        [AsnName("Friday")] Friday = 16,
        [AsnName("Saturday")] Saturday = 32,
        [AsnName("Sunday")] Sunday = 64
    }

    /// <summary>
    /// Gives each day its bit index rather than its mask, from Monday 0 to Sunday 6. Shifting 1
    /// left by the index yields the matching DaysOfWeek value, so Friday, index 4, gives 1 &lt;&lt;
    /// 4 = 16.
    /// </summary>
    public enum DaysOfWeekBit
    {
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Sunday
    }

    /// <summary>
    /// Named statuses take 0 to 5, and the PrivateValue and MaxValue pair follows with the same
    /// numbers as in AuthorizationMode.
    /// </summary>
    [AsnName("BACnetDeviceStatus")]
    public enum DeviceStatus
    {
        [AsnName("operational")]                     Operational = 0,
        [AsnName("operational-read-only")]           OperationalReadOnly = 1,
        [AsnName("download-required")]               DownloadRequired = 2,
        [AsnName("download-in-progress")]            DownloadInProgress = 3,
        [AsnName("non-operational")]                 NonOperational = 4,
        [AsnName("backup-in-progress")]              BackupInProgress = 5,
        /// <summary>
        /// 64 lies above the highest named status 5, so 6 to 63 have no member.
        /// </summary>
        PrivateValue = 0x40,
        MaxValue = 0xFFFF
    }

    /// <summary>
    /// The named states run without gaps from 0 to 8 before the unnamed upper members.
    /// </summary>
    [AsnName("BACnetDoorAlarmState")]
    public enum DoorAlarmState
    {
        [AsnName("normal")]                          Normal = 0,
        [AsnName("alarm")]                           Alarm = 1,
        [AsnName("door-open-too-long")]              DoorOpenTooLong = 2,
        [AsnName("forced-open")]                     ForcedOpen = 3,
        [AsnName("tamper")]                          Tamper = 4,
        [AsnName("door-fault")]                      DoorFault = 5,
        [AsnName("lock-down")]                       LockDown = 6,
        [AsnName("free-access")]                     FreeAccess = 7,
        [AsnName("egress-open")]                     EgressOpen = 8,
        PrivateValue = 0x40,
        MaxValue = 0xFFFF
    }

    /// <summary>
    /// Unknown is 2 here and also 2 in DoorStatus, but the two are separate types and need an
    /// explicit cast to move between them.
    /// </summary>
    [AsnName("BACnetDoorSecuredStatus")]
    public enum DoorSecuredStatus
    {
        [AsnName("secured")]                         Secured = 0,
        [AsnName("unsecured")]                       Unsecured = 1,
        [AsnName("unknown")]                         Unknown = 2
    }

    /// <summary>
    /// Closed is 0 and is therefore the default. Unused, 4, is a named member like the others, with
    /// its own AsnName.
    /// </summary>
    [AsnName("BACnetDoorStatus")]
    public enum DoorStatus
    {
        [AsnName("closed")]                          Closed = 0,
        [AsnName("opened")]                          Opened = 1,
        [AsnName("unknown")]                         Unknown = 2,
        [AsnName("door-fault")]                      DoorFault = 3,
        [AsnName("unused")]                          Unused = 4
    }

    /// <summary>
    /// Lock is 0, so default(DoorValue) is the lock command.
    /// </summary>
    [AsnName("BACnetDoorValue")]
    public enum DoorValue
    {
        [AsnName("lock")]                            Lock = 0,
        [AsnName("unlock")]                          Unlock = 1,
        [AsnName("pulse-unlock")]                    PulseUnlock = 2,
        [AsnName("extended-pulse-unlock")]           ExtendedPulseUnlock = 3
    }

    /// <summary>
    /// Internal, with a byte base, so every value must fit in 0 to 255. Its ASN.1 names are
    /// camelCase rather than hyphenated. Members are grouped, not sorted: the 30 members cover each
    /// value from 0 to 29 exactly once, with 26 to 29 placed beside related services.
    /// </summary>
    internal enum ConfServiceChoice : byte
    {
        [AsnName("acknowledgeAlarm")] AcknowledgeAlarm = 0,
        [AsnName("confirmedCOVNotification")] ConfCovNotification = 1,
        [AsnName("confirmedEventNotification")] ConfEventNotification = 2,
        [AsnName("getAlarmSummary")] GetAlarmSummary = 3,
        [AsnName("getEnrollmentSummary")] GetEnrollmentSummary = 4,
        /// <summary>
        /// At 29 this is the highest value, yet it is declared sixth, beside the other alarm and
        /// event services.
        /// </summary>
        [AsnName("getEventInformation")] GetEventInfo = 29,
        [AsnName("subscribeCOV")] SubscribeCov = 5,
        [AsnName("subscribeCOVProperty")] SubscribeCovProperty = 28,
        [AsnName("lifeSafetyOperation")] LifeSafetyOperation = 27,
        [AsnName("atomicReadFile")] AtomicReadFile = 6,
        [AsnName("atomicWriteFile")] AtomicWriteFile = 7,
        [AsnName("addListElement")] AddListElement = 8,
        [AsnName("removeListElement")] RemoveListElement = 9,
        [AsnName("createObject")] CreateObject = 10,
        [AsnName("deleteObject")] DeleteObject = 11,
        [AsnName("readProperty")] ReadProperty = 12,
        [AsnName("readPropertyConditional")] ReadPropertyConditional = 13,
        [AsnName("readPropertyMultiple")] ReadPropertyMultiple = 14,
        [AsnName("readRange")] ReadRange = 26,
        [AsnName("writeProperty")] WriteProperty = 15,
        [AsnName("writePropertyMultiple")] WritePropertyMultiple = 16,
        [AsnName("deviceCommunicationControl")] DeviceCommunicationControl = 17,
        [AsnName("confirmedPrivateTransfer")] ConfPrivateTransfer = 18,
        [AsnName("confirmedTextMessage")] ConfTextMessage = 19,
        [AsnName("reinitializeDevice")] ReinitializeDevice = 20,
        [AsnName("vtOpen")] VtOpen = 21,
        [AsnName("vtClose")] VtClose = 22,
        [AsnName("vtData")] VtData = 23,
        [AsnName("authenticate")] Authenticate = 24,
        [AsnName("requestKey")] RequestKey = 25
    }
}
