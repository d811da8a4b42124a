/*
 * Holds the plugin's shared names and defaults: the log source name and priorities, option keys
 * with default client and server settings, the event group and four event types raised for BACnet
 * properties, filter choice lists, and the keys under which object and property settings are
 * stored. Nearly everything is static, so callers read members directly; the singleton Instance
 * carries no state of its own. The event types are built from the group and Guids declared above
 * them when the class is first used, so their declaration order matters.
 */
using System;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;

namespace VideoOS.CustomDevelopment.BACnetPlugin.Common
{
    public class Constants
    {
        #region Variable Declaration

        /// <summary>
        /// Passed as the log source by Logger.WriteLogEntry, both to the platform log and in each
        /// line of the fallback file.
        /// </summary>
        public const string Log_Name = "BACnet";

        /// <summary>
        /// Log priorities for Logger.LogDebug; they equal LogLevel.iLevels.
        /// </summary>
        internal const int LOGLEVEL_INFO = (int)LogLevel.iLevels.LOG_INFO;
        internal const int LOGLEVEL_DEBUG = (int)LogLevel.iLevels.LOG_DEBUG;

        /// <summary>
        /// Option keys as the options dialog saves them.
        /// </summary>
        internal const string ClientSetting_Enabled = "Enabled";
        /// <summary>
        /// Each key pairs with the ClientSettingDefault value of the same setting below;
        /// ClientSettingDefaultMaxSegmentsAccepted has no key among these.
        /// </summary>
        internal const string ClientSetting_ApduTimeout = "ApduTimeout";
        internal const string ClientSetting_MaxRetries = "MaxRetries";
        internal const string ClientSetting_ClientTsmPoolSize = "ClientTsmPoolSize";
        internal const string ClientSetting_MaxApduLength = "MaxApduLength";
        internal const string ClientSetting_Segmentation = "Segmentation";
        internal const string ClientSetting_WindowSize = "WindowSize";
        internal const string ClientSetting_SegmentTimeout = "SegmentTimeout";
        internal const string ClientSetting_PollTimerInterval = "PollTimerInterval";
        internal const string ClientSetting_CovLifetime = "CovLifetime";
        internal const string ClientSetting_WhoIsInterval = "WhoIsInterval";

        /// <summary>
        /// These defaults are static fields rather than constants, so they are read at run time and
        /// can be assigned; nothing shown here changes them.
        /// </summary>
        internal static bool ClientSettingDefaultEnabled = true;
        internal static int ClientSettingDefaultWhoIsInterval = 3600;
        internal static int ClientSettingDefaultPollTimerInterval = 3;
        internal static int ClientSettingDefaultCOVLifetime = 3600;
        internal static int ClientSettingDefaultClientTsmPoolSize = 150;
        internal static string ClientSettingDefaultSegmentation = "Both";
        internal static byte ClientSettingDefaultWindowSize = 16;
        internal static ushort ClientSettingDefaultMaxSegmentsAccepted = 32;
        internal static int ClientSettingDefaultSegmentTimeout = 5;
        internal static int ClientSettingDefaultApduTimeout = 6;
        internal static int ClientSettingDefaultMaxRetries = 3;
        /// <summary>
        /// 1476 is the largest APDU length BACnet defines, the size used over BACnet/IP.
        /// </summary>
        internal static int ClientSettingDefaultMaxApduLength = 1476;

        internal static bool ServerSettingDefaultEnabled = true;
        internal static int ServerSettingDefaultInstanceNumber = 1234;

        /// <summary>
        /// The group and event types below carry these Guids as their IDs.
        /// </summary>
        internal static Guid PropertyBACnetEventsGroupId = new Guid("020E423D-C1F3-49F8-95C5-1DF6E7468F3D");

        internal static Guid PropertyValueChangedEventId = new Guid("E55230DB-2BB9-4CBD-9143-2241B140904A");
        internal static Guid PropertyValueMatchAEventId = new Guid("7E113468-4B01-4CDD-982F-F9F556789883");
        internal static Guid PropertyValueMatchBEventId = new Guid("008D9888-B386-43B1-9A51-E34C54B46E1A");
        internal static Guid PropertyValueMatchCEventId = new Guid("44051DA6-A65F-41D4-8D5F-4B1E88D4AB0B");

        internal static string PropertyBACnetEventsGroupName = "BACnet Events";

        internal static string PropertyValueChangedEventMessage = "Value Changed";
        internal static string PropertyValueMatchAEventMessage = "Value Match A";
        internal static string PropertyValueMatchBEventMessage = "Value Match B";
        internal static string PropertyValueMatchCEventMessage = "Value Match C";

        /// <summary>
        /// Choice lists for match filters: four comparisons for numbers, two states for booleans
        /// and six string tests; only numericFilter is internal rather than public.
        /// </summary>
        internal static string[] numericFilter = { "<", "=", ">", "!=" };
        public static string[] booleanFilter = { "Is True", "Is False" };
        public static string[] stringFilter = {"Starts with", "Ends with", "Contains", "Equal to","Substring of", "Not Equal To"};

