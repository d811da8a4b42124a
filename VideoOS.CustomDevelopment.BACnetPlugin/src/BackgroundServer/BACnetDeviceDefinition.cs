/*
 * Keeps one list of BACnet objects whose first entry is always the Device object built in the
 * constructor. UpdateDeviceConfiguration drops every other entry and re-adds one object per host
 * camera, then one per trigger event, in the order the host configuration returns them. It then
 * rewrites the Device's ObjectList to match. The lookups scan that same list, so they see only
 * what the last rebuild added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeldeTor.Types;
using VideoOS.Platform;

namespace VideoOS.CustomDevelopment.BACnetPlugin.BackgroundServer
{
    /// <summary>
    /// The objects of the BACnet device server: the Device object, one camera object per host camera
    /// and one trigger object per host trigger event, numbered 1, 2, ... in configuration order.
    /// </summary>
    class BACnetDeviceDefinition
    {
        private readonly DeviceId _deviceId;
        private readonly BACnetObject _deviceObject;
        private List<BACnetObject> _objects = new List<BACnetObject>();

        public BACnetDeviceDefinition(int instanceNumber)
        {
            _deviceId = new DeviceId(instanceNumber);
            _deviceObject = new BACnetObject(new FQID(Guid.Empty, BACnetDefinition.BACnetDeviceBackgroundPluginId, BACnetDefinition.BACnetDeviceKind),
                "BACnetDevice " + instanceNumber, ObjectType.Device, instanceNumber);
            // Until UpdateDeviceConfiguration runs, ObjectList names only the Device itself.
            _deviceObject.AddProperty(new BACnetProperty(PropertyId.ObjectList, AnyValue.New<ObjectId[]>(new ObjectId[] { _deviceId })));
            _deviceObject.AddProperty(new BACnetProperty(PropertyId.MaxApduLengthAccepted, AnyValue.New<uint>(1476)));
            _deviceObject.AddProperty(new BACnetProperty(PropertyId.SegmentationSupported, AnyValue.New<Segmentation>(Segmentation.Both)));
            _deviceObject.AddProperty(new BACnetProperty(PropertyId.ApduTimeout, AnyValue.New<uint>(6000)));
            _deviceObject.AddProperty(new BACnetProperty(PropertyId.NumberOfApduRetries, AnyValue.New<uint>(3)));
            // The property is handed _objects itself, and rebuilds edit that list in place rather
            // than assigning a new one, so the same list object is kept.
            _deviceObject.AddProperty(new BACnetActiveCovSubProperty(_objects));
            _deviceObject.RefreshPropertyList();
            // Added to the empty list, so the Device sits at index 0, which the rebuild's
            // RemoveRange keeps.
            _objects.Add(_deviceObject);
        }

        public DeviceId BACnetDeviceId
        {
            get { return _deviceId; }
        }

        /// <summary>
        /// Rebuilds the camera and trigger objects from the host's configuration.
        /// </summary>
        public void UpdateDeviceConfiguration()
        {
            // Count is at least 1 because of the constructor, so this removes all but index 0 and
            // removes nothing on a fresh list.
            _objects.RemoveRange(1, _objects.Count - 1);
            int instanceNumber = 1;
            foreach (Item camera in Configuration.Instance.GetItemsByKind(Kind.Camera))
            {
                _objects.Add(new BACnetCameraObject(camera.FQID, camera.Name, instanceNumber++));
            }
            // Numbering restarts here. With 2 cameras and 3 triggers, cameras get 1-2 and triggers
            // get 1-3, told apart by object type.
            instanceNumber = 1;
            foreach (Item trigger in Configuration.Instance.GetItemsByKind(Kind.TriggerEvent))
            {
                _objects.Add(new BACnetTriggerObject(trigger.FQID, trigger.Name, instanceNumber++));
            }
            // ObjectList lists the Device's own id first; in that example it has 6 entries.
            _deviceObject.UpdatePropertyValue(PropertyId.ObjectList, AnyValue.New<ObjectId[]>(_objects.Select(o => o.BACnetObjectId).ToArray()));
        }

        /// <summary>
        /// Always true for ObjectType.Device, since index 0 is never removed.
        /// </summary>
        public bool HasType(ObjectType type)
        {
            return _objects.Any(o => o.BACnetObjectId.ObjectType == type);
        }

        public BACnetObject GetObject(ObjectId id)
        {
            // Returns null when no object has this id.
            return _objects.FirstOrDefault(o => o.BACnetObjectId == id);
        }

        public BACnetObject GetObject(ObjectType type, Guid itemObjectId)
        {
            return _objects.FirstOrDefault(o => o.BACnetObjectId.ObjectType == type && o.ObjectFQID.ObjectId == itemObjectId);
        }

        /// <summary>
        /// A trigger event's object: its present value is 1 when the event fires and falls back to 0
        /// three seconds later, as the camera object's does.
        /// </summary>
        class BACnetTriggerObject : BACnetObject
        {
            public BACnetTriggerObject(FQID fqid, string objName, int instanceNumber)
                : base(fqid, objName, TriggerEventObjectType, instanceNumber)
            {
                AddProperty(new BACnetProperty(PropertyId.PresentValue, AnyValue.New<uint>(0), 3000, BACnetProperty.PropAccess.ReadOnly));
                RefreshPropertyList();
                // Only PresentValue is listed for COV reporting on this object.
                COVObjectPropertyIds = new List<PropertyId>() { PropertyId.PresentValue };
            }
        }
    }
}
