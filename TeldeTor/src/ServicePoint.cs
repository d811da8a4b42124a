/*
 * Connects to a holder process over IPC, binds with the pool sizes and APDU properties set
 * beforehand, then routes inbound messages to client requesters and to server indication handlers.
 * Each outgoing confirmed request takes a slot from a client pool whose free list runs through the
 * slots' TsmId.Index fields. When no slot is free, requests wait in a FIFO queue and are sent as
 * slots are released. A server slot holds the indication awaiting a response, and a
 * compare-and-swap on that slot decides whether the local response or a remote abort closes it.
 * Any protocol violation shuts down the client pool and the connection.
 */
using System;
using System.Threading;
using System.Configuration;
using System.IO;

using TeldeTor.Ipc;
using TeldeTor.Services;
using TeldeTor.Types;
using TeldeTor.Asn;
using System.Collections.Generic;

namespace TeldeTor
{
	/// <summary>
	/// Handles sending and receiving of APDUs.
	/// </summary>
	public sealed class ServicePoint : IDisposable
	{
		private TeldeTor.Ipc.Connection conn;
		private uint maxPhysicalApduLength;
		private ReadOnlyApduProperties apduProp;
		private TeldeTor.Asn.AsnEncoder.ReadOnlyOptions asnEncoderOpt;
		private uint cliTsmPoolSize;
		private uint srvTsmPoolSize;
		private TeldeTor.Types.Address address;
		/// <summary>
		/// Source of Id values for unconfirmed request identifiers, advanced atomically in
		/// AllocUnconfClientTsm.
		/// </summary>
		private int uncCounter;
		private Version serviceVersion;
		private int processId;

		#region Client TSM

		/// <summary>
		/// While a slot is free, TsmId.Index holds the next free slot (uint.MaxValue ends the list)
		/// and Confirmation is null. While the slot is in use, TsmId.Index equals the slot's own
		/// index and Id is bumped on each allocation, so stale replies fail the Id check in
		/// FreeClientTsm.
		/// </summary>
		private struct ClientTsmInfo {
			public TsmIdent TsmId;
			public RequestConfirm Confirmation;
		}

		private ClientTsmInfo[] cliTsm;
		/// <summary>
		/// Requests that found no free slot, in arrival order; FreeClientTsm hands a released slot
		/// straight to the first one.
		/// </summary>
		private LinkedList<RequestConfirm> cliTsmWaiters =
			new LinkedList<RequestConfirm>();
		/// <summary>
		/// Head of the client free list, starting at slot 0; uint.MaxValue means none is free.
		/// After shutdown it is pinned there, so new requests take the queue path and hit the
		/// closed check.
		/// </summary>
		private uint freeCliTsm;
		/// <summary>
		/// Set once by ShutdownClientTsmPool and thrown by later sends; when non-null, recvCallback
		/// drops replies that no longer match a slot.
		/// </summary>
		Exception closedException;

		#endregion // Client TSM

		#region Server TSM

		private struct SrvTsmInfo {
			public Services.ConfServiceIndication Indication;
		}

		/// <summary>
		/// Indexed by the holder's server TSM index; a slot is non-null from
		/// ConfServiceHandler.Invoke until Response or a client abort claims it.
		/// </summary>
		private SrvTsmInfo[] srvTsm;

		#endregion // Server TSM

		#region Event Handling

		Services.ServiceHandlers handlers;

		#endregion // Event Handling

		#region Tracing (Disabled)

		/// <summary>
		/// Calls are compiled only when TRACE is defined, and every body is empty, so tracing has
		/// no effect either way.
		/// </summary>
		[System.Diagnostics.Conditional("TRACE")]
		internal static void TraceError(string message)
		{
		}

		[System.Diagnostics.Conditional("TRACE")]
		static void TraceError(string format, params object[] param)
		{
		}

		[System.Diagnostics.Conditional("TRACE")]
		static void TraceWarning(string format, params object[] param)
		{
		}

		[System.Diagnostics.Conditional("TRACE")]
		static void TraceInfo(string format, params object[] param)
		{
		}

		[System.Diagnostics.Conditional("TRACE")]
		static void TraceLine(string format, params object[] param)
		{
		}

		#endregion // Tracing (Disabled)

		/// <summary>
		/// Contains the Uri used when calling the default constructor. 
		/// This value can not be changed at application level.
		/// </summary>
		public static Uri DefaultUri {
			get { return Ipc.Configuration.DefaultUri; }
		}

		/// <summary>
		/// Main constructor. Connects to the default URI.
		/// </summary>
		public ServicePoint()
			: this(DefaultUri)
		{
		}

