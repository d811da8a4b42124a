/*
 * Pairs a Recipient with a process number and gives the pair value equality over both parts. The
 * == operator, Equals and GetHashCode all rely on the wrapped recipient's own equality and hash.
 */
using System;

using TeldeTor.Asn;

namespace TeldeTor.Types
{
    [AsnName("BACnetRecipientProcess")]
    public sealed class RecipientProcess : IEquatable<RecipientProcess>
    {
        [AsnField(0, "recipient")]
        private Recipient _recipient;

        public Recipient Recipient
        {
            get { return _recipient; }
        }

        [AsnField(1, "processIdentifier")]
        private uint _processId;

        public int ProcessId
        {
            get { return (int)_processId; }
        }

        /// <summary>
        /// Leaves _recipient null. Only the public constructor rejects a null recipient.
        /// </summary>
        private RecipientProcess()
        {
        }

        public RecipientProcess(Recipient recipient, int processId)
        {
            if (recipient == null)
                throw new ArgumentNullException("recipient");

            _recipient = recipient;
            // The id is kept as a uint and ProcessId casts it back to int, so a value such as 7
            // comes back unchanged.
            _processId = (uint)processId;
        }

        public static bool operator ==(RecipientProcess a, RecipientProcess b)
        {
            if (ReferenceEquals(a, null))
                return ReferenceEquals(b, null);

            return a.Equals(b);
        }

        public static bool operator !=(RecipientProcess a, RecipientProcess b)
        {
            return !(a == b);
        }

        public bool Equals(RecipientProcess other)
        {
            // This uses the overloaded ==, whose null check on the left operand returns true here
            // without recursing into Equals.
            if (other == null)
            {
                return false;
            }

            return _processId == other._processId && _recipient.Equals(other._recipient);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as RecipientProcess);
        }

        public override int GetHashCode()
        {
            // XOR of the two hashes. Equal instances have equal recipients and ids, so they hash
            // alike.
            return _recipient.GetHashCode() ^ _processId.GetHashCode();
        }

        public override string ToString()
        {
            // With a Device recipient and id 7 this yields {{device: ...}, 7}, nesting the
            // recipient's own braces.
            return string.Format("{{{0}, {1}}}", Recipient, ProcessId);
        }
    }
}
