/*
 * Maps property ids to PropertyInfo; both Add overloads build the info from the same id, so key
 * and stored id agree, and a duplicate id throws as Dictionary.Add does.
 */
using System;
using System.Collections.Generic;
using TeldeTor.Types;
using VideoOS.CustomDevelopment.BACnetDeviceScan;

namespace VideoOS.CustomDevelopment.BACnetAPIWrapper
{
public class PropertyList : Dictionary<PropertyId, PropertyInfo>
{
	public void Add
		(
		PropertyId propId,
		Type type
		)
	{
		Add(propId, new PropertyInfo(propId, type));
	}

	public void Add
		(
		PropertyId propId,
		Type type,
		PropertyFlags flags
		)
	{
		Add(propId, new PropertyInfo(propId, type, flags));
	}
}
}
