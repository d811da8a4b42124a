/*
 * Holds a group of transaction and segmentation settings along with a bit mask that records which
 * settings were assigned. Each property setter stores its value and sets its bit. The constructor
 * copies all seven values from a ReadOnlyApduProperties and marks every bit.
 */
using System;
using TeldeTor.Transport;

namespace TeldeTor.Ipc
{
  struct SrvTsmPropsValue
  {
    /// <summary>
    /// There is one bit per property, and All (0x7F) is the union of the seven bits.
    /// </summary>
    [Flags]
    enum Mask : ushort
    {
      MaxApduLength = 0x01,
      Segmentation = 0x02,
      MaxSegAccepted = 0x04,
      WindowSize = 0x08,
      SegTimeout = 0x10,
      Timeout = 0x20,
      MaxRetries = 0x40,
      All = 0x7F
    }

    Mask mask;

    /// <summary>
    /// These two public fields can be written directly, which skips the setters, so doing so leaves
    /// their mask bits unchanged.
    /// </summary>
    public ushort segmentation;
    public uint maxApduLength;
    uint maxSegAccepted;
    uint windowSize;
    int segTimeout;
    int timeout;
    uint maxRetries;

    public TeldeTor.Types.Segmentation Segmentation
    {
      get { return (TeldeTor.Types.Segmentation)segmentation; }
      set
      {
        mask |= Mask.Segmentation;
        // The value is narrowed to a byte, so only its low 8 bits are kept in the ushort field.
        segmentation = (byte)value;
      }
    }

    public uint MaxApduLength
    {
      get { return maxApduLength; }
      set
      {
        mask |= Mask.MaxApduLength;
        maxApduLength = value;
      }
    }

    public uint MaxSegAccepted
    {
      get { return maxSegAccepted; }
      set
      {
        mask |= Mask.MaxSegAccepted;
        maxSegAccepted = value;
      }
    }

    public uint WindowSize
    {
      get { return windowSize; }
      set
      {
        mask |= Mask.WindowSize;
        windowSize = value;
      }
    }

    public int SegTimeout
    {
      get { return segTimeout; }
      set
      {
        mask |= Mask.SegTimeout;
        segTimeout = value;
      }
    }

    public int Timeout
    {
      get { return timeout; }
      set
      {
        mask |= Mask.Timeout;
        timeout = value;
      }
    }

    public uint MaxRetries
    {
      get { return maxRetries; }
      set
      {
        mask |= Mask.MaxRetries;
        maxRetries = value;
      }
    }

    public SrvTsmPropsValue(ReadOnlyApduProperties a)
    {
      // The ushort casts keep only the low 16 bits in an unchecked context, so 70000 becomes 4464.
      maxApduLength = (ushort)a.MaxApduLength;
      segmentation = (byte)a.Segmentation;
      maxSegAccepted = (ushort)a.MaxSegmentsAccepted;
      windowSize = a.WindowSize;
      segTimeout = a.SegmentTimeout;
      timeout = a.Timeout;
      maxRetries = (ushort)a.MaxRetries;

      // Every value was just copied, so every bit is marked as assigned.
      mask = Mask.All;
    }

  }
}
