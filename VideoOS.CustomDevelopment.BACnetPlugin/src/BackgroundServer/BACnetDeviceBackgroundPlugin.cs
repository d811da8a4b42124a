/*
 * Runs the BACnet device server as a background plugin in the platform's service environment. Init
 * reads the server settings, creates the device, and registers receivers for system configuration
 * changes and new events. The device is started only after a configuration change message arrives,
 * through a one-shot 10-second timer. Camera events become numeric states on the device, and
 * trigger events become indications. Close unregisters the receivers, disposes the timer and stops
 * the device if one was created.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using VideoOS.Platform;
using VideoOS.Platform.Background;
using VideoOS.Platform.Messaging;

using VideoOS.CustomDevelopment.BACnetPlugin.Common;
using VideoOS.CustomDevelopment.BACnetPlugin.Admin;

namespace VideoOS.CustomDevelopment.BACnetPlugin.BackgroundServer
{
    public class BACnetDeviceBackgroundPlugin : BackgroundPlugin
    {
        private object _systemConfigChangedObject;
        private object _configChangedMessageObject;
        private object _newEventMessageObject;

        private BACnetDevice _bacNetDevice;
        /// <summary>
        /// Written and read on timer thread-pool callbacks; volatile makes each read see the latest
        /// write.
        /// </summary>
        private volatile bool _bDeviceStarted = false;
        private Timer _systemConfigUpdateTimer;

        public override Guid Id { get { return BACnetDefinition.BACnetDeviceBackgroundPluginId; } }

        public override string Name { get { return "BACnetDevice BackgroundPlugin"; } }

        /// <summary>
        /// When the server is disabled, this returns before creating the device or registering
        /// receivers, so neither message handler runs and the device never starts.
        /// </summary>
        public override void Init()
        {
            bool enabled;
            int instanceNo;
            GetDeviceSettings( out enabled, out instanceNo );

            if( !enabled )
            {
                Logger.Log( nameof( BACnetDeviceBackgroundPlugin ), false, nameof( Init ), string.Format( "BACnet device server has NOT been enabled" ) );
                return;
            }

            // Created only once, so a repeated Init keeps the first instance and its instance
            // number.
            if( _bacNetDevice == null )
            {
                Logger.Log( nameof( BACnetDeviceBackgroundPlugin ), false, nameof( Init ), string.Format("Creating BACnet device server using instance number: {0}", instanceNo ) );
                _bacNetDevice = new BACnetDevice( instanceNo );
            }

            // The returned handles are kept so Close can unregister them.
            _systemConfigChangedObject  = EnvironmentManager.Instance.RegisterReceiver( ConfigChangedMessageFunc,
                new MessageIdFilter( VideoOS.Platform.Messaging.MessageId.System.SystemConfigurationChangedIndication ) );

            _newEventMessageObject      = EnvironmentManager.Instance.RegisterReceiver( NewEventMessageFunc,
                new MessageIdFilter( "Server.NewEventIndication" ) );
        }

        public override void Close()
        {
            if( _systemConfigChangedObject != null )
            {
                EnvironmentManager.Instance.UnRegisterReceiver( _systemConfigChangedObject );
                _systemConfigChangedObject = null;
            }

            if( _configChangedMessageObject != null )
            {
                EnvironmentManager.Instance.UnRegisterReceiver( _configChangedMessageObject );
                _configChangedMessageObject = null;
            }

            if( _newEventMessageObject != null )
            {
                EnvironmentManager.Instance.UnRegisterReceiver( _newEventMessageObject );
                _newEventMessageObject = null;
            }

            if( _systemConfigUpdateTimer != null )
            {
                _systemConfigUpdateTimer.Dispose();
                _systemConfigUpdateTimer = null;
            }

            // OnStop is called whether or not OnStart has run.
            if( _bacNetDevice != null )
            {
                _bacNetDevice.OnStop();
            }
        }

        public override List<EnvironmentType> TargetEnvironments
        {
            // The plugin is loaded only in the service environment.
            get { return new List<EnvironmentType> { EnvironmentType.Service }; }
        }

        /// <summary>
        /// Creates the timer only when none exists, so a burst of configuration messages within the
        /// 10 s window leads to a single start attempt.
        /// </summary>
        private object ConfigChangedMessageFunc( Message message, FQID sender, FQID related )
        {
            Logger.LogDebug( (int)LogLevel.iLevels.LOG_VERBOSE1, nameof( BACnetDeviceBackgroundPlugin ), nameof( ConfigChangedMessageFunc ), 
                string.Format("MsgID: {0}, Reason: {1}", message.MessageId, message.Reason ) );

            if( _systemConfigUpdateTimer == null )
            {
                _systemConfigUpdateTimer = new Timer( UpdateBACnetDevice );
                // Fires once after 10000 ms; Timeout.Infinite turns off repeats.
                _systemConfigUpdateTimer.Change( 10000, Timeout.Infinite );
            }

            return null;
        }

        // NOTE: The following code is a hack to avoid getting Update events when config is changes
        private void UpdateBACnetDevice( Object state )
        {
            // NOTE: The BACnet device cannot be updated at change, need to restart the Server
            if( _bDeviceStarted )
            {
                // A timer created after the device has started ends here and is left set, so later
                // configuration messages find it and schedule no further runs.
                Logger.LogDebug( Constants.LOGLEVEL_DEBUG, nameof( BACnetDeviceBackgroundPlugin ), nameof( ConfigChangedMessageFunc ), 
                    string.Format("BACnet device already started, configuration change ignored, restart service to apply changes" ) );
                return;
            }

            _bacNetDevice.OnStart();
            _bDeviceStarted = true;

            // Clearing the timer after a start lets the next configuration message create a new
            // one, which then takes the early return above.
            _systemConfigUpdateTimer.Dispose();
            _systemConfigUpdateTimer = null;
        }

        /// <summary>
        /// Defaults are enabled and the default instance number; an exception while loading or
        /// parsing leaves the dictionary empty, so both defaults apply. TryParse writes false or 0
        /// when the text does not parse, so ServerEnabled "yes" disables the server and
        /// InstanceNumber "abc" gives instance 0.
        /// </summary>
        private void GetDeviceSettings( out bool Enabled, out int InstanceNo )
        {
            Dictionary<string, string> settingsDict = new Dictionary<string, string>();
            try
            {
                settingsDict = BACnetToolsOptionsDialogPlugin.ParseSettings( LoadSettingsXml( BACnetDefinition.BACnetToolsOptionsDialogPluginId ) );
            }
            catch( Exception ex )
            {
                string info = string.Format( "Failed to get options, default settings will be used. Error messge: {0}", ex.ToString() );
                Logger.LogDebug( Constants.LOGLEVEL_DEBUG, nameof( BACnetDeviceBackgroundPlugin ), nameof( GetDeviceSettings ), info );
            }

            bool enabled = true;
            int instNo = Constants.ServerSettingDefaultInstanceNumber;

            if( settingsDict.ContainsKey( "ServerEnabled" ) )
            {
                bool.TryParse( settingsDict["ServerEnabled"], out enabled );
            }

            if( settingsDict.ContainsKey( "InstanceNumber" ) )
            {
                int.TryParse( settingsDict["InstanceNumber"], out instNo );
            }

            Enabled = enabled;
            InstanceNo = instNo;
        }

        /// <summary>
        /// Always returns null; events from sources other than cameras and trigger events are
        /// ignored.
        /// </summary>
        private object NewEventMessageFunc( Message message, FQID dst, FQID sender )
        {
            VideoOS.Platform.Data.BaseEvent baseData = message.Data as VideoOS.Platform.Data.BaseEvent;
            if( baseData == null )
            {
                return null;
            }

            // Only headers of type "Event" or "System Event", compared ignoring case under the
            // current culture, go further.
            if( !baseData.EventHeader.Type.Equals( "Event", StringComparison.CurrentCultureIgnoreCase ) &&
                !baseData.EventHeader.Type.Equals( "System Event", StringComparison.CurrentCultureIgnoreCase ) )
            {
                return null;
            }

            if( baseData.EventHeader.Source.FQID.Kind == Kind.Camera )
            {
                uint newState = 0;

                // Maps exact message texts to states 1 to 4 and any other text to 9. Recording
                // started and stopped messages return before the device is called.
                switch( baseData.EventHeader.Message )
                {
                    case "Motion Detected":
                        newState = 1;
                        break;
                    case "Motion End":
                    case "Motion Stopped":
                        newState = 2;
                        break;
                    case "Responding":
                        newState = 3;
                        break;
                    case "Not Responding":
                        newState = 4;
                        break;
                    case "Recording Started":
                    case "Recording Stopped":
                        return null;
                    default:
                        newState = 9;
                        break;
                }

                Logger.LogDebug( Constants.LOGLEVEL_DEBUG, nameof( BACnetDeviceBackgroundPlugin ), nameof( NewEventMessageFunc ), string.Format( "Camera Event message: {0}, state: {1}", baseData.EventHeader.Message, newState ) );
                // Passes the camera's object id, the event time, the original text and the mapped
                // state.
                _bacNetDevice.SetCameraEvent( baseData.EventHeader.Source.FQID.ObjectId, baseData.EventHeader.Timestamp, baseData.EventHeader.Message, newState );

                return null;
            }
            else if( baseData.EventHeader.Source.FQID.Kind == Kind.TriggerEvent )
            {
                Logger.LogDebug( Constants.LOGLEVEL_DEBUG, nameof( BACnetDeviceBackgroundPlugin ), nameof( NewEventMessageFunc ), string.Format( "Trigger Event message: {0}", baseData.EventHeader.Message ) );
                // Only the object id and timestamp reach the device; the message text is just
                // logged.
                _bacNetDevice.SetTriggerIndication( baseData.EventHeader.Source.FQID.ObjectId, baseData.EventHeader.Timestamp );
            }

            return null;
        }
    }
}
