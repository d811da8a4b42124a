/*
 * Holds one object of a device together with its properties, and keeps a change-of-value
 * subscription for it in step with the filters assigned to it. Assigning ValueEventFilters does
 * its work under a write lock. It recalculates the polling, COV, confirmed-notification and
 * lifetime settings, gives each property the filters aimed at it, and then unsubscribes or
 * subscribes. A timer calls SubscribeCOV again at half the lifetime to renew the subscription.
 * _isListeningForCov records whether the last subscribe request succeeded, and UnSubscribeCOV
 * clears it. Every request is sent through the parent Device and uses that device's service point
 * process id.
 */
using TeldeTor;
using TeldeTor.Types;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using System.Timers;

namespace VideoOS.CustomDevelopment.BACnetAPIWrapper
{
    public class BACnetObject
    {
        private TeldeTor.Types.ObjectId _objectId;
        /// <summary>
        /// True when any assigned filter has UseObjectCOV set; the filter setter recalculates it on
        /// each assignment.
        /// </summary>
        private volatile bool _hasObjCOVFilters = false;
        private volatile bool _hasPollFilters = false;
        /// <summary>
        /// Taken from the first COV filter. It is sent in every subscribe request, so a change to
        /// it forces a resubscribe.
        /// </summary>
        private volatile bool _useConfirmedNotifications = false;
        private Device _parent;
        /// <summary>
        /// Set from the result of the last subscribe request and cleared by UnSubscribeCOV. The
        /// setter uses it to decide whether a new subscription is needed.
        /// </summary>
        private volatile bool _isListeningForCov = false;
        /// <summary>
        /// Renewal timer. It is null whenever no subscription is being kept up, and UnSubscribeCOV
        /// is the only place that stops it.
        /// </summary>
        private System.Timers.Timer _subscribeCOVTimer = null;
        
        private List<ValueEventFilter> _filters = new List<ValueEventFilter>();
        /// <summary>
        /// Guards swapping the filter list and the recalculation and subscription work the setter
        /// does with it.
        /// </summary>
        private ReaderWriterLockSlim _filterLock = new ReaderWriterLockSlim();
        private object _lockEventCheck = new object();
        /// <summary>
        /// Default 27000, replaced by the first COV filter's CovLifeTime. It sets both the
        /// requested lifetime and the renewal interval.
        /// </summary>
        private volatile int _lifetimeCov = 27000;

        /// <summary>
        /// Keyed by property id; filled once in the constructor from the initially read values.
        /// </summary>
        public ConcurrentDictionary<TeldeTor.Types.PropertyId, BACnetProperty> Properties = new ConcurrentDictionary<TeldeTor.Types.PropertyId, BACnetProperty>();

        public BACnetObject(TeldeTor.Types.ObjectId ObjectId, Dictionary<TeldeTor.Types.PropertyId, AnyValue> ObjectProperties, Device Parent)
        {
            // Must be set before the loop below, because each BACnetProperty parses its value
            // using this object's ObjectType.
            _objectId = ObjectId;
            _parent = Parent;
            foreach(KeyValuePair<TeldeTor.Types.PropertyId, AnyValue> kv in ObjectProperties)
            {
                Properties.TryAdd(kv.Key, new BACnetProperty(this, kv.Key, kv.Value));
            }
        }


        private static string _className = "BACnetObject";
        /// <summary>
        /// A failed request only logs and leaves _isListeningForCov false; the debug line after it
        /// is written whether or not the subscription succeeded.
        /// </summary>
        public void SubscribeCOV()
        {
            try
            {
                // The same request serves both the first subscription and each timer renewal,
                // always using the current confirmed flag and lifetime.
                TeldeTor.Types.SubscribeCov.Request r = new SubscribeCov.Request(_parent.ServicePoint.ProcessId, _objectId, _useConfirmedNotifications, _lifetimeCov);
                var res = r.Invoke(_parent);
                // A failed request leaves the flag false, so the next filter assignment tries to
                // subscribe again.
                _isListeningForCov = res.IsSuccess;
                if (!_isListeningForCov)
                {
                    Logger.Instance.WriteErrorMessage(_className, "SubscribeCOV", "Failed to subscribe to COV [" + IdString + "]. " + "Error: " + res.GetError().ToString());
                }

                Logger.Instance.WriteDebugMessage(2, _className, "SubscribeCOV", "Subscribing COV listener [" + IdString + "]. Using Confirmed Notifications:" + _useConfirmedNotifications);
            }
            catch(Exception ex)
            {
                Logger.Instance.WriteErrorMessage(_className, "SubscribeCOV", "Error while subscribing COV [" + IdString + "]. ", ex);
            }
        }

        public void UnSubscribeCOV()
        {
            try
            {
                // The timer is stopped and detached first, so a pending renewal cannot subscribe
                // again once the subscription has been cancelled.
                if(_subscribeCOVTimer != null)
                {
                    _subscribeCOVTimer.Stop();
                    _subscribeCOVTimer.Elapsed -= OnSubscribeCOVTimerElapsed;
                    _subscribeCOVTimer = null;
                }

                if (_isListeningForCov)
                {
                    // The two-argument request has no confirmed flag or lifetime; this is the form
                    // used to end the subscription.
                    SubscribeCov.Request r = new SubscribeCov.Request(_parent.ServicePoint.ProcessId, _objectId);
                    var res = r.Invoke(_parent);
                    if (!res.IsSuccess)
                    {
                        Logger.Instance.WriteErrorMessage(_className, "UnSubscribeCOV", "Failed to unsubscribe COV object [" + IdString + "]. " + "Error: " + res.GetError().ToString());
                    }
                    Logger.Instance.WriteDebugMessage(2, _className, "UnSubscribeCOV", "Done unsubscribing COV object [" + IdString + "]");
                    // Cleared even when the cancel request failed, so the object counts as not
                    // subscribed afterwards.
                    _isListeningForCov = false;
                }
            }
            catch(Exception ex)
            {
                Logger.Instance.WriteErrorMessage(_className, "UnSubscribeCOV", "Error while unsubscribing object. ", ex);
            }
        }

