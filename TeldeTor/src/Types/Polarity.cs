/*
 * Two BACnet polarity codes, normal 0 and reverse 1, each tagged by AsnName.
 */
using TeldeTor.Asn;

namespace TeldeTor.Types
{
    [AsnName("BACnetPolarity")]
    public enum Polarity
    {
        [AsnName("normal")] Normal = 0,
        [AsnName("reverse")] Reverse = 1
    }
}
