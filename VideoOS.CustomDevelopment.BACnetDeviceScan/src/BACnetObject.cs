/*
 * Bundles the scan results for one BACnet object: the scanning device and its property map, plus
 * the object's id and its own property map. Each map pairs a property id with a raw value and its
 * display string. The constructor stores all four as given and exposes them through read-only
 * properties.
 */
using System;
using System.Collections.Generic;

using TeldeTor;
using TeldeTor.Types;

namespace VideoOS.CustomDevelopment.BACnetDeviceScan
{
	public class BACnetObject
	{
		Device _device;
		ObjectId _objectId;
		Dictionary<PropertyId, Tuple<object, string>> _deviceProperties;
		Dictionary<PropertyId, Tuple<object, string>> _properties;

		/// <summary>
		/// The dictionaries are kept by reference, so later changes made by the caller show through
		/// DeviceProperties and Properties.
		/// </summary>
		public BACnetObject(Device device, Dictionary<PropertyId, Tuple<object, string>> deviceProperties, ObjectId objectId, Dictionary<PropertyId, Tuple<object, string>> properties)
		{
			_device = device;
			_deviceProperties = deviceProperties;
			_objectId = objectId;
			_properties = properties;
		}

		public Device Device
		{
			get
			{
				return _device;
			}
		}

		public Dictionary<PropertyId, Tuple<object,string>> DeviceProperties
		{
			get
			{
				return _deviceProperties;
			}
		}

		public ObjectId ObjectId
		{
			get
			{
				return _objectId;
			}
		}

		public Dictionary<PropertyId, Tuple<object,string>> Properties
		{
			get
			{
				return _properties;
			}
		}
	}
}
