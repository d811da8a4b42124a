using TeldeTor.Asn;

namespace TeldeTor.Types
{
    /// <summary> 
    /// "BACnetAccessCredentialDisable ::= ENUMERATED" as defined in clause 21 of the standard.
    /// </summary>
    [AsnName("BACnetAccessCredentialDisable")]
    public enum AccessCredentialDisable : int
    {
        [AsnName("none")]
        None = 0,
        [AsnName("disable")]
        Disable = 1,
        [AsnName("disable-manual")]
        DisableManual = 2,
        [AsnName("disable-lockout")]
        DisableLockout = 3,

        /// <summary>
        /// Values of 64 and above up to 65535 are proprietary.
        /// </summary>
        PrivateValue = 64,
        MaxValue = 65535
    }
}
