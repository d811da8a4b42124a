/*
 * BACnet program error codes tagged by AsnName. PrivateValue and MaxValue have no tag, and codes 5
 * to 63 are unnamed.
 */
using TeldeTor.Asn;

namespace TeldeTor.Types
{
    [AsnName("BACnetProgramError")]
    public enum ProgramError
    {
        [AsnName("normal")] Normal = 0,
        [AsnName("load-failed")] LoadFailed = 1,
        [AsnName("internal")] Internal = 2,
        [AsnName("program")] Program = 3,
        [AsnName("other")] Other = 4,
        PrivateValue = 64,
        MaxValue = 65535
    }
}
