using System;

using TeldeTor.Asn;
using TeldeTor.Ipc;
using TeldeTor.Services;

namespace TeldeTor.Types
{
	/// <summary>
	/// Service procedures AddListElement and RemoveListElement.
	/// </summary>
	/// <remarks>
	/// BACnet Standard clauses: 15.1, 15.2
	/// </remarks>
	public abstract class ChangeList<TRequest> :
		ConfService<TRequest, SimpleAck, ChangeListError>
		where TRequest : ChangeList<TRequest>.Request
	{
		/// <summary>
		/// Request for ChangeList services AddListElement and RemoveListElement.
		/// </summary>
		[AsnName("ChangeList-Request")]
		public abstract class Request :
			ConfService<TRequest, SimpleAck, ChangeListError>.Request
		{
			[AsnField(0, "objectIdentifier")]
			private ObjectId objectId;

			[AsnField(1, "propertyIdentifier")]
			private PropertyId propertyId;

			[AsnField(2, "propertyArrayIndex")]
			private ArrayIndex arrayIndex;

			[AsnField(3, "listOfElements")]
			private AnyValue elements;

			/// <summary>
			/// The object whose property is changed.
			/// </summary>
			public ObjectId ObjectId { get { return this.objectId; } }

			/// <summary>
			/// The property that is changed.
			/// </summary>
			public PropertyId PropertyId { get { return this.propertyId; } }

			/// <summary>
			/// The array index of the changed property.
			/// </summary>
			public ArrayIndex ArrayIndex { get { return this.arrayIndex; } }

			/// <summary>
			/// The reference to the changed property.
			/// </summary>
			public ObjectPropertyRef ObjectPropertyRef
			{
				// A new reference is built on each read; an absent index stays None.
				get { return new ObjectPropertyRef(this.objectId, this.propertyId, this.arrayIndex); }
			}

			/// <summary>
			/// The list elements to add or remove.
			/// </summary>
			public AnyValue Elements { get { return this.elements; } }

			/// <summary>
			/// Prepare a ChangeList request.
			/// </summary>
			public Request(ObjectId objectId, PropertyId propertyId, AnyValue elements)
			{
				// The list of elements is required; the array index is left at its default.
				if (elements == null)
					throw new ArgumentNullException("elements");

				this.objectId = objectId;
				this.propertyId = propertyId;
				this.elements = elements;
			}

			/// <summary>
			/// Prepare a ChangeList request targeting a specific array index.
			/// </summary>
			public Request(ObjectId objectId, PropertyId propertyId, ArrayIndex index, AnyValue elements)
			{
				if (elements == null)
					throw new ArgumentNullException("elements");
				// Index 0 would mean the array size, which is not a list that can be changed; None
				// is still accepted.
				if (index == 0)
					throw new ArgumentOutOfRangeException("index", index, "Array index cannot be zero.");

				this.objectId = objectId;
				this.propertyId = propertyId;
				this.arrayIndex = index;
				this.elements = elements;
			}

			/// <summary>
			/// Prepare a ChangeList request targeting a specific property.
			/// </summary>
			public Request(ObjectPropertyRef objPropRef, AnyValue elements)
			{
				if (elements == null)
					throw new ArgumentNullException("elements");
				if (objPropRef.ArrayIndex == 0)
					throw new ArgumentOutOfRangeException("objPropRef", objPropRef, "Array index cannot be zero.");

				this.objectId = objPropRef.ObjectId;
				this.propertyId = objPropRef.PropertyId;
				this.arrayIndex = objPropRef.ArrayIndex;
				this.elements = elements;
			}

			#region AsnDecoder-capable

			internal Request(AsnDecoder decoder)
			{
				// CurrentField names the field for error reports raised during decoding.
				decoder.CurrentField = "objectIdentifier";
				decoder.Read(0, out this.objectId);
				decoder.CurrentField = "propertyIdentifier";
				decoder.Read<PropertyId>(1, out this.propertyId);
				decoder.CurrentField = "propertyArrayIndex";
				// An absent optional tag 2 decodes as None.
				decoder.Read<ArrayIndex>(2, out this.arrayIndex);

				// Index 0 is rejected from the wire, matching the public constructors.
				if (this.arrayIndex == 0)
					throw new ValueOutOfRangeException(decoder, this.arrayIndex);

				decoder.Read(3, out this.elements);
			}

			internal static bool MatchTag(AsnTag tag)
			{
				// A request always starts with context tag 0, the object identifier.
				return tag == 0;
			}

			#endregion
		}

		/// <summary>
		/// An <see cref="Indication"/> for ChangeList services.
		/// </summary>
		public abstract class Indication :
			ConfService<TRequest, SimpleAck, ChangeListError>.Indication
		{
			internal Indication(ServicePoint servicePoint, ConfRequest request)
				: base(servicePoint, request) {}

			/// <summary>
			/// Simple ACK.
			/// </summary>
			public void Response()
			{
				// Success for either service is the shared SimpleAck instance.
				this.Response(SimpleAck.Value);
			}

			/// <summary>
			/// BACnet Error response.
			/// </summary>
			public void Error(Error errorType)
			{
				this.Error(new ChangeListError(errorType));
			}

			/// <summary>
			/// BACnet ChangeList-Error response.
			/// </summary>
			public void Error(Error errorType, int firstFailed)
			{
				// firstFailed reports the position of the first element that could not be
				// processed.
				this.Error(new ChangeListError(errorType, firstFailed));
			}
		}
	}
}
