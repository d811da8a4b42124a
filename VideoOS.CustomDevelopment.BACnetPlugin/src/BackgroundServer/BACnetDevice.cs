/*
 * Builds a BACnet device from its definition, starts and stops a service point for it, and links
 * incoming BACnet requests and platform events to the device's objects. OnStart refreshes the
 * configuration, registers the five service handlers, binds, and then copies the service point's
 * APDU settings into the device object; OnStop disposes the service point. Each request handler
 * finds its target through GetBACnetObject, which queues an error reply and returns null when the
 * type or object is unknown. Otherwise the handler passes the indication to the object's async
 * method and returns without waiting. SetCameraEvent and SetTriggerIndication look up objects by
 * Guid and write new property values into them.
 */
using System;
using System.Collections.Generic;
using VideoOS.CustomDevelopment.BACnetPlugin.Common;
using TeldeTor;
using TeldeTor.Types;
using VideoOS.CustomDevelopment.BACnetPlugin.Admin;

namespace VideoOS.CustomDevelopment.BACnetPlugin.BackgroundServer
{
    /// <summary>
    /// Exposes the device definition over a TeldeTor service point and routes incoming services to
    /// the matching object.
    /// </summary>
    class BACnetDevice
    {
        /// <summary>
        /// Same signature as IndicateError, so that method can be run through BeginInvoke on a
        /// thread-pool thread.
        /// </summary>
        private delegate void IndicateErrorDelegate( Action<Error> errorFunc, Error error );

        /// <summary>
        /// Null until OnStart gets past the license check, and null again after OnStop;
        /// WhoIsHandler and SubscribeCov read it when building replies.
        /// </summary>
        private ServicePoint _servicePoint;
        private BACnetDeviceDefinition _BACDef;

        public BACnetDevice( int nInstanceNo )
        {
            // Only the definition is built here; no network binding happens until OnStart.
            _BACDef     = new BACnetDeviceDefinition( nInstanceNo );
        }

        public void OnStop()
        {
            if( _servicePoint != null )
            {
                _servicePoint.Dispose();
                // Clearing the field makes a later OnStart create a fresh service point instead of
                // reusing the disposed one.
                _servicePoint = null;
            }
            Logger.LogDebug( Constants.LOGLEVEL_INFO, nameof( BACnetDevice ), nameof( OnStop ), "BACnet device stopped" );
        }

        /// <summary>
        /// Without a valid license nothing is bound and the device stays silent.
        /// </summary>
        public void OnStart()
        {
            if( !SiteLicenseHandler.LicenseOK )
            {
                Logger.LogError( nameof( BACnetDevice ), nameof( OnStart ), SiteLicenseHandler.LicenseInfo() );
                return;
            }
            else
            {
                Logger.LogDebug( 2, nameof( BACnetDevice ), nameof( OnStart ), SiteLicenseHandler.LicenseInfo() );
            }

            // Runs before the service point is created or bound, so the first requests are
            // answered from the refreshed definition.
            _BACDef.UpdateDeviceConfiguration();

            // When OnStart runs twice without OnStop, the existing service point is kept and its
            // handlers are set again.
            if( _servicePoint == null )
            {
                _servicePoint = new ServicePoint();
            }

            // Setup the service handlers
            _servicePoint.ServiceHandlers.Set( WhoIsHandler );
            _servicePoint.ServiceHandlers.Set( ReadPropertyHandler );
            _servicePoint.ServiceHandlers.Set( WritePropertyHandler );
            _servicePoint.ServiceHandlers.Set( ReadPropertyMultiple );
            _servicePoint.ServiceHandlers.Set( SubscribeCov );

            // Bind only after service handlers
            _servicePoint.Bind();

            // Update APDU properties
            BACnetObject deviceObj = _BACDef.GetObject( _BACDef.BACnetDeviceId );
            // Copies the service point's own APDU settings into the device object, so reads of
            // these four properties report the values the service point uses; this runs after
            // Bind.
            deviceObj.UpdatePropertyValue( PropertyId.MaxApduLengthAccepted, AnyValue.New<uint>( (uint)_servicePoint.ApduProperties.MaxApduLength ) );
            deviceObj.UpdatePropertyValue( PropertyId.SegmentationSupported, AnyValue.New<Segmentation>( _servicePoint.ApduProperties.Segmentation ) );
            deviceObj.UpdatePropertyValue( PropertyId.ApduTimeout, AnyValue.New<uint>( (uint)_servicePoint.ApduProperties.Timeout ) );
            deviceObj.UpdatePropertyValue( PropertyId.NumberOfApduRetries, AnyValue.New<uint>( (uint)_servicePoint.ApduProperties.MaxRetries ) );

            Logger.LogDebug( Constants.LOGLEVEL_INFO, nameof( BACnetDevice ), nameof( OnStart ), "BACnet device started" );
        }

