using System;

namespace TeldeTor.Ipc
{
	/// <summary> Thrown when a payload would grow past the maximum size of its OutBuffer. </summary>
	class BufferOverflowException : Exception
	{
		readonly OutBuffer buffer;

		public BufferOverflowException(OutBuffer buffer)
			: base("The encoded data does not fit into the buffer.")
		{
			this.buffer = buffer;
		}

		public OutBuffer Buffer { get { return buffer; } }
	}
}
