using System.Collections.Generic;
using TeldeTor;
using TeldeTor.Types;

namespace VideoOS.CustomDevelopment.BACnetPlugin.BackgroundServer
{
    /// <summary>
    /// What a COV subscription asked for. A subscription is identified by its subscriber process id,
    /// the subscriber's address and the monitored object, so a renewal or a cancellation finds the
    /// entry it refers to.
    /// </summary>
    public class BACnetCOVSubscriptionInfo
    {
        public bool HasLifetime;
        public bool IssueConfNotifications;
        public int Lifetime;
        public int SubscriberProcessId;
        public List<PropertyId> propertyIDs;
        public RemoteDevice remoteDevice;
        public DeviceId deviceId;
        public ObjectId objectId;

        public override bool Equals(object obj)
        {
            BACnetCOVSubscriptionInfo other = obj as BACnetCOVSubscriptionInfo;
            return other != null && SubscriberProcessId == other.SubscriberProcessId && objectId == other.objectId &&
                Equals(remoteDevice == null ? null : remoteDevice.Address, other.remoteDevice == null ? null : other.remoteDevice.Address);
        }

        public override int GetHashCode()
        {
            return SubscriberProcessId ^ objectId.GetHashCode();
        }

        public static bool operator ==(BACnetCOVSubscriptionInfo info1, BACnetCOVSubscriptionInfo info2)
        {
            return ReferenceEquals(info1, null) ? ReferenceEquals(info2, null) : info1.Equals(info2);
        }

        public static bool operator !=(BACnetCOVSubscriptionInfo info1, BACnetCOVSubscriptionInfo info2)
        {
            return !(info1 == info2);
        }
    }
}
