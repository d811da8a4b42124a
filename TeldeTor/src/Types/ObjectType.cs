/*
 * Numeric codes for BACnet object types. The enum and each standard member are tagged by AsnName,
 * the members with their hyphenated names. ObjectTypesSupportedBit uses the same numbers, name for
 * name, for codes 0 to 50, so a cast between the two keeps the meaning in that range. Codes 51 to
 * 54 exist only in ObjectTypesSupportedBit.
 */
using TeldeTor.Asn;

namespace TeldeTor.Types
{
    [AsnName("BACnetObjectType")]
    public enum ObjectType
    {
        [AsnName("analog-input")] AnalogInput = 0,
        [AsnName("analog-output")] AnalogOutput = 1,
        [AsnName("analog-value")] AnalogValue = 2,
        [AsnName("binary-input")] BinaryInput = 3,
        [AsnName("binary-output")] BinaryOutput = 4,
        [AsnName("binary-value")] BinaryValue = 5,
        [AsnName("calendar")] Calendar = 6,
        [AsnName("command")] Command = 7,
        [AsnName("device")] Device = 8,
        [AsnName("event-enrollment")] EventEnrollment = 9,
        [AsnName("file")] File = 10,
        [AsnName("group")] Group = 11,
        [AsnName("loop")] Loop = 12,
        [AsnName("multi-state-input")] MultiStateInput = 13,
        [AsnName("multi-state-output")] MultiStateOutput = 14,
        [AsnName("notification-class")] NotificationClass = 15,
        [AsnName("program")] Program = 16,
        [AsnName("schedule")] Schedule = 17,
        [AsnName("averaging")] Averaging = 18,
        [AsnName("multi-state-value")] MultiStateValue = 19,
        [AsnName("trend-log")] TrendLog = 20,
        [AsnName("life-safety-point")] LifeSafetyPoint = 21,
        [AsnName("life-safety-zone")] LifeSafetyZone = 22,
        [AsnName("accumulator")] Accumulator = 23,
        [AsnName("pulse-converter")] PulseConverter = 24,
        [AsnName("event-log")] EventLog = 25,
        [AsnName("global-group")] GlobalGroup = 26,
        [AsnName("trend-log-multiple")] TrendLogMultiple = 27,
        [AsnName("load-control")] LoadControl = 28,
        [AsnName("structured-view")] StructuredView = 29,
        [AsnName("access-door")] AccessDoor = 30,
        /// <summary>
        /// No member is numbered 31. A value of 31 still casts to ObjectType, but it has no name,
        /// and ToString returns the digits "31".
        /// </summary>
        [AsnName("access-credential")] AccessCredential = 32,
        [AsnName("access-point")] AccessPoint = 33,
        [AsnName("access-rights")] AccessRights = 34,
        [AsnName("access-user")] AccessUser = 35,
        [AsnName("access-zone")] AccessZone = 36,
        [AsnName("credential-data-input")] CredentialDataInput = 37,
        [AsnName("network-security")] NetworkSecurity = 38,
        [AsnName("bitstring-value")] BitStringValue = 39,
        [AsnName("characterstring-value")] CharStringValue = 40,
        [AsnName("date-pattern-value")] DatePatternValue = 41,
        [AsnName("date-value")] DateValue = 42,
        [AsnName("datetime-pattern-value")] DatetimePatternValue = 43,
        [AsnName("datetime-value")] DatetimeValue = 44,
        [AsnName("integer-value")] IntegerValue = 45,
        [AsnName("large-analog-value")] LargeAnalogValue = 46,
        [AsnName("octetstring-value")] OctetStringValue = 47,
        [AsnName("positive-integer-value")] PositiveIntegerValue = 48,
        [AsnName("time-pattern-value")] TimePatternValue = 49,
        [AsnName("time-value")] TimeValue = 50,
        /// <summary>
        /// PrivateValue and MaxValue carry no AsnName, unlike the members above. Codes 51 to 255
        /// have no named member.
        /// </summary>
        PrivateValue = 256,
        /// <summary>
        /// 1023 is the largest number that fits in 10 bits. Values from 257 to 1022 have no named
        /// member.
        /// </summary>
        MaxValue = 1023
    }
}
