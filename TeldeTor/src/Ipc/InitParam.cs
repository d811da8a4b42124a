/*
 * Carries the bind settings as plain public fields with no constructor or defaults, so any field a
 * caller leaves unset, the reserved ones included, stays zero.
 */
using TeldeTor.Types;

namespace TeldeTor.Ipc
{
	/// <summary> Bind parameters sent to the holder process. </summary>
	struct InitParam
	{
		public byte VerMajor;
		public byte VerMinor;
		public byte WindowSize;
		public InitParamFlags Flags;
		public uint CliTsmNumber;
		public uint SrvTsmNumber;
		public Segmentation Segmentation;
		internal byte reserved1;
		internal ushort reserved2;
		public uint MaxSegAccepted;
		public int SegTimeout;
		public int Timeout;
		public uint MaxRetries;
		public uint MaxProcessIDs;
		public uint PortID;
		public ServicesSupported Services;
	}
}
