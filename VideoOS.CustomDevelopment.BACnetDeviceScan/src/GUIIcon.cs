namespace VideoOS.CustomDevelopment.BACnetDeviceScan
{
	/// <summary>
	/// Image index of a tree node, in the order of the tree's image list:
	/// quest, error, read, search, ok, net, world, connect.
	/// </summary>
	public enum GUIIcon
	{
		Init = 0,
		Error = 1,
		Read = 2,
		Detail = 3,
		Ok = 4,
		Network = 5,
		Wire = 7
	}
}
