/*
 * Runs a BACnet client inside the service environment and turns its value triggers into analytics
 * events. Init starts a thread that runs Run. Run registers for configuration-change messages,
 * reads the client settings and, if the client is enabled, creates and starts the wrapper. It then
 * builds the first filter set and sends WhoIs at a fixed interval until Close sets the stop flag.
 * ConfigurationChanged rebuilds the wanted filters from the BACnet object items and their property
 * children, reconciles them into _itemFilterMapping through UpdateFilter and hands the whole key
 * set to the wrapper when anything changed. ValueEventFilterTriggerd reads that same mapping
 * without a lock to find the property item behind a trigger and posts an event for it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;

using VideoOS.Platform;
using VideoOS.Platform.Config;
using VideoOS.Platform.Background;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;

using VideoOS.CustomDevelopment.BACnetPlugin;
using VideoOS.CustomDevelopment.BACnetPlugin.Common;
using VideoOS.CustomDevelopment.BACnetAPIWrapper;

using System.Xml.Serialization;
using VideoOS.CustomDevelopment.BACnetPlugin.Admin;
using TeldeTor.Types;

using Logger = VideoOS.CustomDevelopment.BACnetPlugin.Common.Logger;

namespace VideoOS.CustomDevelopment.BACnetPlugin.Background
{
    /// <summary>
    /// The background plugin loads the configuration and handles configuration changes, it also runs the BACnet client, received BACnet messages is converted to analytics events by this code
    /// </summary>
    public class BACnetBackgroundPlugin : BackgroundPlugin
    {
        /// <summary>
        /// Written by Close on the caller's thread and read by the loop in Run on the background
        /// thread; volatile makes the loop see the new value. The loop checks it only after each
        /// sleep, so stopping can take up to one WhoIs interval.
        /// </summary>
        private volatile bool _stop;
        /// <summary>
        /// Holds the background thread that Init creates; Run sets it to null as its last step.
        /// </summary>
        private Thread _thread;
        /// <summary>
        /// Registration handle returned by RegisterReceiver, kept so Close can unregister the
        /// configuration receiver; null while nothing is registered.
        /// </summary>
        private object _configChanged;


        /// <summary>
        /// This is the instance of the BACnet wrapper.
        /// </summary>
        private BACnetWrapper _bacnetWrapper;
        /// <summary>
        /// Passed as the class tag on every log entry this class writes.
        /// </summary>
        private static string _className = "BACnetBackgroundPlugin";


        /// <summary>
        /// Plugin ID
        /// </summary>
        public override Guid Id
        {
            get { return BACnetDefinition.BACnetBackgroundPluginId; }
        }

        /// <summary>
        /// Plugin Name
        /// </summary>
        public override string Name
        {
            get { return Properties.Resources.BackgroundPluginName; }
        }


        /// <summary>
        /// Initializes the plugin.
        /// </summary>
        public override void Init()
        {
            // The flag is reset before the thread starts, so an instance that was closed earlier
            // runs its loop again instead of leaving it at once.
            _stop = false;
            // All setup happens on this thread, so Init returns at once and the platform is not
            // blocked while settings load or the wrapper starts.
            _thread = new Thread(Run);
            _thread.Name = "VideoOS.CustomDevelopment.BACnetPlugin Background Thread";
            _thread.Start();
        }

        /// <summary>
        /// This method is invoked when the plugin is stopped (typically when the application closes).
        /// </summary>
        public override void Close()
        {
            // Close does not wait for the thread. Run only sees _stop after its current sleep
            // ends, then logs and returns.
            if(_bacnetWrapper != null) _bacnetWrapper.Stop();
            _stop = true;
            // Run registers both again at the next Init.
            if (_configChanged != null) EnvironmentManager.Instance.UnRegisterReceiver(_configChanged);
            _configChanged = null;
            // The wrapper logger is a shared Instance, so without this removal a later Init would
            // add a second subscription and every wrapper message would be logged twice.
            VideoOS.CustomDevelopment.BACnetAPIWrapper.Logger.Instance.LogMessage -= OnBACnetWrapperLogMessage;
           
        }


        /// <summary>
        /// Specify which kinds of environments the plugin supports.
        /// </summary>
        public override List<EnvironmentType> TargetEnvironments
        {
            // Limits the plugin to the service environment, so Run and its BACnet client never
            // start in client applications.
            get { return new List<EnvironmentType>() { EnvironmentType.Service }; }
        }

        
        /// <summary>
        /// This method does most of the work, it load settings and registers for ConfigChanges.
        /// </summary>
        private void Run()
        {
            //Load configuration
            _configChanged = EnvironmentManager.Instance.RegisterReceiver(ConfigurationChanged, new MessageIdFilter(MessageId.Server.ConfigurationChangedIndication));
                                                                    
            
            // Starts empty so that, if loading or parsing fails, no key is found below and every
            // setting keeps its constant default.
            Dictionary<string, string> clientSettings = new Dictionary<string, string>();

            try
            {
                // The stored settings XML for the tools options dialog plugin is turned into
                // name/value strings by that dialog's ParseSettings. Each value is parsed below.
                clientSettings = BACnetToolsOptionsDialogPlugin.ParseSettings(LoadSettingsXml(BACnetDefinition.BACnetToolsOptionsDialogPluginId));
            }
            catch (Exception e)
            {
                string message = string.Format("Failed to get options, default settings will be used. Error messge: {0}", e.ToString());
                // A load failure is only logged at debug level, and Run carries on with defaults
                // instead of stopping.
                Logger.LogDebug(Constants.LOGLEVEL_DEBUG, _className, MethodBase.GetCurrentMethod().Name, message);
            }

            //Configure BACnet wrapper
            bool clientEnabled = true;
            // Zero value of the enum, used when no segmentation setting is stored or it does not
            // parse.
            Segmentation clientSettingSegmentation = default(Segmentation);
            // Every setting starts at its constant default and is overwritten only when its key is
            // present in clientSettings.
            int clientSettingApduTimeout = Constants.ClientSettingDefaultApduTimeout;
            int clientSettingMaxRetries = Constants.ClientSettingDefaultMaxRetries;
            int clientSettingClientTsmPoolSize = Constants.ClientSettingDefaultClientTsmPoolSize;
            int clientSettingMaxApduLength = Constants.ClientSettingDefaultMaxApduLength;
            int clientSettingSegmentTimeout = Constants.ClientSettingDefaultSegmentTimeout;
            int clientSettingCOVLifetime = Constants.ClientSettingDefaultCOVLifetime;
            int clientSettingPollTimerInterval = Constants.ClientSettingDefaultPollTimerInterval;
            int clientSettingWhoIsInterval = Constants.ClientSettingDefaultWhoIsInterval;

            ushort clientSettingMaxSegmentsAccepted = Constants.ClientSettingDefaultMaxSegmentsAccepted;
            byte clientSettingWindowSize = Constants.ClientSettingDefaultWindowSize;

            if (clientSettings.ContainsKey(Constants.ClientSetting_Enabled))
            {
                // A key that is present but does not parse still overwrites the default, because
                // bool.TryParse sets its out argument to false on failure. A stored "yes"
                // therefore disables the client.
                bool.TryParse(clientSettings[Constants.ClientSetting_Enabled], out clientEnabled);
            }
            if (clientSettings.ContainsKey(Constants.ClientSetting_ApduTimeout))
            {
                // int.TryParse writes 0 when parsing fails, so a stored "abc" gives a timeout of
                // 0, not the default. The same holds for every int setting below.
                int.TryParse(clientSettings[Constants.ClientSetting_ApduTimeout], out clientSettingApduTimeout);
            }
            if (clientSettings.ContainsKey(Constants.ClientSetting_MaxRetries))
            {
                int.TryParse(clientSettings[Constants.ClientSetting_MaxRetries], out clientSettingMaxRetries);
            }
            if (clientSettings.ContainsKey(Constants.ClientSetting_ClientTsmPoolSize))
            {
                int.TryParse(clientSettings[Constants.ClientSetting_ClientTsmPoolSize], out clientSettingClientTsmPoolSize);
            }
            if (clientSettings.ContainsKey(Constants.ClientSetting_MaxApduLength))
            {
                int.TryParse(clientSettings[Constants.ClientSetting_MaxApduLength], out clientSettingMaxApduLength);
            }
            if (clientSettings.ContainsKey(Constants.ClientSetting_Segmentation))
            {
                // Enum.TryParse accepts a member name or a numeric string. When it fails, the
                // ternary falls back explicitly to the enum's zero value.
                clientSettingSegmentation = (Enum.TryParse(clientSettings[Constants.ClientSetting_Segmentation], out clientSettingSegmentation) ? clientSettingSegmentation : default(Segmentation));
            }
            if (clientSettings.ContainsKey("MaxSegmentAccepted"))
            {
                // Read under the literal key "MaxSegmentAccepted". The value must fit ushort (0 to
                // 65535); "70000" fails and yields 0.
                ushort.TryParse(clientSettings["MaxSegmentAccepted"], out clientSettingMaxSegmentsAccepted);
            }
            if (clientSettings.ContainsKey(Constants.ClientSetting_WindowSize))
            {
                // Window size must fit a byte (0 to 255); "300" fails and yields 0.
                byte.TryParse(clientSettings[Constants.ClientSetting_WindowSize], out clientSettingWindowSize);
            }
            if (clientSettings.ContainsKey(Constants.ClientSetting_SegmentTimeout))
            {
                int.TryParse(clientSettings[Constants.ClientSetting_SegmentTimeout], out clientSettingSegmentTimeout);
            }
            if(clientSettings.ContainsKey(Constants.ClientSetting_PollTimerInterval))
            {
                int.TryParse(clientSettings[Constants.ClientSetting_PollTimerInterval], out clientSettingPollTimerInterval);
            }
            if (clientSettings.ContainsKey(Constants.ClientSetting_CovLifetime))
            {
                int.TryParse(clientSettings[Constants.ClientSetting_CovLifetime], out clientSettingCOVLifetime);
            }
            if (clientSettings.ContainsKey(Constants.ClientSetting_WhoIsInterval))
            {
                // The interval is in seconds and is multiplied by 1000 for Thread.Sleep. A value
                // of 5 gives a 5000 ms pause, and 0 makes the loop send WhoIs back to back.
                int.TryParse(clientSettings[Constants.ClientSetting_WhoIsInterval], out clientSettingWhoIsInterval);
            }


            // Copied into a field because ConfigurationChanged builds filters with it and can run
            // on another thread. It is set before the first filter build below, so the filters
            // carry the configured lifetime.
            _covLifetime = clientSettingCOVLifetime;

            // When disabled, no wrapper exists and no trigger handler is attached.
            // ConfigurationChanged still keeps _itemFilterMapping up to date but skips the push
            // because _bacnetWrapper is null.
            if (clientEnabled)
            {
                // COV lifetime and WhoIs interval are not constructor arguments. COV lifetime
                // reaches the wrapper inside each filter, and the WhoIs interval drives the loop
                // below.
                _bacnetWrapper = new BACnetWrapper(clientSettingApduTimeout, clientSettingMaxRetries, clientSettingClientTsmPoolSize, clientSettingPollTimerInterval, clientSettingMaxApduLength, clientSettingSegmentation, clientSettingMaxSegmentsAccepted, clientSettingWindowSize, clientSettingSegmentTimeout);

                //Register events
                VideoOS.CustomDevelopment.BACnetAPIWrapper.Logger.Instance.LogMessage += new EventHandler<LogMessageEventArgs>(OnBACnetWrapperLogMessage);
                // Both handlers are attached before Start, so they are in place from the moment
                // the wrapper runs.
                _bacnetWrapper.ValueEventFilterTriggerd += new EventHandler<ValueEventFilterEventArgs>(ValueEventFilterTriggerd);

                //Logging is handled by events above
                Logger.LogDebug(Constants.LOGLEVEL_INFO, _className, "Run", "Starting BACnet wrapper. ApduTimeout:" + clientSettingApduTimeout + ", MaxRetries:" + clientSettingMaxRetries + ", ClientTsmPoolSize:" + clientSettingClientTsmPoolSize + ", PollTimerInterval:" + clientSettingPollTimerInterval +", MaxApduLength:" + clientSettingMaxApduLength + ", Segmentation:" + clientSettingSegmentation.ToString() + ", MaxSegmentAccepted:" + clientSettingMaxSegmentsAccepted + ", WindowSize:" + clientSettingWindowSize+ ", SegmentTimeout:" + clientSettingSegmentTimeout + ", CovLifetime:" + clientSettingCOVLifetime + ", WhoIsInterval:" + clientSettingWhoIsInterval);
                // Started before the filters are pushed; the call below then assigns
                // ValueEventFilters on the running wrapper.
                _bacnetWrapper.Start();

                // The filters for the configuration as it stands are built through the same path
                // as a change. The mapping is emptied first, so filters an earlier indication added
                // before the wrapper existed are pushed to it too.
                lock (_configurationChangedLock) _itemFilterMapping.Clear();
                // A synthetic indication whose related kind is BACnetObjectKind passes the kind
                // check in ConfigurationChanged. The empty GUIDs and the null sender and related
                // arguments are never read there. Because the mapping was just cleared, every
                // configured filter counts as new, so the full list is pushed.
                ConfigurationChanged(new Message(MessageId.Server.ConfigurationChangedIndication) { RelatedFQID = new FQID(Guid.Empty, Guid.Empty, BACnetDefinition.BACnetObjectKind) }, null, null);

                // Each pass sleeps first and then logs the device count and broadcasts WhoIs, so
                // this loop sends its first WhoIs one full interval after Start. An interval large
                // enough that seconds times 1000 exceeds int.MaxValue overflows the millisecond
                // argument.
                while (!_stop)
                {
                    //Compose WhoIs interval
                    Thread.Sleep(clientSettingWhoIsInterval * 1000);
                    // Debug-level log of how many devices the wrapper currently knows, written
                    // once per cycle.
                    Logger.LogDebug(Constants.LOGLEVEL_DEBUG, _className, "Run", "Number of devices:" + _bacnetWrapper.GetDeviceCount());
                    _bacnetWrapper.SendWhoIs();
                }

                // Reached only after Close set _stop; the wrapper was already stopped there.
                Logger.LogDebug(Constants.LOGLEVEL_INFO, _className, "Run", "Stopping BACnet wrapper");
            }
            else
            {
                // Run ends right after this log, but the configuration receiver registered at the
                // start stays active until Close.
                Logger.LogDebug(Constants.LOGLEVEL_INFO, _className, "Run", "BACnet Client Disabled");
            }

            // Init always creates a new Thread, so clearing this only marks that no thread is
            // running now.
            _thread = null;
        }


        /// <summary>
        /// Event listener for BACnet wrapper logging, simply forwarding information to the local logging interface
        /// </summary>
        /// <param name="sender">null</param>
        /// <param name="e">Contains all information needed for logging</param>
        private void OnBACnetWrapperLogMessage(object sender, LogMessageEventArgs e)
        {
            // The order of checks matters: an error without an exception goes to LogError, an
            // error with one goes to LogException, and anything else is logged at the priority the
            // wrapper supplied.
            if (e.IsError && e.Exception == null)
            {
                Logger.LogError(e.ClassName, e.Method, e.Message);
            }
            else if(e.IsError)
            {
                Logger.LogException(e.ClassName, e.Method, e.Message, e.Exception);
            }
            else
            {
                Logger.LogDebug(e.Priority, e.ClassName, e.Method, e.Message);
            }
        }



        /// <summary>
        /// This is the handler for events received form the BACnet wrapper, the events and the thread that invokes this are are forworderd to the management application 
        /// as analytic events.
        /// </summary>
        /// <param name="sender">null</param>
        /// <param name="e">contains all the event data</param>
        private void ValueEventFilterTriggerd(object sender, ValueEventFilterEventArgs e)
        {
            // The license is checked on every trigger. While unlicensed, each trigger logs an
            // error and no event is posted.
            if (!VideoOS.CustomDevelopment.BACnetPlugin.Admin.SiteLicenseHandler.LicenseOK)
            {
                Logger.LogError(_className, MethodBase.GetCurrentMethod().Name, "BACnet Integration is unlicensed. (" + VideoOS.CustomDevelopment.BACnetPlugin.Admin.SiteLicenseHandler.LicenseInfo() + ")");
                return;
            }

            // Logged before the lookup so that triggers with no mapping are still traceable.
            Logger.LogDebug(Constants.LOGLEVEL_INFO, _className, MethodBase.GetCurrentMethod().Name, "A filter is triggered. Filter:" + e.Filter.ToString());

            // The filter reported by the wrapper is looked up by key equality in
            // _itemFilterMapping, with no lock. Only property-kind items produce events. A filter
            // removed by a concurrent rebuild, or one mapped to another kind, falls through to the
            // error branch.
            Item filterItem;

            //Match the filter to an item
            if (_itemFilterMapping.TryGetValue(e.Filter, out filterItem) && filterItem.FQID.Kind == BACnetDefinition.BACnetPropertyKind)
            {
                // Each event gets a fresh ID and a UTC timestamp. Its Message comes from the
                // filter type, and the reported value goes into CustomTag as text, e.g. "Value:
                // 21.5". The source FQID is the property item, which ties the event to that item.
                EventHeader eventHeader = new EventHeader
                {
                    ID = Guid.NewGuid(),
                    Type = "BACnet",
                    Timestamp = DateTime.UtcNow,
                    Message = GetMessage(e.Filter.FilterType),
                    Name = filterItem.Name.Trim(),
                    CustomTag = "Value: " + e.Value.ToString(),
                    Source = new EventSource
                    {
                        FQID = filterItem.FQID,
                        Name = filterItem.Name.Trim()
                    }
                };

                // The analytics event wraps the header with an empty reference list, a fixed
                // vendor name and an empty location.
                AnalyticsEvent analyticsEvent = new AnalyticsEvent
                {
                    ReferenceList = new ReferenceList(),
                    EventHeader = eventHeader,
                    Vendor = new Vendor
                    {
                        Name = "Example Vendor"
                    },
                    Location = "" 
                };

                // Posted as a NewEventCommand through EnvironmentManager; nothing here waits for
                // or checks the outcome.
                EnvironmentManager.Instance.PostMessage(new Message(MessageId.Server.NewEventCommand) { Data = analyticsEvent });
                Logger.LogDebug(Constants.LOGLEVEL_INFO, _className, MethodBase.GetCurrentMethod().Name, "A filter triggered Analytic Event. Item:'" + filterItem.Name + "', Message:'" + GetMessage(e.Filter.FilterType) + "', Filter:" + e.Filter.ToString());
            }
            else
            {
                // Logged both when no mapping exists and when the mapped item is not a property
                // item.
                Logger.LogError(_className, MethodBase.GetCurrentMethod().Name, "Unable to locate filter mapping for filter. Filter:" + e.Filter.ToString());
            }
        }



        /// <summary>
        /// Internal method for translation filter value to a fixed string used in the DisplayMessage property of the analytic event.
        /// </summary>
        /// <param name="FilterType">The filter type of the filter.</param>
        /// <returns>The fixed string for the Filter type.</returns>
        private string GetMessage(ValueEventFilter.FilterTypeEnum FilterType)
        {
            // Each of the four known filter types maps to the Message of its matching constant.
            // Any other value logs an error and returns an empty string, so the event is still
            // posted, with an empty message.
            switch (FilterType)
            {
                case ValueEventFilter.FilterTypeEnum.ValueChanged:
                    return VideoOS.CustomDevelopment.BACnetPlugin.Common.Constants.BACnetPropertyValueChanged.Message;
                case ValueEventFilter.FilterTypeEnum.ValueMatchA:
                    return VideoOS.CustomDevelopment.BACnetPlugin.Common.Constants.BACnetPropertyValueMatchA.Message;
                case ValueEventFilter.FilterTypeEnum.ValueMatchB:
                    return VideoOS.CustomDevelopment.BACnetPlugin.Common.Constants.BACnetPropertyValueMatchB.Message;
                case ValueEventFilter.FilterTypeEnum.ValueMatchC:
                    return VideoOS.CustomDevelopment.BACnetPlugin.Common.Constants.BACnetPropertyValueMatchC.Message;
                default:
                    Logger.LogError(_className, MethodBase.GetCurrentMethod().Name, "Unable to match Filtertype. FilterType:" + FilterType.ToString());
                    return "";
            }
        }

        /// <summary>
        /// Internal method for updating filter that matches parameters. The update also updated the mapping between filter and item.
        /// </summary>
        /// <param name="Filter">A valie filter.</param>
        /// <param name="NewItem">The item that provides the filter mapping.</param>
        /// <returns>A bool that tells if any action was needed or not.</returns>
        private bool UpdateFilter(ValueEventFilter Filter, Item NewItem)
        {
            // The query is deferred, so Count, ElementAt and the foreach below each enumerate the
            // live dictionary again. A filter's slot is defined by device, object instance, object
            // type, property name and filter type only. Match values and COV, notification and
            // polling flags are not part of it.
            var result = from pair in _itemFilterMapping
                         where ((pair.Key.DeviceInstanceNumber == Filter.DeviceInstanceNumber)
                            && (pair.Key.ObjectInstanceNumber == Filter.ObjectInstanceNumber)
                            && (pair.Key.ObjectTypeName == Filter.ObjectTypeName)
                            && (pair.Key.PropertyIdName == Filter.PropertyIdName)
                            && (pair.Key.FilterType == Filter.FilterType))
                         select pair;

            // Becomes true only when a filter was added or replaced; the caller then pushes the
            // new list to the wrapper.
            bool filterUpdated = false;


            bool filterExist = result.Count() > 0;
            // A single occupant of the slot that is fully Equal to Filter means nothing changed.
            // For example, ValueMatchA on device 12, object 3 with the same match text returns
            // false. If only the match text changed, the slot still matches but Equals fails, so
            // the old filter is replaced.
            if (result.Count() == 1)
            {
                if (ValueEventFilter.Equals(result.ElementAt(0).Key, Filter))
                {
                    Logger.LogDebug(Constants.LOGLEVEL_DEBUG, _className, MethodBase.GetCurrentMethod().Name, "Filter is allready configured. Filter:" + Filter.ToString());
                    return false;
                }
            }
            // Every filter in the slot is removed, not just the first, so at most one filter per
            // slot remains after the add. Removing while the query enumerates is allowed because
            // ConcurrentDictionary enumeration tolerates concurrent changes.
            if (filterExist)
            {
                filterUpdated = true;
                Item itemOut;
                foreach (var item in result)
                {
                    if (!_itemFilterMapping.TryRemove(item.Key, out itemOut)) 
                    { 
                        Logger.LogError(_className, MethodBase.GetCurrentMethod().Name, "Failed to remove filter from filter mappings. Filter:" + item.Key.ToString());
                    }
                }
            }
            // TryAdd fails only if an equal key is already present. The failure is logged, and the
            // result stays true only if an old filter was removed above.
            if (!_itemFilterMapping.TryAdd(Filter, NewItem))
            {
                Logger.LogError(_className, MethodBase.GetCurrentMethod().Name, "Failed to add filter to filter mappings");
            }
            else
            {
                if (filterExist)
                {
                    Logger.LogDebug(Constants.LOGLEVEL_INFO, _className, MethodBase.GetCurrentMethod().Name, "Filter updated in internal representation. Filter: " + Filter.ToString());
                }
                else
                {
                    filterUpdated = true;
                    Logger.LogDebug(Constants.LOGLEVEL_INFO, _className, MethodBase.GetCurrentMethod().Name, "Filter added to internal representation. Filter: " + Filter.ToString());
                }
            }

            // True for an added or replaced filter. False when the filter was already configured,
            // or when a brand-new filter could not be added.
            return filterUpdated;
        }


        /// <summary>
        /// ConfigurationChanged event listener.
        /// </summary>
        /// <param name="message">Carries the Item config items with all configuration.</param>
        /// <param name="sender"></param>
        /// <param name="related"></param>
        /// <returns></returns>
        private object ConfigurationChanged(VideoOS.Platform.Messaging.Message message, FQID sender, FQID related)
        {
            // Only indications about BACnet object or property items cause a rebuild; other
            // configuration changes and null messages return at once.
            if (message != null && message.RelatedFQID != null && ((message.RelatedFQID.Kind == BACnetDefinition.BACnetObjectKind) || (message.RelatedFQID.Kind == BACnetDefinition.BACnetPropertyKind)))
            {
                // Serializes rebuilds between the initial call from Run and indications delivered
                // by the platform. It also orders the clear in Run against them, so one
                // reconciliation never interleaves with another.
                lock (_configurationChangedLock)
                {
                    bool mappingChanges = false;

                    // Maps each BACnet object item to its child property items, which carry the
                    // per-property filter settings.
                    Dictionary<Item, List<Item>> ActiveItemMappings = new Dictionary<Item, List<Item>>();
                    // Every object item of the plugin is read fresh on each indication, whichever
                    // item changed, so each call is a full rebuild.
                    List<Item> configItems = Configuration.Instance.GetItemConfigurations(BACnetDefinition.BACnetPluginId, null, BACnetDefinition.BACnetObjectKind);

                    if (configItems != null && configItems.Count > 0)
                    {
                        foreach (Item bacnetObject in configItems)
                        {
                            ActiveItemMappings.Add(bacnetObject, bacnetObject.GetChildren());
                        }
                    }

                    // Collects every filter the current configuration asks for. The sweep below
                    // uses it to decide which mappings to drop.
                    List<ValueEventFilter> filters = new List<ValueEventFilter>();
                    //for each active mapping, create correct type of fitlers and check if the filter are added and stuff
                    foreach (KeyValuePair<Item, List<Item>> ObjectMapping in ActiveItemMappings)
                    {
                        Item bacnetObjectItem = ObjectMapping.Key;
                        int DeviceInstanceNumber;
                        int ObjectInstanceNumber;

                        bool useObjectCov = false;
                        bool useConfNotifications = false;
                        bool useObjectPolling = false;

                        // An object needs device ID, object ID and object type, and both IDs must
                        // parse as int. Otherwise its properties are skipped, and their earlier
                        // filters are later removed by the sweep because they are not in filters.
                        if (bacnetObjectItem.Properties.ContainsKey(Constants.OBJPROP_DEVICEID) && bacnetObjectItem.Properties.ContainsKey(Constants.OBJPROP_OBJECTID) && bacnetObjectItem.Properties.ContainsKey(Constants.OBJPROP_OBJECTTYPE) && int.TryParse(bacnetObjectItem.Properties[Constants.OBJPROP_DEVICEID], out DeviceInstanceNumber) && int.TryParse(bacnetObjectItem.Properties[Constants.OBJPROP_OBJECTID], out ObjectInstanceNumber))
                        {
                            string ObjectTypeName = bacnetObjectItem.Properties[Constants.OBJPROP_OBJECTTYPE];
                            // All three flags start false and stay false when absent;
                            // bool.TryParse also writes false for an unparsable value.
                            if (bacnetObjectItem.Properties.ContainsKey(Constants.OBJPROP_USE_OBJECT_COV)) { bool.TryParse(bacnetObjectItem.Properties[Constants.OBJPROP_USE_OBJECT_COV], out useObjectCov); }
                            if (bacnetObjectItem.Properties.ContainsKey(Constants.OBJPROP_USE_CONF_NOTIFICATIONS)) { bool.TryParse(bacnetObjectItem.Properties[Constants.OBJPROP_USE_CONF_NOTIFICATIONS], out useConfNotifications); }
                            if (bacnetObjectItem.Properties.ContainsKey(Constants.OBJPROP_USE_OBJECTPOLLING)) { bool.TryParse(bacnetObjectItem.Properties[Constants.OBJPROP_USE_OBJECTPOLLING], out useObjectPolling); }

                            Logger.LogDebug(Constants.LOGLEVEL_DEBUG, _className, MethodBase.GetCurrentMethod().Name, "Object Item [" + bacnetObjectItem.Name + "]. Device(" + DeviceInstanceNumber + ") Name:'" + (bacnetObjectItem.Properties.ContainsKey(Constants.OBJPROP_DEVICENAME) ? bacnetObjectItem.Properties[Constants.OBJPROP_DEVICENAME] : "'Unknown device name'") + "', Object(" + ObjectInstanceNumber + " | " + ObjectTypeName + ") name: '" + (bacnetObjectItem.Properties.ContainsKey(Constants.OBJPROP_OBJECTNAME) ? bacnetObjectItem.Properties[Constants.OBJPROP_OBJECTNAME] : "'Unknown object name'") + "'");
                            // The per-object settings parsed above apply to every filter built for
                            // this object's properties.
                            foreach (Item propertyItem in ObjectMapping.Value)
                            {
                                // A failure in one property is logged and the loop continues with
                                // the next. Filters already added to the list for that property
                                // stay in it.
                                try
                                {
                                    ValueEventFilter newVEF = null;


                                    // The dictionary indexer throws when the property name key is
                                    // missing, and the catch below then skips that property.
                                    string PropertyName = propertyItem.Properties[Constants.PROPPROP_PROPERTYNAME].ToString();

                                    bool valueChangedChecked = false;
                                    // The four checks are independent, so one property can yield
                                    // up to four filters, one per filter type. ValueChanged needs
                                    // only its flag and passes null for both match arguments.
                                    if (propertyItem.Properties.ContainsKey(Constants.PROPPROP_VALUECHANGEEVENT) && bool.TryParse(propertyItem.Properties[Constants.PROPPROP_VALUECHANGEEVENT], out valueChangedChecked))
                                    {
                                        if (valueChangedChecked)
                                        {
                                            // The filter is added to the list before UpdateFilter,
                                            // so it counts as wanted even when UpdateFilter finds
                                            // it unchanged and returns false.
                                            filters.Add(newVEF = new ValueEventFilter(DeviceInstanceNumber, ObjectInstanceNumber, ObjectTypeName, PropertyName, useObjectCov, useConfNotifications, useObjectPolling, _covLifetime, ValueEventFilter.FilterTypeEnum.ValueChanged, null, null));
                                            if (UpdateFilter(newVEF, propertyItem))
                                            {
                                                //if a filter is added the server objects must be updated
                                                mappingChanges = true;
                                            }
                                        }
                                    }

                                    bool valueMatchAChecked = false;
                                    // Match A needs its flag plus both the selected value and the
                                    // text field keys; these become the last two constructor
                                    // arguments.
                                    if (propertyItem.Properties.ContainsKey(Constants.PROPPROP_VALUEMATCHACHECKED) && bool.TryParse(propertyItem.Properties[Constants.PROPPROP_VALUEMATCHACHECKED], out valueMatchAChecked))
                                    {
                                        if (valueMatchAChecked && propertyItem.Properties.ContainsKey(Constants.PROPPROP_VALUEMATCHASELECTEDVALUE) && propertyItem.Properties.ContainsKey(Constants.PROPPROP_VALUEMATCHATEXTFIELD))
                                        {
                                            filters.Add(newVEF = new ValueEventFilter(DeviceInstanceNumber, ObjectInstanceNumber, ObjectTypeName, PropertyName, useObjectCov, useConfNotifications, useObjectPolling, _covLifetime, ValueEventFilter.FilterTypeEnum.ValueMatchA, propertyItem.Properties[Constants.PROPPROP_VALUEMATCHASELECTEDVALUE], propertyItem.Properties[Constants.PROPPROP_VALUEMATCHATEXTFIELD]));
                                            if (UpdateFilter(newVEF, propertyItem))
                                            {
                                                //if a filter is added the server objects must be updated
                                                mappingChanges = true;
                                            }
                                        }
                                    }

                                    bool valueMatchBChecked = false;
                                    // Match B follows the same rule as Match A, with its own three
                                    // keys.
                                    if (propertyItem.Properties.ContainsKey(Constants.PROPPROP_VALUEMATCHBCHECKED) && bool.TryParse(propertyItem.Properties[Constants.PROPPROP_VALUEMATCHBCHECKED], out valueMatchBChecked))
                                    {
                                        if (valueMatchBChecked && propertyItem.Properties.ContainsKey(Constants.PROPPROP_VALUEMATCHBSELECTEDVALUE) && propertyItem.Properties.ContainsKey(Constants.PROPPROP_VALUEMATCHBTEXTFIELD))
                                        {
                                            filters.Add(newVEF = new ValueEventFilter(DeviceInstanceNumber, ObjectInstanceNumber, ObjectTypeName, PropertyName, useObjectCov, useConfNotifications, useObjectPolling, _covLifetime, ValueEventFilter.FilterTypeEnum.ValueMatchB, propertyItem.Properties[Constants.PROPPROP_VALUEMATCHBSELECTEDVALUE], propertyItem.Properties[Constants.PROPPROP_VALUEMATCHBTEXTFIELD]));
                                            if (UpdateFilter(newVEF, propertyItem))
                                            {
                                                //if a filter is added the server objects must be updated
                                                mappingChanges = true;
                                            }
                                        }
                                    }

                                    bool valueMatchCChecked = false;
                                    // Match C follows the same rule as Match A, with its own three
                                    // keys.
                                    if (propertyItem.Properties.ContainsKey(Constants.PROPPROP_VALUEMATCHCCHECKED) && bool.TryParse(propertyItem.Properties[Constants.PROPPROP_VALUEMATCHCCHECKED], out valueMatchCChecked))
                                    {
                                        if (valueMatchCChecked && propertyItem.Properties.ContainsKey(Constants.PROPPROP_VALUEMATCHCSELECTEDVALUE) && propertyItem.Properties.ContainsKey(Constants.PROPPROP_VALUEMATCHCTEXTFIELD))
                                        {
                                            filters.Add(newVEF = new ValueEventFilter(DeviceInstanceNumber, ObjectInstanceNumber, ObjectTypeName, PropertyName, useObjectCov, useConfNotifications, useObjectPolling, _covLifetime, ValueEventFilter.FilterTypeEnum.ValueMatchC, propertyItem.Properties[Constants.PROPPROP_VALUEMATCHCSELECTEDVALUE], propertyItem.Properties[Constants.PROPPROP_VALUEMATCHCTEXTFIELD]));
                                            if (UpdateFilter(newVEF, propertyItem))
                                            {
                                                //if a filter is added the server objects must be updated
                                                mappingChanges = true;
                                            }
                                        }
                                    }

                                    // Debug summary of the property and its raw checkbox settings;
                                    // "[null]" marks keys that are absent.
                                    Logger.LogDebug(Constants.LOGLEVEL_DEBUG, _className, MethodBase.GetCurrentMethod().Name, "     Property Item [" + propertyItem.Name + "]. " +
                                                                                                                                "Property Name:" + PropertyName + 
                                                                                                                                ", Property Type:" + (propertyItem.Properties.ContainsKey(Constants.PROPPROP_PROPERTYTYPE) ? propertyItem.Properties[Constants.PROPPROP_PROPERTYTYPE] : "[null]") + 
                                                                                                                                ". Value Channged Event Filter: " + (propertyItem.Properties.ContainsKey(Constants.PROPPROP_VALUECHANGEEVENT) ? propertyItem.Properties[Constants.PROPPROP_VALUECHANGEEVENT] : "[null]") + 
                                                                                                                                ", Value Match A Event Filter:" + (propertyItem.Properties.ContainsKey(Constants.PROPPROP_VALUEMATCHACHECKED) ? propertyItem.Properties[Constants.PROPPROP_VALUEMATCHACHECKED] : "[null]") +
                                                                                                                                ", Value Match B Event Filter:" + (propertyItem.Properties.ContainsKey(Constants.PROPPROP_VALUEMATCHBCHECKED) ? propertyItem.Properties[Constants.PROPPROP_VALUEMATCHBCHECKED] : "[null]") +
                                                                                                                                ", Value Match B Event Filter:" + (propertyItem.Properties.ContainsKey(Constants.PROPPROP_VALUEMATCHCCHECKED) ? propertyItem.Properties[Constants.PROPPROP_VALUEMATCHCCHECKED] : "[null]"));
                                }
                                catch (Exception e)
                                {
                                    // Logs the property item's name with the full exception text.
                                    Logger.LogError(_className, MethodBase.GetCurrentMethod().Name, "Failed to add mapping for object(" + propertyItem.Name + "):" + e.ToString());
                                }
                            }
                        }
                        else
                        {
                            // Logged once per object that lacks or fails to parse its identifying
                            // properties.
                            Logger.LogError(_className, MethodBase.GetCurrentMethod().Name, "Unable to parse Item Properties for BACnet object item. Item name:" + bacnetObjectItem.Name);
                        }
                    }

                    //Remove filter that does not exist, getcopy that can be iterated and to avoid changes to the collection during enumeration
                    foreach (var mapping in _itemFilterMapping)
                    {
                        // A mapping is dropped when no wanted filter is Equal to it. For example,
                        // unchecking Match B leaves that filter out of filters, so it is removed
                        // here and mappingChanges becomes true.
                        if (filters.FindAll(f => ValueEventFilter.Equals(mapping.Key, f)).Count == 0)
                        {
                            Item ItemOut;
                            if (_itemFilterMapping.TryRemove(mapping.Key, out ItemOut))
                            {
                                Logger.LogDebug(Constants.LOGLEVEL_INFO, _className, MethodBase.GetCurrentMethod().Name, "Filter removed from internal representation. Filter: " + mapping.Key.ToString());
                                mappingChanges = true;//mark that changes happend
                            }
                            else
                            {
                                // Logged when the key is already gone by the time TryRemove runs.
                                Logger.LogError(_className, MethodBase.GetCurrentMethod().Name, "Failed to remove Filter from internal representation");
                            }
                        }
                    }
                    //after done changes update the Wrapper
                    if (mappingChanges && _bacnetWrapper != null)
                    {
                        // The wrapper receives the complete current list, not a delta, and only
                        // when something was added, replaced or removed and a wrapper exists.
                        try
                        {
                            // The write lock is held while the snapshot is copied and assigned,
                            // and the finally releases it even if the assignment throws.
                            _bacnetServerObjectsLock.EnterWriteLock();
                            List<ValueEventFilter> VEFList = new List<ValueEventFilter>();
                            // Keys are copied into a new list, so the wrapper holds its own list
                            // rather than the live dictionary.
                            VEFList.AddRange(_itemFilterMapping.Keys);
                            //Properties may have changed have changed, some has been added some has been removed and may have had their filter values changed
                            _bacnetWrapper.ValueEventFilters = VEFList;
                        }
                        finally { _bacnetServerObjectsLock.ExitWriteLock(); }
                    }
                }
            }
            // The messaging receiver's return value is always null here.
            return null;
        }

        /// <summary>
        /// Guards whole rebuilds in ConfigurationChanged and the clear in Run.
        /// </summary>
        private object _configurationChangedLock = new object();

        /// <summary>
        /// Starts at the constant default and is overwritten by Run with the parsed setting.
        /// Filters built before that carry the default.
        /// </summary>
        private volatile int _covLifetime = Constants.ClientSettingDefaultCOVLifetime;

        /// <summary>
        /// Taken for writing around each assignment of ValueEventFilters on the wrapper.
        /// </summary>
        private System.Threading.ReaderWriterLockSlim _bacnetServerObjectsLock = new System.Threading.ReaderWriterLockSlim();
        /// <summary>
        /// Keys are the filters currently in force, and values are the property items used as event
        /// sources. UpdateFilter and the sweep change it under _configurationChangedLock, while the
        /// trigger handler reads it without a lock, which the concurrent dictionary permits.
        /// </summary>
        private ConcurrentDictionary<ValueEventFilter, Item> _itemFilterMapping = new ConcurrentDictionary<ValueEventFilter, Item>();
    }
}
