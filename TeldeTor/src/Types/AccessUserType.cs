using TeldeTor.Asn;

namespace TeldeTor.Types
{
    /// <summary> 
    /// "BACnetAccessUserType ::= ENUMERATED" as defined in clause 21 of the standard.
    /// </summary>
    [AsnName("BACnetAccessUserType")]
    public enum AccessUserType : int
    {
        [AsnName("asset")]
        Asset = 0,
        [AsnName("group")]
        Group = 1,
        [AsnName("person")]
        Person = 2,

        /// <summary>
        /// Values from 64 to 65535 are proprietary.
        /// </summary>
        PrivateValue = 64,
        MaxValue = 65535
    }
}
