/*
 * Enumerates the standard's access events as int values and pairs each member through AsnName with
 * its hyphenated ASN.1 identifier. The numbering splits into two runs: 0 to 16 for events that
 * grant, observe or lock, and 128 to 164 for denials, all named with a denied- prefix.
 * PrivateValue and MaxValue stand apart with no AsnName.
 */
using TeldeTor.Asn;

namespace TeldeTor.Types
{
    /// <summary> 
    /// "BACnetAccessEvent ::= ENUMERATED" as defined in clause 21 of the standard.
    /// </summary>
    [AsnName("BACnetAccessEvent")]
    public enum AccessEvent : int
    {
        /// <summary>
        /// None is 0, so it is also what a default-initialized AccessEvent holds.
        /// </summary>
        [AsnName("none")] 
        None = 0,
        [AsnName("granted")] 
        Granted = 1,
        [AsnName("muster")] 
        Muster = 2,
        [AsnName("passback-detected")] 
        PassbackDetected = 3,
        [AsnName("duress")] 
        Duress = 4,
        [AsnName("trace")] 
        Trace = 5,
        [AsnName("lockout-max-attempts")] 
        LockoutMaxAttempts = 6,
        [AsnName("lockout-other")] 
        LockoutOther = 7,
        [AsnName("lockout-relinquished")] 
        LockoutRelinquished = 8,
        [AsnName("locked-by-higher-priority")] 
        LockedByHigherPriority = 9,
        [AsnName("out-of-service")] 
        OutOfService = 10,
        [AsnName("out-of-service-relinquished")] 
        OutOfServiceRelinquished = 11,
        [AsnName("accompaniment-by")] 
        AccompanimentBy = 12,
        [AsnName("authentication-factor-read")] 
        AuthenticationFactorRead = 13,
        [AsnName("authorization-delayed")] 
        AuthorizationDelayed = 14,
        [AsnName("verification-required")] 
        VerificationRequired = 15,
        /// <summary>
        /// NoEntryAfterGrant (16) closes the first run. No member uses 17 to 127, so casting such a
        /// number yields a value that Enum.IsDefined reports as undefined.
        /// </summary>
        [AsnName("no-entry-after-grant")] 
        NoEntryAfterGrant = 16,
        /// <summary>
        /// Denials begin at 128. Every member has an explicit value, so inserting a new entry does
        /// not renumber its neighbours.
        /// </summary>
        [AsnName("denied-deny-all")] 
        DeniedDenyAll = 128,
        [AsnName("denied-unknown-credential")] 
        DeniedUnknownCredential = 129,
        [AsnName("denied-authentication-unavailable")] 
        DeniedAuthenticationUnavailable = 130,
        [AsnName("denied-authentication-factor-timeout")] 
        DeniedAuthenticationFactorTimeout = 131,
        [AsnName("denied-incorrect-authentication-factor")] 
        DeniedIncorrectAuthenticationFactor = 132,
        [AsnName("denied-zone-no-access-rights")] 
        DeniedZoneNoAccessRights = 133,
        [AsnName("denied-point-no-access-rights")] 
        DeniedPointNoAccessRights = 134,
        [AsnName("denied-no-access-rights")] 
        DeniedNoAccessRights = 135,
        [AsnName("denied-out-of-time-range")] 
        DeniedOutOfTimeRange = 136,
        [AsnName("denied-threat-level")] 
        DeniedThreatLevel = 137,
        [AsnName("denied-passback")] 
        DeniedPassback = 138,
        [AsnName("denied-unexpected-location-usage")] 
        DeniedUnexpectedLocationUsage = 139,
        [AsnName("denied-max-attempts")] 
        DeniedMaxAttempts = 140,
        [AsnName("denied-lower-occupancy-limit")] 
        DeniedLowerOccupancyLimit = 141,
        [AsnName("denied-upper-occupancy-limit")] 
        DeniedUpperOccupancyLimit = 142,
        /// <summary>
        /// Values 143 to 146 equal AccessAuthenticationFactorDisable values 2 to 5 plus 141.
        /// Disabled is 147 here but 1 there, so no single offset converts between the two enums.
        /// </summary>
        [AsnName("denied-authentication-factor-lost")] 
        DeniedAuthenticationFactorLost = 143,
        [AsnName("denied-authentication-factor-stolen")] 
        DeniedAuthenticationFactorStolen = 144,
        [AsnName("denied-authentication-factor-damaged")] 
        DeniedAuthenticationFactorDamaged = 145,
        [AsnName("denied-authentication-factor-destroyed")] 
        DeniedAuthenticationFactorDestroyed = 146,
        [AsnName("denied-authentication-factor-disabled")] 
        DeniedAuthenticationFactorDisabled = 147,
        [AsnName("denied-authentication-factor-error")] 
        DeniedAuthenticationFactorError = 148,
        /// <summary>
        /// Values 149 to 158 name credential states in a different order from
        /// AccessCredentialDisableReason. For example, expired is 152 here but 4 there, while
        /// disabled is 158 here but 0 there, so adding a constant cannot map one enum to the other.
        /// </summary>
        [AsnName("denied-credential-unassigned")] 
        DeniedCredentialUnassigned = 149,
        [AsnName("denied-credential-not-provisioned")] 
        DeniedCredentialNotProvisioned = 150,
        [AsnName("denied-credential-not-yet-active")] 
        DeniedCredentialNotYetActive = 151,
        [AsnName("denied-credential-expired")] 
        DeniedCredentialExpired = 152,
        [AsnName("denied-credential-manual-disable")] 
        DeniedCredentialManualDisable = 153,
        [AsnName("denied-credential-lockout")] 
        DeniedCredentialLockout = 154,
        [AsnName("denied-credential-max-days")] 
        DeniedCredentialMaxDays = 155,
        [AsnName("denied-credential-max-uses")] 
        DeniedCredentialMaxUses = 156,
        [AsnName("denied-credential-inactivity")] 
        DeniedCredentialInactivity = 157,
        [AsnName("denied-credential-disabled")] 
        DeniedCredentialDisabled = 158,
        [AsnName("denied-no-accompaniment")] 
        DeniedNoAccompaniment = 159,
        [AsnName("denied-incorrect-accompaniment")] 
        DeniedIncorrectAccompaniment = 160,
        [AsnName("denied-lockout")] 
        DeniedLockout = 161,
        [AsnName("denied-verification-failed")] 
        DeniedVerificationFailed = 162,
        [AsnName("denied-verification-timeout")] 
        DeniedVerificationTimeout = 163,
        /// <summary>
        /// DeniedOther (164) is the highest named denial, and no member uses 165 to 511.
        /// </summary>
        [AsnName("denied-other")] 
        DeniedOther = 164,

        /// <summary>
        /// PrivateValue is 512 rather than the 64 of the other access enums, which keeps it above
        /// every named event including 164. MaxValue stays 65535.
        /// </summary>
        PrivateValue = 512,
        MaxValue = 65535
    }
}
