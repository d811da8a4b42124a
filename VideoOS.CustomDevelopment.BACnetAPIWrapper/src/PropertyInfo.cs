/*
 * Describes one property by its id, value type and flags; the default value, whose Type is null,
 * stands for an unknown property, and IsUnknown tests exactly that.
 */
using System;
using TeldeTor;
using TeldeTor.Types;
using VideoOS.CustomDevelopment.BACnetDeviceScan;

namespace VideoOS.CustomDevelopment.BACnetAPIWrapper
{
public struct PropertyInfo
{
	/// <summary>
	/// Unknown property info.
	/// </summary>
	public static readonly PropertyInfo Unknown = default(PropertyInfo);

	public readonly PropertyId PropertyId;

	/// <summary>
	/// A type of the property.
	/// </summary>
	public readonly Type Type;
	
	public readonly PropertyFlags Flags;

	public bool IsUnknown
	{
		get { return this.Type == null; }
	}

	public PropertyInfo
		(
			PropertyId propertyId,
			Type type
		)
	{
		this.PropertyId = propertyId;
		this.Type = type;
		this.Flags = PropertyFlags.Scalar;
	}

	public PropertyInfo
		(
			PropertyId propertyId,
			Type type,
			PropertyFlags flags
		)
	{
		this.PropertyId = propertyId;
		this.Type = type;
		this.Flags = flags;
	}

	/// <summary>
	/// A property counts as required unless the Optional bit is set in Flags, whatever other bits
	/// are present.
	/// </summary>
	public bool Required { get { return (this.Flags & PropertyFlags.Optional) == 0; } }
}
}
