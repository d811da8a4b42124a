using System;
using System.IO;
using System.Runtime.InteropServices;

namespace TeldeTor.Ipc
{
	/// <summary>
	/// One message to or from the holder process. On the wire (see Connection) a message is a frame:
	/// int32 length of the rest, ushort RequestType, ushort RequestResult, ushort size of the IPC struct,
	/// the IPC struct in its sequential memory layout, then the service payload; all little-endian.
	/// </summary>
	static class IpcFrame
	{
		public const int HeaderSize = 6;

		public static byte[] ToBytes(object ipcReq)
		{
			if (ipcReq == null) return new byte[0];
			int size = Marshal.SizeOf(ipcReq.GetType());
			var ret = new byte[size];
			IntPtr p = Marshal.AllocHGlobal(size);
			try {
				Marshal.StructureToPtr(ipcReq, p, false);
				Marshal.Copy(p, ret, 0, size);
			} finally {
				Marshal.FreeHGlobal(p);
			}
			return ret;
		}

		/// <summary> Reads T from the start of the struct bytes (a prefix: every struct starts with its TsmIdent). </summary>
		public static T FromBytes<T>(byte[] ipcReq)
		{
			int size = Marshal.SizeOf(typeof(T));
			IntPtr p = Marshal.AllocHGlobal(size);
			try {
				var tmp = new byte[size];
				Array.Copy(ipcReq, tmp, Math.Min(size, ipcReq.Length));
				Marshal.Copy(tmp, 0, p, size);
				return (T)Marshal.PtrToStructure(p, typeof(T));
			} finally {
				Marshal.FreeHGlobal(p);
			}
		}

		/// <summary> Reads one frame; null at the end of the stream. </summary>
		public static InBuffer Read(Stream stream)
		{
			var len = new byte[4];
			if (!readFully(stream, len, 4)) return null;
			int n = BitConverter.ToInt32(len, 0);
			if (n < HeaderSize) throw new IOException("Invalid IPC frame length " + n);
			var data = new byte[n];
			if (!readFully(stream, data, n)) throw new EndOfStreamException();
			var reqType = (RequestType)BitConverter.ToUInt16(data, 0);
			var result = (RequestResult)BitConverter.ToUInt16(data, 2);
			int structSize = BitConverter.ToUInt16(data, 4);
			var ipcReq = new byte[structSize];
			Array.Copy(data, HeaderSize, ipcReq, 0, structSize);
			int payload = HeaderSize + structSize;
			return new InBuffer(reqType, result, ipcReq, data, payload, n - payload);
		}

		static bool readFully(Stream stream, byte[] buf, int count)
		{
			int got = 0;
			while (got < count) {
				int r = stream.Read(buf, got, count - got);
				if (r <= 0) {
					if (got == 0) return false;
					throw new EndOfStreamException();
				}
				got += r;
			}
			return true;
		}

		public static byte[] Build(RequestType reqType, RequestResult result, byte[] ipcReq, byte[] payload, int payloadLength)
		{
			int n = HeaderSize + ipcReq.Length + payloadLength;
			var frame = new byte[4 + n];
			Array.Copy(BitConverter.GetBytes(n), 0, frame, 0, 4);
			Array.Copy(BitConverter.GetBytes((ushort)reqType), 0, frame, 4, 2);
			Array.Copy(BitConverter.GetBytes((ushort)result), 0, frame, 6, 2);
			Array.Copy(BitConverter.GetBytes((ushort)ipcReq.Length), 0, frame, 8, 2);
			Array.Copy(ipcReq, 0, frame, 4 + HeaderSize, ipcReq.Length);
			Array.Copy(payload, 0, frame, 4 + HeaderSize + ipcReq.Length, payloadLength);
			return frame;
		}
	}

	/// <summary>
	/// Outgoing message: request type, the IPC struct and the service payload written through the
	/// Stream (at most maxSize bytes, else BufferOverflowException).
	/// </summary>
	sealed class OutBuffer : MemoryStream
	{
		readonly RequestType reqType;
		readonly byte[] ipcReq;
		readonly int maxSize;

		public OutBuffer(RequestType reqType, object ipcReq, int size)
			: this(reqType, ipcReq, size, int.MaxValue)
		{
		}

		public OutBuffer(RequestType reqType, object ipcReq, int initialSize, int maxSize)
			: base(Math.Max(initialSize, 0))
		{
			this.reqType = reqType;
			this.ipcReq = IpcFrame.ToBytes(ipcReq);
			this.maxSize = maxSize;
		}

		public RequestType ReqType { get { return reqType; } }

		/// <summary> Result carried by the frame (the holder process sets it on replies). </summary>
		public RequestResult Result { get; set; }

		public void SetRequest(TsmIdent tsmId)
		{
			Array.Copy(IpcFrame.ToBytes(tsmId), ipcReq, Marshal.SizeOf(typeof(TsmIdent)));
		}

		public T GetIpcReq<T>()
		{
			return IpcFrame.FromBytes<T>(ipcReq);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			if (Position + count > maxSize) throw new BufferOverflowException(this);
			base.Write(buffer, offset, count);
		}

		public override void WriteByte(byte value)
		{
			if (Position + 1 > maxSize) throw new BufferOverflowException(this);
			base.WriteByte(value);
		}

		public byte[] ToFrame()
		{
			return IpcFrame.Build(reqType, Result, ipcReq, GetBuffer(), (int)Length);
		}
	}

	/// <summary>
	/// Incoming message. The Stream is the service payload (Position 0 at its first byte); it stays
	/// valid after the callback returns.
	/// </summary>
	sealed class InBuffer : MemoryStream
	{
		readonly RequestType reqType;
		readonly RequestResult result;
		readonly byte[] ipcReq;

		public InBuffer(RequestType reqType, RequestResult result, byte[] ipcReq, byte[] data, int offset, int count)
			: base(data, offset, count, false, true)
		{
			this.reqType = reqType;
			this.result = result;
			this.ipcReq = ipcReq;
		}

		public RequestType GetReqType() { return reqType; }

		public RequestResult GetReqResult() { return result; }

		public T GetIpcReq<T>()
		{
			return IpcFrame.FromBytes<T>(ipcReq);
		}
	}
}
