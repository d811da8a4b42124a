// Stand-in for the BACnet holder process (driver) that ServicePoints connect to through
// TeldeTor.Ipc.Connection. It keeps one virtual BACnet network (net 0) on this machine: every bound
// service point gets its own MAC (127.0.0.1 and its TCP port, 6 bytes); confirmed requests are routed
// to the addressed point and its answer back to the requester, unconfirmed requests to the addressed
// point or, for a broadcast, to every other point that registered the service. Payloads pass unchanged.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TeldeTor.Ipc;
using TeldeTor.Types;

namespace BACnetHolder
{
	public sealed class Holder : IDisposable
	{
		const int MaxApduLength = 1476;

		readonly IPAddress ip;
		readonly int port;
		readonly object sync = new object();
		readonly List<Peer> peers = new List<Peer>();
		TcpListener listener;
		int processIds;
		uint uncIds, srvIds;
		volatile bool stopped;

		/// <summary> Listens at tcp://host:port of the uri (port 0: a free port, see Port). </summary>
		public Holder(Uri uri)
		{
			ip = uri.Host == "localhost" ? IPAddress.Loopback : IPAddress.Parse(uri.Host);
			port = Math.Max(uri.Port, 0); // "tcp://host:0" reads as no port: a free one
		}

		public int Port { get; private set; }

