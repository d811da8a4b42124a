/*
 * Carries both sides of a confirmed service exchange. On the server side, ConfServiceIndication
 * holds an incoming request. It caps the APDU length at the lower of the service point's and the
 * transaction's limits and sends a Reject, Abort, Error or Response buffer back through
 * ServicePoint.Response. On the client side, Request.BeginInvoke encodes the request and hands an
 * AsyncResult's RequestConfirmImpl to ConfirmedSend. When the confirmation arrives, OnConfirmation
 * turns the status and stream into a Result subclass via newCliConf and publishes it under a lock
 * on that handler. EndInvoke, AsyncWaitHandle and the optional callback all observe that published
 * result.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using TeldeTor.Asn;
using TeldeTor.Ipc;
using TeldeTor.Types;

namespace TeldeTor.Services {
	/// <summary>
	/// Server-side view of one received confirmed request; every reply built here reuses the
	/// request's transaction id and priority through newResponse.
	/// </summary>
	public abstract class ConfServiceIndication {
		readonly ServicePoint servicePoint;
		ConfRequest request;

		/// <summary>
		/// Fixed in the constructor as the smaller of the two limits, e.g. a service point allowing
		/// 1476 and a transaction allowing 480 gives 480.
		/// </summary>
		readonly int maxApduLength;
		/// <summary>
		/// Read by send on whichever thread encodes the reply; the setter places a memory barrier
		/// before the store.
		/// </summary>
		AsnEncoder.ReadOnlyOptions asnEncoderOpt;

		internal abstract void SetRequest(Stream stream);
		internal abstract Type TypeOfRequest { get; }
		internal uint TsmIndex
			{ get { return request.TsmId.Index; } }
		internal uint TsmId
			{ get { return request.TsmId.Id; } }
		internal abstract void ErrorUnsupportedCharset();

		internal ConfServiceIndication(
				ServicePoint servicePoint, ConfRequest request) {
			this.servicePoint = servicePoint;
			this.request = request;
			maxApduLength = servicePoint.ApduProperties.MaxApduLength;
			if(maxApduLength > request.Tsm.MaxApduLength)
				maxApduLength = request.Tsm.MaxApduLength;
		}

		/// <summary>
		/// Copies TsmId and the current Tsm.Priority, so a change made through the Priority setter
		/// before replying is carried into the reply.
		/// </summary>
		internal ServerResponse newResponse() {
			return new ServerResponse {
				TsmId = request.TsmId,
				Priority = request.Tsm.Priority
			};
		}

		/// <summary>
		/// Encodes value into buffer and sends it only if encoding fits. On overflow it sends an
		/// Abort instead of the response: BufferOverflow when the peer accepts segmented responses,
		/// since even segmentation was not enough, otherwise SegmentationNotSupported.
		/// </summary>
		internal void send<T>(OutBuffer buffer, T value) {
			try {
				new AsnEncoder(buffer, asnEncoderOpt).Write(value);
			} catch(BufferOverflowException) {
				Abort(IsSegmentedResponseAccepted
						? AbortReason.BufferOverflow
						: AbortReason.SegmentationNotSupported);
				return;
			}
			servicePoint.Response(this, buffer);
		}

		/// <summary>
		/// Builds a one-byte reject buffer holding the reason code and sends it without going
		/// through the encoder.
		/// </summary>
		public void Reject(RejectReason reason) {
			OutBuffer buffer = new OutBuffer(
				RequestType.SrvReject, newResponse(), 1);
			buffer.WriteByte((byte)reason);
			servicePoint.Response(this, buffer);
		}

		/// <summary>
		/// Same one-byte layout as Reject but tagged SrvAbort; send also calls this when a reply
		/// overflows.
		/// </summary>
		public void Abort(AbortReason reason) {
			OutBuffer buffer = new OutBuffer(
				RequestType.SrvAbort, newResponse(), 1);
			buffer.WriteByte((byte)reason);
			servicePoint.Response(this, buffer);
		}

		public ServicePoint ServicePoint
			{ get { return servicePoint; } }
		public Address DestinationAddress
			{ get { return new Address(request.Tsm.MyAddress); } }
		public Address SourceAddress
			{ get { return new Address(request.Tsm.PeerAddress); } }

		public AsnEncoder.ReadOnlyOptions AsnEncoderOptions {
			get { return asnEncoderOpt; }
			// The barrier precedes the assignment, so writes made before setting the options are
			// ordered ahead of publishing the new value.
			set { Thread.MemoryBarrier(); asnEncoderOpt = value; }
		}

		public void EnableServiceHandling()
			{ servicePoint.EnableServiceHandling(); }

		internal NetworkPriority Priority {
			get { return (NetworkPriority)request.Tsm.Priority; }
			// Writes straight into the transaction record, so it changes the priority that later
			// replies copy.
			set { request.Tsm.Priority = (byte)value; }
		}
		internal ConfServiceChoice ServiceChoice {
			get { return (ConfServiceChoice)request.Tsm.ServiceChoice; }
		}

		public int MaxApduLength {
			get { return maxApduLength; }
		}
		/// <summary>
		/// True only for the Both and Receive segmentation values; None and any other value mean a
		/// single-APDU reply.
		/// </summary>
		public bool IsSegmentedResponseAccepted {
			get {
				return request.Tsm.Segmentation == (ushort)Segmentation.Both
				    || request.Tsm.Segmentation == (ushort)Segmentation.Receive;
			}
		}
		/// <summary>
		/// Uses the peer's advertised segment count only when segmentation is accepted, otherwise
		/// 1.
		/// </summary>
		public int MaxSegmentsAccepted {
			get {
				return IsSegmentedResponseAccepted
					? request.Tsm.MaxSegAccepted
					: 1;
			}
		}
		/// <summary>
		/// With MaxApduLength 480 and 4 segments this gives (480 - 6) * 4 = 1896; with one segment
		/// it gives 480 - 4 = 476.
		/// </summary>
		public int MaxResponseSize {
			get {
				int segments = MaxSegmentsAccepted;
				if(segments > 1)
					return (MaxApduLength - 6) * segments;
				else
					return MaxApduLength - 4;
			}
		}
	}

	/// <summary>
	/// Groups the server indication, the client request and the result types for one confirmed
	/// service, bound to its request, acknowledgement and error types.
	/// </summary>
	public abstract class ConfService<TRequest,TAck,TError>
			where TRequest : ConfService<TRequest,TAck,TError>.Request
			where TError : IErrorType {
		protected ConfService() {}
		/// <summary>
		/// An internal abstract member cannot be implemented outside this assembly, so only this
		/// assembly can derive concrete services.
		/// </summary>
		abstract internal void DoNotInheritFromThisClass();

		public class Indication : ConfServiceIndication {
			const int RespBufSize = 184;
			const int ErrBufSize  = 20;

			TRequest request;

			internal Indication(ServicePoint servicePoint, ConfRequest request)
				: base(servicePoint, request) {}

			/// <summary>
			/// Decodes the whole stream as TRequest; Request stays null until this has run.
			/// </summary>
			internal override void SetRequest(Stream stream)
				{ request = new AsnDecoder(stream).GetAll<TRequest>(); }
			internal override Type TypeOfRequest
				{ get { return typeof(TRequest); } }

			/// <summary>
			/// Only the library's own Error type has a known charset-not-supported value; any other
			/// TError cannot be built here, so the request is rejected with Other instead.
			/// </summary>
			internal override void ErrorUnsupportedCharset() {
				if(typeof(TError) == typeof(TeldeTor.Types.Error))
					send(new OutBuffer(
							RequestType.SrvError, newResponse(), 6),
						TeldeTor.Types.Error.Services.CharSetNotSupported);
				else
					Reject(RejectReason.Other);
			}

			public TRequest Request
				{ get { return request; } }

			/// <summary>
			/// Passes MaxApduLength - 3 as the last buffer argument, where Response passes
			/// MaxResponseSize, which can exceed one APDU when segmentation is accepted.
			/// </summary>
			public virtual void Error(TError error) {
				send(new OutBuffer(
						RequestType.SrvError, newResponse(),
						ErrBufSize, MaxApduLength - 3),
					error);
			}

			public virtual void Response(TAck ack) {
				send(new OutBuffer(
						RequestType.SrvResponse, newResponse(),
						RespBufSize, MaxResponseSize),
					ack);
			}
		}

		public abstract class Request {
			internal abstract OutBuffer GetAsn(RemoteDevice device);

			public AsyncResult BeginInvoke(RemoteDevice device)
				{ return BeginInvoke(device, null, null); }
			public AsyncResult BeginInvoke(
					RemoteDevice device, Action<AsyncResult> callback)
				{ return BeginInvoke(device, callback, null); }

			/// <summary>
			/// Encodes and queues the request. If encoding overflows, it derives a status from the
			/// segmentation flag written into the request header. None or Receive means the request
			/// itself could not be split, giving RequestTooLong; otherwise it gives
			/// ResponseTooLong. It then completes the handler at once with a null stream, which
			/// newCliConf never reads for those statuses, so the callback runs on the calling
			/// thread.
			/// </summary>
			public AsyncResult BeginInvoke(
					RemoteDevice device, Action<AsyncResult> callback,
					object state) {
				if(device == null) throw new ArgumentNullException("device");

				AsyncResult asyncResult =
					new AsyncResult(device, callback, state);
				try {
					asyncResult.ConfHandler.Buffer = GetAsn(device);
					device.ServicePoint.ConfirmedSend(asyncResult.ConfHandler);
				} catch(BufferOverflowException ex) {
					var segmentation = (Segmentation)(byte)
						ex.Buffer.GetIpcReq<ConfRequest>().Tsm.Segmentation;
					RequestStatus status = segmentation == Segmentation.None
					                    || segmentation == Segmentation.Receive
						? RequestStatus.RequestTooLong
						: RequestStatus.ResponseTooLong;
					asyncResult.ConfHandler.OnConfirmation(status, null);
					return asyncResult;
				}

				return asyncResult;
			}

			/// <summary>
			/// Blocks the caller until the confirmation arrives.
			/// </summary>
			public Result Invoke(RemoteDevice device)
				{ return BeginInvoke(device).EndInvoke(); }
		}

		/// <summary>
		/// Tracks one outstanding request. Its result is written once by OnConfirmation and read by
		/// EndInvoke, IsCompleted and the wait handle.
		/// </summary>
		public sealed class AsyncResult : IAsyncResult, IDisposable {
			private readonly RemoteDevice remoteDevice;
			private readonly Action<AsyncResult> callback;
			private readonly object asyncState;
			private ManualResetEvent handle;
			private Result result;

			/// <summary>
			/// Doubles as the monitor guarding result and handle, and as the object the service
			/// point confirms or cancels.
			/// </summary>
			internal readonly RequestConfirmImpl ConfHandler;

			internal AsyncResult(RemoteDevice remoteDevice,
			    Action<AsyncResult> callback, object state) {
				this.remoteDevice = remoteDevice;
				this.callback = callback;
				this.asyncState = state;

				ConfHandler = new RequestConfirmImpl(this);
			}

			/// <summary>
			/// Waits in a loop so a wakeup before the result is stored goes back to waiting;
			/// returns only once OnConfirmation has set result.
			/// </summary>
			public Result EndInvoke() {
				Result r;
				lock(ConfHandler) {
					while(!IsCompleted) Monitor.Wait(ConfHandler);
					r = result;
				}
				return r;
			}

			public RemoteDevice RemoteDevice
				{ get { return remoteDevice; } }
			public void EnableServiceHandling()
				{ remoteDevice.ServicePoint.EnableServiceHandling(); }

			/*
			 * Implement IDisposable
			 * 
			 * If an AsyncResult is disposed prematurely, forget about it.
			 * This makes is possible to use using{} without storing the
			 * return value of BeginInvoke when the client is not interested in
			 * the result.
			 * 
			 * We don't care whether or not this has been called multiple
			 * times and don't implement GC.SuppressFinalize() since that
			 * would be more costly than calling
			 * ServicePoint.Cancel(ConfHandler) again. A wait handle that was
			 * handed out is closed here; a later AsyncWaitHandle makes a new one.
			 */
			public void Dispose() {
				// Cancels first, then closes any handed-out handle under the same lock
				// OnConfirmation uses to Set it, so the two cannot interleave.
				remoteDevice.ServicePoint.Cancel(ConfHandler);
				lock(ConfHandler) {
					if(handle != null) { handle.Close(); handle = null; }
				}
			}

			/*
			 * Implementation of IAsyncResult
			 */
			public object AsyncState
				{ get { return asyncState; } }
			/// <summary>
			/// Created lazily with double-checked locking. It starts signaled if the result already
			/// exists. Creation happens under the ConfHandler lock, so OnConfirmation either sees
			/// the handle and sets it or runs before it and the handle starts signaled.
			/// </summary>
			public WaitHandle AsyncWaitHandle {
				get {
					if(handle != null) return handle;

					lock(ConfHandler) {
						if(handle != null) return handle;
						ManualResetEvent h =
							new ManualResetEvent(IsCompleted);
						// Makes the constructed event visible before its reference is published to
						// readers taking the unlocked fast path.
						Thread.MemoryBarrier();
						return handle = h;
					}
				}
			}
			/// <summary>
			/// False even when BeginInvoke completes inline after an encoding overflow.
			/// </summary>
			public bool CompletedSynchronously { get { return false; } }
			/// <summary>
			/// newCliConf returns a non-null Result in every branch, so a stored result means
			/// completion.
			/// </summary>
			public bool IsCompleted { get { return result != null; } }

			internal class RequestConfirmImpl : RequestConfirm {
				private AsyncResult asyncResult;

				public RequestConfirmImpl(AsyncResult asyncResult)
					{ this.asyncResult = asyncResult; }

				/// <summary>
				/// Decoding runs outside the lock. Storing the result, signalling the handle and
				/// waking EndInvoke happen together under it. The callback runs after the lock is
				/// released, and any exception it throws is discarded so it cannot disturb the
				/// confirming thread.
				/// </summary>
				public override void OnConfirmation(
						RequestStatus status, Stream stream) {
					Result r = newCliConf(status, stream);
					lock(this) {
						asyncResult.result = r;
						if(asyncResult.handle != null) asyncResult.handle.Set();
						Monitor.PulseAll(this);
					}

					if(asyncResult.callback != null)
						try {
							asyncResult.callback(asyncResult);
						} catch(Exception) {
						}
				}
			}
		}

		/// <summary>
		/// Exactly one of the Get methods returns a value for each subclass; the others throw
		/// InvalidOperationException.
		/// </summary>
		public abstract class Result {
			public abstract bool IsSuccess { get; }
			public abstract RequestStatus RequestStatus { get; }
			public abstract TAck GetAck();
			public abstract Error ToErrorType();
			public abstract TError GetError();
			public abstract RejectReason GetReject();
			public abstract AbortReason GetAbort();
		}

		private sealed class Ack : Result {
			TAck value;

			public Ack(Stream buffer)
				{ value = new AsnDecoder(buffer).GetAll<TAck>(); }

			public override bool IsSuccess {
				get { return true; }
			}
			public override RequestStatus RequestStatus {
				get { return RequestStatus.OK; }
			}

			public override TAck GetAck() { return value; }
			public override string ToString() {
				return(value != null ? value.ToString() : "<NONE>");
			}

			public override Error ToErrorType()
				{ throw new InvalidOperationException("Request was successful"); }
			public override TError GetError()
				{ throw new InvalidOperationException("Request was successful"); }
			public override RejectReason GetReject()
				{ throw new InvalidOperationException("Request was successful"); }
			public override AbortReason GetAbort()
				{ throw new InvalidOperationException("Request was successful"); }
		}

		/// <summary>
		/// GetAck throws ConfRequestFailedException with the subclass's ToString text, so
		/// Invoke(...).GetAck() surfaces the failure reason.
		/// </summary>
		private abstract class Failure : Result {
			public override bool IsSuccess {
				get { return false; }
			}

			public override TAck GetAck() {
				throw new ConfRequestFailedException(
					string.Format("Confirmed request failed: {0}", this));
			}

			/// <summary>
			/// Each Failure subclass calls exactly one of these methods from Handle, letting
			/// callers dispatch without type tests.
			/// </summary>
			public interface IHandler {
				void ServerAbort(AbortReason reason);
				void ClientAbort(RequestStatus status, AbortReason reason);
				void Reject(RejectReason reason);
				void Error(TError error);
			}

			public abstract void Handle(IHandler h);
		}

		private sealed class RejectResp : Failure {
			readonly RejectReason reason;

			/// <summary>
			/// Reads one byte; an exhausted stream returns -1, which the byte cast turns into 255.
			/// </summary>
			internal RejectResp(Stream buffer)
				{ reason = (RejectReason)(byte)buffer.ReadByte(); }

			public override void Handle(Failure.IHandler h)
				{ h.Reject(reason); }
			public override RequestStatus RequestStatus {
				get { return RequestStatus.ServerReject; }
			}
			public override string ToString()
				{ return "Reject: " + AsnNameAttribute.GetName(reason); }

			public override Error ToErrorType() { return new Error(reason); }
			public override TError GetError()
				{ throw new InvalidOperationException("Reject was received"); }
			public override RejectReason GetReject() { return reason; }
			public override AbortReason GetAbort()
				{ throw new InvalidOperationException("Reject was received"); }
		}

		private sealed class AbortResp : Failure {
			readonly AbortReason reason;

			internal AbortResp(Stream buffer)
				{ reason = (AbortReason)(byte)buffer.ReadByte(); }

			public override void Handle(Failure.IHandler h)
				{ h.ServerAbort(reason); }
			public override RequestStatus RequestStatus {
				get { return RequestStatus.ServerAbort; }
			}
			public override string ToString()
				{ return "ServerAbort: " + AsnNameAttribute.GetName(reason); }

			public override Error ToErrorType() { return new Error(reason); }
			public override TError GetError()
				{ throw new InvalidOperationException("Abort was received"); }
			public override RejectReason GetReject()
				{ throw new InvalidOperationException("Abort was received"); }
			public override AbortReason GetAbort() { return reason; }
		}

		private sealed class ClientAbort : Failure {
			readonly RequestStatus status;
			readonly AbortReason reason;

			internal ClientAbort(RequestStatus status, AbortReason reason) {
				this.status = status;
				this.reason = reason;
			}

			public override void Handle(Failure.IHandler h)
				{ h.ClientAbort(status, reason); }
			public override RequestStatus RequestStatus {
				get { return status; }
			}

			/// <summary>
			/// A ClientAbort status shows the abort reason name. An undefined status shows its
			/// number. Any other status shows its DescriptionAttribute text if present, otherwise
			/// the enum name.
			/// </summary>
			public override string ToString() {
				if(status == RequestStatus.ClientAbort)
					return string.Format("ClientAbort: {0}",
						AsnNameAttribute.GetName(reason));
				else if(!Enum.IsDefined(typeof(RequestStatus), status))
					return string.Format("Unknown RequestStatus: {0}", status);
				else {
					string str = status.ToString();
					FieldInfo fi = typeof(RequestStatus).GetField(str);
					DescriptionAttribute[] das = (DescriptionAttribute[])
						fi.GetCustomAttributes(
							typeof(DescriptionAttribute), false);
					if(das != null && das.Length > 0)
						str = das[0].Description;
					return str;
				}
			}

			public override Error ToErrorType() { return new Error(reason); }
			public override TError GetError()
				{ throw new InvalidOperationException("No server response was received"); }
			public override RejectReason GetReject()
				{ throw new InvalidOperationException("No server response was received"); }
			public override AbortReason GetAbort() { return reason; }
		}

		private sealed class ErrorResp : Failure {
			readonly TError value;
			public TError Value { get { return value; } }

			internal ErrorResp(Stream buffer)
				{ value = new AsnDecoder(buffer).GetAll<TError>(); }

			public override void Handle(Failure.IHandler h) {
				h.Error(Value);
			}
			public override RequestStatus RequestStatus {
				get { return RequestStatus.ServerError; }
			}

			/// <summary>
			/// ToString of the decoded value may throw, and a failure to describe it must not break
			/// callers that log the result.
			/// </summary>
			public override string ToString() {
				string str;
				try {
					str = "Error: " + Value.ToString();
				} catch(Exception) {
					str = "Error: <CANNOT BE DECODED>";
				}
				return str;
			}

			/// <summary>
			/// Delegates to the decoded error value, unlike the other failures, which wrap their
			/// reason in a new Error.
			/// </summary>
			public override Error ToErrorType() { return value.ErrorType; }
			public override TError GetError() { return value; }
			public override RejectReason GetReject()
				{ throw new InvalidOperationException("Error was received"); }
			public override AbortReason GetAbort()
				{ throw new InvalidOperationException("Error was received"); }
		}

		/// <summary>
		/// Maps a confirmation status to a Result. Success and server-error payloads are decoded,
		/// and a malformed payload becomes a client-side FormatError abort. Reject and abort
		/// payloads are read as one reason byte. Every other status becomes a ClientAbort paired
		/// with a fitting reason, with Other as the fallback, so unknown statuses still yield a
		/// Result.
		/// </summary>
		private static Result newCliConf(RequestStatus status, Stream buffer) {
			switch(status) {
				case RequestStatus.OK:
					try {
						return new Ack(buffer);
					} catch(AsnValueException) {
						return new ClientAbort(
							RequestStatus.FormatError, AbortReason.Other);
					}

				case RequestStatus.ServerError:
					try {
						return new ErrorResp(buffer);
					} catch(AsnValueException) {
						return new ClientAbort(
							RequestStatus.FormatError, AbortReason.Other);
					}

				case RequestStatus.ServerReject:
					// A single-byte read, unlike the two decodes above, so it has no
					// AsnValueException to map.
					return new RejectResp(buffer);

				case RequestStatus.ServerAbort:
					return new AbortResp(buffer);

				case RequestStatus.AwaitConfTimeout:
				// All three timeout statuses share the TsmTimeout reason but keep their own
				// status, so ToString can still tell them apart.
				case RequestStatus.SegmentedResponseTimeout:
				case RequestStatus.SegmentedRequestTimeout:
					return new ClientAbort(status, AbortReason.TsmTimeout);

				case RequestStatus.DeviceCommunicationDisabled:
					return new ClientAbort(
						status, AbortReason.PreemptedByHigherPriorityTask);

				case RequestStatus.OutOfResources:
					return new ClientAbort(
						status, AbortReason.OutOfResources);

				case RequestStatus.RcvApduIsTooLong:
					return new ClientAbort(status, AbortReason.ApduTooLong);

				case RequestStatus.ResponseTooLong:
					return new ClientAbort(status, AbortReason.BufferOverflow);

				case RequestStatus.SegmentationNotSupported:
					return new ClientAbort(
						status, AbortReason.SegmentationNotSupported);

				case RequestStatus.RequestTooLong:
				case RequestStatus.ApduTooLong:
					return new ClientAbort(status, AbortReason.ApduTooLong);

				case RequestStatus.SegmentationError:
				case RequestStatus.UnexpectedSegmentedResponse:
					return new ClientAbort(
						status, AbortReason.InvalidApduInThisState);

				case RequestStatus.WindowSizeOutOfRange:
					return new ClientAbort(
						status, AbortReason.WindowSizeOutOfRange);

				case RequestStatus.ServicePointIsClosed:
				default:
					return new ClientAbort(status, AbortReason.Other);
			}
		}
	}
}