        public TeldeTor.Types.ObjectId ObjectId
        {
            get
            {
                return _objectId;
            }
        }

        public string ObjectName
        {
            get
            {
                BACnetProperty p;
                // Returns "Unknown" when the initial read did not include an ObjectName property.
                if (!Properties.TryGetValue(PropertyId.ObjectName, out p))
                {
                    return "Unknown";
                }
                return p.Value.ToString();
            }
        }

        public int ObjectInstanceNumber
        {
            get
            {
                return _objectId.InstanceNumber;
            }
        }

        public bool HasPollFilters
        {
            get
            {
                return _hasPollFilters;
            }
        }

        public Device Parent
        {
            get
            {
                return _parent;
            }
        }

        private string IdString
        {
            get
            {
                return String.Format("[DeviceId {0}, Object ({1}|{2})]", _parent.InstanceNumber, _objectId.InstanceNumber, _objectId.ObjectType);
            }
        }

        public List<ValueEventFilter> ValueEventFilters
        {
            get
            {
                try
                {
                    _filterLock.EnterReadLock();
                    return _filters;
                }
                finally
                {
                    _filterLock.ExitReadLock();
                }
            }
            set
            {
                try
                {
                    _filterLock.EnterWriteLock();
                    _filters = value;
                    // Recalculated from the new list on every assignment. The parent Device code
                    // and BACnetProperty read these flags.
                    _hasPollFilters = _filters.Any(f => f.UseObjectPolling);
                    _hasObjCOVFilters = _filters.Any(f => f.UseObjectCOV);
                    bool oldConfirmedNotifications = _useConfirmedNotifications;
                    
                    // Only the first COV filter decides the confirmed flag and the lifetime; any
                    // other COV filters on this object do not affect them.
                    ValueEventFilter covf = _hasObjCOVFilters ? _filters.First(f => f.UseObjectCOV) : null;
                    _useConfirmedNotifications = covf?.UseObjectConfirmedNotification ?? false;
                    _lifetimeCov = covf?.CovLifeTime ?? 27000;
                    Logger.Instance.WriteDebugMessage(3, _className, "ValueEventFilters", "Value Event Filters is beeing set " + IdString +
                        ". Has Object COV filters:" + _hasObjCOVFilters.ToString() + ", Use Confirmed Notifications:" + _useConfirmedNotifications.ToString()
                        + ", COVLifetime:" + _lifetimeCov);
                    
                    //Update Properties
                    foreach (BACnetProperty prop in Properties.Values)
                    {
                        // Matches a filter's PropertyIdName against the property's ASN name, or
                        // against its number when it has no name. Each property then keeps at most
                        // one filter of each type.
                        prop.ValueEventFilters = _filters.FindAll(f => f.PropertyIdName == prop.PropertyIdString);
                    }

                    //Subscribe or unsubscribe
                    // A renewal timer left by a failed subscription counts too, so it stops when
                    // no COV filter is left.
                    if (_isListeningForCov || _subscribeCOVTimer != null)
                    {
                        // A change in the lifetime alone leaves the current subscription and timer
                        // as they are; only a change in confirmed mode, or losing every COV
                        // filter, cancels it.
                        if (oldConfirmedNotifications != _useConfirmedNotifications || !_hasObjCOVFilters)
                        {
                            UnSubscribeCOV();
                        }
                    }
                    // Also runs right after the unsubscribe above, or after a failed subscription;
                    // UnSubscribeCOV stops and nulls the old timer, so a new one replaces it here.
                    if (_hasObjCOVFilters && !_isListeningForCov)
                    {
                        UnSubscribeCOV();
                        SubscribeCOV();
                        // The timer is created even when SubscribeCOV failed, so every timer tick
                        // retries the subscription.
                        _subscribeCOVTimer = new System.Timers.Timer();
                        // Renewal comes at half the lifetime, before the subscription ends: 27000 s
                        // gives 13,500,000 ms, about 3.75 hours.
                        _subscribeCOVTimer.Interval = (_lifetimeCov)*500;
                        _subscribeCOVTimer.AutoReset = true;
                        _subscribeCOVTimer.Elapsed += OnSubscribeCOVTimerElapsed;
                        _subscribeCOVTimer.Start();
                    }
                }
                catch(Exception ex)
                {
                    Logger.Instance.WriteErrorMessage(_className, "ValueEventFilters", "Unknown Error " + IdString + ". ", ex);
                }
                finally
                {
                    _filterLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Runs on a timer thread without taking _filterLock, and renews using whatever confirmed
        /// flag and lifetime are current at that moment.
        /// </summary>
        private void OnSubscribeCOVTimerElapsed(object sender, ElapsedEventArgs e)
        {
            SubscribeCOV();
        }
    }
}
