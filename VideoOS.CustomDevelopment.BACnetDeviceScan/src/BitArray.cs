/*
 * A bit set indexed by an enum, kept in a System.Collections.BitArray and written as an ASN bit
 * string through the TeldeTor encoder, read back by the private decoding constructor. Creating a
 * copy from an array or another instance clones the bits so no storage is shared. ToString prints
 * set bits by their ASN names where the enum supplies them.
 */
using System;
using System.Collections;
using System.Reflection;
using TeldeTor.Asn;

namespace VideoOS.CustomDevelopment.BACnetDeviceScan
{
	class BitArray<TEnum> : IAsnPrimitiveSerializable where TEnum: IConvertible
	{
		/// <summary>
		/// getType runs in the static initializer, so using the class with a non-enum TEnum fails
		/// on first use with a TypeInitializationException.
		/// </summary>
		public static readonly Type EnumType = getType();
		static Type getType()
		{
			var enumType = typeof(TEnum);
			if (!enumType.IsEnum)
				throw new InvalidOperationException("BitArray<T> can be derived from Enum only.");
			return enumType;
		}

		static bool MatchTag(AsnTag tag)
		{
			return tag == AppTag.BitString;
		}

		BitArray array;

		BitArray() {}

		public BitArray(int length) { array = new BitArray(length); }
		public BitArray(BitArray bits) { array = (BitArray)bits.Clone(); }
		public BitArray(bool[] bits) { array = new BitArray(bits); }
		public BitArray(BitArray<TEnum> copy) { array = (BitArray)copy.array.Clone(); }
		/// <summary>
		/// Decoding constructor, the one the stack's decoder looks for.
		/// </summary>
		BitArray(AsnDecoder decoder) { decoder.Read(out array); }

		public int Length { get { return array.Length; } }
		public bool Get(int index) { return array.Get(index); }
		public void Set(int index, bool value) { array.Set(index, value); }

		public void AsnSerialize(AsnEncoder encoder) { encoder.Write(array); }
		public void AsnSerialize(int ctxTag, AsnEncoder encoder) { encoder.Write(ctxTag, array); }

		/// <summary>
		/// Example: with only bit 3 set and no enum member of value 3, the enum value prints as
		/// "3", GetField finds nothing, the name equals the bit number, and the output is
		/// "{bit-3}"; a declared member with an AsnName attribute prints that name instead.
		/// </summary>
		public override string ToString()
		{
			bool first = true;
			var str = "{";
			UInt32 bit = 0;
			foreach (var flag in array)
			{
				if ((bool)flag)
				{
					if (first)
						first = false;
					else
						str += ", ";

					try
					{
						string name = "";
						var enumValue = (TEnum)Enum.ToObject(EnumType, bit);
						var enumName = enumValue.ToString();
						FieldInfo fieldInfo = enumValue.GetType().GetField(enumName);
						// If field info is null, it's a composed enum value. I.e.:
						// MaskBits.GraphicColor = GraphicColor | GraphicColorMesa
						if (fieldInfo == null)
							name = enumName;
						else
						{
							var attribs = (AsnNameAttribute[])fieldInfo.GetCustomAttributes(typeof(AsnNameAttribute), false);
							// Without an attribute the numeric value is used, which always equals
							// the bit number and so falls through to "bit-N".
							name = attribs.Length > 0 ? attribs[0].Name : Convert.ToUInt64(enumValue).ToString();
						}
						str += name != bit.ToString() ? name : "bit-" + bit;
					}
					catch (Exception)
					{
						// Any failure in naming a bit falls back to "bit-N" instead of aborting
						// the whole string.
						str += "bit-" + bit;
					}
				}
				bit++;
			}
			return str + "}";
		}
	}
	}
