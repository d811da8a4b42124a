using TeldeTor.Asn;

namespace TeldeTor.Types
{
    /// <summary>
    /// Abstract base class for an ASN.1 choice (or CHOICE) of one among many constituent types.
    /// </summary>
    public abstract class Choice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Choice"/> class.
        /// </summary>
        protected Choice()
            : base()
        {
        }
    }
}
