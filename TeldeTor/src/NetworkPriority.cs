namespace TeldeTor
{
    /// <summary>
    /// This enum defines BACnet network layer priorities. These priorities are defined in clause 6.2.2 of
    /// ANSI/ASHRAE Standard 135-2004. Message types 0x00 through 0x03 are reserved. All NPDUs with reserved message
    /// types shall be treated by receiving BACnet devices as having Normal message priority (message type = 0x00).
    /// </summary>
    enum NetworkPriority : byte
    {
        /// <summary>
        /// The values are the two-bit priority field of the network layer, so only 0 to 3 are
        /// valid.
        /// </summary>
        Normal = 0,
        Urgent = 1,
        CriticalEquipment = 2,
        LifeSafety = 3
    }
}
