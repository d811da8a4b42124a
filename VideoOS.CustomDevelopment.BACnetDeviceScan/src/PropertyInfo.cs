using System;
using System.Collections.Generic;
using TeldeTor.Types;
using System.Reflection;
using TeldeTor;

namespace VideoOS.CustomDevelopment.BACnetDeviceScan
{
    /// <summary>
    /// A simple struct to contain a property's type information, including optionality.  ReadMultiple can take
    /// null in the place of an optional property
    /// </summary>
    public struct PropertyInfo
    {
        public readonly PropertyId PropertyId;
        public readonly Type Type;
        public readonly PropertyFlags Flags;
       
        /// <summary>
        /// Indicates whether no type is known for this prop.
        /// </summary>
        public bool IsUnknown { get { return this.Type == null; } }
        /// <summary>
        /// Default struct has a null Type, so IsUnknown is true for it.
        /// </summary>
        public static readonly PropertyInfo Unknown = new PropertyInfo();

        public PropertyInfo(PropertyId propertyId, Type type)
        {
            PropertyId = propertyId;
            Type = type;
            // Properties added without flags are scalar and, lacking Optional, count as required.
            Flags = PropertyFlags.Scalar;
        }

        public PropertyInfo(PropertyId propertyId, Type type, PropertyFlags flags)
        {
            PropertyId = propertyId;
            Type = type;
            Flags = flags;
        }

        // We use optionality upside-down from TeldeTor's definition, as we assume most properties will not be optional
        public bool Required { get { return (Flags & PropertyFlags.Optional) == 0; } }
    }

    public class PropertyList : Dictionary<PropertyId, PropertyInfo>
    {
        public void Add(PropertyId propId, Type type)
        {
            // Dictionary Add throws if the property id is already present, so each id can be
            // listed only once.
            base.Add(propId, new PropertyInfo(propId, type));
        } 

        public void Add(PropertyId propId, Type type, PropertyFlags flags)
        {
            base.Add(propId, new PropertyInfo(propId, type, flags));
        }
    }
}
