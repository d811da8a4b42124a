/*
 * Pending confirmed request that holds its unsent buffer, wait-queue node and slot index, and
 * receives completion.
 */
using System.IO;

namespace TeldeTor {
	abstract class RequestConfirm
	{
		public abstract void OnConfirmation(
			RequestStatus status, Stream stream);

		public TeldeTor.Ipc.OutBuffer Buffer;
		public System.Collections.Generic.LinkedListNode<RequestConfirm> Node;
		public uint Index;
	}
}
