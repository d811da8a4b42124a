/*
 * Represents one BACnet object served by the plugin: a table of properties keyed by property id,
 * tied to a platform item by its FQID, plus a COV manager that tracks subscribers. ReadProperty,
 * ReadPropertyMultiple, WriteProperty and SubscribeCOV indications are answered by looking up the
 * requested ids in the table and delegating to each BACnetProperty. The Async variants queue the
 * same work to the thread pool and return at once. Local code changes values through
 * UpdatePropertyValue, which stores silently, or through UpdatePropertyValues, which also tells
 * the COV manager which ids changed. Derived types add properties, then call RefreshPropertyList
 * and set COVObjectPropertyIds to allow subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VideoOS.CustomDevelopment.BACnetPlugin.Common;
using TeldeTor;
using TeldeTor.Serialize;

namespace VideoOS.CustomDevelopment.BACnetPlugin.BackgroundServer
{
    public class BACnetObject
    {
        public const TeldeTor.Types.ObjectType CameraObjectType = (TeldeTor.Types.ObjectType)785;

        public const TeldeTor.Types.ObjectType TriggerEventObjectType = (TeldeTor.Types.ObjectType)786;

        readonly VideoOS.Platform.FQID _objectFQID;
        readonly TeldeTor.Types.ObjectId _objectId;
        /// <summary>
        /// Holds every property of the object, including the four the constructor adds;
        /// Dictionary.Add throws on a duplicate id, so each id can be added only once.
        /// </summary>
        Dictionary<TeldeTor.Types.PropertyId, BACnetProperty> _properties = new Dictionary<TeldeTor.Types.PropertyId, BACnetProperty>();

        /// <summary>
        /// Receives the same dictionary instance as _properties.
        /// </summary>
        private BACnetCOVManager _covMgr;
        /// <summary>
        /// Lists the property ids that subscribers are told about; null means the object refuses
        /// COV subscriptions.
        /// </summary>
        protected List<TeldeTor.Types.PropertyId> COVObjectPropertyIds;

        #region public properties

        public VideoOS.Platform.FQID ObjectFQID
        {
            get { return _objectFQID; }
        }

        public TeldeTor.Types.ObjectId BACnetObjectId
        {
            get { return _objectId; }
        }
        #endregion


        public BACnetObject(
            VideoOS.Platform.FQID fqid, string objName,
            TeldeTor.Types.ObjectType objType, int instanceNumber)
        {
            _objectFQID = fqid;
            _objectId = new TeldeTor.Types.ObjectId(objType, instanceNumber);

            _properties.Add(TeldeTor.Types.PropertyId.ObjectType,
                    new BACnetProperty(TeldeTor.Types.PropertyId.ObjectType, TeldeTor.Types.AnyValue.New<TeldeTor.Types.ObjectType>(objType)));

            _properties.Add(TeldeTor.Types.PropertyId.ObjectId,
                    new BACnetProperty(TeldeTor.Types.PropertyId.ObjectId, TeldeTor.Types.AnyValue.New<TeldeTor.Types.ObjectId>(_objectId)));

            _properties.Add(TeldeTor.Types.PropertyId.ObjectName,
                    new BACnetProperty(TeldeTor.Types.PropertyId.ObjectName, TeldeTor.Types.AnyValue.New<String>(objName)));

            // The GUID property holds the FQID's ObjectId string wrapped in a second AnyValue
            // layer.
            _properties.Add(BACnetProperty.GUIDPropertyType,
                    new BACnetProperty(BACnetProperty.GUIDPropertyType, TeldeTor.Types.AnyValue.New<TeldeTor.Types.AnyValue>(TeldeTor.Types.AnyValue.New<String>(fqid.ObjectId.ToString()))));

            _covMgr = new BACnetCOVManager(_properties);
        }

        public void AddProperty(BACnetProperty property)
        {
            _properties.Add(property.Id, property);
        }

        /// <summary>
        /// Builds PropertyList from every property id except ObjectType, ObjectId, ObjectName and
        /// PropertyList itself, then stores it in the existing PropertyList property or adds a new
        /// one.
        /// </summary>
        public void RefreshPropertyList()
        {
            List<TeldeTor.Types.PropertyId> currPropIds = new List<TeldeTor.Types.PropertyId>()
            {
                TeldeTor.Types.PropertyId.ObjectType,
                TeldeTor.Types.PropertyId.ObjectId,
                TeldeTor.Types.PropertyId.ObjectName,
                TeldeTor.Types.PropertyId.PropertyList
            };

            bool bHasPropList = _properties.ContainsKey(TeldeTor.Types.PropertyId.PropertyList);
            // Example for a camera: six properties and no PropertyList give 6 - 4 + 1 = 3 slots,
            // for the GUID, latest-event and PresentValue ids. When PropertyList already exists it
            // is one of the four excluded ids, so no slot is added for it.
            int count = _properties.Count - currPropIds.Count + ((bHasPropList == true) ? 0 : 1);

            // With no extra properties the count is zero, and PropertyList is neither created nor
            // updated.
            if (count > 0)
            {
                int i = 0;
                TeldeTor.Types.PropertyId[] propIds = new TeldeTor.Types.PropertyId[count];
                // The order of ids follows the dictionary's enumeration order.
                foreach (KeyValuePair<TeldeTor.Types.PropertyId, BACnetProperty> entry in _properties)
                {
                    if (currPropIds.Contains(entry.Key) == false)
                    {
                        propIds[i] = entry.Key;
                        i++;
                    }
                } 

                if (bHasPropList == true)
                {
                    UpdatePropertyValue(TeldeTor.Types.PropertyId.PropertyList, TeldeTor.Types.AnyValue.New<TeldeTor.Types.PropertyId[]>(propIds));
                }
                else
                {
                    AddProperty(new BACnetProperty(TeldeTor.Types.PropertyId.PropertyList, TeldeTor.Types.AnyValue.New<TeldeTor.Types.PropertyId[]>(propIds)));
                }
            }
        }

        /* Process read request, async */
        public void ReadPropertyRequestAsync(TeldeTor.Types.ReadProperty.Indication ind)
        {
            // BeginInvoke runs ReadPropertyRequest on a thread-pool thread, which answers through
            // the indication, so this call returns before any response is sent.
            ReadPropertyRequestDelegate dlgt = ReadPropertyRequest;
            dlgt.BeginInvoke(ind, null, null);
        }
        private delegate void ReadPropertyRequestDelegate(TeldeTor.Types.ReadProperty.Indication ind);

        /* Process read request */
        public void ReadPropertyRequest(TeldeTor.Types.ReadProperty.Indication ind)
        {
            // An unknown id gets an UnknownProperty error instead of throwing on the dictionary
            // lookup.
            if (_properties.ContainsKey(ind.Request.PropertyId) == false)
            {
                ind.Error(TeldeTor.Types.Error.Property.UnknownProperty);
                return;
            }

            _properties[ind.Request.PropertyId].ReadRequest(ind);
        }

        public void ReadPropertyMultipleRequestAsync(TeldeTor.Types.ReadPropertyMultiple.Indication ind, Int32 specIndex)
        {
            ReadPropertyMultipleRequestDelegate dlgt = ReadPropertyMultipleRequest;
            dlgt.BeginInvoke(ind, specIndex, null, null);
        }
        private delegate void ReadPropertyMultipleRequestDelegate(TeldeTor.Types.ReadPropertyMultiple.Indication ind, Int32 specIndex);

        public void ReadPropertyMultipleRequest(TeldeTor.Types.ReadPropertyMultiple.Indication ind, Int32 specIndex)
        {
            // Only the access spec at specIndex is handled, so a request with several specs needs
            // one call per index.
            IEnumerable<TeldeTor.Types.PropertyRef> propRefs = ind.Request.ReadAccessSpecs.ElementAt(specIndex).PropertyRefs;
            // If any reference is All, the spec's other references are ignored and every property
            // is returned.
            bool all = propRefs.Any(pref => { return pref.PropertyId == TeldeTor.Types.PropertyId.All; });
            // Example: references PresentValue and ObjectName give a count of 2, while references
            // All and PresentValue give one slot per property in the table.
            Int32 count = (all == true) ? _properties.Count : propRefs.Count();

            Logger.LogDebug(
                        (int)Common.LogLevel.iLevels.LOG_DEBUG,
                        "BACnetObject",
                        "ReadPropertyMultipleRequest",
                        String.Format("ObjectId: {0}, Count: {1}, All: {2}",
                                        _objectId,
                                        count,
                                        all)
                        );

            TeldeTor.Types.ReadAccessResult.Result[] results = new TeldeTor.Types.ReadAccessResult.Result[count];

            Int32 i = 0;

            if (all == true)
            {
                foreach (KeyValuePair<TeldeTor.Types.PropertyId, BACnetProperty> entry in _properties)
                {
                    results[i] = new TeldeTor.Types.ReadAccessResult.Result(entry.Key, entry.Value.GetValue());
                    i++;
                }
            }
            else
            {
                foreach (TeldeTor.Types.PropertyRef propRef in propRefs)
                {
                    if (_properties.ContainsKey(propRef.PropertyId) == false)
                    {
                        // Reject unknown property types
                        results[i] = new TeldeTor.Types.ReadAccessResult.Result(propRef.PropertyId, TeldeTor.Types.Error.Property.UnknownProperty);
                    }
                    else
                    {
                        // Accept known properties
                        results[i] = new TeldeTor.Types.ReadAccessResult.Result(propRef.PropertyId, _properties[propRef.PropertyId].GetValue());
                    }
                    i++;
                }
            }

            // The acknowledgement holds a single ReadAccessResult for this object, with unknown
            // ids reported per property rather than failing the whole request.
            TeldeTor.Types.ReadAccessResult res = new TeldeTor.Types.ReadAccessResult(_objectId, results);
            ind.Response(new TeldeTor.Types.ReadPropertyMultiple.Ack(new TeldeTor.Types.ReadAccessResult[] { res }));
        }

        /* Process write request */
        public void WritePropertyRequestAsync(TeldeTor.Types.WriteProperty.Indication ind)
        {
            WritePropertyRequestDelegate dlgt = WritePropertyRequest;
            dlgt.BeginInvoke(ind, null, null);
        }
        private delegate void WritePropertyRequestDelegate(TeldeTor.Types.WriteProperty.Indication ind);

        /* Process write request */
        public void WritePropertyRequest(TeldeTor.Types.WriteProperty.Indication ind)
        {
            // Access-mode checks happen later, in the property's own WriteRequest.
            if (_properties.ContainsKey(ind.Request.PropertyId) == false)
            {
                ind.Error(TeldeTor.Types.Error.Property.UnknownProperty);
                return;
            }
            _properties[ind.Request.PropertyId].WriteRequest(ind);
        }

        /// <summary>
        /// Stores a value without notifying COV subscribers and ignores unknown ids.
        /// </summary>
        public void UpdatePropertyValue(TeldeTor.Types.PropertyId id, TeldeTor.Types.AnyValue value)
        {
            if (_properties.ContainsKey(id) == false)
                return;
            _properties[id].UpdateValue(value);
        }

        /* Use this to write property values that will trigger a "COV event" */
        public void UpdatePropertyValues(Dictionary<TeldeTor.Types.PropertyId, TeldeTor.Types.AnyValue> propertyValues)
        {
            // Ids the object lacks are skipped here.
            foreach (KeyValuePair<TeldeTor.Types.PropertyId, TeldeTor.Types.AnyValue> kvpair in propertyValues)
            {
                if (_properties.ContainsKey(kvpair.Key) == true)
                    _properties[kvpair.Key].UpdateValue(kvpair.Value);
            }


            // The id list passed on is built from every input key as given, not only from the ids
            // stored above.
            List<TeldeTor.Types.PropertyId> changedValues = new List<TeldeTor.Types.PropertyId>(propertyValues.Keys);
            _covMgr.ValuesUpdated(changedValues);
        }

        #region COVSubscriptions

        public void SubscribeAsync(
           TeldeTor.Types.SubscribeCov.Indication ind, 
           RemoteDevice rd,
           TeldeTor.Types.DeviceId devId)
        {
            SubscribeDelegate dlgt = Subscribe;
            dlgt.BeginInvoke(ind, rd, devId, null, null);
        }
        private delegate void SubscribeDelegate(TeldeTor.Types.SubscribeCov.Indication ind, RemoteDevice rd, TeldeTor.Types.DeviceId devId);

        /* Subscribes or unsubscribes to changes in the objects properties */
        public void Subscribe(
            TeldeTor.Types.SubscribeCov.Indication ind, 
            RemoteDevice remoteDevice, 
            TeldeTor.Types.DeviceId deviceId)
        {
            // Checked before any acknowledgement, so an object without COV ids answers only with
            // an error.
            if (COVObjectPropertyIds == null)
            {
                // If no properties can be subscribed to, send not-COV-property error
                ind.Error(TeldeTor.Types.Error.Property.NotCovProperty);
                return;
            }

            // Ack subscription
            ind.Response();

            // The debug text is built only when the log level is VERBOSE1 or higher.
            if (LogLevel.Instance.Level >= (int)VideoOS.CustomDevelopment.BACnetPlugin.Common.LogLevel.iLevels.LOG_VERBOSE1)
            {
                String debug = String.Format("HasLifetime: {0}, IsCancellation: {1}, IssueConfNotify: {2}, Lifetime: {3}, ObjectId: {4}, SubscribeId: {5}",
                    ind.Request.HasLifetime,
                    ind.Request.IsCancellation,
                    (!ind.Request.IsCancellation && ind.Request.IssueConfNotifications),
                    ind.Request.Lifetime,
                    ind.Request.MonitoredObjectId.ToString(),
                    ind.Request.SubscriberProcessId);

                Logger.LogDebug((int)VideoOS.CustomDevelopment.BACnetPlugin.Common.LogLevel.iLevels.LOG_VERBOSE1, "BACnetObject", "Subscribe", debug);
            }

            // Sub up COV info object
            BACnetCOVSubscription info = new BACnetCOVSubscription();
            info.Info.HasLifetime = ind.Request.HasLifetime;
            // A cancellation never asks for confirmed notifications, whatever the request flag
            // says.
            info.Info.IssueConfNotifications = (!ind.Request.IsCancellation && ind.Request.IssueConfNotifications);
            info.Info.Lifetime = ind.Request.Lifetime;
            info.Info.SubscriberProcessId = ind.Request.SubscriberProcessId;
            // All subscriptions to this object share the object's single list instance of COV
            // property ids.
            info.Info.propertyIDs = COVObjectPropertyIds;

            info.Info.remoteDevice = remoteDevice;
            info.Info.deviceId = deviceId;
            info.Info.objectId = _objectId;

            if (ind.Request.IsCancellation == true)
            {
                _covMgr.Unsubscribe(info);
            }
            else
            {
                _covMgr.Subscribe(info);
            }
        }

        /// <summary>
        /// Used by the ActiveCovSubscriptions property to gather subscriptions across objects.
        /// </summary>
        public List<TeldeTor.Types.CovSubscription> GetCovSubscriptions()
        {  
            return _covMgr.GetSubscriptions();
        }

        #endregion
    }
}
