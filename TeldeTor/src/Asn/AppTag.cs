/*
 * Numbers the application tag kinds from 0 to 12 as byte values, one per primitive encoding.
 */
namespace TeldeTor.Asn
{
    public enum AppTag : byte
    {
        Null = 0,
        Boolean = 1,
        Unsigned = 2,
        Integer = 3,
        Real = 4,
        Double = 5,
        OctetString = 6,
        CharString = 7,
        BitString = 8,
        Enum = 9,
        Date = 10,
        Time = 11,
        ObjectId = 12
    }
}
