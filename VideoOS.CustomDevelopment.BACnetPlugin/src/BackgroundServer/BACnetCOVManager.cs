/*
 * Keeps the BACnet change-of-value subscriptions for a set of properties and pushes current
 * property values to the subscribers. Subscribe and Unsubscribe edit the list. ValuesUpdated, and
 * reset events from auto-reset properties, send notifications to matching subscribers. While any
 * subscription has a lifetime, a one-minute timer drops the expired ones. Every read or write of
 * the list happens under one lock object, and UpdateManagement, called after each change to the
 * list, relies on that lock already being held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using TeldeTor;
using TeldeTor.Types;

using VideoOS.CustomDevelopment.BACnetPlugin.Common;

namespace VideoOS.CustomDevelopment.BACnetPlugin.BackgroundServer
{
    public class BACnetCOVManager
    {
        /// <summary>
        /// List operations find entries through IEquatable, which compares only Info, so an
        /// incoming subscription equal to a stored one is found even when it is a different
        /// instance.
        /// </summary>
        private List<BACnetCOVSubscription> _subList = new List<BACnetCOVSubscription>();
        private object _subListLockObj = new object();

        /// <summary>
        /// Milliseconds between expiry checks, so a lifetime that has run out can stay in the list
        /// up to one period longer.
        /// </summary>
        private const int LifetimeChkPeriod = 60000;  // Lifetime checker timer, 1 minute

        /// <summary>
        /// Keyed by property id and used both to read values for notifications and to attach reset
        /// handlers to auto-reset properties.
        /// </summary>
        private Dictionary<PropertyId, BACnetProperty> _properties;
        /// <summary>
        /// Exists only while at least one subscription has a lifetime; UpdateManagement creates and
        /// disposes it.
        /// </summary>
        private Timer _lifeTimeTimer;

        public BACnetCOVManager(Dictionary<PropertyId, BACnetProperty> properties)
        {
            _properties = properties;
        }

        /// <summary>
        /// Builds a snapshot of the subscriptions in the form the protocol library reports them;
        /// returns null rather than an empty list when there are none.
        /// </summary>
        public List<CovSubscription> GetSubscriptions()
        {
            List<CovSubscription> subscriptionList = null;

            lock( _subListLockObj )
            {
                if( _subList.Count > 0 )
                {
                    subscriptionList = new List<CovSubscription>();

                    foreach( BACnetCOVSubscription sub in _subList )
                    {
                        RecipientProcess recipientProcess = new RecipientProcess( Recipient.New( sub.Info.remoteDevice.DeviceId ), sub.Info.SubscriberProcessId );

                        // A subscription to one property reports that property, while one covering
                        // two or more properties is always reported as PresentValue, whatever they
                        // are.
                        PropertyId propertyId = ( sub.Info.propertyIDs.Count == 1 ? sub.Info.propertyIDs[0] : PropertyId.PresentValue );
                        ObjectPropertyRef objPropertyRef = new ObjectPropertyRef( sub.Info.objectId, propertyId );

                        // The remaining time is the seconds left of the lifetime, or 0 for a
                        // subscription without a lifetime.
                        CovSubscription subscription = new CovSubscription( recipientProcess, objPropertyRef, sub.Info.IssueConfNotifications, sub.GetTimeRemaining() );
                        subscriptionList.Add( subscription );
                    }
                }
            }

            return subscriptionList;
        }

        public void Subscribe( BACnetCOVSubscription subscription )
        {
            lock( _subListLockObj )
            {
                // Removing the equal entry and adding the new instance puts a resubscription at
                // the end of the list, and the next line restarts its lifetime count from now.
                if( _subList.Contains( subscription ) )
                {
                    _subList.Remove( subscription );
                }
                _subList.Add( subscription );
                subscription.SetSubscriptionTime( DateTime.Now );
                // Brings the reset handlers and the lifetime timer in line with the changed list.
                UpdateManagement();

                // Sent while the lock is still held, so this first notification goes out before
                // any ValuesUpdated call can send one to the same subscriber.
                SendCOVNotification( subscription );   // Send first COV notification
            }
        }

        public void Unsubscribe( BACnetCOVSubscription subscription )
        {
            lock( _subListLockObj )
            {
                if( _subList.Contains( subscription ) )
                {
                    _subList.Remove( subscription );
                    UpdateManagement();
                }
            }
        }

        /// <summary>
        /// Timer callback on a thread-pool thread; it collects the expired entries first because
        /// removing from _subList while enumerating it would throw.
        /// </summary>
        private void LifeTimeChecker( object state )
        {
            lock( _subListLockObj )
            {
                DateTime dateTime       = DateTime.Now;
                List<BACnetCOVSubscription> removedSubList  = new List<BACnetCOVSubscription>();

                foreach( BACnetCOVSubscription sub in _subList )
                {
                    if( !sub.CheckLifeTime( dateTime ) )
                    {
                        removedSubList.Add( sub );
                    }
                }

                foreach( BACnetCOVSubscription sub in removedSubList )
                {
                    _subList.Remove( sub );
                    // When the last subscription with a lifetime goes, this disposes the very
                    // timer that is running the callback, which only stops later callbacks.
                    UpdateManagement();
                }

                if( removedSubList.Count > 0 )
                {
                    Logger.LogDebug( Constants.LOGLEVEL_DEBUG, nameof( BACnetCOVManager ), nameof( LifeTimeChecker ), string.Format( "Removing obsolete subscriptions, count: {0}", removedSubList.Count  ) );
                    // Details for each removed subscription are written only when the log level is
                    // above debug.
                    if( LogLevel.Instance.Level > Constants.LOGLEVEL_DEBUG )
                    {
                        foreach( BACnetCOVSubscription sub in removedSubList )
                        {
                            string info = string.Format( "Removed subscription, Adr: {0}, Id: {1}, DeviceId: {2}, ObjectId: {3}, Lifetime: {4}, PropCount: {5}", sub.Info.remoteDevice.Address, sub.Info.SubscriberProcessId, sub.Info.deviceId, sub.Info.objectId, sub.Info.Lifetime, sub.Info.propertyIDs.Count );
                            Logger.LogDebug( (int)LogLevel.iLevels.LOG_VERBOSE1, nameof( BACnetCOVManager ), nameof( LifeTimeChecker ), info );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs with the lock held by its caller. For each auto-reset property it passes true when
        /// some subscription lists that property and false otherwise, so only properties being
        /// watched have the reset handler attached.
        /// </summary>
        private void UpdateManagement()
        {
            foreach( KeyValuePair<PropertyId, BACnetProperty> prop in _properties )
            {
                if( prop.Value.CanAutoReset )
                {
                    bool register = _subList.Any( s => s.Info.propertyIDs.Contains( prop.Value.Id ) );
                    prop.Value.RegisterValueResetEventHandler( PropertyValueResetEvent, register );
                }
            }

            // Check if some subscription has lifetime
            bool hasLifeTimer = _subList.Any( s => s.Info.HasLifetime );
            if( hasLifeTimer )
            {
                if( _lifeTimeTimer == null )
                {
                    _lifeTimeTimer = new Timer( LifeTimeChecker );
                    // First check one period after creation, then every period.
                    _lifeTimeTimer.Change( LifetimeChkPeriod, LifetimeChkPeriod );
                }
            }
            else
            {
                if( _lifeTimeTimer != null )
                {
                    _lifeTimeTimer.Dispose();
                    _lifeTimeTimer = null;
                }
            }
        }

        /// <summary>
        /// Each subscription sharing at least one id with propIds gets one notification carrying
        /// all of its own properties; for example, a subscription to {A, B} receives the values of
        /// A and B on an update of {B, C}.
        /// </summary>
        public void ValuesUpdated( List<PropertyId> propIds )
        {
            lock( _subListLockObj )
            {
                foreach( BACnetCOVSubscription sub in _subList )
                {
                    if( sub.Info.propertyIDs.Intersect( propIds ).Any() )
                    {
                        SendCOVNotification( sub );
                    }
                }
            }
        }

        /// <summary>
        /// Routes an auto-reset of one property through the same path as a value update of that
        /// property alone.
        /// </summary>
        private void PropertyValueResetEvent( object sender, EventArgs e )
        {
            BACnetProperty prop = sender as BACnetProperty;
            if( prop != null )
            {
                List<PropertyId> propIds = new List<PropertyId>() { prop.Id };
                ValuesUpdated( propIds );
            }
        }

        /// <summary>
        /// Ids that are not in _properties are skipped, so a notification can carry fewer values
        /// than the subscription lists, or none.
        /// </summary>
        private void SendCOVNotification( BACnetCOVSubscription subscription )
        {
            List<PropertyValue> pvList = new List<PropertyValue>();

            foreach( PropertyId propId in subscription.Info.propertyIDs )
            {
                if( _properties.ContainsKey( propId ) )
                {
                    pvList.Add( new PropertyValue( propId, _properties[propId].GetValue() ) );
                }
            }

            subscription.SendCOVNotification( pvList );
        }
    }
}
