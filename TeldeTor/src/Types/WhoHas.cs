using System;

namespace TeldeTor.Types
{
    /// <summary>
    /// Models an unconfirmed who-has request that names an object by identifier or by name,
    /// optionally limited to a device instance range. The private ObjectChoice holds one of two
    /// alternatives, tagged 2 and 3. Handle dispatches to the matching IHandler method, while
    /// HasObjectId, ObjectId and ObjectName expose the alternative directly. The constructors come
    /// in three forms per alternative: no range, low and high limits, or a prebuilt
    /// DeviceInstanceRange. The Indication wraps received requests.
    /// </summary>
    public abstract class WhoHas : Services.UnconfService<WhoHas.Request>
    {

        #region Service types


        [Asn.AsnName("Who-Has-Request")]
        public sealed class Request : Services.UnconfService<Request>.Request
        {
            internal override Ipc.OutBuffer GetAsn(NewReq newReq)
            {
                // Size 0: the largest request that fits.
                return newReq(UnconfServiceChoice.WhoHas, 0, this);
            }


            public DeviceInstanceRange DeviceInstanceRange
            {
                get { return devInstRange; }
            }


            /// <summary>
            /// Optional field; constructors without a range leave it at its default value.
            /// </summary>
            [Asn.AsnField(null, Optional = true)]
            private DeviceInstanceRange devInstRange;


            [Asn.AsnField("object")]
            private ObjectChoice objectChoice;


            /// <summary>
            /// Forwards to the alternative and passes this request along, so the handler also sees
            /// the range.
            /// </summary>
            public void Handle(IHandler handler)
            {
                objectChoice.Handle(this, handler);
            }


            /// <summary>
            /// Holds either an object identifier or an object name; the two nested subclasses are
            /// the alternatives.
            /// </summary>
            private abstract class ObjectChoice : Choice
            {
                public abstract void Handle(Request req, IHandler h);


                #region Alternatives

                [Asn.AsnField(2, "objectIdentifier")]
                public sealed class ByObjectId : ObjectChoice
                {
                    public ObjectId objectId;


                    public ObjectId ObjectId
                    {
                        get { return this.objectId; }
                    }


                    public ByObjectId(ObjectId objectId)
                    {
                        this.objectId = objectId;
                    }


                    public override void Handle(Request req, IHandler h)
                    {
                        h.ByObjectId(req, objectId);
                    }

                }


                [Asn.AsnField(3, "objectName")]
                public sealed class ByObjectName : ObjectChoice
                {
                    public CharString objectName;


                    public CharString ObjectName
                    {
                        get { return this.objectName; }
                    }


                    /// <summary>
                    /// Casting to object forces a plain reference null check, which bypasses any ==
                    /// operator that CharString may define.
                    /// </summary>
                    public ByObjectName(CharString objectName)
                    {
                        if ((object)objectName == null)
                            throw new ArgumentNullException("objectName");
                        this.objectName = objectName;
                    }


                    public override void Handle(Request req, IHandler h)
                    {
                        h.ByObjectName(req, objectName);
                    }
                }

                #endregion
            }

            #region Construction

            /// <summary>
            /// Leaves both objectChoice and devInstRange unset.
            /// </summary>
            private Request() {}


            public Request(ObjectId objectId)
            {
                this.objectChoice = new ObjectChoice.ByObjectId(objectId);
            }


            /// <summary>
            /// Builds the range from the two limits; any checking of those limits happens inside
            /// DeviceInstanceRange.
            /// </summary>
            public Request(int devLowLimit, int devHighLimit, ObjectId objectId)
            {
                this.objectChoice = new ObjectChoice.ByObjectId(objectId);
                this.devInstRange = new DeviceInstanceRange(devLowLimit,
                                                            devHighLimit);
            }


            public Request(DeviceInstanceRange devInstRange,
                           ObjectId objectId)
            {
                this.objectChoice = new ObjectChoice.ByObjectId(objectId);
                this.devInstRange = devInstRange;
            }


            public Request(CharString objectName)
            {
                this.objectChoice = new ObjectChoice.ByObjectName(objectName);
            }


            public Request(int devLowLimit, int devHighLimit,
                           CharString objectName)
            {
                this.objectChoice = new ObjectChoice.ByObjectName(objectName);
                this.devInstRange = new DeviceInstanceRange(devLowLimit,
                                                            devHighLimit);
            }


            public Request(DeviceInstanceRange devInstRange,
                           CharString objectName)
            {
                this.objectChoice = new ObjectChoice.ByObjectName(objectName);
                this.devInstRange = devInstRange;
            }

            #endregion

            #region Accessory wrappers

            /// <summary>
            /// True only for the identifier alternative. Check it before reading ObjectId, because
            /// reading the wrong accessor throws.
            /// </summary>
            public bool HasObjectId
            {
                get { return this.objectChoice is ObjectChoice.ByObjectId; }
            }


            /// <summary>
            /// Throws InvalidOperationException when the request was built from an object name.
            /// </summary>
            public ObjectId ObjectId
            {
                get
                {
                    var byObjectId = 
                        this.objectChoice as ObjectChoice.ByObjectId;
                    if (byObjectId == null)
                        throw new InvalidOperationException(
                            "WhoHas.Request does not contain an object identifier");
                    return byObjectId.ObjectId;
                }
            }


            /// <summary>
            /// Throws InvalidOperationException when the request was built from an object
            /// identifier.
            /// </summary>
            public CharString ObjectName
            {
                get
                {
                    var byObjectName =
                        this.objectChoice as ObjectChoice.ByObjectName;
                    if (byObjectName == null)
                        throw new InvalidOperationException(
                            "WhoHas.Request does not contain an object name");
                    return byObjectName.ObjectName;
                }
            }

            #endregion

            /// <summary>
            /// Each method receives the whole request together with the value of its own
            /// alternative.
            /// </summary>
            public interface IHandler
            {
                void ByObjectId(Request req, ObjectId objectId);
                void ByObjectName(Request req, CharString objectName);
            }

        }


        public sealed class Indication : Services.UnconfService<Request>.Indication
        {
            internal Indication(ServicePoint servicePoint,
                                Ipc.UnconfRequest request)
                : base(servicePoint, request) {}
        }

        #endregion

        protected WhoHas() {}
    }
}