        /// <summary>
        /// Static initializers run in textual order, so this group and its Guid must stay above the
        /// event types that read BACnetEventGroup.ID; declared below them, the field would still be
        /// null there and type initialization would throw.
        /// </summary>
        public static readonly EventGroup BACnetEventGroup = new EventGroup
        {
            ID = PropertyBACnetEventsGroupId,
            Name = PropertyBACnetEventsGroupName
        };

        /// <summary>
        /// Each of the four event types accepts BACnet property items as its only source kind and
        /// differs from the others only in ID and message.
        /// </summary>
        public static readonly EventType BACnetPropertyValueChanged = new EventType
        {
            ID = PropertyValueChangedEventId,
            GroupID = BACnetEventGroup.ID,
            DefaultSourceKind = BACnetDefinition.BACnetPropertyKind,
            SourceKinds =
                new System.Collections.Generic.List<Guid>
                {
                    BACnetDefinition.BACnetPropertyKind
                },
            Message = PropertyValueChangedEventMessage
        };

        public static readonly EventType BACnetPropertyValueMatchA = new EventType
        {
            ID = PropertyValueMatchAEventId,
            GroupID = BACnetEventGroup.ID,
            DefaultSourceKind = BACnetDefinition.BACnetPropertyKind,
            SourceKinds =
                new System.Collections.Generic.List<Guid>
                {
                    BACnetDefinition.BACnetPropertyKind
                },
            Message = PropertyValueMatchAEventMessage
        };

        public static readonly EventType BACnetPropertyValueMatchB = new EventType
        {
            ID = PropertyValueMatchBEventId,
            GroupID = BACnetEventGroup.ID,
            DefaultSourceKind = BACnetDefinition.BACnetPropertyKind,
            SourceKinds =
                new System.Collections.Generic.List<Guid>
                {
                    BACnetDefinition.BACnetPropertyKind
                },
            Message = PropertyValueMatchBEventMessage
        };

        public static readonly EventType BACnetPropertyValueMatchC = new EventType
        {
            ID = PropertyValueMatchCEventId,
            GroupID = BACnetEventGroup.ID,
            DefaultSourceKind = BACnetDefinition.BACnetPropertyKind,
            SourceKinds =
                new System.Collections.Generic.List<Guid>
                {
                    BACnetDefinition.BACnetPropertyKind
                },
            Message = PropertyValueMatchCEventMessage
        };

        internal static string OBJPROP_USE_OBJECT_COV = "UseCOV";
        internal static string OBJPROP_USE_OBJECTPOLLING = "UseObjectPolling";
        internal static string OBJPROP_USE_CONF_NOTIFICATIONS = "UseConfNotifications";

        internal static string OBJPROP_DEVICENAME = "DeviceName";
        internal static string OBJPROP_DEVICEID = "DeviceId";
        internal static string OBJPROP_OBJECTNAME = "ObjectName";
        internal static string OBJPROP_OBJECTID = "ObjectId";
        internal static string OBJPROP_OBJECTTYPE = "ObjectType";
        internal static string OBJPROP_PROPERTIESXML = "PropertiesXml";
        /// <summary>
        /// Holds the same string as OBJPROP_USE_OBJECTPOLLING, so both names refer to one stored
        /// setting.
        /// </summary>
        internal static string OBJPROP_PROP_USE_POLLING = "UseObjectPolling";

        /// <summary>
        /// Per-property keys: the A, B and C sets each have a checked flag, a selected value and a
        /// text field, one set for each Value Match event type.
        /// </summary>
        internal static string PROPPROP_VALUECHANGEEVENT = "ValueChangedEvent";
        internal static string PROPPROP_VALUEMATCHACHECKED = "ValueMatchAChecked";
        internal static string PROPPROP_VALUEMATCHBCHECKED = "ValueMatchBChecked";
        internal static string PROPPROP_VALUEMATCHCCHECKED = "ValueMatchCChecked";
        internal static string PROPPROP_VALUEMATCHASELECTEDVALUE = "ValueMatchASelectedValue";
        internal static string PROPPROP_VALUEMATCHBSELECTEDVALUE = "ValueMatchBSelectedValue";
        internal static string PROPPROP_VALUEMATCHCSELECTEDVALUE = "ValueMatchCSelectedValue";
        internal static string PROPPROP_VALUEMATCHATEXTFIELD = "ValueMatchATextField";
        internal static string PROPPROP_VALUEMATCHBTEXTFIELD = "ValueMatchBTextField";
        internal static string PROPPROP_VALUEMATCHCTEXTFIELD = "ValueMatchCTextField";
        internal static string PROPPROP_PROPERTYTYPE = "PropertyType";
        internal static string PROPPROP_PROPERTYNAME = "PropertyName";
        #endregion

        #region Singleton

        private static object syncRoot = new Object();
        /// <summary>
        /// volatile keeps another thread from seeing the reference before the constructor has
        /// finished.
        /// </summary>
        private static volatile Constants instance;

        /// <summary>
        /// Private, so Instance is the only way to obtain an object.
        /// </summary>
        private Constants() { }

        public static Constants Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the object exists,
                // and the inner test stops two threads that both saw null from each creating one.
                if (instance == null)
				{
					lock (syncRoot) {
                		if (instance == null)
							instance = new Constants();
						}
				}

                return instance;
            }
        }

        #endregion
    }
}
