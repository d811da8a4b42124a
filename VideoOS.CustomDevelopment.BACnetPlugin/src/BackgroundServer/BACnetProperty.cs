/*
 * Holds one BACnet property value with its id, access mode and default, and answers reads and
 * writes for it. The value is guarded by a lock, and reads return a new AnyValue built around it.
 * Writes are stored, acknowledged without change or refused according to the access mode, and
 * RemoteWriteEvent reports each remote write that is not refused. When a reset timeout is set,
 * each non-reset update restarts a one-shot System.Timers.Timer that restores the default value
 * and then raises ValueResetEvent.
 */
using System;
using TeldeTor;
using System.Threading;
using VideoOS.Platform;
using VideoOS.CustomDevelopment.BACnetPlugin.Common;

using System.Timers;

namespace VideoOS.CustomDevelopment.BACnetPlugin.BackgroundServer
{
    public class BACnetProperty
    {
        /// <summary>
        /// ReadOnly refuses writes, ReadWrite stores the written value, and ReadWriteIgnore
        /// acknowledges a write and raises RemoteWriteEvent but keeps the value.
        /// </summary>
        public enum PropAccess
        {
            ReadOnly,
            ReadWrite,
            ReadWriteIgnore
        }

        // Custom BACnet property ids
        public const TeldeTor.Types.PropertyId
            GUIDPropertyType = (TeldeTor.Types.PropertyId)(1000),
            LatestCamEventType = (TeldeTor.Types.PropertyId)(1001);

        readonly TeldeTor.Types.PropertyId _id;
        TeldeTor.Types.AnyValue _value;
        /// <summary>
        /// Holds the initial value, which is also what the reset timer restores.
        /// </summary>
        readonly TeldeTor.Types.AnyValue _defaultValue;
        readonly PropAccess _ePropAccess;
        /// <summary>
        /// Milliseconds until the value falls back to the default; zero or less disables the timer.
        /// </summary>
        readonly int _resetTimeOut;
        System.Timers.Timer _resetTimer;

        // Used internally to notify when this has been written remotely
        public event EventHandler RemoteWriteEvent;

        // Used to notify when properties are reset
        public event EventHandler ValueResetEvent;

        /// <summary>
        /// Guards _value and the timer's stale-reset check; the second lock keeps raising
        /// ValueResetEvent apart from value access.
        /// </summary>
        private object _valueLockObj = new object();
        private object _resetEventLockObj = new object();

        /// <summary>
        /// Leaves access at ReadOnly, the enum's zero value, and the timeout at 0, so a property
        /// built here never auto-resets.
        /// </summary>
        public BACnetProperty(TeldeTor.Types.PropertyId id, TeldeTor.Types.AnyValue value)
        {
            _id = id;
            _defaultValue = _value = value;
        }

        public BACnetProperty(TeldeTor.Types.PropertyId id, TeldeTor.Types.AnyValue value, int resetTimeOut, PropAccess access)
        {
            _id = id;
            _defaultValue = _value = value;
            _resetTimeOut = resetTimeOut;
            _ePropAccess = access;
        }

        public TeldeTor.Types.PropertyId Id
        {
            get { return _id; }
        }

        public bool CanAutoReset
        {
            get { return (_resetTimeOut > 0); }
        }

        public virtual TeldeTor.Types.AnyValue GetValue()
        {
            TeldeTor.Types.AnyValue returnValue;

            lock (_valueLockObj)
            {
                returnValue = TeldeTor.Types.AnyValue.New(_value);
            }

            return returnValue;
        }
        
        /* Register value reset event handler */
        public void RegisterValueResetEventHandler(EventHandler handler, bool bRegister)
        {
            // Holds at most one handler: registering adds it only when none is set, and any call
            // made while one is set clears the event entirely, whatever bRegister or handler is
            // passed.
            lock (_resetEventLockObj)
            {
                if (bRegister == true && ValueResetEvent == null)
                {
                    ValueResetEvent += handler;
                }
                else if (ValueResetEvent != null)
                {
                    ValueResetEvent -= handler;
                    ValueResetEvent = null;
                }
            }
        }

