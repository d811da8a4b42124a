/*
 * BACnet program request codes 0 to 5, each tagged by AsnName with its hyphenated name.
 */
using TeldeTor.Asn;

namespace TeldeTor.Types
{
    [AsnName("BACnetProgramRequest")]
    public enum ProgramRequest
    {
        [AsnName("ready")] Ready = 0,
        [AsnName("load")] Load = 1,
        [AsnName("run")] Run = 2,
        [AsnName("halt")] Halt = 3,
        [AsnName("restart")] Restart = 4,
        [AsnName("unload")] Unload = 5
    }
}
