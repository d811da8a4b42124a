using System;

namespace VideoOS.CustomDevelopment.BACnetDeviceScan
{
	/// <summary>
	/// One device node of the tree and its object nodes, found by key.
	/// </summary>
	public interface IGUIDevice
	{
		Object Data { get; set; }
		void SetState(GUIIcon icon);
		void CreateObject(string key, string name, object data);
		void SetObjectName(string key, string name);
		void SetObjectState(string key, GUIIcon icon);
		void Clear();
		void PushError(string error);
	}
}
