using TeldeTor.Asn;
using TeldeTor.Ipc;
using TeldeTor.Services;

namespace TeldeTor.Types
{
	/// <summary>
	/// Service procedure AddListElement.
	/// </summary>
	/// <remarks>
	/// BACnet Standard clause: 15.1
	/// </remarks>
	public abstract class AddListElement : ChangeList<AddListElement.Request>
	{
		/// <summary>
		/// Request for the AddListElement service.
		/// </summary>
		[AsnName("AddListElement-Request")]
		public sealed class Request : ChangeList<Request>.Request
		{
			internal override OutBuffer GetAsn(RemoteDevice device)
			{
				// Max size 0 is passed through to NewConfReq unchanged.
				return device.NewConfReq(ConfServiceChoice.AddListElement, 0, this);
			}

			#region Decodable<ChangeListRequest>
			// decoding constructor
			private Request(AsnDecoder decoder)
				: base(decoder) { }
			#endregion

			/// <summary>
			/// Prepare a AddListElement request.
			/// </summary>
			public Request(ObjectId objectId, PropertyId propertyId, AnyValue elements)
				: base(objectId, propertyId, elements) { }

			/// <summary>
			/// Prepare a AddListElement request targeting a specific array index.
			/// </summary>
			/// <param name="index">The index of the list to change.</param>
			public Request(ObjectId objectId, PropertyId propertyId, ArrayIndex index, AnyValue elements)
				: base(objectId, propertyId, index, elements) { }


			/// <summary>
			/// Prepare a AddListElement request targeting a specific property.
			/// </summary>
			public Request(ObjectPropertyRef objPropRef, AnyValue elements)
				: base(objPropRef, elements) { }
		}

		/// <summary>
		/// An <see cref="Indication"/> for the AddListElement service.
		/// </summary>
		public sealed class Indication : ChangeList<Request>.Indication
		{
			internal Indication(ServicePoint servicePoint, ConfRequest request)
				: base(servicePoint, request) {}
		}
	}
}