		/// <summary>
		/// Constructor. Connects to a specified holder process.
		/// </summary>
		/// <param name="uri">Address of the holder process.</param>
		public ServicePoint(Uri uri)
		{
			// Only creates the connection; it is opened in Bind, after the pool sizes and
			// properties below may have been changed.
			this.conn = TeldeTor.Ipc.Connection.Create(uri);

			this.apduProp = ReadOnlyApduProperties.Default;

			// Default slot counts; the pool size properties can replace them until Bind sends them
			// to the holder.
			this.cliTsmPoolSize = 150;
			this.srvTsmPoolSize = 150;

			this.asnEncoderOpt = TeldeTor.Asn.AsnEncoder.DefaultOptions;
			this.handlers = new ServiceHandlers(this);
		}

		/// <summary>
		/// The Id associated with this service point.
		/// This operation is not allowed before Bind().
		/// </summary>
		public int ProcessId {
			get {
				// processId is set only by Bind, so 0 is taken to mean not yet bound.
				if (this.processId == 0) {
					throw new InvalidOperationException(
						"The operation is not allowed before Bind().");
				}
				return this.processId;
			}
		}

		/// <summary>
		/// Closes the service point and frees the resources used.
		/// Allows the object to be garbage collected.
		/// </summary>
		public void Dispose()
		{
			// Close client transaction state machines and notify requesters.
			this.ShutdownClientTsmPool(new ObjectDisposedException(
				"TeldeTor.ServicePoint"));

			// Close the connection. 
			this.conn.Dispose();
		}

		internal bool IsBound
		{
			// address is assigned last in Bind, after a memory barrier, so a non-null value means
			// every other bound field is already set.
			get { return (object)this.address != null; }
		}

		public void EnableServiceHandling()
		{
			if (!conn.StartReceive()) {
				throw new InvalidOperationException();
			}
		}

		internal void CheckBound()
		{
			if (!IsBound) {
				throw new InvalidOperationException(
					"The operation is not allowed before Bind().");
			}
		}

		internal void CheckNotBound()
		{
			if (IsBound) {
				throw new InvalidOperationException(
					"The operation is not allowed after Bind().");
			}
		}

		/// <summary>
		/// Read Only instance of AsnEncoder.Options. 
		/// Represents the default settings used when encoding objects.
		/// </summary>
		public TeldeTor.Asn.AsnEncoder.ReadOnlyOptions AsnEncoderOptions {
			get {
				return this.asnEncoderOpt;
			}

			set {
				// The full fence orders earlier writes ahead of publishing the new options
				// reference to other threads.
				System.Threading.Thread.MemoryBarrier();
				this.asnEncoderOpt = value;
			}
		}

		/// <summary>
		/// The set of services to be supported by the service point.
		/// </summary>
		public TeldeTor.Types.ServicesSupported ServicesSupported {
			get { return this.handlers.ServicesSupported; }
		}

		/// <summary>
		/// Gets the 48-bit MAC address of this service point. 
		/// </summary>
		public TeldeTor.Types.Address Address {
			get { return this.address; }
		}

		/// <summary>
		/// The number of available client transaction slots.
		/// This operation is not allowed after Bind().
		/// </summary>
		public int ClientTsmPoolSize {
			get { return (int)this.cliTsmPoolSize; }
			set {
				// The range check runs before the lock; holding the lock with CheckNotBound keeps
				// the size from changing during or after Bind, which sizes the local pool from it.
				if (value < 1 || value > UInt16.MaxValue) {
					throw new ArgumentOutOfRangeException(
						"value", value,
						"Pool size must be between 1 and 65535 inclusive.");
				}

				lock (conn) {
					this.CheckNotBound();
					this.cliTsmPoolSize = (uint)value;
				}
			}
		}

