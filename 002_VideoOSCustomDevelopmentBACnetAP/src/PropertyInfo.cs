using System;
using TeldeTor;
using TeldeTor.Types;

namespace VideoOS.CustomDevelopment.BACnetAPIWrapper
{
[Flags]
public enum PropertyFlags
{
	/// <summary>
	/// Array and List are bits 1 and 2, so ArrayOfLists is their union (3) and Optional is a
	/// separate bit that can combine with any of them.
	/// </summary>
	Scalar = 0,
	Array = 1,
	List = 2,
	ArrayOfLists = 3,
	Optional = 4
}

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
		// The default value has a null Type, so Unknown and any default-constructed instance
		// report IsUnknown.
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
	/// Required only when the Optional bit is clear, so Scalar (0) and ArrayOfLists (3) are both
	/// required.
	/// </summary>
	public bool Required { get { return (this.Flags & PropertyFlags.Optional) == 0; } }
}
}
