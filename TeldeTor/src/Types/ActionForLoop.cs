using TeldeTor.Asn;

namespace TeldeTor.Types
{
    /// <summary>
    /// "BACnetAction ::= ENUMERATED" as defined in clause 21 of the standard.
    /// </summary>
    [AsnName("BACnetAction")]
    public enum ActionForLoop
    {
        /// <summary>
        /// The C# name differs from the ASN name BACnetAction, but the encoding uses the attribute.
        /// </summary>
        [AsnName("direct")]
        Direct = 0,
        [AsnName("reverse")]
        Reverse = 1,
    }
}
