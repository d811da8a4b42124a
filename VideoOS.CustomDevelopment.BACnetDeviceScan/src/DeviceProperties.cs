/*
 * Maps a BACnet object type and property id to the .NET type and multi-value flags expected for
 * that property, so a value read from a device can be given a type. A static table, built once in
 * the static constructor, holds the standard descriptions. Other instances of the same dictionary
 * class hold per-device additions written through Set. The static Get tries the device entries,
 * then the standard table, then a fixed fallback for the identifier, name and type. Every
 * GetPropertyType overload ends in the four-argument one, which calls that Get and then applies
 * the array-index rules. GetRequired walks one table's list for an object type and collects the
 * ids of entries marked required.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TeldeTor.Types;

namespace VideoOS.CustomDevelopment.BACnetDeviceScan
{
        	/// <summary>
        	/// Reference table of property descriptions, keyed by object type and then by property
        	/// id. The standard table lives in a static field; each device may keep its own
        	/// instance of the same class holding only its overriding entries.
        	/// </summary>
        	public sealed class DeviceProperties : Dictionary<ObjectType, PropertyList>
	{
		/// <summary>
		/// Assigned once, at the end of the static constructor. The static lookups below read it
		/// without a null check, which holds because the static constructor always finishes before
		/// any static member runs.
		/// </summary>
		private static DeviceProperties stdProperties;


		/// <summary>
		/// A new instance starts empty and holds no standard entries. It serves only as a device
		/// override table, so lookups that need the standard data must go through the static Get
		/// with the instance passed as device. Passing an empty instance gives exactly the same
		/// results as passing null, because its own Get always misses and the lookup moves on to
		/// the standard table.
		/// </summary>
		public DeviceProperties()
		{
		}

		/// <summary>
		/// Adds or replaces one property description for an object type. An existing entry with the
		/// same property id is overwritten, not rejected. An unknown object type gets a new list
		/// holding just this entry. Nothing here locks, so callers sharing an instance across
		/// threads must serialise calls themselves.
		/// </summary>
		public void Set(ObjectType objectType, PropertyInfo info)
		{
			// The key is taken from the entry itself, so an entry can never be filed under an id
			// other than the one it reports. Two entries with the same PropertyId for one object
			// type therefore land in the same slot, and the later Set wins.
			PropertyId propertyId = info.PropertyId;
			// The object type picks the inner list that receives the entry. Entries for
			// AnalogInput and AnalogOutput live in separate lists, so overriding PresentValue for
			// one kind leaves the other kind's description untouched, both in this instance and in
			// the standard table.
			if (ContainsKey(objectType))
			{
				// Writing through the indexer replaces any earlier entry for this id instead of
				// throwing on a duplicate.
				PropertyList list = this[objectType];
				// Only this one slot in the type's list changes. Other property ids already set
				// for the same object type stay as they were, so a device can build its overrides
				// one property at a time.
				list[propertyId] = info;
			}
			else
			{
				// The first Set for an object type creates its list here. Example: on an empty
				// instance, Set(AnalogInput, an entry for PresentValue) adds a list with one
				// entry. A later Set(AnalogInput, an entry for Units) takes the branch above and
				// grows that list to two. Add cannot meet a duplicate key here, because
				// ContainsKey has just returned false, unless another thread adds the same type in
				// between.
				Add(objectType, new PropertyList { { propertyId, info } });
			}
		}

		/// <summary>
		/// Looks only in this instance, with no fallback to the standard table. On a miss, info is
		/// PropertyInfo.Unknown and the result is false, so callers can test either one.
		/// </summary>
		public bool Get(ObjectType objectType, PropertyId propertyId, out PropertyInfo info)
		{
			// The lookup has two levels. The object type selects an inner list, then the property
			// id selects one entry within it. Both levels must hit for a true result.
			if (ContainsKey(objectType))
			{
				// Read only after ContainsKey has confirmed the key, so this indexer read cannot
				// throw for a missing key.
				PropertyList list = this[objectType];
				// A type whose list lacks this id, or whose list is empty, falls through to the
				// miss path below, just as an unknown type does.
				if (list.ContainsKey(propertyId))
				{
					// The stored entry is handed back as it is, so the caller sees exactly what
					// Set or the static constructor put there, flags included.
					info = list[propertyId];
					// True means the entry came from this very instance. This is how the static
					// Get tells a device hit from a case that must fall through to the standard
					// table.
					return true;
				}
			}

			// Covers both misses, an unknown object type and an unknown property, so callers
			// cannot tell them apart.
			info = PropertyInfo.Unknown;
			// The false result is what moves the static Get on to its next step. The out value is
			// still assigned, because C# requires every return path to set it.
			return false;
		}

		/// <summary>
		/// Standard-table lookup with no device overrides.
		/// </summary>
		public static PropertyInfo Get(ObjectType objectType, PropertyId propertyId)
		{
			// Passing null as the device makes the three-step Get skip its first step, so the
			// answer comes from the standard table or the fixed fallback. Example:
			// Get(AnalogInput, PresentValue) returns the standard float entry. Get(AnalogInput,
			// PriorityArray) misses the table, has no fallback case and returns
			// PropertyInfo.Unknown.
			return Get(objectType, propertyId, null);
		}

		/// <summary>
		/// Resolves a property description in three steps. First the device's own entries, so a
		/// device can redefine or add properties. Then the standard table. Last, a built-in
		/// fallback for the three properties every object carries. A null device skips the first
		/// step. The result is PropertyInfo.Unknown when all three miss, never null.
		/// </summary>
		public static PropertyInfo Get(ObjectType objectType, PropertyId propertyId, DeviceProperties device)
		{
			// Shared by both lookups below. Each Get call assigns it, so the value used after a
			// true result is the one that call found.
			PropertyInfo info;
			// Device entries win over the standard table. A device entry for AnalogInput
			// PresentValue typed as double hides the standard float entry for that device only.
			if (device != null && device.Get(objectType, propertyId, out info))
			{
				// Returns whatever the device stored, flags included. An override can therefore
				// also turn a scalar into an array or list for that device, and GetPropertyType
				// will follow it.
				return info;
			}
			// Reached for object types or properties the device does not override, including
			// object types the standard table lacks entirely.
			if (stdProperties.Get(objectType, propertyId, out info))
			{
				// Standard entries apply to every device that has no override for this pair. This
				// read takes no lock. The class never writes to the standard table once the static
				// constructor has published it, and the field is private and never returned.
				return info;
			}

			// The fallback keeps objects of types missing from the table, such as proprietary
			// ones, identifiable by id, name and type. Any other property of such an object stays
			// unknown.
			Type type;
			// Only the property id is checked here; the object type plays no part. Any object type
			// missing from both tables therefore gets the same three entries. Every standard list
			// already holds these ids, so for a listed type this switch is reached only for other
			// ids.
			switch (propertyId)
			{
				// Example: Get(a type absent from both tables, ObjectId, null) misses the device
				// step and the standard step and lands here. It yields an entry typed ObjectId,
				// the same type every standard list uses for this id.
				case PropertyId.ObjectId:
					// Building a fresh entry with this type means callers handle identifiers of
					// unknown object types exactly as they handle those of known ones.
					type = typeof(ObjectId);
					break;

				// Object names resolve to CharString, as in the standard lists, so code that reads
				// names works for known and unknown object types alike.
				case PropertyId.ObjectName:
					type = typeof(CharString);
					break;

				// The object type property takes the ObjectType enumeration as its value type,
				// matching the first three entries of every standard list.
				case PropertyId.ObjectType:
					type = typeof(ObjectType);
					break;

				default:
					// Every other id of an unlisted object type ends here. Example: PresentValue
					// of a type absent from both tables gives PropertyInfo.Unknown, and
					// GetPropertyType then returns null for it at every index except 0.
					return PropertyInfo.Unknown;
			}
			// The fallback entry is built with no flags, so it is treated as a scalar, not an
			// array or list.
			return new PropertyInfo(propertyId, type);
		}

		/// <summary>
		/// Works out the value type to expect when reading a property at a given array index.
		/// Returns null when the property is unknown, or when an index is used on a property that
		/// is not an array or list. Index 0 is checked before any lookup, so it yields uint even
		/// for properties that are unknown or scalar.
		/// </summary>
		public static Type GetPropertyType(ObjectType objType, PropertyId propId, ArrayIndex arrIndex, DeviceProperties device)
		{
			// Index 0 of a BACnet array is its element count, an unsigned integer, whatever the
			// element type.
			if (arrIndex == 0)
				return typeof(uint);

			// Honours device overrides through the three-step lookup, so the same id can map to
			// different types on different devices.
			var prop = Get(objType, propId, device);
			// Get never returns null, so IsUnknown is the only miss test needed. Index 0 has
			// already returned above, so an unknown property read at any other index, or at None,
			// yields null here.
			if (prop.IsUnknown)
				return null;
			// Any bit shared with ArrayOfLists marks the entry as multi-valued. Reading the whole
			// value gives a sequence of the element type. Reading one index gives a single
			// element.
			if ((prop.Flags & PropertyFlags.ArrayOfLists) != 0)
			{
				// For AnalogOutput PriorityArray: index All gives
				// IEnumerable<PriorityValue<float>>, index 3 gives PriorityValue<float>, and index
				// 0 has already returned uint.
				if (arrIndex == ArrayIndex.None)
					return typeof(IEnumerable<>).MakeGenericType(prop.Type);
			}
			else if (arrIndex != ArrayIndex.None)
				return null;
			// Reached both for a scalar read at All and for a single element of an array or list.
			return prop.Type;
		}

		/// <summary>
		/// Same as the full overload, without device overrides.
		/// </summary>
		public static Type GetPropertyType(ObjectType objType, PropertyId propId, ArrayIndex arrIndex)
		{
			// A null device limits the lookup to the standard table and the fallback. Example:
			// GetPropertyType(Device, ObjectList, 4) gives ObjectId. ObjectList is flagged Array,
			// and index 4 names a single element.
			return GetPropertyType(objType, propId, arrIndex, null);
		}

		/// <summary>
		/// Whole-value type, honouring the device's overrides.
		/// </summary>
		public static Type GetPropertyType(ObjectType objType, PropertyId propId, DeviceProperties device)
		{
			// ArrayIndex.None asks for the whole value. Example: for BinaryOutput PriorityArray
			// this gives IEnumerable<PriorityValue<BinaryPV>>, while for BinaryOutput PresentValue
			// it gives BinaryPV directly. If the device has overridden either entry, its own type
			// and flags decide instead.
			return GetPropertyType(objType, propId, ArrayIndex.None, device);
		}

		/// <summary>
		/// Whole-value type from the standard table and fallback only.
		/// </summary>
		public static Type GetPropertyType(ObjectType objType, PropertyId propId)
		{
			// Whole-value type with no device at all. Example: GetPropertyType(Device, VendorId)
			// gives ushort, and GetPropertyType(Device, ObjectList) gives IEnumerable<ObjectId>,
			// because ObjectList carries the Array flag.
			return GetPropertyType(objType, propId, ArrayIndex.None, null);
		}

		/// <summary>
		/// Required property ids for an object type in the standard table.
		/// </summary>
		public static PropertyId[] GetRequired(ObjectType objType)
		{
			// Passes the standard table, so only standard entries count and the lock is taken on
			// that shared static instance. Device overrides are never consulted by this overload.
			// An object type added only through Set on a device table yields an empty array here.
			return GetRequired(objType, stdProperties);
		}

		/// <summary>
		/// Lists the ids of the entries flagged as required in the given table. No standard
		/// fallback applies here, so a device table without an entry for the type yields an empty
		/// array. The order follows the list's enumeration order.
		/// </summary>
		public static PropertyId[] GetRequired(ObjectType objType, DeviceProperties dev)
		{
			// A null table throws here, because lock rejects null. The lock only excludes other
			// callers that lock the same instance; Set and Get take no lock.
			lock (dev)
			{
				// An unknown object type yields an empty array, never null, so callers can
				// enumerate the result directly.
				if (!dev.ContainsKey(objType)) 
					return new PropertyId[0];

				// Filled in the inner list's enumeration order and then copied out, so the caller
				// receives bare ids and never the entries themselves.
				var list = new List<PropertyId>();
				// Each entry is visited once. Its key becomes a result element, and its value
				// supplies the Required test.
				foreach (var pair in dev[objType])
				{
					// Entries not marked Required are skipped. An inner list with no required
					// entries gives an empty array, the same result as an unknown object type.
					if (pair.Value.Required)
						list.Add(pair.Key);
				}
				// A fresh array on each call, so callers may change it without touching the table.
				return list.ToArray();
			}
		}





        /// <summary>
        /// Builds the standard table of per-object-type properties. Each entry gives the property
        /// id, its value type and, when present, flags. Optional marks a property an object need
        /// not have. Array and List mark multi-valued properties, and the type given is then the
        /// element type. Each object type may be added only once, because Dictionary.Add throws on
        /// a duplicate key, and such a throw would fail type initialisation of the whole class.
        /// </summary>
        static DeviceProperties()
        {
            // Filled as a local and published only at the end, so the static field never refers to
            // a partly built table.
            var dev = new DeviceProperties();

            // Every list starts with the identifier, name and type entries, matching the three ids
            // the lookup fallback also covers.
            dev.Add(ObjectType.AccessCredential, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.GlobalId,               typeof(uint) },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.Reliability,                    typeof(Reliability) },
		{ PropertyId.CredentialStatus,               typeof(BinaryPV) },
		{ PropertyId.ReasonForDisable,               typeof(AccessCredentialDisableReason), PropertyFlags.List },
		{ PropertyId.ActivationTime,                 typeof(DateTime) },
		{ PropertyId.ExpiryTime,                 typeof(DateTime) },
		{ PropertyId.CredentialDisable,              typeof(AccessCredentialDisable) },
		{ PropertyId.DaysRemaining,                  typeof(int), PropertyFlags.Optional },
		{ PropertyId.UsesRemaining,                  typeof(int), PropertyFlags.Optional },
		{ PropertyId.AbsenteeLimit,                  typeof(uint), PropertyFlags.Optional },
		{ PropertyId.BelongsTo,                      typeof(DeviceObjectRef), PropertyFlags.Optional },
		{ PropertyId.LastAccessPoint,                typeof(DeviceObjectRef), PropertyFlags.Optional },
		{ PropertyId.LastAccessEvent,                typeof(AccessEvent), PropertyFlags.Optional },
		{ PropertyId.LastUseTime,                    typeof(DateTime), PropertyFlags.Optional },
		{ PropertyId.TraceFlag,                      typeof(bool), PropertyFlags.Optional },
		{ PropertyId.ExtendedTimeEnable,             typeof(bool), PropertyFlags.Optional },
		{ PropertyId.MasterExemption,                typeof(bool), PropertyFlags.Optional },
		{ PropertyId.PassbackExemption,              typeof(bool), PropertyFlags.Optional },
		{ PropertyId.OccupancyExemption,             typeof(bool), PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Access door entries. PriorityArray is flagged Array with element type
            // PriorityValue<DoorValue>. So GetPropertyType(AccessDoor, PriorityArray, 5) gives
            // PriorityValue<DoorValue>, the whole value gives
            // IEnumerable<PriorityValue<DoorValue>>, and index 0 gives uint. PresentValue and
            // RelinquishDefault carry no flags, so reading either at index 2 gives null.
            // DoorMembers combines Array with Optional through bitwise OR, so the multi-value test
            // still sees the Array bit.
            dev.Add(ObjectType.AccessDoor, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.PresentValue,                   typeof(DoorValue) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState) },
		{ PropertyId.Reliability,                    typeof(Reliability) },
		{ PropertyId.OutOfService,                   typeof(bool) },
		{ PropertyId.PriorityArray,                  typeof(PriorityValue<DoorValue>), PropertyFlags.Array },
		{ PropertyId.RelinquishDefault,              typeof(DoorValue) },
		{ PropertyId.DoorStatus,                     typeof(DoorStatus), PropertyFlags.Optional },
		{ PropertyId.LockStatus,                     typeof(LockStatus), PropertyFlags.Optional },
		{ PropertyId.SecuredStatus,                  typeof(DoorSecuredStatus), PropertyFlags.Optional },
		{ PropertyId.DoorMembers,                    typeof(DeviceObjectRef), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.DoorPulseTime,                  typeof(uint) },
		{ PropertyId.DoorExtendedPulseTime,          typeof(uint) },
		{ PropertyId.DoorUnlockDelayTime,            typeof(uint), PropertyFlags.Optional },
		{ PropertyId.DoorOpenTooLongTime,            typeof(uint) },
		{ PropertyId.DoorAlarmState,                 typeof(DoorAlarmState), PropertyFlags.Optional },
		{ PropertyId.MaskedAlarmValues,              typeof(DoorAlarmState), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.MaintenanceRequired,           typeof(Maintenance), PropertyFlags.Optional },
		{ PropertyId.TimeDelay,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.AlarmValues,                    typeof(DoorAlarmState), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.FaultValues,                    typeof(DoorAlarmState), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Access rights entries: a short list of ten with no Array or List flag. Through the
            // standard table, every index other than 0 and None therefore gives null for this
            // object type. Enable is a bool without flags, and Accompaniment is an optional device
            // object reference.
            dev.Add(ObjectType.AccessRights, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.GlobalId,               typeof(uint) },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.Reliability,                    typeof(Reliability) },
		{ PropertyId.Enable,                      typeof(bool) },
		{ PropertyId.Accompaniment,                  typeof(DeviceObjectRef), PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Access user entries. Members, MemberOf and Credentials hold DeviceObjectRef elements
            // and carry the List flag. Only Credentials has List without Optional. UserName,
            // UserExternalId and UserInfoRef are all optional CharString entries.
            dev.Add(ObjectType.AccessUser, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.GlobalId,               typeof(uint) },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.Reliability,                    typeof(Reliability) },
		{ PropertyId.UserType,                       typeof(AccessUserType) },
		{ PropertyId.UserName,                       typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.UserExternalId,         typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.UserInfoRef,       typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.Members,                        typeof(DeviceObjectRef), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.MemberOf,                       typeof(DeviceObjectRef), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.Credentials,                    typeof(DeviceObjectRef), PropertyFlags.List },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Access zone entries. Occupancy counts and limits are uint, while AdjustValue is int,
            // so it can hold a negative adjustment. EntryPoints and ExitPoints are List without
            // Optional; CredentialsInZone is List with Optional. AlarmValues reuses
            // AccessZoneOccupancyState, the type of OccupancyState, and is a List here.
            dev.Add(ObjectType.AccessZone, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.GlobalId,               typeof(uint) },
		{ PropertyId.OccupancyState,                 typeof(AccessZoneOccupancyState) },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState) },
		{ PropertyId.Reliability,                    typeof(Reliability) },
		{ PropertyId.OutOfService,                   typeof(bool) },
		{ PropertyId.OccupancyCount,                 typeof(uint), PropertyFlags.Optional },
		{ PropertyId.OccupancyCountEnable,           typeof(bool), PropertyFlags.Optional },
		{ PropertyId.AdjustValue,                    typeof(int), PropertyFlags.Optional },
		{ PropertyId.OccupancyUpperLimit,            typeof(uint), PropertyFlags.Optional },
		{ PropertyId.OccupancyLowerLimit,            typeof(uint), PropertyFlags.Optional },
		{ PropertyId.CredentialsInZone,              typeof(DeviceObjectRef), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.LastCredentialAdded,            typeof(DeviceObjectRef), PropertyFlags.Optional },
		{ PropertyId.LastCredentialAddedTime,        typeof(DateTime), PropertyFlags.Optional },
		{ PropertyId.LastCredentialRemoved,          typeof(DeviceObjectRef), PropertyFlags.Optional },
		{ PropertyId.LastCredentialRemovedTime,      typeof(DateTime), PropertyFlags.Optional },
		{ PropertyId.PassbackMode,                   typeof(AccessPassbackMode), PropertyFlags.Optional },
		{ PropertyId.PassbackTimeout,                typeof(uint), PropertyFlags.Optional },
		{ PropertyId.EntryPoints,                    typeof(DeviceObjectRef), PropertyFlags.List },
		{ PropertyId.ExitPoints,                     typeof(DeviceObjectRef), PropertyFlags.List },
		{ PropertyId.TimeDelay,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.AlarmValues,                    typeof(AccessZoneOccupancyState), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Accumulator entries. PresentValue, MaxPresValue, ValueBeforeChange, ValueSet and
            // both limits are uint, so the count and its bounds share one unsigned type.
            // Reliability is optional here, whereas the access-control kinds above give it no
            // flag. LoggingObject holds a plain ObjectId. The only multi-valued entries are the
            // event time stamps and message texts.
            dev.Add(ObjectType.Accumulator, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.PresentValue,                   typeof(uint) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.DeviceType,                     typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState) },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool) },
		{ PropertyId.Units,                          typeof(EngineeringUnits) },
		{ PropertyId.MaxPresValue,                   typeof(uint) },
		{ PropertyId.ValueChangeTime,                typeof(DateTime), PropertyFlags.Optional },
		{ PropertyId.ValueBeforeChange,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.ValueSet,                       typeof(uint), PropertyFlags.Optional },
		{ PropertyId.LoggingObject,                  typeof(ObjectId), PropertyFlags.Optional },
		{ PropertyId.PulseRate,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.HighLimit,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.LowLimit,                       typeof(uint), PropertyFlags.Optional },
		{ PropertyId.LimitMonitoringInterval,        typeof(uint), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.TimeDelay,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.LimitEnable,                    typeof(LimitEnable), PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // AnalogInput has no priority array. An index on PresentValue therefore has no type,
            // while AnalogOutput below does carry one.
            dev.Add(ObjectType.AnalogInput, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.PresentValue,                   typeof(float) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.DeviceType,                     typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState) },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool) },
		{ PropertyId.UpdateInterval,                 typeof(uint), PropertyFlags.Optional },
		{ PropertyId.Units,                          typeof(EngineeringUnits) },
		{ PropertyId.MinPresValue,                   typeof(float), PropertyFlags.Optional },
		{ PropertyId.MaxPresValue,                   typeof(float), PropertyFlags.Optional },
		{ PropertyId.Resolution,                     typeof(float), PropertyFlags.Optional },
		{ PropertyId.CovIncrement,                   typeof(float), PropertyFlags.Optional },
		{ PropertyId.TimeDelay,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.HighLimit,                      typeof(float), PropertyFlags.Optional },
		{ PropertyId.LowLimit,                       typeof(float), PropertyFlags.Optional },
		{ PropertyId.Deadband,                       typeof(float), PropertyFlags.Optional },
		{ PropertyId.LimitEnable,                    typeof(LimitEnable), PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Analog output entries. They differ from AnalogInput in three ways: there is no
            // UpdateInterval, and PriorityArray and RelinquishDefault are present without
            // Optional. The priority element type PriorityValue<float> matches the float
            // PresentValue and RelinquishDefault.
            dev.Add(ObjectType.AnalogOutput, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.PresentValue,                   typeof(float) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.DeviceType,                     typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState) },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool) },
		{ PropertyId.Units,                          typeof(EngineeringUnits) },
		{ PropertyId.MinPresValue,                   typeof(float), PropertyFlags.Optional },
		{ PropertyId.MaxPresValue,                   typeof(float), PropertyFlags.Optional },
		{ PropertyId.Resolution,                     typeof(float), PropertyFlags.Optional },
		{ PropertyId.PriorityArray,                  typeof(PriorityValue<float>), PropertyFlags.Array },
		{ PropertyId.RelinquishDefault,              typeof(float) },
		{ PropertyId.CovIncrement,                   typeof(float), PropertyFlags.Optional },
		{ PropertyId.TimeDelay,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.HighLimit,                      typeof(float), PropertyFlags.Optional },
		{ PropertyId.LowLimit,                       typeof(float), PropertyFlags.Optional },
		{ PropertyId.Deadband,                       typeof(float), PropertyFlags.Optional },
		{ PropertyId.LimitEnable,                    typeof(LimitEnable), PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // On value objects the priority array and relinquish default are optional, unlike on
            // the output objects, where both are required.
            dev.Add(ObjectType.AnalogValue, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.PresentValue,                   typeof(float) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState) },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool) },
		{ PropertyId.Units,                          typeof(EngineeringUnits) },
		{ PropertyId.PriorityArray,                  typeof(PriorityValue<float>), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.RelinquishDefault,              typeof(float), PropertyFlags.Optional },
		{ PropertyId.CovIncrement,                   typeof(float), PropertyFlags.Optional },
		{ PropertyId.TimeDelay,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.HighLimit,                      typeof(float), PropertyFlags.Optional },
		{ PropertyId.LowLimit,                       typeof(float), PropertyFlags.Optional },
		{ PropertyId.Deadband,                       typeof(float), PropertyFlags.Optional },
		{ PropertyId.LimitEnable,                    typeof(LimitEnable), PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Averaging entries. The minimum, average, variance and maximum are float, and the two
            // timestamps beside them are optional DateTime. The watched property is named by a
            // DeviceObjectPropertyRef, and WindowInterval and WindowSamples are uint. There is no
            // StatusFlags entry and no multi-valued entry, so the standard table gives null for
            // any index other than 0 and None here.
            dev.Add(ObjectType.Averaging, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.MinimumValue,                   typeof(float) },
		{ PropertyId.MinimumValueTimestamp,          typeof(DateTime), PropertyFlags.Optional },
		{ PropertyId.AverageValue,                   typeof(float) },
		{ PropertyId.VarianceValue,                  typeof(float), PropertyFlags.Optional },
		{ PropertyId.MaximumValue,                   typeof(float) },
		{ PropertyId.MaximumValueTimestamp,          typeof(DateTime), PropertyFlags.Optional },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.AttemptedSamples,               typeof(uint) },
		{ PropertyId.ValidSamples,                   typeof(uint) },
		{ PropertyId.ObjectPropertyRef,        typeof(DeviceObjectPropertyRef) },
		{ PropertyId.WindowInterval,                 typeof(uint) },
		{ PropertyId.WindowSamples,                  typeof(uint) },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Binary input entries. PresentValue and AlarmValue share BinaryPV, and Polarity has
            // no flag. The change-of-state and active-time counters are optional uint with
            // optional DateTime reset stamps. There is no PriorityArray entry, so
            // GetPropertyType(BinaryInput, PriorityArray) misses this table, has no fallback case,
            // and returns null.
            dev.Add(ObjectType.BinaryInput, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.PresentValue,                   typeof(BinaryPV) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.DeviceType,                     typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState) },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool) },
		{ PropertyId.Polarity,                       typeof(Polarity) },
		{ PropertyId.InactiveText,                   typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.ActiveText,                     typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.ChangeOfStateTime,              typeof(DateTime), PropertyFlags.Optional },
		{ PropertyId.ChangeOfStateCount,             typeof(uint), PropertyFlags.Optional },
		{ PropertyId.TimeOfStateCountReset,          typeof(DateTime), PropertyFlags.Optional },
		{ PropertyId.ElapsedActiveTime,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.TimeOfActiveTimeReset,          typeof(DateTime), PropertyFlags.Optional },
		{ PropertyId.TimeDelay,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.AlarmValue,                     typeof(BinaryPV), PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Binary output entries. Against BinaryInput, this list adds MinimumOffTime and
            // MinimumOnTime, a PriorityArray of PriorityValue<BinaryPV> and a RelinquishDefault,
            // both without Optional, and an optional FeedbackValue. It drops AlarmValue. Example:
            // GetPropertyType(BinaryOutput, PriorityArray, 8) gives PriorityValue<BinaryPV>.
            dev.Add(ObjectType.BinaryOutput, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.PresentValue,                   typeof(BinaryPV) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.DeviceType,                     typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState) },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool) },
		{ PropertyId.Polarity,                       typeof(Polarity) },
		{ PropertyId.InactiveText,                   typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.ActiveText,                     typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.ChangeOfStateTime,              typeof(DateTime), PropertyFlags.Optional },
		{ PropertyId.ChangeOfStateCount,             typeof(uint), PropertyFlags.Optional },
		{ PropertyId.TimeOfStateCountReset,          typeof(DateTime), PropertyFlags.Optional },
		{ PropertyId.ElapsedActiveTime,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.TimeOfActiveTimeReset,          typeof(DateTime), PropertyFlags.Optional },
		{ PropertyId.MinimumOffTime,                 typeof(uint), PropertyFlags.Optional },
		{ PropertyId.MinimumOnTime,                  typeof(uint), PropertyFlags.Optional },
		{ PropertyId.PriorityArray,                  typeof(PriorityValue<BinaryPV>), PropertyFlags.Array },
		{ PropertyId.RelinquishDefault,              typeof(BinaryPV) },
		{ PropertyId.TimeDelay,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.FeedbackValue,                  typeof(BinaryPV), PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Binary value entries. Against BinaryOutput, there is no DeviceType, no Polarity and
            // no FeedbackValue, and AlarmValue is present again. PresentValue, RelinquishDefault
            // and the priority element all stay BinaryPV.
            dev.Add(ObjectType.BinaryValue, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.PresentValue,                   typeof(BinaryPV) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState) },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool) },
		{ PropertyId.InactiveText,                   typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.ActiveText,                     typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.ChangeOfStateTime,              typeof(DateTime), PropertyFlags.Optional },
		{ PropertyId.ChangeOfStateCount,             typeof(uint), PropertyFlags.Optional },
		{ PropertyId.TimeOfStateCountReset,          typeof(DateTime), PropertyFlags.Optional },
		{ PropertyId.ElapsedActiveTime,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.TimeOfActiveTimeReset,          typeof(DateTime), PropertyFlags.Optional },
		{ PropertyId.MinimumOffTime,                 typeof(uint), PropertyFlags.Optional },
		{ PropertyId.MinimumOnTime,                  typeof(uint), PropertyFlags.Optional },
		{ PropertyId.PriorityArray,                  typeof(PriorityValue<BinaryPV>), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.RelinquishDefault,              typeof(BinaryPV), PropertyFlags.Optional },
		{ PropertyId.TimeDelay,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.AlarmValue,                     typeof(BinaryPV), PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Alarm values here are an array of bit strings, where most other kinds use a list.
            // That difference decides which flag test passes in the type lookup.
            dev.Add(ObjectType.BitStringValue, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.PresentValue,                   typeof(BitArray) },
		{ PropertyId.BitMask,                        typeof(BitArray), PropertyFlags.Optional },
		{ PropertyId.BitText,                        typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState), PropertyFlags.Optional },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool), PropertyFlags.Optional },
		{ PropertyId.PriorityArray,                  typeof(PriorityValue<BitArray>), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.RelinquishDefault,              typeof(BitArray), PropertyFlags.Optional },
		{ PropertyId.CovIncrement,                   typeof(BitArray), PropertyFlags.Optional },
		{ PropertyId.TimeDelay,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.AlarmValues,                    typeof(BitArray), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Calendar entries: six in all, with a bool PresentValue and no status or event
            // entries. Any other property of a Calendar resolves to PropertyInfo.Unknown unless a
            // device table adds it through Set.
            dev.Add(ObjectType.Calendar, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.PresentValue,                   typeof(bool) },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Character string value entries. PresentValue, RelinquishDefault and the priority
            // element all use CharString. AlarmValues and FaultValues use OptionalCharString and
            // are flagged Array, so AlarmValues at index 2 gives OptionalCharString and its whole
            // value gives IEnumerable<OptionalCharString>. EventState and OutOfService are flagged
            // Optional here.
            dev.Add(ObjectType.CharStringValue, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.PresentValue,                   typeof(CharString) },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState), PropertyFlags.Optional },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool), PropertyFlags.Optional },
		{ PropertyId.TimeDelay,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.PriorityArray,                  typeof(PriorityValue<CharString>), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.RelinquishDefault,              typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.AlarmValues,                    typeof(OptionalCharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.FaultValues,                    typeof(OptionalCharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Command entries. PresentValue is a uint, and InProcess and AllWritesSuccessful are
            // bools without flags. ActionText is an optional Array of CharString, so
            // GetPropertyType(Command, ActionText, 1) gives CharString and the whole value gives
            // IEnumerable<CharString>.
            dev.Add(ObjectType.Command, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.PresentValue,                   typeof(uint) },
		{ PropertyId.InProcess,                      typeof(bool) },
		{ PropertyId.AllWritesSuccessful,            typeof(bool) },
		{ PropertyId.ActionText,                     typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Credential data input entries. SupportedFormatClasses is an optional Array of uint.
            // UpdateTime is a TimeStamp here, whereas PulseConverter below types its UpdateTime as
            // DateTime, so the same property id maps to different types by object kind.
            dev.Add(ObjectType.CredentialDataInput, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool) },
		{ PropertyId.SupportedFormatClasses,         typeof(uint), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.UpdateTime,                     typeof(TimeStamp) },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Date pattern value entries. PresentValue, RelinquishDefault and the priority element
            // all use Date. The only event entry is an optional EventState, so ids such as
            // NotificationClass resolve to Unknown for this object type through the standard
            // table.
            dev.Add(ObjectType.DatePatternValue, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.PresentValue,                   typeof(Date) },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState), PropertyFlags.Optional },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool), PropertyFlags.Optional },
		{ PropertyId.PriorityArray,                  typeof(PriorityValue<Date>), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.RelinquishDefault,              typeof(Date), PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Date value entries. They have the same twelve ids, types and flags as
            // DatePatternValue, but sit under their own key because lookups go by object type.
            // Changing one list does not change the other.
            dev.Add(ObjectType.DateValue, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.PresentValue,                   typeof(Date) },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState), PropertyFlags.Optional },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool), PropertyFlags.Optional },
		{ PropertyId.PriorityArray,                  typeof(PriorityValue<Date>), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.RelinquishDefault,              typeof(Date), PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Date-time pattern value entries. The value type is DateTimePattern, and IsUtc is a
            // bool without flags. IsUtc appears here and in DatetimeValue, but not in the date or
            // time value kinds.
            dev.Add(ObjectType.DatetimePatternValue, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.PresentValue,                   typeof(DateTimePattern) },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState), PropertyFlags.Optional },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool), PropertyFlags.Optional },
		{ PropertyId.PriorityArray,                  typeof(PriorityValue<DateTimePattern>), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.RelinquishDefault,              typeof(DateTimePattern), PropertyFlags.Optional },
		{ PropertyId.IsUtc,                          typeof(bool) },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Date-time value entries. PresentValue, RelinquishDefault and the priority element
            // use DateTime here, where DatetimePatternValue uses DateTimePattern. Example:
            // GetPropertyType(DatetimeValue, PriorityArray, 3) gives PriorityValue<DateTime>.
            dev.Add(ObjectType.DatetimeValue, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.PresentValue,                   typeof(DateTime) },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState), PropertyFlags.Optional },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool), PropertyFlags.Optional },
		{ PropertyId.PriorityArray,                  typeof(PriorityValue<DateTime>), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.RelinquishDefault,              typeof(DateTime), PropertyFlags.Optional },
		{ PropertyId.IsUtc,                          typeof(bool) },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // The Device object's ObjectList is an array of object ids. Reading index 0 gives the
            // object count, and each further index gives one id.
            dev.Add(ObjectType.Device, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.SystemStatus,                   typeof(DeviceStatus) },
		{ PropertyId.VendorName,                     typeof(CharString) },
		{ PropertyId.VendorId,               typeof(ushort) },
		{ PropertyId.ModelName,                      typeof(CharString) },
		{ PropertyId.FirmwareRevision,               typeof(CharString) },
		{ PropertyId.ApplicationSoftwareVersion,     typeof(CharString) },
		{ PropertyId.Location,                       typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.ProtocolVersion,                typeof(uint) },
		{ PropertyId.ProtocolRevision,               typeof(uint) },
		{ PropertyId.ProtocolServicesSupported,      typeof(ServicesSupported) },
		{ PropertyId.ProtocolObjectTypesSupported,   typeof(BitArray<ObjectTypesSupportedBit>) },
		{ PropertyId.ObjectList,                     typeof(ObjectId), PropertyFlags.Array },
		{ PropertyId.StructuredObjectList,           typeof(ObjectId), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.MaxApduLengthAccepted,          typeof(uint) },
		{ PropertyId.SegmentationSupported,          typeof(Segmentation) },
		{ PropertyId.VtClassesSupported,             typeof(VtClass), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.ActiveVtSessions,               typeof(VtSession), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.LocalTime,                      typeof(Time), PropertyFlags.Optional },
		{ PropertyId.LocalDate,                      typeof(Date), PropertyFlags.Optional },
		{ PropertyId.UtcOffset,                      typeof(int), PropertyFlags.Optional },
		{ PropertyId.DaylightSavingsStatus,          typeof(bool), PropertyFlags.Optional },
		{ PropertyId.ApduSegmentTimeout,             typeof(uint), PropertyFlags.Optional },
		{ PropertyId.ApduTimeout,                    typeof(uint) },
		{ PropertyId.NumberOfApduRetries,            typeof(uint) },
		{ PropertyId.TimeSyncRecipients,  typeof(Recipient), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.MaxMaster,                      typeof(Unsigned<IntRange_1_127>), PropertyFlags.Optional },
		{ PropertyId.MaxInfoFrames,                  typeof(uint), PropertyFlags.Optional },
		{ PropertyId.DeviceAddressBinding,           typeof(AddressBinding), PropertyFlags.List },
		{ PropertyId.DatabaseRevision,               typeof(uint) },
		{ PropertyId.ConfigurationFiles,             typeof(ObjectId), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.LastRestoreTime,                typeof(TimeStamp), PropertyFlags.Optional },
		{ PropertyId.BackupFailureTimeout,           typeof(ushort), PropertyFlags.Optional },
		{ PropertyId.BackupPreparationTime,         typeof(ushort), PropertyFlags.Optional },
		{ PropertyId.RestorePreparationTime,        typeof(ushort), PropertyFlags.Optional },
		{ PropertyId.RestoreCompletionTime,         typeof(ushort), PropertyFlags.Optional },
		{ PropertyId.BackupAndRestoreState,          typeof(BackupState), PropertyFlags.Optional },
		{ PropertyId.ActiveCovSubscriptions,         typeof(CovSubscription), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.MaxSegmentsAccepted,            typeof(uint), PropertyFlags.Optional },
		{ PropertyId.SlaveProxyEnable,               typeof(bool), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.AutoSlaveDiscovery,             typeof(bool), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.SlaveAddressBinding,            typeof(AddressBinding), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.ManualSlaveAddressBinding,      typeof(AddressBinding), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.LastRestartReason,              typeof(RestartReason), PropertyFlags.Optional },
		{ PropertyId.TimeOfDeviceRestart,            typeof(TimeStamp), PropertyFlags.Optional },
		{ PropertyId.RestartNotificationRecipients,  typeof(Recipient), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.UtcTimeSyncRecipients, typeof(Recipient), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.TimeSyncInterval,    typeof(uint), PropertyFlags.Optional },
		{ PropertyId.AlignIntervals,                 typeof(bool), PropertyFlags.Optional },
		{ PropertyId.IntervalOffset,                 typeof(uint), PropertyFlags.Optional },
	});

            // Event enrollment entries. Here NotifyType, EventEnable, AckedTransitions and
            // NotificationClass carry no Optional flag, and EventTimeStamps is an Array without
            // Optional, while on the kinds above these are optional. The monitored property is
            // named by a DeviceObjectPropertyRef.
            dev.Add(ObjectType.EventEnrollment, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.EventType,                      typeof(EventType) },
		{ PropertyId.NotifyType,                     typeof(NotifyType) },
		{ PropertyId.ObjectPropertyRef,        typeof(DeviceObjectPropertyRef) },
		{ PropertyId.EventState,                     typeof(EventState) },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits) },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits) },
		{ PropertyId.NotificationClass,              typeof(uint) },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Event log entries. BufferSize, RecordCount and TotalRecordCount are uint without
            // flags, and the notification counters are optional uint. StartTime and StopTime are
            // optional DateTime. Enable is a bool without flags, as in LoadControl and both trend
            // log kinds.
            dev.Add(ObjectType.EventLog, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState) },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.Enable,                      typeof(bool) },
		{ PropertyId.StartTime,                      typeof(DateTime), PropertyFlags.Optional },
		{ PropertyId.StopTime,                       typeof(DateTime), PropertyFlags.Optional },
		{ PropertyId.StopWhenFull,                   typeof(bool) },
		{ PropertyId.BufferSize,                     typeof(uint) },
		{ PropertyId.RecordCount,                    typeof(uint) },
		{ PropertyId.TotalRecordCount,               typeof(uint) },
		{ PropertyId.NotificationThreshold,          typeof(uint), PropertyFlags.Optional },
		{ PropertyId.RecordsSinceNotification,       typeof(uint), PropertyFlags.Optional },
		{ PropertyId.LastNotifyRecord,               typeof(uint), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // File entries. FileSize and RecordCount are uint, ModificationDate is DateTime, and
            // Archive and ReadOnly are bools. FileAccessMethod has its own type. Only RecordCount,
            // Description and ProfileName carry Optional.
            dev.Add(ObjectType.File, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.FileType,                       typeof(CharString) },
		{ PropertyId.FileSize,                       typeof(uint) },
		{ PropertyId.ModificationDate,               typeof(DateTime) },
		{ PropertyId.Archive,                        typeof(bool) },
		{ PropertyId.ReadOnly,                       typeof(bool) },
		{ PropertyId.FileAccessMethod,               typeof(FileAccessMethod) },
		{ PropertyId.RecordCount,                    typeof(uint), PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Global group entries. GroupMembers is an Array of DeviceObjectPropertyRef without
            // Optional, and GroupMemberNames is an optional Array of CharString, so index 2 of
            // each gives one reference or one name. CovuRecipients is a List of Recipient. There
            // is no PresentValue entry, so that id resolves to Unknown and GetPropertyType returns
            // null for it at every index but 0.
            dev.Add(ObjectType.GlobalGroup, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.GroupMembers,                   typeof(DeviceObjectPropertyRef), PropertyFlags.Array },
		{ PropertyId.GroupMemberNames,               typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState) },
		{ PropertyId.MemberStatusFlags,              typeof(StatusFlags) },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool) },
		{ PropertyId.UpdateInterval,                 typeof(uint), PropertyFlags.Optional },
		{ PropertyId.RequestedUpdateInterval,        typeof(uint), PropertyFlags.Optional },
		{ PropertyId.CovResubscriptionInterval,      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.TimeDelay,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.CovuPeriod,                     typeof(uint), PropertyFlags.Optional },
		{ PropertyId.CovuRecipients,                 typeof(Recipient), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // A Group's present value is a list of read results, not a scalar.
            dev.Add(ObjectType.Group, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.PresentValue,                   typeof(ReadAccessResult), PropertyFlags.List },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Integer value entries. PresentValue, RelinquishDefault, both limits and the priority
            // element are signed int, while CovIncrement and Deadband are uint. In this typing a
            // change threshold or band width cannot be negative, although the value itself can.
            dev.Add(ObjectType.IntegerValue, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.PresentValue,                   typeof(int) },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState), PropertyFlags.Optional },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool), PropertyFlags.Optional },
		{ PropertyId.Units,                          typeof(EngineeringUnits) },
		{ PropertyId.PriorityArray,                  typeof(PriorityValue<int>), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.RelinquishDefault,              typeof(int), PropertyFlags.Optional },
		{ PropertyId.CovIncrement,                   typeof(uint), PropertyFlags.Optional },
		{ PropertyId.TimeDelay,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.HighLimit,                      typeof(int), PropertyFlags.Optional },
		{ PropertyId.LowLimit,                       typeof(int), PropertyFlags.Optional },
		{ PropertyId.Deadband,                       typeof(uint), PropertyFlags.Optional },
		{ PropertyId.LimitEnable,                    typeof(LimitEnable), PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Large analog value entries. Every numeric value, limit, increment and band here is
            // double, not float. Example: GetPropertyType(LargeAnalogValue, PresentValue) gives
            // double, and GetPropertyType(LargeAnalogValue, PriorityArray, 16) gives
            // PriorityValue<double>.
            dev.Add(ObjectType.LargeAnalogValue, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.PresentValue,                   typeof(double) },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState), PropertyFlags.Optional },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool), PropertyFlags.Optional },
		{ PropertyId.Units,                          typeof(EngineeringUnits) },
		{ PropertyId.PriorityArray,                  typeof(PriorityValue<double>), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.RelinquishDefault,              typeof(double), PropertyFlags.Optional },
		{ PropertyId.CovIncrement,                   typeof(double), PropertyFlags.Optional },
		{ PropertyId.TimeDelay,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.HighLimit,                      typeof(double), PropertyFlags.Optional },
		{ PropertyId.LowLimit,                       typeof(double), PropertyFlags.Optional },
		{ PropertyId.Deadband,                       typeof(double), PropertyFlags.Optional },
		{ PropertyId.LimitEnable,                    typeof(LimitEnable), PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // LifeSafetyPoint carries Maintenance_Required as Maintenance, while LifeSafetyZone
            // below carries it as bool, so the type depends on the object kind.
            dev.Add(ObjectType.LifeSafetyPoint, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.PresentValue,                   typeof(LifeSafetyState) },
		{ PropertyId.TrackingValue,                  typeof(LifeSafetyState) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.DeviceType,                     typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState) },
		{ PropertyId.Reliability,                    typeof(Reliability) },
		{ PropertyId.OutOfService,                   typeof(bool) },
		{ PropertyId.Mode,                           typeof(LifeSafetyMode) },
		{ PropertyId.AcceptedModes,                  typeof(LifeSafetyMode), PropertyFlags.List },
		{ PropertyId.TimeDelay,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.LifeSafetyAlarmValues,          typeof(LifeSafetyState), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.AlarmValues,                    typeof(LifeSafetyState), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.FaultValues,                    typeof(LifeSafetyState), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.Silenced,                  typeof(SilencedState) },
		{ PropertyId.OperationExpected,              typeof(LifeSafetyOperationType) },
		{ PropertyId.MaintenanceRequired,           typeof(Maintenance), PropertyFlags.Optional },
		{ PropertyId.Setting,                        typeof(byte), PropertyFlags.Optional },
		{ PropertyId.DirectReading,                  typeof(float), PropertyFlags.Optional },
		{ PropertyId.Units,                          typeof(EngineeringUnits), PropertyFlags.Optional },
		{ PropertyId.MemberOf,                       typeof(DeviceObjectRef), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Life safety zone entries. They match LifeSafetyPoint except that ZoneMembers is
            // added as a List of DeviceObjectRef without Optional, and Setting, DirectReading and
            // Units are absent. So GetPropertyType(LifeSafetyZone, Units) gives null, while the
            // same call for LifeSafetyPoint gives EngineeringUnits.
            dev.Add(ObjectType.LifeSafetyZone, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.PresentValue,                   typeof(LifeSafetyState) },
		{ PropertyId.TrackingValue,                  typeof(LifeSafetyState) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.DeviceType,                     typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState) },
		{ PropertyId.Reliability,                    typeof(Reliability) },
		{ PropertyId.OutOfService,                   typeof(bool) },
		{ PropertyId.Mode,                           typeof(LifeSafetyMode) },
		{ PropertyId.AcceptedModes,                  typeof(LifeSafetyMode), PropertyFlags.List },
		{ PropertyId.TimeDelay,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.LifeSafetyAlarmValues,          typeof(LifeSafetyState), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.AlarmValues,                    typeof(LifeSafetyState), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.FaultValues,                    typeof(LifeSafetyState), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.Silenced,                  typeof(SilencedState) },
		{ PropertyId.OperationExpected,              typeof(LifeSafetyOperationType) },
		{ PropertyId.MaintenanceRequired,           typeof(bool), PropertyFlags.Optional },
		{ PropertyId.ZoneMembers,                    typeof(DeviceObjectRef), PropertyFlags.List },
		{ PropertyId.MemberOf,                       typeof(DeviceObjectRef), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Load control entries. PresentValue is a ShedState. ShedLevels is an Array of uint
            // and ShedLevelDescriptions an Array of CharString, both without Optional, so index n
            // of each gives one level or one description. StartTime has no flag here, while
            // EventLog and the trend logs flag it Optional.
            dev.Add(ObjectType.LoadControl, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.PresentValue,                   typeof(ShedState) },
		{ PropertyId.StateDescription,               typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState) },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.StartTime,                      typeof(DateTime) },
		{ PropertyId.ShedDuration,                   typeof(uint) },
		{ PropertyId.DutyWindow,                     typeof(uint) },
		{ PropertyId.Enable,                      typeof(bool) },
		{ PropertyId.FullDutyBaseline,               typeof(float), PropertyFlags.Optional },
		{ PropertyId.ShedLevels,                     typeof(uint), PropertyFlags.Array },
		{ PropertyId.ShedLevelDescriptions,          typeof(CharString), PropertyFlags.Array },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.TimeDelay,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Loop entries. The manipulated and controlled variables are named by
            // ObjectPropertyRef rather than DeviceObjectPropertyRef. Each tuning constant is a
            // float, paired with its own optional EngineeringUnits entry. PriorityForWriting is
            // typed Unsigned<IntRange_1_16>, as in Schedule. Only the event time stamps and
            // message texts are multi-valued.
            dev.Add(ObjectType.Loop, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.PresentValue,                   typeof(float) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState) },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool) },
		{ PropertyId.UpdateInterval,                 typeof(uint), PropertyFlags.Optional },
		{ PropertyId.OutputUnits,                    typeof(EngineeringUnits) },
		{ PropertyId.ManipulatedVariableRef,   typeof(ObjectPropertyRef) },
		{ PropertyId.ControlledVariableRef,    typeof(ObjectPropertyRef) },
		{ PropertyId.ControlledVariableValue,        typeof(float) },
		{ PropertyId.ControlledVariableUnits,        typeof(EngineeringUnits) },
		{ PropertyId.Setpoint,                       typeof(float) },
		{ PropertyId.Action,                         typeof(ActionForLoop) },
		{ PropertyId.ProportionalConstant,           typeof(float), PropertyFlags.Optional },
		{ PropertyId.ProportionalConstantUnits,      typeof(EngineeringUnits), PropertyFlags.Optional },
		{ PropertyId.IntegralConstant,               typeof(float), PropertyFlags.Optional },
		{ PropertyId.IntegralConstantUnits,          typeof(EngineeringUnits), PropertyFlags.Optional },
		{ PropertyId.DerivativeConstant,             typeof(float), PropertyFlags.Optional },
		{ PropertyId.DerivativeConstantUnits,        typeof(EngineeringUnits), PropertyFlags.Optional },
		{ PropertyId.Bias,                           typeof(float), PropertyFlags.Optional },
		{ PropertyId.MaximumOutput,                  typeof(float), PropertyFlags.Optional },
		{ PropertyId.MinimumOutput,                  typeof(float), PropertyFlags.Optional },
		{ PropertyId.PriorityForWriting,           typeof(Unsigned<IntRange_1_16>) },
		{ PropertyId.CovIncrement,                   typeof(float), PropertyFlags.Optional },
		{ PropertyId.TimeDelay,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.ErrorLimit,                     typeof(float), PropertyFlags.Optional },
		{ PropertyId.Deadband,                       typeof(float), PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Multi-state input entries. PresentValue and NumberOfStates are uint, and StateText
            // is an optional Array of CharString. AlarmValues and FaultValues are optional Lists
            // of uint. Example: GetPropertyType(MultiStateInput, StateText, 2) gives CharString,
            // and the whole value gives IEnumerable<CharString>.
            dev.Add(ObjectType.MultiStateInput, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.PresentValue,                   typeof(uint) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.DeviceType,                     typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState) },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool) },
		{ PropertyId.NumberOfStates,                 typeof(uint) },
		{ PropertyId.StateText,                      typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.TimeDelay,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.AlarmValues,                    typeof(uint), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.FaultValues,                    typeof(uint), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Multi-state output entries. Against MultiStateInput, this list adds a PriorityArray
            // of PriorityValue<uint> and a RelinquishDefault, both without Optional, plus an
            // optional uint FeedbackValue. It has no AlarmValues or FaultValues.
            dev.Add(ObjectType.MultiStateOutput, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.PresentValue,                   typeof(uint) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.DeviceType,                     typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState) },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool) },
		{ PropertyId.NumberOfStates,                 typeof(uint) },
		{ PropertyId.StateText,                      typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.PriorityArray,                  typeof(PriorityValue<uint>), PropertyFlags.Array },
		{ PropertyId.RelinquishDefault,              typeof(uint) },
		{ PropertyId.TimeDelay,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.FeedbackValue,                  typeof(uint), PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Multi-state value entries. There is no DeviceType or FeedbackValue. AlarmValues and
            // FaultValues are optional Lists of uint, and PriorityArray and RelinquishDefault are
            // both flagged Optional.
            dev.Add(ObjectType.MultiStateValue, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.PresentValue,                   typeof(uint) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState) },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool) },
		{ PropertyId.NumberOfStates,                 typeof(uint) },
		{ PropertyId.StateText,                      typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.PriorityArray,                  typeof(PriorityValue<uint>), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.RelinquishDefault,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.TimeDelay,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.AlarmValues,                    typeof(uint), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.FaultValues,                    typeof(uint), PropertyFlags.List | PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Network security entries. Only Description and ProfileName are optional; every other
            // entry has no flag. SupportedSecurityAlgorithms is a List of byte, the timeouts are
            // ushort or uint, and LastKeyServer is an AddressBinding. There is no StatusFlags
            // entry for this object type.
            dev.Add(ObjectType.NetworkSecurity, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.BaseDeviceSecurityPolicy,       typeof(SecurityLevel) },
		{ PropertyId.SecurityTimeWindow,             typeof(uint) },
		{ PropertyId.PacketReorderTime,              typeof(uint) },
		{ PropertyId.DistributionKeyRevision,        typeof(byte) },
		{ PropertyId.LastKeyServer,                  typeof(AddressBinding) },
		{ PropertyId.SecurityPduTimeout,             typeof(ushort) },
		{ PropertyId.UpdateKeySetTimeout,            typeof(ushort) },
		{ PropertyId.SupportedSecurityAlgorithms,    typeof(byte), PropertyFlags.List },
		{ PropertyId.DoNotHide,                      typeof(bool) },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Notification class entries. NotificationClass appears here as a uint property of its
            // own object. Priority is an Array of uint without Optional, so
            // GetPropertyType(NotificationClass, Priority, 1) gives uint, the same type that index
            // 0 yields.
            dev.Add(ObjectType.NotificationClass, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint) },
		{ PropertyId.Priority,                       typeof(uint), PropertyFlags.Array },
		{ PropertyId.AckRequired,                    typeof(EventTransitionBits) },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Octet string value entries. They have the same shape as the date and time value
            // kinds, with OctetString as the value, default and priority element type.
            dev.Add(ObjectType.OctetStringValue, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.PresentValue,                   typeof(OctetString) },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState), PropertyFlags.Optional },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool), PropertyFlags.Optional },
		{ PropertyId.PriorityArray,                  typeof(PriorityValue<OctetString>), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.RelinquishDefault,              typeof(OctetString), PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Positive integer value entries. Every value-like entry here, including the value,
            // both limits, CovIncrement and Deadband, is uint. IntegerValue, by contrast, uses int
            // for the value and the limits.
            dev.Add(ObjectType.PositiveIntegerValue, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.PresentValue,                   typeof(uint) },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState), PropertyFlags.Optional },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool), PropertyFlags.Optional },
		{ PropertyId.Units,                          typeof(EngineeringUnits) },
		{ PropertyId.PriorityArray,                  typeof(PriorityValue<uint>), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.RelinquishDefault,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.CovIncrement,                   typeof(uint), PropertyFlags.Optional },
		{ PropertyId.TimeDelay,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.HighLimit,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.LowLimit,                       typeof(uint), PropertyFlags.Optional },
		{ PropertyId.Deadband,                       typeof(uint), PropertyFlags.Optional },
		{ PropertyId.LimitEnable,                    typeof(LimitEnable), PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Program entries. ProgramState and ProgramChange have their own types, and
            // ReasonForHalt and DescriptionOfHalt are optional. There is no PresentValue or
            // EventState entry, so those ids resolve to Unknown for a Program through this table.
            dev.Add(ObjectType.Program, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.ProgramState,                   typeof(ProgramState) },
		{ PropertyId.ProgramChange,                  typeof(ProgramRequest) },
		{ PropertyId.ReasonForHalt,                  typeof(ProgramError), PropertyFlags.Optional },
		{ PropertyId.DescriptionOfHalt,              typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.ProgramLocation,                typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.InstanceOf,                     typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool) },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Pulse converter entries. Count and CountBeforeChange are uint, while ScaleFactor,
            // AdjustValue and PresentValue are float. UpdateTime and CountChangeTime are DateTime
            // without flags. InputRef is an optional ObjectPropertyRef, and CovPeriod is an
            // optional uint.
            dev.Add(ObjectType.PulseConverter, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.PresentValue,                   typeof(float) },
		{ PropertyId.InputRef,                 typeof(ObjectPropertyRef), PropertyFlags.Optional },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState) },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool) },
		{ PropertyId.Units,                          typeof(EngineeringUnits) },
		{ PropertyId.ScaleFactor,                    typeof(float) },
		{ PropertyId.AdjustValue,                    typeof(float) },
		{ PropertyId.Count,                          typeof(uint) },
		{ PropertyId.UpdateTime,                     typeof(DateTime) },
		{ PropertyId.CountChangeTime,                typeof(DateTime) },
		{ PropertyId.CountBeforeChange,              typeof(uint) },
		{ PropertyId.CovIncrement,                   typeof(float), PropertyFlags.Optional },
		{ PropertyId.CovPeriod,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.TimeDelay,                      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.HighLimit,                      typeof(float), PropertyFlags.Optional },
		{ PropertyId.LowLimit,                       typeof(float), PropertyFlags.Optional },
		{ PropertyId.Deadband,                       typeof(float), PropertyFlags.Optional },
		{ PropertyId.LimitEnable,                    typeof(LimitEnable), PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Schedule values use AnyValue, because the present value takes whatever type the
            // scheduled properties have.
            dev.Add(ObjectType.Schedule, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.PresentValue,                   typeof(AnyValue) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.ScheduleDefault,                typeof(AnyValue) },
		{ PropertyId.ListOfObjectPropertyRefs, typeof(DeviceObjectPropertyRef), PropertyFlags.List },
		{ PropertyId.PriorityForWriting,           typeof(Unsigned<IntRange_1_16>) },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.Reliability,                    typeof(Reliability) },
		{ PropertyId.OutOfService,                   typeof(bool) },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Structured view entries. SubordinateList is an Array of DeviceObjectRef without
            // Optional, and SubordinateAnnotations is an optional Array of CharString, so index n
            // of the first gives one reference and of the second one annotation. NodeType has its
            // own type, and NodeSubtype is an optional CharString.
            dev.Add(ObjectType.StructuredView, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.NodeType,                       typeof(NodeType) },
		{ PropertyId.NodeSubtype,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.SubordinateList,                typeof(DeviceObjectRef), PropertyFlags.Array },
		{ PropertyId.SubordinateAnnotations,         typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Time pattern value entries. They use the Time type for the value, the default and
            // the priority element, a different type from the DateTime used by DatetimeValue.
            dev.Add(ObjectType.TimePatternValue, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.PresentValue,                   typeof(Time) },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState), PropertyFlags.Optional },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool), PropertyFlags.Optional },
		{ PropertyId.PriorityArray,                  typeof(PriorityValue<Time>), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.RelinquishDefault,              typeof(Time), PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Time value entries, with the same twelve ids, types and flags as TimePatternValue.
            // Example: GetPropertyType(TimeValue, PresentValue, 1) gives null, because
            // PresentValue carries no multi-value flag.
            dev.Add(ObjectType.TimeValue, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.PresentValue,                   typeof(Time) },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState), PropertyFlags.Optional },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.OutOfService,                   typeof(bool), PropertyFlags.Optional },
		{ PropertyId.PriorityArray,                  typeof(PriorityValue<Time>), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.RelinquishDefault,              typeof(Time), PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // StatusFlags and Reliability come last here. Order within a list does not matter to
            // the lookups, which work by key.
            dev.Add(ObjectType.TrendLog, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.Enable,                      typeof(bool) },
		{ PropertyId.StartTime,                      typeof(DateTime), PropertyFlags.Optional },
		{ PropertyId.StopTime,                       typeof(DateTime), PropertyFlags.Optional },
		{ PropertyId.LogDeviceObjectProperty,        typeof(DeviceObjectPropertyRef), PropertyFlags.Optional },
		{ PropertyId.LogInterval,                    typeof(uint), PropertyFlags.Optional },
		{ PropertyId.CovResubscriptionInterval,      typeof(uint), PropertyFlags.Optional },
		{ PropertyId.StopWhenFull,                   typeof(bool) },
		{ PropertyId.BufferSize,                     typeof(uint) },
		{ PropertyId.RecordCount,                    typeof(uint) },
		{ PropertyId.TotalRecordCount,               typeof(uint) },
		{ PropertyId.NotificationThreshold,          typeof(uint), PropertyFlags.Optional },
		{ PropertyId.RecordsSinceNotification,       typeof(uint), PropertyFlags.Optional },
		{ PropertyId.LastNotifyRecord,               typeof(uint), PropertyFlags.Optional },
		{ PropertyId.EventState,                     typeof(EventState) },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.LoggingType,                    typeof(LoggingType) },
		{ PropertyId.AlignIntervals,                 typeof(bool), PropertyFlags.Optional },
		{ PropertyId.IntervalOffset,                 typeof(uint), PropertyFlags.Optional },
		{ PropertyId.Trigger,                        typeof(bool), PropertyFlags.Optional },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
	});

            // Trend log multiple entries. LogDeviceObjectProperty is an Array of
            // DeviceObjectPropertyRef without Optional here, whereas TrendLog flags it Optional
            // with no Array bit. So GetPropertyType(TrendLogMultiple, LogDeviceObjectProperty)
            // gives IEnumerable<DeviceObjectPropertyRef>, while for TrendLog the same call gives
            // DeviceObjectPropertyRef. LogInterval also has no Optional flag here.
            dev.Add(ObjectType.TrendLogMultiple, new PropertyList
	{
		{ PropertyId.ObjectId,               typeof(ObjectId) },
		{ PropertyId.ObjectName,                     typeof(CharString) },
		{ PropertyId.ObjectType,                     typeof(ObjectType) },
		{ PropertyId.Description,                    typeof(CharString), PropertyFlags.Optional },
		{ PropertyId.StatusFlags,                    typeof(StatusFlags) },
		{ PropertyId.EventState,                     typeof(EventState) },
		{ PropertyId.Reliability,                    typeof(Reliability), PropertyFlags.Optional },
		{ PropertyId.Enable,                      typeof(bool) },
		{ PropertyId.StartTime,                      typeof(DateTime), PropertyFlags.Optional },
		{ PropertyId.StopTime,                       typeof(DateTime), PropertyFlags.Optional },
		{ PropertyId.LogDeviceObjectProperty,        typeof(DeviceObjectPropertyRef), PropertyFlags.Array },
		{ PropertyId.LoggingType,                    typeof(LoggingType) },
		{ PropertyId.LogInterval,                    typeof(uint) },
		{ PropertyId.AlignIntervals,                 typeof(bool), PropertyFlags.Optional },
		{ PropertyId.IntervalOffset,                 typeof(uint), PropertyFlags.Optional },
		{ PropertyId.Trigger,                        typeof(bool), PropertyFlags.Optional },
		{ PropertyId.StopWhenFull,                   typeof(bool) },
		{ PropertyId.BufferSize,                     typeof(uint) },
		{ PropertyId.RecordCount,                    typeof(uint) },
		{ PropertyId.TotalRecordCount,               typeof(uint) },
		{ PropertyId.NotificationThreshold,          typeof(uint), PropertyFlags.Optional },
		{ PropertyId.RecordsSinceNotification,       typeof(uint), PropertyFlags.Optional },
		{ PropertyId.LastNotifyRecord,               typeof(uint), PropertyFlags.Optional },
		{ PropertyId.NotificationClass,              typeof(uint), PropertyFlags.Optional },
		{ PropertyId.EventEnable,                    typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.AckedTransitions,               typeof(EventTransitionBits), PropertyFlags.Optional },
		{ PropertyId.NotifyType,                     typeof(NotifyType), PropertyFlags.Optional },
		{ PropertyId.EventTimeStamps,                typeof(TimeStamp), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.EventMessageTexts,              typeof(CharString), PropertyFlags.Array | PropertyFlags.Optional },
		{ PropertyId.ProfileName,                   typeof(CharString), PropertyFlags.Optional },
	});

            // Published last, so any later static lookup sees the complete table.
            stdProperties = dev;
        }




			}
}