		public void Start()
		{
			listener = new TcpListener(ip, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			startThread(acceptLoop);
		}

		public void Dispose()
		{
			stopped = true;
			if (listener != null) listener.Stop();
			Peer[] all;
			lock (sync) all = peers.ToArray();
			foreach (var p in all) p.Close();
		}

		static void startThread(ThreadStart start)
		{
			new Thread(start) { IsBackground = true }.Start();
		}

		void acceptLoop()
		{
			while (!stopped) {
				TcpClient c;
				try {
					c = listener.AcceptTcpClient();
				} catch (Exception) {
					return;
				}
				c.NoDelay = true;
				var peer = new Peer(c);
				lock (sync) peers.Add(peer);
				startThread(peer.WriteLoop);
				startThread(() => readLoop(peer));
			}
		}

		void readLoop(Peer peer)
		{
			try {
				while (true) {
					var buf = IpcFrame.Read(peer.Stream);
					if (buf == null) break;
					handle(peer, buf);
				}
			} catch (Exception) {
			}
			disconnect(peer);
		}

		static void send(Peer to, RequestType type, RequestResult result, object ipcReq, byte[] payload)
		{
			var buf = new OutBuffer(type, ipcReq, payload == null ? 0 : payload.Length) { Result = result };
			if (payload != null) buf.Write(payload, 0, payload.Length);
			to.Send(buf.ToFrame());
		}

		void handle(Peer peer, InBuffer buf)
		{
			var type = buf.GetReqType();
			lock (sync) {
				if (((ushort)type & 0xFF00) == 0x0800) {
					control(peer, type, buf);
					return;
				}
				if (!peer.Bound) return;
				switch (type) {
					case RequestType.CliConfReq: confRequest(peer, buf); break;
					case RequestType.CliUncReq: unconfRequest(peer, buf); break;
					case RequestType.CliAbort: clientAbort(peer, buf); break;
					case RequestType.SrvResponse:
					case RequestType.SrvError:
					case RequestType.SrvReject:
					case RequestType.SrvAbort:
						serverAnswer(peer, buf, (ushort)(type - RequestType.SrvResponse));
						break;
					case RequestType.ConfSrvTsmFree: freeSlot(peer, buf.GetIpcReq<TsmIdent>()); break;
				}
			}
		}

		/// <summary> Driver control requests: answered with the same type, a result and a struct. </summary>
		void control(Peer peer, RequestType type, InBuffer buf)
		{
			if (type != RequestType.Bind && !peer.Bound) {
				send(peer, type, RequestResult.NotBound, null, null);
				return;
			}
			switch (type) {
				case RequestType.Bind: {
						var p = buf.GetIpcReq<InitParam>();
						if (peer.Bound) { send(peer, type, RequestResult.AlreadyBound, null, null); return; }
						if (p.PortID != 0) { send(peer, type, RequestResult.UnknownPort, null, null); return; }
						peer.Bound = true;
						peer.Services = p.Services;
						peer.Slots = new Pending[p.SrvTsmNumber];
						var r = new InitResult { VerMajor = 6, VerMinor = 6, MaxApduLength = MaxApduLength, Address = peer.Address, UserId = (uint)peer.Port };
						send(peer, type, RequestResult.OK, r, null);
						break;
					}
				case RequestType.SetSrvTsmProps:
					send(peer, type, RequestResult.OK, null, null);
					break;
				case RequestType.SetNewProcessId:
					send(peer, type, RequestResult.OK, ++processIds, null);
					peer.Ready = true; // indications only after this reply
					break;
				case RequestType.SetDccValue:
					peer.Dcc = buf.GetIpcReq<ushort>();
					send(peer, type, RequestResult.OK, null, null);
					break;
				case RequestType.GetDccValue:
					send(peer, type, RequestResult.OK, peer.Dcc, null);
					break;
				default:
					send(peer, type, RequestResult.InvalidParameter, null, null);
					break;
			}
		}

		static bool supports(Peer p, Enum choice)
		{
			if (!Enum.IsDefined(choice.GetType(), choice)) return false;
			var bit = (ServicesSupported)Enum.Parse(typeof(ServicesSupported), choice.ToString());
			return (p.Services & bit) == bit;
		}

		/// <summary> A point whose communication is disabled takes only DCC and ReinitializeDevice. </summary>
		static bool dccBlocks(Peer p, ConfServiceChoice choice)
		{
			return p.Dcc == (ushort)DeviceCommunicationControl.State.Disable
				&& choice != ConfServiceChoice.DeviceCommunicationControl
				&& choice != ConfServiceChoice.ReinitializeDevice;
		}

		Peer find(TeldeTor.Ipc.Address a)
		{
			return peers.FirstOrDefault(p => p.Ready && p.Address.Equals(a));
		}

		void confRequest(Peer client, InBuffer buf)
		{
			var req = buf.GetIpcReq<ConfRequest>();
			var choice = (ConfServiceChoice)req.Tsm.ServiceChoice;
			if (req.Tsm.PeerAddress.Length == 0) {
				send(client, RequestType.CliConfReq, RequestResult.InvalidAddress, req.TsmId, null);
				return;
			}
			var pend = new Pending { Client = client, ClientTsm = req.TsmId, Priority = req.Tsm.Priority };
			client.Pending[Pending.Key(req.TsmId)] = pend;
			// Nobody answering ends in AwaitConfTimeout after Timeout x (retries + 1).
			long wait = (long)Math.Max(req.Tsm.Timeout, 1) * (req.Tsm.MaxRetries + 1);
			pend.Timer = new Timer(_ => { lock (sync) finish(pend, (ushort)TeldeTor.RequestStatus.AwaitConfTimeout, null); },
				null, Math.Min(wait, int.MaxValue), Timeout.Infinite);

			var server = find(req.Tsm.PeerAddress);
			if (server == null || dccBlocks(server, choice)) return;
			if (!supports(server, choice)) {
				finish(pend, (ushort)TeldeTor.RequestStatus.ServerReject, new[] { (byte)RejectReason.UnrecognizedService });
				return;
			}
			int slot = Array.IndexOf(server.Slots, null);
			if (slot < 0) {
				finish(pend, (ushort)TeldeTor.RequestStatus.ServerAbort, new[] { (byte)AbortReason.OutOfResources });
				return;
			}
			pend.Server = server;
			pend.Slot = (uint)slot;
			pend.SrvId = ++srvIds;
			server.Slots[slot] = pend;
			var ind = req;
			ind.TsmId = new TsmIdent { Index = pend.Slot, Id = pend.SrvId };
			ind.Tsm.MyAddress = server.Address;
			ind.Tsm.PeerAddress = client.Address;
			send(server, RequestType.ConfSrvInd, RequestResult.OK, ind, buf.ToArray());
		}

		/// <summary> The one terminal event of a client transaction. </summary>
		void finish(Pending pend, ushort termCode, byte[] payload)
		{
			if (pend.Finished) return;
			pend.Finished = true;
			pend.Timer.Dispose();
			pend.Client.Pending.Remove(Pending.Key(pend.ClientTsm));
			var conf = new ClientConfirmation { TsmId = pend.ClientTsm, TermCode = termCode, Priority = pend.Priority };
			send(pend.Client, RequestType.CliConfirm, RequestResult.OK, conf, payload);
		}

		Pending slotOf(Peer server, TsmIdent tsm)
		{
			if (tsm.Index >= server.Slots.Length) return null;
			var pend = server.Slots[tsm.Index];
			return pend != null && pend.SrvId == tsm.Id ? pend : null;
		}

		void serverAnswer(Peer server, InBuffer buf, ushort termCode)
		{
			var pend = slotOf(server, buf.GetIpcReq<TsmIdent>());
			if (pend == null) return;
			server.Slots[pend.Slot] = null;
			finish(pend, termCode, buf.ToArray());
		}

		void freeSlot(Peer server, TsmIdent tsm)
		{
			var pend = slotOf(server, tsm);
			if (pend != null) server.Slots[pend.Slot] = null;
		}

		void clientAbort(Peer client, InBuffer buf)
		{
			Pending pend;
			if (!client.Pending.TryGetValue(Pending.Key(buf.GetIpcReq<TsmIdent>()), out pend)) return;
			// The server's slot stays reserved until it answers or frees it.
			if (pend.Server != null && pend.Server.Slots[pend.Slot] == pend)
				send(pend.Server, RequestType.CliAbortInd, RequestResult.OK,
					new ClientAbort { TsmId = new TsmIdent { Index = pend.Slot, Id = pend.SrvId }, Priority = pend.Priority }, null);
			finish(pend, (ushort)TeldeTor.RequestStatus.ClientAbort, null);
		}

		void unconfRequest(Peer client, InBuffer buf)
		{
			var req = buf.GetIpcReq<UnconfRequest>();
			var choice = (UnconfServiceChoice)req.Tsm.ServiceChoice;
			var dest = req.Tsm.PeerAddress;
			var payload = buf.ToArray();
			foreach (var p in peers) {
				if (p == client || !p.Ready) continue;
				if (dest.Length == 0 ? dest.Net != 0 && dest.Net != 0xFFFF : !p.Address.Equals(dest)) continue;
				if (!supports(p, choice) || p.Dcc == (ushort)DeviceCommunicationControl.State.Disable) continue;
				var ind = req;
				ind.TsmId = new TsmIdent { Index = uint.MaxValue, Id = ++uncIds };
				ind.Tsm.PeerAddress = client.Address;
				send(p, RequestType.UncSrvInd, RequestResult.OK, ind, payload);
			}
		}

		void disconnect(Peer peer)
		{
			lock (sync) {
				if (!peers.Remove(peer)) return;
				foreach (var pend in peer.Pending.Values.ToList()) {
					pend.Finished = true;
					pend.Timer.Dispose();
				}
				// Requests that wait for the gone point end as if nobody answered.
				foreach (var other in peers)
					foreach (var pend in other.Pending.Values.Where(x => x.Server == peer).ToList())
						finish(pend, (ushort)TeldeTor.RequestStatus.AwaitConfTimeout, null);
			}
			peer.Close();
		}

		sealed class Pending
		{
			public Peer Client, Server;
			public TsmIdent ClientTsm;
			public byte Priority;
			public uint Slot, SrvId;
			public bool Finished;
			public Timer Timer;

			public static ulong Key(TsmIdent t) { return (ulong)t.Index << 32 | t.Id; }
		}

		sealed class Peer
		{
			readonly TcpClient client;
			readonly BlockingCollection<byte[]> outgoing = new BlockingCollection<byte[]>();
			public readonly NetworkStream Stream;
			public readonly int Port;
			public readonly TeldeTor.Ipc.Address Address;
			public readonly Dictionary<ulong, Pending> Pending = new Dictionary<ulong, Pending>();
			public bool Bound, Ready;
			public ServicesSupported Services;
			public Pending[] Slots;
			public ushort Dcc;

			public Peer(TcpClient client)
			{
				this.client = client;
				Stream = client.GetStream();
				Port = ((IPEndPoint)client.Client.RemoteEndPoint).Port;
				Address.Mac = new byte[] { 127, 0, 0, 1, (byte)(Port >> 8), (byte)Port };
			}

			public void Send(byte[] frame)
			{
				try { outgoing.Add(frame); } catch (InvalidOperationException) { }
			}

			/// <summary> Writes from its own thread, so a point that is slow to read holds up nobody else. </summary>
			public void WriteLoop()
			{
				try {
					foreach (var frame in outgoing.GetConsumingEnumerable())
						Stream.Write(frame, 0, frame.Length);
				} catch (Exception) {
					Close();
				}
			}

			public void Close()
			{
				outgoing.CompleteAdding();
				client.Close();
			}
		}
	}
}
