/*
 * Attributes that annotate types, enums and fields for the ASN coder. AsnNameAttribute carries an
 * alternate name and resolves a display name for an enum value. AsnFieldAttribute marks a field
 * with an optional context tag, an order and an optional flag. AsnFlagsAttribute gives a flags
 * enum its bit-length bounds.
 */
using System;

namespace TeldeTor.Asn
{
	[AttributeUsage(
		AttributeTargets.Class |
		AttributeTargets.Struct |
		AttributeTargets.Enum |
		AttributeTargets.Field,
		AllowMultiple=false)]
	public sealed class AsnNameAttribute : Attribute 
	{
		string name;
		public AsnNameAttribute(string name) 
		{
			this.name = name;
		} // AsnNameAttribute

		public string Name { get { return name; } }

		/// <summary>
		/// Three outcomes: if ToString yields no field name, such as a combined or undefined value,
		/// that string is returned; a field with the attribute returns the attribute's Name; a
		/// field without it returns the numeric value as text, e.g. "2".
		/// </summary>
		internal static string GetName(Enum enumValue) 
		{
			Type type = enumValue.GetType();
			string valueName = enumValue.ToString();

			var field = type.GetField(valueName);
			if (field == null) {
				return valueName;
			} // if

			var attrs = (AsnNameAttribute[])field.GetCustomAttributes(typeof(AsnNameAttribute), false);
			if (attrs.Length > 0) {
				return attrs[0].Name;
			} // if

			return Convert.ToUInt64(enumValue).ToString();
		} // GetName
	} // AsnNameAttribute

	[AttributeUsage(
		AttributeTargets.Class |
		AttributeTargets.Field,
		AllowMultiple=false)]
	public sealed class AsnFieldAttribute : Attribute 
	{
		byte tag;
		bool optional;
		int order;
		string name;

		/// <summary>
		/// Shared defaults for both constructors: no context tag (AsnCoder.NoTag), order -1, not
		/// optional.
		/// </summary>
		internal void init(string name) 
		{
			tag = AsnCoder.NoTag;
			order = -1;
			optional = false;
			this.name = name;
		} // init

		public AsnFieldAttribute(string name) 
		{
			init(name);
		} // AsnFieldAttribute
		
		/// <summary>
		/// Context tags must lie in 0..0xFE. The tag also becomes the default Order, so
		/// [AsnField(3, "x")] gives Tag 3 and Order 3 unless Order is set as a named argument,
		/// which is applied after the constructor.
		/// </summary>
		public AsnFieldAttribute(int ctxTag, string name) 
		{
			if (ctxTag < 0 || ctxTag > 0xFE)
				throw new ArgumentOutOfRangeException("ctxTag", ctxTag, "Value is out of range.");
			init(name);
			order = tag = (byte)ctxTag;
		}

		internal string Name { get { return name; } }

		/// <summary>
		/// True only for attributes built with the context-tag constructor, since init resets tag
		/// to NoTag.
		/// </summary>
		internal bool IsContext { get { return tag != AsnCoder.NoTag; } }
		internal int Tag { get { return tag; } }

		public bool Optional {
			get { return optional; }
			set { optional = value; }
		} // Optional

		public int Order {
			get { return order; }
			set { order = value; }
		} // Order

	} // AsnFieldAttribute

	[AttributeUsage(
		AttributeTargets.Enum,
		AllowMultiple=false)]
	public sealed class AsnFlagsAttribute : Attribute 
	{
		byte minLength, maxLength;

		internal byte MinLength { get { return minLength; } }
		internal byte MaxLength { get { return maxLength; } }

		/// <summary>
		/// Leaves both bounds at 0.
		/// </summary>
		public AsnFlagsAttribute() 
		{
			minLength = maxLength = 0;
		}
		
		/// <summary>
		/// A single bit count sets both bounds to the same value.
		/// </summary>
		public AsnFlagsAttribute(byte nbits)
		{
			maxLength = minLength = nbits;
		}

		/// <summary>
		/// Equal bounds are allowed; only a minimum above the maximum throws.
		/// </summary>
		public AsnFlagsAttribute(byte minLength, byte maxLength) 
		{
			if (minLength > maxLength) throw new ArgumentException("minLength should not exceed maxLength");
			this.minLength = minLength;
			this.maxLength = maxLength;
		}
	} // AsnFlagsAttribute

}