        /* Process read request. This is a virtual method - can be overriden by derived class to allow for
         * more complex handling of property value.
         */
        public virtual void ReadRequest(TeldeTor.Types.ReadProperty.Indication ind)
        {
            lock (_valueLockObj)
            {
                // Logs only when the level equals LOG_DEBUG exactly, unlike the >= check used for
                // subscriptions.
                if (LogLevel.Instance.Level == (int)VideoOS.CustomDevelopment.BACnetPlugin.Common.LogLevel.iLevels.LOG_DEBUG)
                    Logger.LogDebug(
                            (int)Common.LogLevel.iLevels.LOG_DEBUG,
                            "BACnetProperty",
                            "ReadRequest",
                            String.Format("Source: {0}, PropertyId: {1}, Value: {2}",
                                            ind.SourceAddress.ToString(),
                                            ind.Request.PropertyId.ToString(),
                                            _value.ToString())
                            );

                // Responding inside the lock stops a concurrent UpdateValue from swapping the
                // value while the ack is built.
                ind.Response(new TeldeTor.Types.ReadProperty.Ack(ind.Request.ObjectId, ind.Request.PropertyId, _value));
            }
        }

        /* Process write request. This is a virtual method - can be overriden by derived class to allow for
         * more complex handling of property value.
         */
        public virtual void WriteRequest(TeldeTor.Types.WriteProperty.Indication ind)
        {
            if (LogLevel.Instance.Level == (int)VideoOS.CustomDevelopment.BACnetPlugin.Common.LogLevel.iLevels.LOG_DEBUG)
                Logger.LogDebug(
                    (int)Common.LogLevel.iLevels.LOG_DEBUG,
                    "BACnetProperty",
                    "WriteRequest",
                    String.Format("Source: {0}, PropertyId: {1}, Value: {2}, Access: {3}",
                                ind.SourceAddress.ToString(),
                                ind.Request.PropertyId.ToString(),
                                ind.Request.Value,
                                _ePropAccess.ToString())
                    );

            switch (_ePropAccess)
            {
                case PropAccess.ReadOnly:
                    ind.Error(TeldeTor.Types.Error.Property.WriteAccessDenied);
                    return;

                case PropAccess.ReadWrite:
                    UpdateValue(ind.Request.Value);
                    break;

                // ReadWriteIgnore lands here: the write is acknowledged but the value stays
                // unchanged.
                default: // breaks out
                    break;
            }

            // Notify that the value has been written remotely
            if (RemoteWriteEvent != null)
                RemoteWriteEvent(this, EventArgs.Empty);

            ind.Response();
        }

        /// <summary>
        /// Public updates always restart the reset timer.
        /// </summary>
        public void UpdateValue(TeldeTor.Types.AnyValue value)
        {
            UpdateValue(value, false);
        }

        /// <summary>
        /// bReset is true only when called from the reset timer, so restoring the default does not
        /// start a new countdown.
        /// </summary>
        private void UpdateValue(TeldeTor.Types.AnyValue value, bool bReset)
        {
            lock (_valueLockObj)
            {
                if (bReset == false)
                    ControlResetTimer();

                _value = value;

                Logger.LogDebug(
                    (int)Common.LogLevel.iLevels.LOG_DEBUG,
                    "BACnetProperty",
                    "UpdateValue",
                    String.Format("Value: {0}", value.ToString())
                );
            }
        }

        private void ControlResetTimer()
        {
            if (_resetTimeOut <= 0)
                return;

            if (_resetTimer == null)
            {
                // Created on the first update; AutoReset false makes it fire once per Start.
                _resetTimer = new System.Timers.Timer();
                _resetTimer.Elapsed += new System.Timers.ElapsedEventHandler(_resetTimer_Elapsed);
                _resetTimer.AutoReset = false;
            }
            // Stop followed by Start restarts the countdown: with a 3000 ms timeout, updates at 0
            // ms and 2000 ms reset the value at 5000 ms, not at 3000 ms.
            _resetTimer.Stop();
            _resetTimer.Interval = _resetTimeOut;
            _resetTimer.Start();
        }

        /// <summary>
        /// Runs on a thread-pool thread when the timer fires.
        /// </summary>
        private void _resetTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            Logger.LogDebug(
                            (int)Common.LogLevel.iLevels.LOG_DEBUG,
                            "BACnetProperty",
                            "ResetTimer",
                            String.Format("Resetting value: {0}", _defaultValue.ToString())
                            );

            lock (_valueLockObj)
            {
                // A write that came in while this call waited restarted the countdown, so this
                // reset is stale.
                if (_resetTimer.Enabled)
                    return;
                // UpdateValue takes _valueLockObj again; Monitor locks are re-entrant, so the
                // nested lock on the same thread does not block.
                UpdateValue(_defaultValue, true);
            }

            lock (_resetEventLockObj)
            {
                // Raised outside the value lock, so handlers can read the restored value through
                // GetValue.
                if (ValueResetEvent != null)
                {
                    ValueResetEvent(this, EventArgs.Empty);
                }
            }
        }
    }
}
