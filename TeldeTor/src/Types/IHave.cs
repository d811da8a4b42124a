/*
 * Models the I-Have unconfirmed service: a Request naming a device, an object identifier and the
 * object's name, plus an Indication that wraps a received UnconfRequest. Both public constructors
 * reject a null objectName before storing anything. GetAsn passes the request to the NewReq
 * delegate tagged with UnconfServiceChoice.IHave.
 */
using System;
using TeldeTor.Asn;
using TeldeTor.Services;
using TeldeTor.Ipc;

namespace TeldeTor.Types
{
	public abstract class IHave : UnconfService<IHave.Request>
	{
		protected IHave()
		{
		}

		[AsnName("I-Have-Request")]
		public sealed class Request : UnconfService<Request>.Request
		{
			[AsnField("deviceIdentifier")]
		    private DeviceId _deviceId;

		    [AsnField("objectIdentifier")]
		    private ObjectId _objectId;

		    [AsnField("objectName")]
		    private CharString _objectName;

		    internal override OutBuffer GetAsn(NewReq newReq)
		    {
		        return newReq(UnconfServiceChoice.IHave, 0, this);
		    }

		    public DeviceId DeviceId
			{
				get { return this._deviceId; }
			}

			public ObjectId ObjectId
			{
				get { return this._objectId; }
			}

			public CharString ObjectName
			{
				get { return this._objectName; }
			}

			/// <summary>
			/// Leaves every field at its default, including a null object name that the public
			/// constructors refuse.
			/// </summary>
			private Request()
			{
			}

			public Request(DeviceId deviceId, ObjectId objectId, CharString objectName)
			{
				// ReferenceEquals keeps any overloaded == on CharString out of the null check; a
				// null name throws before any field is set.
				if (ReferenceEquals(objectName, null))
					throw new ArgumentNullException("objectName");
				this._deviceId = deviceId;
				this._objectId = objectId;
				this._objectName = objectName;
			}

			public Request(int devInstNumber, ObjectId objectId, CharString objectName)
			{
				if (ReferenceEquals(objectName, null))
					throw new ArgumentNullException("objectName");
				this._deviceId = new DeviceId(devInstNumber);
				this._objectId = objectId;
				this._objectName = objectName;
			}
		}

		public sealed class Indication : UnconfService<Request>.Indication
		{
			internal Indication(ServicePoint servicePoint, UnconfRequest request) : base(servicePoint, request)
			{
			}
		}
	}
}
