/*
 * Maps error classes 0 to 7 to the ASN.1 names their AsnName attributes record. PrivateValue (64)
 * and MaxValue (65535) are unnamed values outside that range.
 */
using TeldeTor.Asn;

namespace TeldeTor.Types
{
    [AsnName("Error.error-class")]
    public enum ErrorClass : int
    {
        [AsnName("device")]
        Device = 0,
        [AsnName("object")]
        Object = 1,
        [AsnName("property")]
        Property = 2,
        [AsnName("resources")]
        Resources = 3,
        [AsnName("security")]
        Security = 4,
        [AsnName("services")]
        Services = 5,
        [AsnName("vt")]
        Vt = 6,
        [AsnName("communication")]
        Communication = 7,

        PrivateValue = 64,
        MaxValue = (1 << 16) - 1,
    }
}
