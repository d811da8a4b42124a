using System;

namespace VideoOS.CustomDevelopment.BACnetDeviceScan
{
	/// <summary>
	/// The tree a scan fills: one node per device, under its network.
	/// </summary>
	public interface IGUITree
	{
		IGUIDevice CreateDevice(int network, string name);
		void Clear();
		void DoAction(Action action);
	}
}
