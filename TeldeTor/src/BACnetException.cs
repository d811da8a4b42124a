using System;

namespace TeldeTor
{
    /// <summary>
    /// Exception that is thrown when invalid data is received, or is being asked to be sent.
    /// </summary>
    public class BACnetException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BACnetException"/> class.
        /// </summary>
        public BACnetException()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BACnetException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public BACnetException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BACnetException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public BACnetException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