        /// <summary>
        /// Answers only when the instance number falls inside the requested range, limits included.
        /// A request with no range always gets an answer. The I-Am is broadcast, not sent back only
        /// to the asker.
        /// </summary>
        private void WhoIsHandler( WhoIs.Indication ind )
        {
            if( ind.Request.DeviceInstanceRange != null )
            {
                // Example: instance 1234 with range 1000..2000 is inside, so it answers; with
                // range 1235..2000 it is below LowLimit, so it returns without sending anything.
                if( _BACDef.BACnetDeviceId.InstanceNumber < ind.Request.DeviceInstanceRange.LowLimit ||
                    _BACDef.BACnetDeviceId.InstanceNumber > ind.Request.DeviceInstanceRange.HighLimit )
                {
                    return;
                }
            }

            var iamReq = new IAm.Request( _BACDef.BACnetDeviceId, _servicePoint.ApduProperties.MaxApduLength, _servicePoint.ApduProperties.Segmentation, 784 );
            var adr = new Broadcast( _servicePoint, Broadcast.GlobalNet );
            iamReq.Send( adr );
        }

        private void IndicateError( Action<Error> errorFunc, Error error )
        {
            // Logs the error and then calls the indication's error function with it; this runs on
            // the thread-pool thread, not on the handler's thread.
            Logger.LogDebug( Constants.LOGLEVEL_DEBUG, nameof( BACnetDevice ), nameof( IndicateError ), string.Format( "Error: {0}", error.ToString() ) );
            errorFunc( error );
        }

        /// <summary>
        /// Returns null after queuing an error on a thread-pool thread, so the error reply is sent
        /// asynchronously from this handler.
        /// </summary>
        private BACnetObject GetBACnetObject( ObjectId id, Action<Error> errorFunc )
        {
            if( !_BACDef.HasType( id.ObjectType ) )
            {
                IndicateErrorDelegate indicateError = new IndicateErrorDelegate( IndicateError );
                // BeginInvoke returns at once, so the handler can return before the error reply
                // has been sent.
                indicateError.BeginInvoke( errorFunc, Error.Object.UnsupportedObjectType, null, null );
                return null;
            }

            // The type check above only shows that the type is supported; a missing instance of
            // that type comes back here as null.
            BACnetObject obj = _BACDef.GetObject( id );

            if( obj == null )
            {
                IndicateErrorDelegate indicateError = new IndicateErrorDelegate( IndicateError );
                // The error is queued the same way as above, and null is still returned through
                // obj, so callers need only one null check.
                indicateError.BeginInvoke( errorFunc, Error.Object.UnknownObject, null, null );
            }
            return obj;
        }

        #region BACnet Service handlers

        private void ReadPropertyHandler( ReadProperty.Indication ind )
        {
            BACnetObject obj = GetBACnetObject( ind.Request.ObjectId, ind.Error );

            if( obj == null )
            {
                return;
            }

            // The object answers the indication itself, asynchronously; this handler returns right
            // away.
            obj.ReadPropertyRequestAsync( ind );
        }

