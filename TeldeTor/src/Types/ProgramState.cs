/*
 * BACnet program state codes 0 to 5, each member tagged by AsnName with its lower-case name.
 */
using TeldeTor.Asn;

namespace TeldeTor.Types
{
    [AsnName("BACnetProgramState")]
    public enum ProgramState
    {
        [AsnName("idle")] Idle = 0,
        [AsnName("loading")] Loading = 1,
        [AsnName("running")] Running = 2,
        [AsnName("waiting")] Waiting = 3,
        [AsnName("halted")] Halted = 4,
        [AsnName("unloading")] Unloading = 5
    }
}
