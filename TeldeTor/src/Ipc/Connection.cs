using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace TeldeTor.Ipc
{
	/// <summary>
	/// Client side of the link to the holder process: one TCP connection (tcp://host:port) carrying
	/// the frames of IpcFrame. Replies to driver control requests (0x08xx) go to the waiting Transact;
	/// every other frame goes to the read callback, on one reader thread, in arrival order.
	/// </summary>
	sealed class Connection : IDisposable
	{
		readonly Uri uri;
		readonly object writeLock = new object();
		readonly object transactLock = new object();
		readonly object stateLock = new object();
		TcpClient client;
		NetworkStream stream;
		Thread reader;
		volatile Action<InBuffer> callback;
		volatile bool closed;
		bool nullDelivered;
		InBuffer reply;

		Connection(Uri uri)
		{
			this.uri = uri;
		}

		public static Connection Create(Uri uri)
		{
			if (uri == null) throw new ArgumentNullException("uri");
			if (uri.Scheme != "tcp") throw new ArgumentException("Unsupported scheme: " + uri, "uri");
			return new Connection(uri);
		}

		/// <summary> Opens the link and starts receiving. </summary>
		public void Connect()
		{
			var c = new TcpClient();
			c.NoDelay = true;
			c.Connect(uri.Host, uri.Port);
			lock (stateLock) {
				if (closed) { c.Close(); throw new ObjectDisposedException("Connection"); }
				client = c;
				stream = c.GetStream();
				reader = newReader();
			}
			reader.Start();
		}

		Thread newReader()
		{
			var t = new Thread(readLoop);
			t.IsBackground = true;
			t.Name = "TeldeTor IPC reader";
			return t;
		}

		/// <summary>
		/// Lets receiving go on: called from inside a callback, a new reader thread takes over so
		/// that the calling handler may block.
		/// </summary>
		public bool StartReceive()
		{
			lock (stateLock) {
				if (stream == null || closed) return false;
				if (reader == Thread.CurrentThread) {
					reader = newReader();
					reader.Start();
				}
				return true;
			}
		}

		void readLoop()
		{
			while (true) {
				InBuffer buf;
				try {
					buf = IpcFrame.Read(stream);
				} catch (Exception) {
					buf = null;
				}
				if (buf == null) {
					linkClosed();
					return;
				}
				if (((ushort)buf.GetReqType() & 0xFF00) == 0x0800) {
					lock (transactLock) {
						reply = buf;
						Monitor.PulseAll(transactLock);
					}
				} else {
					deliver(buf);
				}
				lock (stateLock) {
					if (reader != Thread.CurrentThread) return; // another thread took over
				}
			}
		}

		void deliver(InBuffer buf)
		{
			var cb = callback;
			if (cb == null) return;
			try {
				cb(buf);
			} catch (Exception) {
			}
		}

		void linkClosed()
		{
			Shutdown();
			lock (transactLock) {
				Monitor.PulseAll(transactLock);
			}
			lock (stateLock) {
				if (nullDelivered) return;
				nullDelivered = true;
			}
			deliver(null);
		}

		public InBuffer Transact(RequestType reqType, object request)
		{
			return transact(new OutBuffer(reqType, request, 0));
		}

		public InBuffer IoctlTransact(OutBuffer buffer)
		{
			return transact(buffer);
		}

		InBuffer transact(OutBuffer buffer)
		{
			lock (transactLock) {
				reply = null;
				Write(buffer);
				while (reply == null) {
					if (closed) throw new IOException("The connection to the holder process is closed.");
					Monitor.Wait(transactLock);
				}
				var r = reply;
				reply = null;
				return r;
			}
		}

		public void Write(OutBuffer buffer)
		{
			var frame = buffer.ToFrame();
			lock (writeLock) {
				if (closed || stream == null) throw new IOException("The connection to the holder process is closed.");
				try {
					stream.Write(frame, 0, frame.Length);
				} catch (Exception) {
					// The reader sees the broken link and reports it with a null buffer.
					Shutdown();
					throw;
				}
			}
		}

		public void SetReadCallback(Action<InBuffer> cb)
		{
			callback = cb;
		}

		public void Shutdown()
		{
			TcpClient c;
			lock (stateLock) {
				closed = true;
				c = client;
				client = null;
			}
			if (c != null) {
				try { c.Client.Shutdown(SocketShutdown.Both); } catch (Exception) { }
				c.Close();
			}
		}

		public void Dispose()
		{
			Shutdown();
		}
	}
}
