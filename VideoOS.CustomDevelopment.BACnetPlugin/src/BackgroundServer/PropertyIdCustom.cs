namespace VideoOS.CustomDevelopment.BACnetPlugin.BackgroundServer
{
    /// <summary>
    /// Custom property ids of the device server's objects.
    /// </summary>
    public enum PropertyIdCustom
    {
        OpcPropMessage = (int)BACnetProperty.LatestCamEventType
    }
}
