// The stand-in holder process (stubs/BACnetHolder) speaks the IPC format with these internal types.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("BACnetHolder")]
