/*
 * Declares four enums over uint, ulong, int and long. Each names 0 as MinValue and its underlying
 * type's maximum as MaxValue, so for the two signed enums MinValue is not the type's minimum.
 */
using TeldeTor.Asn;
using System;

namespace TeldeTor.Types
{
    [CLSCompliant(false)]
    public enum EnumU32 : uint
    {
        MinValue = 0,
        MaxValue = UInt32.MaxValue,
    }

    [CLSCompliant(false)]
    public enum EnumU64 : ulong
    {
        MinValue = 0,
        MaxValue = UInt64.MaxValue,
    }


    public enum EnumI32 : int
    {
        MinValue = 0,
        MaxValue = Int32.MaxValue,
    }

    public enum EnumI64 : long
    {
        MinValue = 0,
        MaxValue = Int64.MaxValue,
    }
}
