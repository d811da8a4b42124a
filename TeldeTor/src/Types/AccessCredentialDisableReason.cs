/*
 * Gives the ten standard reasons a credential is disabled as int values 0 to 9. Each is paired
 * through AsnName with its ASN.1 identifier.
 */
using TeldeTor.Asn;

namespace TeldeTor.Types
{
    /// <summary> 
    /// "BACnetAccessCredentialDisableReason ::= ENUMERATED" as defined in clause 21 of the standard.
    /// </summary>
    [AsnName("BACnetAccessCredentialDisableReason")]
    public enum AccessCredentialDisableReason : int
    {
        [AsnName("disabled")]
        Disabled = 0,
        [AsnName("disabled-needs-provisioning")]
        DisabledNeedsProvisioning = 1,
        [AsnName("disabled-unassigned")]
        DisabledUnassigned = 2,
        [AsnName("disabled-not-yet-active")]
        DisabledNotYetActive = 3,
        [AsnName("disabled-expired")]
        DisabledExpired = 4,
        [AsnName("disabled-lockout")]
        DisabledLockout = 5,
        [AsnName("disabled-max-days")]
        DisabledMaxDays = 6,
        [AsnName("disabled-max-uses")]
        DisabledMaxUses = 7,
        [AsnName("disabled-inactivity")]
        DisabledInactivity = 8,
        [AsnName("disabled-manual")]
        DisabledManual = 9,

        /// <summary>
        /// Unlike the named members, PrivateValue and MaxValue have no AsnName. They mark the
        /// bounds 64 and 65535 and leave 10 to 63 unnamed.
        /// </summary>
        PrivateValue = 64,
        MaxValue = 65535
    }
}
