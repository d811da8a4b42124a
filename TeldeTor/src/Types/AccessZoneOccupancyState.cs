/*
 * Lists the standard's access zone occupancy states as int values 0 to 6, with AsnName supplying
 * each ASN.1 identifier.
 */
using TeldeTor.Asn;

namespace TeldeTor.Types
{
    /// <summary> 
    /// "BACnetAccessZoneOccupancyState ::= ENUMERATED" as defined in clause 21 of the standard.
    /// </summary>
    [AsnName("BACnetAccessZoneOccupancyState")]
    public enum AccessZoneOccupancyState : int
    {
        [AsnName("normal")]
        Normal = 0,
        [AsnName("below-lower-limit")]
        BelowLowerLimit = 1,
        [AsnName("at-lower-limit")]
        AtLowerLimit = 2,
        [AsnName("at-upper-limit")]
        AtUpperLimit = 3,
        [AsnName("above-upper-limit")]
        AboveUpperLimit = 4,
        [AsnName("disabled")]
        Disabled = 5,
        [AsnName("not-supported")]
        NotSupported = 6,

        /// <summary>
        /// PrivateValue (64) and MaxValue (65535) have no AsnName and bound the numbers above the
        /// named states.
        /// </summary>
        PrivateValue = 64,
        MaxValue = 65535
    }
}
