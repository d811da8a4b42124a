using TeldeTor.Asn;

namespace TeldeTor.Types
{
    /// <summary> 
    /// "BACnetAccessPassbackMode ::= ENUMERATED" as defined in clause 21 of the standard.
    /// </summary>
    [AsnName("BACnetAccessPassbackMode")]
    public enum AccessPassbackMode : int
    {
        /// <summary>
        /// Only three values are defined, and no proprietary range is declared.
        /// </summary>
        [AsnName("passback-off")]
        PassbackOff = 0,
        [AsnName("hard-passback")]
        HardPassback = 1,
        [AsnName("soft-passback")]
        SoftPassback = 2,
    }
}