		/// <summary>
		/// The number of available server transaction slots.
		/// This operation is not allowed after Bind().
		/// </summary>
		public int ServerTsmPoolSize {
			get { return (int)srvTsmPoolSize; }
			set {
				if (value < 1 || value > UInt16.MaxValue) {
					throw new ArgumentOutOfRangeException(
						"value", value,
						"Pool size must be between 1 and 65535 inclusive.");
				}

				lock (conn) {
					this.CheckNotBound();
					this.srvTsmPoolSize = (uint)value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the APDU transaction properties.
		/// </summary>
		public ReadOnlyApduProperties ApduProperties {
			get { return this.apduProp; }

			set {
				// When bound, the holder is updated first; if that transaction throws, apduProp
				// keeps its old value.
				lock (conn) {
					if (IsBound) {
						SrvTsmPropsValue srvTsmProps =
							new SrvTsmPropsValue(value);
						transact_void(RequestType.SetSrvTsmProps, srvTsmProps);
					}

					this.apduProp = value;
				}
			}
		}

		/// <summary>
		/// Gets the maximum physical APDU length supported by the holder process.
		/// </summary>
		public int MaxPhysicalApduLength
		{
			get
			{
				CheckBound();
				return (int)this.maxPhysicalApduLength; 
			}
		}

		public Version ServiceVersion
		{
			get { CheckBound(); return serviceVersion; }
		}

		private void verify(RequestType reqType, RequestResult rr)
		{
			// Every non-OK result ends in a ServicePointException; the steps below only choose the
			// message.
			if (rr == RequestResult.OK) { return; }

			// msg and description stay null unless rr is a named member carrying a
			// DescriptionAttribute.
			string msg = null;
			string description = null;

			// Attempt to create a more elaborate error message.
			if (Enum.IsDefined(typeof(RequestResult), rr)) {
				string name = rr.ToString();
				var field = typeof(RequestResult).GetField(name);
				var attrs = (System.ComponentModel.DescriptionAttribute[])field.GetCustomAttributes(
					typeof(System.ComponentModel.DescriptionAttribute), false);
				if (attrs.Length > 0) {
					description = attrs[0].Description;
					msg = string.Format(
						"{0} failed: {1}.", reqType, description);
				}
			}

			// Extract reason from the request result.
			switch (reqType) {
				// For these three Bind results, the exception carries the descriptive message
				// built above.
				case RequestType.Bind:
					switch (rr) {
						case RequestResult.Reject:
						case RequestResult.IncompatibleVersion:
						case RequestResult.UnknownPort:
							throw new ServicePointException(msg);
					}
					break;
			}

			// For BACnet requests, there is not always an associated error code.
			// Therefore it is not strictly necessary to extract this.

			// OK, this really isn't something we can recover from...
			if(rr == RequestResult.OutOfResources){
				throw new ServicePointException(msg);
			}

			// Just provide a generic explanation.
			msg = (description == null)
				? string.Format("{0} failed with an unexpected IPC error: {1}.",
					reqType, rr)
				: string.Format("{0} failed with an unexpected IPC error: {1}.{2}{3}",
					reqType, rr, Environment.NewLine, description);
			// Remaining results get a generic message, with the description appended on a new line
			// when one was found.
			throw new ServicePointException(msg);
		}

		private void transact_void(RequestType reqType, object request)
		{
			// A response of a different request type is a protocol violation: ipcFailure shuts
			// everything down and throws before verify runs.
			var response = conn.Transact(reqType, request);
			RequestType respType = response.GetReqType();
			if (respType != reqType) {
				ipcFailure("Invalid reqType in response; Expected {0} but was {1}",
					reqType, respType);
			}
			verify(reqType, response.GetReqResult());
		}

		/// <summary>
		/// Same checks as transact_void, then decodes the response payload as T.
		/// </summary>
		private T transact<T>(RequestType reqType, object request)
		{
			var response = conn.Transact(reqType, request);
			RequestType respType = response.GetReqType();
			if (respType != reqType) {
				ipcFailure("Invalid reqType in response; Expected {0} but was {1}",
					reqType, respType);
			}
			verify(reqType, response.GetReqResult());
			return response.GetIpcReq<T>();
		}

		/// <summary>
		/// Writes a prebuilt Ioctl buffer and applies the same type and result checks, returning
		/// the raw response for the caller to decode.
		/// </summary>
		internal TeldeTor.Ipc.InBuffer IoctlTransact(
			OutBuffer buffer)
		{
			RequestType reqType = RequestType.Ioctl;
			var response = conn.IoctlTransact(buffer);
			RequestType respType = response.GetReqType();
			if (respType != reqType) {
				ipcFailure("Invalid reqType in response; Expected {0} but was {1}",
					reqType, respType);
			}
			verify(reqType, response.GetReqResult());
			return response;
		}

		public void Bind()
		{
			Bind(0);
		}

		public void Bind(
			int portID)
		{
			if (portID < 0) {
				throw new ArgumentOutOfRangeException(
					"portID", portID, "PortID cannot be negative");
			}

			// The lock on conn serializes Bind with the pool size and APDU property setters, so
			// the values sent to the holder are the ones used to size the local arrays.
			lock (conn) {
				this.CheckNotBound();
				conn.Connect();
				var initParam = new InitParam();
				initParam.VerMajor = 6;
				initParam.VerMinor = 6;
				// These counts bound the TSM indices the holder uses, which FreeClientTsm and the
				// server paths check against the local array lengths.
				initParam.CliTsmNumber = this.cliTsmPoolSize;
				initParam.SrvTsmNumber = this.srvTsmPoolSize;
				initParam.Segmentation = this.apduProp.Segmentation;
				initParam.MaxSegAccepted = (uint)this.apduProp.MaxSegmentsAccepted;
				initParam.WindowSize = this.apduProp.WindowSize;
				initParam.SegTimeout = this.apduProp.SegmentTimeout;
				initParam.Timeout = this.apduProp.Timeout;
				initParam.MaxRetries = (uint)this.apduProp.MaxRetries;
				initParam.Flags = InitParamFlags.NoUncTsmPool;
				initParam.MaxProcessIDs = 1;
				initParam.PortID = (uint)portID;
				initParam.Services = ServicesSupported;

				// Initialize local pool.
				this.cliTsm = new ClientTsmInfo[this.cliTsmPoolSize];
				// Example with size 3: slots link 0 to 1 to 2 to end, freeCliTsm is already 0, and
				// each Id starts at 1, so a slot's first allocation uses Id 2.
				for (uint i = 0; i < this.cliTsmPoolSize; ++i) {
					cliTsm[i].TsmId.Index = i + 1;
					cliTsm[i].TsmId.Id = 1;
				}
				// The last slot ends the free list; with a pool of one, this overwrites the link
				// set in the loop.
				this.cliTsm[this.cliTsmPoolSize - 1].TsmId.Index = uint.MaxValue;

				this.srvTsm = new SrvTsmInfo[this.srvTsmPoolSize];

				// While the Bind transaction is in flight, inbound traffic goes to
				// initInProgressCallback, which turns away server indications; recvCallback takes
				// over only after the bound state is published.
				this.conn.SetReadCallback(this.initInProgressCallback);
				var response = this.transact<InitResult>(RequestType.Bind, initParam);

				// A MaxApduLength above 1476 from the holder is treated as an IPC failure.
				if (response.MaxApduLength > 1476) {
					this.ipcFailure("Invalid MaxApduLength returned by TeldeTor: {0}",
						response.MaxApduLength);
				}
				this.maxPhysicalApduLength = response.MaxApduLength;

				// Adopt the holder's maximum when none was set or the local one is not smaller;
				// otherwise tell the holder the smaller local limit. Example: holder 1476 with
				// local 480 sends SetSrvTsmProps 480, while local 0 becomes 1476.
				if (this.apduProp.MaxApduLength == 0 ||
						this.apduProp.MaxApduLength >= response.MaxApduLength) {
					var newProp = new ApduProperties(apduProp);
					newProp.MaxApduLength = (ushort)response.MaxApduLength;
					this.apduProp = newProp;
				} else {
					SrvTsmPropsValue value = default(SrvTsmPropsValue);
					value.MaxApduLength = (uint)this.apduProp.MaxApduLength;
					transact_void(RequestType.SetSrvTsmProps, value);
				}

				this.serviceVersion = new Version(
					response.VerMajor, response.VerMinor, response.VerRelease);

				processId = transact<int>(RequestType.SetNewProcessId, null);

				var boundAddress = new Address(response.Address.Mac);
				// Every field above becomes visible before address makes IsBound true on other
				// threads.
				Thread.MemoryBarrier();
				this.address = boundAddress;

				this.conn.SetReadCallback(this.recvCallback);
			}
		}

		/// <summary>
		/// Sets the device communcation control state of the service point.
		/// Reject or allow the processing maintenance + service requests from 
		/// remote devices.
		/// Affects all services except DeviceCommunicationControl 
		/// and ReinitializeDevice.
		/// </summary>
		/// <param name="state">The device communcation control state.</param>
		public void SetDccState(DeviceCommunicationControl.State state)
		{
			CheckBound();
			// The state travels as its ushort value, and GetDccState casts the returned ushort
			// back the same way.
			transact_void(
				RequestType.SetDccValue, (ushort)state);
		}

		/// <summary>
		/// Returns the current device communication control state of 
		/// the service point.
		/// </summary>
		/// <returns>The current device communication control state.</returns>
		public DeviceCommunicationControl.State GetDccState()
		{
			CheckBound();
			var value = transact<ushort>(
				RequestType.GetDccValue, null);
			return (DeviceCommunicationControl.State)value;
		}

		internal void Response(
			ConfServiceIndication ind, OutBuffer buffer)
		{
			// Clear the server slot only if it still holds this indication; a client abort claims
			// the slot the same way, so only whichever comes first writes to the holder.
			if (Interlocked.CompareExchange(
				ref this.srvTsm[ind.TsmIndex].Indication, null, ind) == ind) {
				this.tryWrite(buffer);
			}
		}

		private void tryWrite(OutBuffer buffer)
		{
			// Exceptions from the write are discarded, so callers continue as though it was sent.
			try {
				this.conn.Write(buffer);
			} catch (Exception) {
			}
		}

		internal void UnconfirmedSend(OutBuffer buffer)
		{
			// Unlike confirmed sends, write exceptions here propagate to the caller.
			if (closedException != null) {
				throw closedException;
			}
			this.conn.Write(buffer);
		}

		internal void ConfirmedSend(RequestConfirm conf)
		{
			TsmIdent tsmId;
			uint index;

			// With no free slot, a closed pool throws; otherwise the request is queued with Index
			// uint.MaxValue, keeping its buffer for FreeClientTsm to send later.
			lock(cliTsm) {
				if (freeCliTsm == uint.MaxValue) {
					if (closedException != null) {
						throw closedException;
					}
					conf.Index = uint.MaxValue;
					conf.Node = this.cliTsmWaiters.AddLast(conf);
					return; 
				}

				// Pop the free-list head: its link becomes the new head, and the slot's
				// TsmId.Index is set to its own index. Example: size 3 with all free takes slot 0,
				// the head becomes 1, and the identifier is Index 0, Id 2.
				index = freeCliTsm;
				conf.Index = index;
				freeCliTsm = cliTsm[index].TsmId.Index;
				cliTsm[index].TsmId.Index = index;
				unchecked { ++cliTsm[index].TsmId.Id; } // 32-bit wrapping.
				cliTsm[index].Confirmation = conf;
				tsmId = cliTsm[index].TsmId;
			}

			// Stamp and send outside the lock; dropping the buffer afterwards marks the request as
			// sent for Cancel.
			conf.Buffer.SetRequest(tsmId);
			this.tryWrite(conf.Buffer);
			conf.Buffer = null;
		}

		internal void Cancel(RequestConfirm conf)
		{
			TsmIdent tsmId;

			lock (cliTsm) {
				// Index uint.MaxValue means still queued; a non-null Buffer means FreeClientTsm
				// has not taken it, so removing the node withdraws it with nothing sent.
				if (conf.Index == uint.MaxValue) {
					if (conf.Buffer != null) {
						this.cliTsmWaiters.Remove(conf.Node);
						conf.Buffer = null;
						conf.Node = null;
					}
					return;
				}

				// The slot was already freed or now serves another request, so there is nothing to
				// abort.
				if (cliTsm[conf.Index].Confirmation != conf) {
					return;
				}

				tsmId = cliTsm[conf.Index].TsmId;
			}

			// An active request is only asked to abort; its slot stays held until a confirmation
			// for it comes through FreeClientTsm.
			var buffer = new OutBuffer(RequestType.CliAbort, tsmId, 1);
			buffer.WriteByte((byte)Types.AbortReason.Other);
			this.tryWrite(buffer);
		}

		private RequestConfirm FreeClientTsm(TsmIdent tsmId)
		{
			RequestConfirm ret;
			OutBuffer buffer;

			lock (cliTsm) {
				// An out-of-range index or an Id that no longer matches means a stale or unknown
				// identifier, reported to the caller as null.
				uint index = tsmId.Index;
				if (index >= this.cliTsm.Length ||
					this.cliTsm[index].TsmId.Id != tsmId.Id) {
					return null;
				}

				ret = this.cliTsm[index].Confirmation;
				if (ret == null) { return null; }

				// With no waiters, the slot goes back on the head of the free list.
				if (this.cliTsmWaiters.Count == 0) {
					cliTsm[index].Confirmation = null;
					cliTsm[index].TsmId.Index = this.freeCliTsm;
					this.freeCliTsm = index;
					return ret;
				}

				// Otherwise the slot passes straight to the oldest waiter under a fresh Id, and
				// that waiter's buffer is sent outside the lock; ret still goes back so the caller
				// completes the old request.
				unchecked { tsmId.Id = ++cliTsm[index].TsmId.Id; }
				RequestConfirm conf = this.cliTsmWaiters.First.Value;
				this.cliTsmWaiters.RemoveFirst();
				conf.Node = null;
				cliTsm[index].Confirmation = conf;
				buffer = conf.Buffer;
				conf.Buffer = null;
				conf.Index = tsmId.Index;
			}

			buffer.SetRequest(tsmId);
			tryWrite(buffer);

			return ret;
		}

		private void ShutdownClientTsmPool(Exception e)
		{
			// Never bound: there is no pool to close.
			if (cliTsm == null) { return; }
			// Monitor is used directly so the lock can be released around each OnConfirmation
			// call, which then runs without the pool lock held.
			Monitor.Enter(cliTsm);
			// Only the first shutdown takes effect; later calls return at once.
			if (closedException != null) { Monitor.Exit(cliTsm); return; }

			// Set a new exception to be thrown on future calls.
			closedException = e;

			// No subsequent requests can be queued.
			freeCliTsm = uint.MaxValue;

			// Slots are emptied before their callbacks, so replies arriving later find no
			// Confirmation and are dropped in recvCallback.
			for (int i = 0; i < this.ClientTsmPoolSize; i++) {
				var conf = cliTsm[i].Confirmation;
				if (conf != null) {
					cliTsm[i].Confirmation = null;
					Monitor.Exit(cliTsm);
					conf.OnConfirmation(RequestStatus.ServicePointIsClosed, null);
					Monitor.Enter(cliTsm);
				}
			}

			// Queued requests that were never sent are completed with ServicePointIsClosed too.
			while (cliTsmWaiters.Count != 0) {
				var conf = cliTsmWaiters.First.Value;
				cliTsmWaiters.RemoveFirst();
				conf.Buffer = null;
				conf.Node = null;
				Monitor.Exit(cliTsm);

				conf.OnConfirmation(RequestStatus.ServicePointIsClosed, null);

				// re-enter the lock since we must release it at the
				// top of the loop.
				Monitor.Enter(cliTsm);
			}

			Monitor.Exit(cliTsm);
		}

		internal void AllocUnconfClientTsm(out TsmIdent tsmId)
		{
			// Index uint.MaxValue marks an unconfirmed request. Past int.MaxValue, the counter
			// wraps to int.MinValue, which the cast turns into 2147483648.
			tsmId.Index = uint.MaxValue;
			tsmId.Id = (uint)Interlocked.Increment(ref this.uncCounter);
		}

		internal void ipcFailure(string format, params object[] param)
		{
			this.ipcFailure(string.Format(format, param));
		}

		private void ipcFailure(string message)
		{
			// Closes the client pool with this IOException, shuts the connection, then throws, so
			// a call to ipcFailure never returns normally.
			message = "TeldeTor IPC communication failure: " + message + ".";

			var e = new System.IO.IOException(message);
			this.ShutdownClientTsmPool(e);
			conn.Shutdown();
			throw e;
		}

		private RequestStatus GetRequestStatus(RequestResult result)
		{
			// Results without a matching RequestStatus map to UnknownError.
			switch (result) {
				case RequestResult.OutOfResources: return RequestStatus.OutOfResources;
				case RequestResult.CantSend: return RequestStatus.CantSend;
				case RequestResult.InvalidAddress: return RequestStatus.InvalidAddress;
				case RequestResult.DnetUnreachable: return RequestStatus.DnetUnreachable;
				case RequestResult.DnetIsLocal: return RequestStatus.DnetIsLocal;
				case RequestResult.DnetBusy: return RequestStatus.DnetBusy;
				case RequestResult.ApduTooLong: return RequestStatus.ApduTooLong;
				case RequestResult.FdNotRegistered: return RequestStatus.FdNotRegistered;
				case RequestResult.DevCommDisabled: return RequestStatus.DeviceCommunicationDisabled;
				case RequestResult.PortDisabled: return RequestStatus.PortDisabled;
				default: return RequestStatus.UnknownError;
			}
		}

		private void abortSrvTsm(InBuffer inBuffer, AbortReason reason)
		{
			var tsmId = inBuffer.GetIpcReq<TsmIdent>();
			// The holder's reply refers to a server slot that Response already cleared; a slot
			// still holding an indication, or an out-of-range index, is a protocol violation.
			if (tsmId.Index >= this.srvTsm.Length ||
				this.srvTsm[tsmId.Index].Indication != null) {
				this.ipcFailure("Invalid Server Indication; TsmId: {0}", tsmId);
			}

			// The abort payload is one byte, the reason.
			var buffer = new OutBuffer(RequestType.SrvAbort, tsmId, 1);
			buffer.WriteByte((byte)reason);
			this.tryWrite(buffer);
		}

		private void freeSrvTsm(InBuffer inBuffer)
		{
			var tsmId = inBuffer.GetIpcReq<TsmIdent>();
			if (tsmId.Index >= this.srvTsm.Length ||
				this.srvTsm[tsmId.Index].Indication != null) {
				this.ipcFailure("Invalid Server Indication; TsmId: {0}", tsmId);
			}

			// Releases the server TSM on the holder with an empty ConfSrvTsmFree.
			this.tryWrite(new OutBuffer(RequestType.ConfSrvTsmFree, tsmId, 0));
		}

		private void initInProgressCallback(TeldeTor.Ipc.InBuffer buffer)
		{
			// A null buffer is ignored during Bind, whereas recvCallback treats it as a closed
			// connection.
			if (buffer == null) { return; }

			var reqType = buffer.GetReqType();
			switch (reqType) {
				case RequestType.ConfSrvInd:
					// This shouldn't occur - Send Abort
					abortSrvTsm(buffer, AbortReason.Other);
					break;
				case RequestType.UncSrvInd:
					// No need to reject -> service ignored.
					break;
				case RequestType.CliAbortInd:
					break;
				case RequestType.ConfSrvTsmFree:
					if (buffer.GetReqResult() != RequestResult.OK) {
						// We didn't ask for a confirmed service indication.
						this.ipcFailure(
							"Cannot free TSM {0}", buffer.GetIpcReq<TsmIdent>());
					}
					break;
				case RequestType.SrvAbort:
					if (buffer.GetReqResult() != RequestResult.OK) {
						// We didn't expect this!
						this.freeSrvTsm(buffer);
					}
					break;
				default:
					this.ipcFailure("Unexpected request type: {0}", reqType);
					break;
			}
		}

		private void recvCallback(
			TeldeTor.Ipc.InBuffer buffer)
		{
			// A null buffer signals a closed connection; ipcFailure completes all pending requests
			// as closed and throws.
			if (buffer == null) {
				this.ipcFailure("Connection closed");
				return;
			}

			var reqType = buffer.GetReqType();
			switch (reqType) {

				#region Client Services

				// Final result of a confirmed request: its slot is freed or handed on, then the
				// request completes with the holder's termination code cast to RequestStatus.
				case RequestType.CliConfirm: {
						var ind = buffer.GetIpcReq<ClientConfirmation>();
						var conf = this.FreeClientTsm(ind.TsmId);
						if (conf == null) {
							if (closedException != null) { break; } // Orphaned response. Ditch it.

							this.ipcFailure(
								"Unxpected Client Confirmation received; TsmId = {0}", ind.TsmId);
						}
						var status = (RequestStatus)ind.TermCode;
						conf.OnConfirmation(status, buffer);
					}
					break;

				case RequestType.CliConfReq: {
						// Acknowledgement of a confirmed request. OK needs nothing; a failure
						// releases the slot and completes the request now with the mapped status.
						var reqResult = buffer.GetReqResult();
						if (reqResult == RequestResult.OK) { break; }
						var ind = buffer.GetIpcReq<TsmIdent>();
						var conf = this.FreeClientTsm(ind);
						if (conf == null) {
							if (closedException != null) { break; } // Orphaned response. Ditch it.
							this.ipcFailure(
								"Unxpected IPC Ack for ClientConfReq received; TsmId = {0}", ind);
						}
						conf.OnConfirmation(GetRequestStatus(reqResult), null);
					}
					break;

				case RequestType.CliUncReq:
					// Results for unconfirmed requests and client aborts are not acted on.
					if (buffer.GetReqResult() != RequestResult.OK) { }
					break;
				case RequestType.CliAbort:
					if (buffer.GetReqResult() != RequestResult.OK) { }
					break;
				case RequestType.CliAbortInd: {
						// Remote abort of a server transaction: the index and Id must match the
						// pending indication, and an empty slot means the response already went
						// out. The compare-and-swap lets only one of this path and Response
						// release the slot.
						var indication = buffer.GetIpcReq<ClientAbort>();
						uint index = indication.TsmId.Index;
						if (index >= this.srvTsm.Length) {
							this.ipcFailure(
								"Invalid Index {0} in Client Abort Indication", index);
						}
						var srvInd = this.srvTsm[index].Indication;
						if (srvInd == null) { break; } // Ignore - service request has completed.
						if (indication.TsmId.Id != srvInd.TsmId) {
							this.ipcFailure(
								"Invalid TsmId {0} in Client Abort Indication", indication.TsmId);
						}

						var response = new OutBuffer(
							RequestType.ConfSrvTsmFree, indication.TsmId, 0);
						if (Interlocked.CompareExchange(
								ref this.srvTsm[srvInd.TsmIndex].Indication, null, srvInd) ==
							srvInd) {
							this.tryWrite(response);
						}
						break;
					}
				#endregion // Client Services

				#region Server Services

				case RequestType.ConfSrvInd:
					handlers.ConfInvoke(buffer);
					break;

				case RequestType.UncSrvInd:
					handlers.UnconfInvoke(buffer);
					break;

				case RequestType.ConfSrvTsmFree:
				case RequestType.UncSrvTsmFree:
					// The holder refusing to free a server TSM is a protocol violation.
					if (buffer.GetReqResult() != RequestResult.OK) {
						this.ipcFailure("Cannot free TSM {0}", buffer.GetIpcReq<TsmIdent>());
					}
					break;
				case RequestType.SrvResponse:
					{
						// A failed response is followed by an abort, with reason OutOfResources
						// when the holder reports that and Other for an oversized APDU; any other
						// failure only frees the TSM.
						var result = buffer.GetReqResult();
						if (result != RequestResult.OK) {
							if (result == RequestResult.ApduTooLong) {
								abortSrvTsm(buffer, AbortReason.Other);
							} else if (result == RequestResult.OutOfResources) {
								abortSrvTsm(buffer, AbortReason.OutOfResources);
							} else {
								this.freeSrvTsm(buffer);
							}
						}
					}
					break;

				case RequestType.SrvError:
				case RequestType.SrvReject:
				case RequestType.SrvAbort:
					// If an error, reject or abort could not go out, the TSM is freed.
					if (buffer.GetReqResult() != RequestResult.OK) {
						this.freeSrvTsm(buffer);
					}
					break;

				#endregion // Server Services

				default:
					this.ipcFailure("Unexpected request type: {0}", reqType);
					break;
			}
		}

		/// <summary>
		/// The builtin service handlers for this service point.
		/// This is the access point for attatching event handlers.
		/// </summary>
		public Services.ServiceHandlers ServiceHandlers { get { return this.handlers; } }

		/// <summary>
		/// Non-generic entry point implemented by ConfServiceHandler for each indication type.
		/// </summary>
		internal interface IConfServiceHandler
		{
			void Invoke(ServicePoint servicePoint,
				ref ConfRequest request, Stream stream);
		}

		internal struct ConfServiceHandler<IndType> : IConfServiceHandler
			where IndType : Services.ConfServiceIndication 
		{
			public ConfServiceHandler(Action<IndType> handler)
			{
				this.handler = handler;
			}

			private readonly Action<IndType> handler;
			
			/// <summary>
			/// Built once per IndType from its non-public (ServicePoint, ConfRequest) constructor.
			/// </summary>
			private readonly static Func<ServicePoint,
				ConfRequest, IndType> create =
				Utils.GetConstructor<ServicePoint,
					ConfRequest, IndType>(
					CtorFlags.NonPublic);

			public void Invoke(ServicePoint sp,
				ref ConfRequest request, Stream stream)
			{
				IndType ind = create(sp, request); // Create indication
				uint index = request.TsmId.Index;
				// Publishing the indication makes it claimable by Response and by client aborts; a
				// slot that is already occupied means the holder reused an index still in use.
				if (Interlocked.CompareExchange(
					ref sp.srvTsm[index].Indication, ind, null) != null) {
					sp.ipcFailure(
						"Invalid TsmId {0} in confirmed server indication",
						request.TsmId);
				}
				// Decode failures end the transaction with a reject or an abort, but the handler
				// below is still called.
				try {
					ind.SetRequest(stream);
				} catch (AsnValueException e) {
					// Buffer read entirely, but ASN1 decoding caused error.
					// Send Reject indication and carry on.
					e.SendResponseTo(ind);
				} catch (OutOfMemoryException) {
					ind.Abort(AbortReason.OutOfResources);
				} catch (Exception) {
					// Don't really want to do this, but ...
					ind.Abort(AbortReason.Other);
				}

				// By this point, ind.SetRequest must have been called on
				// the indication.
				try {
					// Any exception from the handler aborts the transaction with reason Other.
					handler(ind);
				} catch (Exception) {
					// What else can we do?
					ind.Abort(AbortReason.Other);
				}
			}
		}

		internal interface IUnconfServiceHandler
		{
			void Invoke(ServicePoint servicePoint,
				ref UnconfRequest request, Stream stream);
		}

		internal struct UnconfServiceHandler<IndType> : IUnconfServiceHandler
			where IndType : Services.UnconfServiceIndication
		{
			private readonly Action<IndType> handler;

			private readonly static Func<ServicePoint,
				UnconfRequest, IndType> create =
				Utils.GetConstructor<ServicePoint,
					UnconfRequest, IndType>(
					CtorFlags.NonPublic);

			public UnconfServiceHandler(Action<IndType> handler)
			{
				this.handler = handler;
			}

			public void Invoke(ServicePoint sp,
				ref UnconfRequest request, Stream stream)
			{
				// Unconfirmed indications must carry Index uint.MaxValue, the same marker
				// AllocUnconfClientTsm uses.
				if (request.TsmId.Index != uint.MaxValue) {
					sp.ipcFailure(
						"Invalid TsmId {0} in unconfirmed server indication",
						request.TsmId);
				}

				IndType ind = create(sp, request); // Create indication
				// Unconfirmed services send no response, so decode errors and any exception, the
				// handler's included, are dropped.
				try {
					try {
						ind.SetRequest(stream);
					} catch (AsnValueException) {
						// Buffer read entirely, but ASN1 decoding caused error.
						// Ignore and carry on.
						return;
					}

					// By this point, ind.SetRequest must have been called on
					// the indication.
					handler(ind);
				} catch (Exception) {
				}
			}
		}
	}
}
