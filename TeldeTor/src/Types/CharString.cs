/*
 * Wraps a string with an optional character set and code page, and resolves an Encoding through
 * AsnEncoder where it can. Equality, hashing and ordering look only at the text, so the same text
 * under different character sets compares equal. ToString renders an escaped, quoted literal
 * prefixed with the character set, if one is set.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace TeldeTor.Types
{
	public sealed class CharString : IComparable, IEquatable<CharString>, IComparable<CharString>
	{
		/// <summary>
		/// Stores the character set plus one, so 0 means no character set was given.
		/// </summary>
		private byte charSet_;
		private ushort codePage;
		internal Encoding encoding;

		private string  value;

		/// <summary>
		/// Matches Unicode "Other" category characters (controls, format characters, surrogates and
		/// so on) as well as backslash and double quote, all of which are escaped in ToString.
		/// </summary>
		static readonly Regex regex = new Regex("(\\p{C}|[\\\\\"])");

		static string stringLiteral(string str) { return regex.Replace(str, new MatchEvaluator(match)); }
		static string         match(Match m)
		{
			var c = Convert.ToUInt32(m.Value[0]);
			switch (c) {
			case 0x00: return @"\0";
			case 0x07: return @"\a";
			case 0x08: return @"\b";
			case 0x09: return @"\t";
			case 0x0A: return @"\n";
			case 0x0B: return @"\v";
			case 0x0C: return @"\f";
			case 0x0D: return @"\r";
			case 0x22: return "\\\"";
			case 0x5C: return @"\\";
			}
			if (c < 0x100) {
				return string.Format(@"\x{0:X02}", c);
			} else {
				return string.Format(@"\u{0:X04}", c);
			}
		}

		public CharString(string str)
		{
			if (str == null) { throw new ArgumentNullException("str"); }
			value    = str;
			charSet_ = 0;
			codePage = 0;
		}

		public CharString(string str, CharSet charSet)
		{
			if (str == null) { throw new ArgumentNullException("str"); }
			charSet_ = (byte)(1 + charSet);
			codePage = 0;
			// For DBCS with code page 0, encoding stays null.
			if (charSet != Types.CharSet.DBCS) {
				encoding = Asn.AsnEncoder.getEncoding(charSet, 0);
			}
			value    = str;
		}

		public CharString(string str, CharSet charSet, int codePage)
		{
			if (str == null) { throw new ArgumentNullException("str"); }
			if (codePage < 0 || codePage > ushort.MaxValue) { throw new ArgumentOutOfRangeException("codePage", codePage, "Argument is out of range"); }
			// Only DBCS may carry a non-zero code page.
			if (codePage != 0 && charSet != Types.CharSet.DBCS) { throw new ArgumentException("Non-zero codePage can be specified only for DBCS Character Set."); }
			charSet_ = (byte)(1 + charSet);
			this.codePage = (ushort)codePage;
			if (charSet != Types.CharSet.DBCS || codePage != 0) {
				encoding = Asn.AsnEncoder.getEncoding(charSet, codePage);
			}
			value    = str;
		}

		/// <summary>
		/// Takes the encoding exactly as given, with no null check and no lookup.
		/// </summary>
		internal CharString(string str, CharSet charSet, int codePage, Encoding enc)
		{
			charSet_ = (byte)(1 + charSet);
			this.codePage = (ushort)codePage;
			this.encoding = enc;
			value    = str;
		}

		public static implicit operator CharString(string str)
		{
			// A null string converts to a null CharString instead of throwing.
			if (str == null) { return null; }
			return new CharString(str);
		}

		public static bool operator==(CharString a, CharString b)
		{
			if ((object)a == null) {
				return (object)b == null;
			} else if ((object)b == null) {
				return  false;
			}
			return a.value == b.value;
		}

		public static bool operator!=(CharString a,  CharString b)
		{
			return !(a == b);
		}

		public static bool operator==(CharString charStr, string str)
		{
			if ((object)charStr == null) {
				return str == null;
			} else if (str == null) {
				return false;
			}
			return charStr.value == str;
		}

		public static bool operator!=(CharString charStr, string str)
		{
			return !(charStr == str);
		}

		public static bool operator==(string str, CharString charStr)
		{
			if (str == null) {
				return (object)charStr == null;
			} else if ((object)charStr == null) {
				return false;
			}
			return str == charStr.value;
		}

		public static bool operator!=(string str, CharString charStr)
		{
			return !(str == charStr);
		}

		public string String { get { return value; } }
		public int    Length { get { return value.Length; } }
		public  CharSet? CharSet { get { return charSet_ == 0 ? (CharSet?)null : (CharSet)(charSet_ - 1); } }
		public      int CodePage { get { return codePage; } }

		public override bool Equals(object obj) { return Equals(obj as CharString); }
		public override int GetHashCode() { return value.GetHashCode(); }

		/// <summary>
		/// A string without a character set is printed as a bare quoted literal, DBCS also shows
		/// its code page, and other character sets show their name in parentheses.
		/// </summary>
		public override string ToString()
		{
			var cs = CharSet;
			var str = stringLiteral(value);
			if (cs == null)             { return "\"" + str + "\""; }
			if (cs == Types.CharSet.DBCS) { return string.Format("(DBCS {0}) \"{1}\"", CodePage, str); }
			return string.Format("({0}) \"{1}\"", cs, str);
		}

		public int CompareTo(object value)
		{
			if (value is CharString) { return string.Compare(this.value, ((CharString)value).value); }
			// A null argument sorts before any instance, and any type other than CharString
			// throws.
			if (value == null)       { return 1; }
			throw new ArgumentException("Object must be of type CharString.");
		}

		public bool Equals(CharString other)
		{
			return other != null && value.Equals(other.value);
		}
		public int CompareTo(CharString value)
		{
			if (value == null) { return  1; }
			return this.value.CompareTo(value.value);
		}
	}
}