        private void WritePropertyHandler( WriteProperty.Indication ind )
        {
            BACnetObject obj = GetBACnetObject( ind.Request.ObjectId, ind.Error );

            if( obj == null )
            {
                return;
            }

            obj.WritePropertyRequestAsync( ind );
        }

        /// <summary>
        /// Stops at the first unknown object, but objects before it have already started their
        /// async reads. objCount passes each object's position within the request.
        /// </summary>
        private void ReadPropertyMultiple( ReadPropertyMultiple.Indication ind )
        {
            int objCount = 0;

            foreach( ReadAccessSpecification objSpec in ind.Request.ReadAccessSpecs )
            {
                // Every spec uses the same ind.Error, so at most one error is queued before the
                // loop returns.
                BACnetObject obj = GetBACnetObject( objSpec.ObjectId, ind.Error );
                if( obj == null )
                {
                    return;
                }

                // objCount counts only the objects that were found, and since the loop stops at
                // the first unknown one, it equals the spec's index.
                obj.ReadPropertyMultipleRequestAsync( ind, objCount );
                objCount++;
            }
        }

        private void SubscribeCov( SubscribeCov.Indication ind )
        {
            BACnetObject obj = GetBACnetObject( ind.Request.MonitoredObjectId, ind.Error );
            if( obj == null )
            {
                return;
            }

            // Wraps the requester's source address as a remote device, so the object has a target
            // for the replies it sends.
            RemoteDevice remDev = new RemoteDevice( _servicePoint, ind.SourceAddress );
            obj.SubscribeAsync( ind, remDev, _BACDef.BACnetDeviceId );
        }

        #endregion

        /// <summary>
        /// Updates a Camera event object in the BACnet device, will generate notifications if subscribed.
        /// </summary>
        public void SetCameraEvent( Guid objectGuid, DateTime timestamp, string message, uint nState )
        {
            // Camera objects are looked up by type and platform Guid, not by BACnet object id.
            BACnetObject obj = _BACDef.GetObject( BACnetObject.CameraObjectType, objectGuid );

            if( obj == null )
            {
                Logger.LogDebug( Constants.LOGLEVEL_DEBUG, nameof( BACnetDevice ), nameof( SetCameraEvent ), string.Format( "Failed while getting camera object, Guid: {0}", objectGuid.ToString() ) );
                return;
            }

            Dictionary<PropertyId, AnyValue> props = new Dictionary<PropertyId, AnyValue>();
            // The message text and the state go into one dictionary, so both are written by a
            // single update call.
            props.Add( (PropertyId)PropertyIdCustom.OpcPropMessage, AnyValue.New<string>( message ) );
            props.Add( PropertyId.PresentValue, AnyValue.New<uint>( nState ) );

            obj.UpdatePropertyValues( props );
        }

        /// <summary>
        /// Updates a Trigger event object in the BACnet device, will generate notifications if subscribed.
        /// </summary>
        public void SetTriggerIndication( Guid objectGuid, DateTime timestamp )
        {
            BACnetObject obj = _BACDef.GetObject( BACnetObject.TriggerEventObjectType, objectGuid );

            if( obj == null )
            {
                Logger.LogDebug( Constants.LOGLEVEL_DEBUG, nameof( BACnetDevice ), nameof( SetTriggerIndication ), string.Format( "Failed while getting trigger object, Guid: {0}", objectGuid.ToString() ) );
                return;
            }

            Dictionary<PropertyId, AnyValue> props = new Dictionary<PropertyId, AnyValue>();
            // Every trigger writes 1; nothing in this method writes any other value back.
            props.Add( PropertyId.PresentValue, AnyValue.New<uint>( 1 ) );

            obj.UpdatePropertyValues( props );
        }

    }
}
