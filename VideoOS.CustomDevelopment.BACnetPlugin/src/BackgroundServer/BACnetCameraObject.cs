/*
 * Models a camera as a BACnet object of the custom camera type with two extra properties: a
 * latest-event text and a read-only PresentValue that falls back to 0 three seconds after each
 * update.
 */
using System;
using System.Collections.Generic;
using VideoOS.Platform;
using TeldeTor;
using TeldeTor.Serialize;
using VideoOS.CustomDevelopment.BACnetPlugin.Common;

namespace VideoOS.CustomDevelopment.BACnetPlugin.BackgroundServer
{
    public class BACnetCameraObject : BACnetObject
    {
        public BACnetCameraObject(VideoOS.Platform.FQID fqid, String objName, int instanceNumber)
            : base(fqid, objName, CameraObjectType, instanceNumber)
        {
            AddProperty(new BACnetProperty(BACnetProperty.LatestCamEventType, TeldeTor.Types.AnyValue.New<String>("Not set")));
            AddProperty(new BACnetProperty(TeldeTor.Types.PropertyId.PresentValue, TeldeTor.Types.AnyValue.New<UInt32>(0), 3000, BACnetProperty.PropAccess.ReadOnly));
            // Must follow the AddProperty calls so that PropertyList names both new properties.
            RefreshPropertyList();

            // Setting this list is what lets remote devices subscribe to COV on cameras; Subscribe
            // rejects any object that leaves it null.
            COVObjectPropertyIds = new List<TeldeTor.Types.PropertyId>()
            {
                TeldeTor.Types.PropertyId.PresentValue,
                BACnetProperty.LatestCamEventType
            };
        }
    }
}
