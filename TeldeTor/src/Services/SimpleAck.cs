using System;

using TeldeTor.Asn;

namespace TeldeTor.Services
{
	/// <summary>
	/// The empty result of a confirmed service acknowledged with a BACnet Simple-ACK.
	/// </summary>
	public sealed class SimpleAck : IAsnPrimitiveSerializable
	{
		/// <summary>
		/// The single instance of a Simple-ACK.
		/// </summary>
		public static readonly SimpleAck Value = new SimpleAck();

		/// <summary>
		/// Private so that Value is the only instance.
		/// </summary>
		private SimpleAck() { }

		#region AsnDecoder-capable

		/// <summary>
		/// Decoding constructor; a Simple-ACK carries no content, so nothing is read.
		/// </summary>
		private SimpleAck(AsnDecoder decoder) { }

		private SimpleAck(Int32 ctxTag, AsnDecoder decoder)
		{
			// A Simple-ACK has no encoding to put under a context tag.
			throw new InvalidOperationException("SimpleAck should not be used with a context tag");
		}

		#endregion

		#region AsnEncoder-capable

		/// <summary>
		/// Nothing is written, because the ACK carries no content.
		/// </summary>
		public void AsnSerialize(AsnEncoder encoder) { }

		public void AsnSerialize(Int32 ctxTag, AsnEncoder encoder)
		{
			throw new InvalidOperationException("SimpleAck should not be used with a context tag");
		}

		#endregion
	}
}
