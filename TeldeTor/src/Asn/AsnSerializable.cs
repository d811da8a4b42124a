/*
 * Declares two contracts for writing an object through an AsnEncoder; the primitive one also
 * accepts a context tag.
 */
namespace TeldeTor.Asn
{
    public interface IAsnPrimitiveSerializable
    {
        void AsnSerialize(AsnEncoder encoder);
        void AsnSerialize(int ctxTag, AsnEncoder encoder);
    }

    public interface IAsnSerializable
    {
        void AsnSerialize(AsnEncoder encoder);
    }
}
