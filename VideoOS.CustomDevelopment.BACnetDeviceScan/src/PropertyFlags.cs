/*
 * Flags for a property's shape; ArrayOfLists is Array and List combined.
 */
using System;

namespace VideoOS.CustomDevelopment.BACnetDeviceScan
{
[Flags]
public enum PropertyFlags
{
	Scalar = 0,
	Array = 1,
	List = 2,
	ArrayOfLists = 3,
	Optional = 4
}
}
