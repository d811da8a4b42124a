/*
 * Maps the standard's authentication factor disable states to int values. AsnName gives each state
 * its ASN.1 identifier text.
 */
using TeldeTor.Asn;

namespace TeldeTor.Types
{
    /// <summary> 
    /// "BACnetAccessAuthenticationFactorDisable ::= ENUMERATED" as defined in clause 21 of the standard.
    /// </summary>
    [AsnName("BACnetAccessAuthenticationFactorDisable")]
    public enum AccessAuthenticationFactorDisable : int
    {
        [AsnName("none")]
        None = 0,
        [AsnName("disabled")]
        Disabled = 1,
        [AsnName("disabled-lost")]
        DisabledLost = 2,
        [AsnName("disabled-stolen")]
        DisabledStolen = 3,
        [AsnName("disabled-damaged")]
        DisabledDamaged = 4,
        [AsnName("disabled-destroyed")]
        DisabledDestroyed = 5,

        /// <summary>
        /// PrivateValue and MaxValue carry no AsnName. They bound the range from 64 to 65535 rather
        /// than naming a standard state.
        /// </summary>
        PrivateValue = 64,
        MaxValue = 65535
    }
}
