/*
 * Holds one change-of-value subscriber's settings and the time it subscribed, and sends that
 * subscriber confirmed or unconfirmed notifications. Equality and the hash code depend only on
 * Info, which lets the manager find and replace a repeated subscription in its list. Lifetime math
 * counts whole seconds from the subscription time that the manager sets when it adds the
 * subscription.
 */
using System;
using System.Collections.Generic;

using TeldeTor;
using TeldeTor.Types;

using VideoOS.CustomDevelopment.BACnetPlugin.Common;

namespace VideoOS.CustomDevelopment.BACnetPlugin.BackgroundServer
{
    public class BACnetCOVSubscription : IEquatable<BACnetCOVSubscription>
    {
        /// <summary>
        /// Set by SetSubscriptionTime; until then it holds DateTime's default value, so the
        /// lifetime results are only meaningful after the manager has set it.
        /// </summary>
        private DateTime    _subscriptionTime;
        public  BACnetCOVSubscriptionInfo  Info = new BACnetCOVSubscriptionInfo();

        public override bool Equals( object obj )
        {
            if( obj == null )
            {
                return false;
            }

            BACnetCOVSubscription otherCOVSub = obj as BACnetCOVSubscription;
            if( otherCOVSub == null )
            {
                return false;
            }

            return Info == otherCOVSub.Info;
        }

        public bool Equals( BACnetCOVSubscription otherSub )
        {
            if( otherSub == null )
            {
                return false;
            }

            return Info.Equals( otherSub.Info );
        }

        public static bool operator ==( BACnetCOVSubscription cov1, BACnetCOVSubscription cov2 )
        {
            // If both are null, or both are same instance, return true.
            if( ReferenceEquals( cov1, cov2 ) )
            {
                return true;
            }

            // If one is null, but not both, return false.
            if( ( (object)cov1 == null ) || ( (object)cov2 == null ) )
            {
                return false;
            }

            // Return true if the fields match:
            return cov1.Equals( cov2 );
        }

        public static bool operator !=( BACnetCOVSubscription cov1, BACnetCOVSubscription cov2 )
        {
            return !( cov1 == cov2 );
        }

        /// <summary>
        /// Uses Info alone, matching the typed Equals, so equal subscriptions hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return Info.GetHashCode();
        }

        public void SetSubscriptionTime( DateTime dateTime )
        {
            _subscriptionTime = dateTime;
        }

        /// <summary>
        /// Truncates the elapsed seconds and floors the result at 0. With a 300 s lifetime and
        /// 120.7 s elapsed, (int)120.7 is 120, giving 180. After 400 s the result is -100, clamped
        /// to 0.
        /// </summary>
        public int GetTimeRemaining()
        {
            if( !Info.HasLifetime )
                return 0;

            TimeSpan span = DateTime.Now - _subscriptionTime;
            int timeRemaining = Info.Lifetime - (int)span.TotalSeconds;

            if( timeRemaining < 0 )
                timeRemaining = 0;

            return timeRemaining;
        }

        /// <summary>
        /// Returns false only once strictly more than Lifetime seconds have passed, so a 300 s
        /// subscription is still valid at exactly 300 s; a subscription without a lifetime never
        /// expires here.
        /// </summary>
        public bool CheckLifeTime( DateTime dateTime )
        {
            if( !Info.HasLifetime )
                return true;

            // Check if the subscription is still valid, if the time started + lifetime (sec) had past.
            if( ( dateTime - _subscriptionTime ).TotalSeconds > Info.Lifetime )
            {
                return false;
            }

            return true;
        }

        public void SendCOVNotification( List<PropertyValue> pvList )
        {
            // Computed once, so the request and the log line carry the same value.
            int timeRemaining = this.GetTimeRemaining();

            string result;
            if( Info.IssueConfNotifications )
            {
                ConfCovNotification.Request confCovNotificationRequest 
                    = new ConfCovNotification.Request( Info.SubscriberProcessId, Info.deviceId, Info.objectId, timeRemaining, pvList );

                // Invoke returns a result for a confirmed notification, and its text is logged. An
                // unconfirmed one is sent with no result, so a fixed word is logged in its place.
                ConfCovNotification.Result confCovResult = confCovNotificationRequest.Invoke( Info.remoteDevice );

                result = confCovResult.ToString();
            }
            else
            {
                UnconfCovNotification.Request unConfCovNotificationRequest
                    = new UnconfCovNotification.Request( Info.SubscriberProcessId, Info.deviceId, Info.objectId, timeRemaining, pvList );

                unConfCovNotificationRequest.Send( Info.remoteDevice );

                result = "Unconfirmed";
            }

            if( LogLevel.Instance.Level > Constants.LOGLEVEL_DEBUG )
            {
                string info = string.Format( "SubscribeAdr: {0}, SubscribeId: {1}, DeviceId: {2}, ObjectId: {3}, TimeRemaining: {4}, ConfCOVResult: {5}", Info.remoteDevice.Address, Info.SubscriberProcessId, Info.deviceId, Info.objectId, timeRemaining, result );
                Logger.LogDebug( (int)LogLevel.iLevels.LOG_VERBOSE1, nameof( BACnetCOVSubscription ), nameof( SendCOVNotification ), info );
            }
        }
    }
}
