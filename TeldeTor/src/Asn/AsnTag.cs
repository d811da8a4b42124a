using System;

namespace TeldeTor.Asn {

	/// <summary>
	/// Universal/application tags of a tagged ASN.1 data element. This implementation adds an additional tag
	/// for 'no tag' thus resulting in a total of 255 possible de-facto tags (although some values are reserved).
	/// </summary>
	public struct AsnTag : IEquatable<AppTag>, IEquatable<int>, IEquatable<AsnTag> {
		/// <summary>
		/// Tag value when no tag is available, e.g. when empty as an initialization value.
		/// </summary>
		public const int NoneValue = -1;

		/// <summary>
		/// Base value of the application tags. The base value serves no other purpose than pre-increment
		/// of all other tag values so that the tag values fit into a single byte.
		/// </summary>
		const int AppTagBaseValue = 256;

		/// <summary>
		/// Built-in, primitive tags that are directly supported in code.
		/// </summary>
		public const int NullValue = AppTagBaseValue;
		/// <summary>
		/// Each constant is AppTagBaseValue plus the raw application tag. This is the same scale
		/// that Value returns for application tags.
		/// </summary>
		public const int BooleanValue = AppTagBaseValue + 1;
		public const int UnsignedValue = AppTagBaseValue + 2;
		public const int IntegerValue = AppTagBaseValue + 3;
		public const int RealValue = AppTagBaseValue + 4;
		public const int DoubleValue = AppTagBaseValue + 5;
		public const int OctetStringValue = AppTagBaseValue + 6;
		public const int CharStringValue = AppTagBaseValue + 7;
		public const int BitStringValue = AppTagBaseValue + 8;
		public const int EnumValue = AppTagBaseValue + 9;
		public const int DateValue = AppTagBaseValue + 10;
		public const int TimeValue = AppTagBaseValue + 11;
		public const int ObjectIdValue = AppTagBaseValue + 12;
		// list might be continued at any time as BACnet defines more application tags

		/// <summary>
		/// The actual tag value, with the additional appTagOffset.
		/// </summary>
		private int value_;

		/// <summary>
		/// Constant-like value that represents the 'none' tag.
		/// </summary>
		public static readonly AsnTag None = new AsnTag();

		/// <summary>
		/// Constructs an application tag.
		/// </summary>
		/// <param name="appTag">Application tag to construct.</param>
		public AsnTag(AppTag appTag) {
			// Application tags sit above every context tag. For example, an application tag of 2
			// is stored as 259, and Value reports it as 258.
			this.value_ = 1 + (int)appTag + AppTagBaseValue;
		}

		/// <summary>
		/// Constructs a context tag.
		/// </summary>
		/// <param name="ctxTag">Context tag to construct.</param>
		/// <exception cref="ArgumentOutOfRangeException">Thrown if the <paramref name="ctxTag"/> is out of valid range.</exception>
		public AsnTag(int ctxTag) {
			// valid range: from 0 to AppTagBaseValue-2
			if(ctxTag < 0 || ctxTag > (AppTagBaseValue-2)) {
				throw new ArgumentOutOfRangeException("ctxTag", ctxTag, "Value out of range.");
			}
			// Stored values are shifted by one so that the default zero-filled struct means None.
			// A context tag of 0 becomes 1, and the maximum of 254 becomes 255.
			this.value_ = 1 + ctxTag;
		}

		/// <summary>
		/// Gets the raw tag value. The 'raw' version of the tag does not have the base offset that
		/// is used for application tags, and is thus meant for encoding/decoding purposes.
		/// </summary>
		public int Value {
			get {
				// This removes only the storage shift, so None gives -1 and application tags keep
				// the AppTagBaseValue offset.
				return value_ - 1;
			}
		}

		/// <summary>
		/// Returns a meaningful string representation of a tag value.
		/// </summary>
		/// <returns>String representation of tag.</returns>
		public override string ToString() {
			// construct string representation with meaning
			int value = this.Value;
			// None must be handled first because IsContext is false for it and ToAppTag would
			// throw.
			if(value == NoneValue) {
				return "None";
			} else {
				if(this.IsContext) {
					return this.Value.ToString();
				} else {
					return this.ToAppTag().ToString();
				}
			}
		}

		/// <summary>
		/// Determines if tag contains a value or not.
		/// </summary>
		public bool IsNone {
			get {
				return (value_ - 1) == NoneValue;
			}
		}

		/// <summary>
		/// Determines if tag is an application (BACnet) tag based by tag value.
		/// </summary>
		public bool IsApplication {
			get {
				// None at -1 and every context tag stay below AppTagBaseValue, so they never count
				// as application tags.
				return (value_ - 1) >= AppTagBaseValue;
			}
		}

		/// <summary>
		/// Determines if tag is a context tag by tag value.
		/// </summary>
		public bool IsContext {
			get {
				int i = (value_ - 1);
				// The context range is 0 to 255, which also admits 255 even though the constructor
				// stops at 254.
				return (i >= 0) && (i < AppTagBaseValue);
			}
		}

		/// <summary>
		/// Casts an application tag.
		/// </summary>
		/// <returns>The application tag cast from this enum.</returns>
		/// <exception cref="InvalidCastException">Thrown if this enum is not an application tag.</exception>
		public AppTag ToAppTag() {
			int i = (value_ - 1) - AppTagBaseValue;
			// None gives -257 here and context tags give a negative result, so both throw.
			if(i < 0) {
				throw new InvalidCastException("This is not an application tag");
			}
			return (AppTag)i;
		}

		/// <summary>
		/// Implicitly casts an application tag to the universal AsnTag enum.
		/// </summary>
		/// <param name="appTag">Application tag to cast.</param>
		/// <returns>The universsal tag cast from an Application tag.</returns>
		public static implicit operator AsnTag(AppTag appTag) {
			return new AsnTag(appTag);
		}

		/// <summary>
		/// Defines equality between two AsnTags.
		/// </summary>
		/// <param name="a">First tag to compare.</param>
		/// <param name="b">Second tag to compare.</param>
		/// <returns><c>true</c> if values are equal.</returns>
		public static bool operator ==(AsnTag a, AsnTag b) {
			return a.value_ == b.value_;
		}

		/// <summary>
		/// Defines non-equality between two AsnTags.
		/// </summary>
		/// <param name="a">First tag to compare.</param>
		/// <param name="b">Second tag to compare.</param>
		/// <returns><c>true</c> if values are not equal.</returns>
		public static bool operator !=(AsnTag a, AsnTag b) {
			return a.value_ != b.value_;
		}

		/// <summary>
		/// Defines equality between an AsnTags and an application tag.
		/// </summary>
		/// <param name="tag">Tag to compare.</param>
		/// <param name="appTag">Application tag to compare.</param>
		/// <returns><c>true</c> if values are equal.</returns>
		public static bool operator ==(AsnTag tag, AppTag appTag) {
			// This gives the same result as comparing with new AsnTag(appTag), without
			// constructing the struct.
			return (tag.value_ - 1) == ((int)appTag + AppTagBaseValue);
		}

		/// <summary>
		/// Defines non-equality between an AsnTags and an application tag.
		/// </summary>
		/// <param name="tag">Tag to compare.</param>
		/// <param name="appTag">Application tag to compare.</param>
		/// <returns><c>true</c> if values are not equal.</returns>
		public static bool operator !=(AsnTag tag, AppTag appTag) {
			return (tag.value_ - 1) != ((int)appTag + AppTagBaseValue);
		}

		/// <summary>
		/// Defines equality between an AsnTags and a context tag.
		/// </summary>
		/// <param name="tag">Tag to compare.</param>
		/// <param name="ctxTag">Context tag to compare.</param>
		/// <returns><c>true</c> if values are equal.</returns>
		public static bool operator ==(AsnTag tag, int ctxTag) {
			// The context tag is not range checked here, so comparing with -1 matches None.
			return tag.value_ == (ctxTag + 1);
		}

		/// <summary>
		/// Defines non-equality between an AsnTags and a context tag.
		/// </summary>
		/// <param name="tag">Tag to compare.</param>
		/// <param name="ctxTag">Context tag to compare.</param>
		/// <returns><c>true</c> if values are not equal.</returns>
		public static bool operator !=(AsnTag tag, int ctxTag) {
			return tag.value_ != (ctxTag + 1);
		}

		/// <summary>
		/// Determines whether the specified object is an equal AsnTag.
		/// </summary>
		/// <returns><c>true</c> if the object is an AsnTag with the same value.</returns>
		public override bool Equals(object obj) {
			// A boxed AppTag or int is never equal here, because only a boxed AsnTag passes the
			// type test.
			return (obj is AsnTag) && (this.value_ == ((AsnTag)obj).value_);
		}

		/// <summary>
		/// Gets the hashcode to this structure.
		/// </summary>
		/// <returns>The hashcode.</returns>
		public override int GetHashCode() {
			// The hash uses the same field as Equals, so equal tags always hash alike.
			return value_;
		}

		/// <summary>
		/// Determines whether the specified application tag is equal to the current tag.
		/// </summary>
		/// <param name="appTag">Application tag to compare with the current tag.</param>
		/// <returns>
		///   <c>true</c> if the specified application tag is equal to the current
		///   tag; otherwise, <c>false</c>.
		/// </returns>
		public bool Equals(AppTag appTag) {
			return this == appTag;
		}

		/// <summary>
		/// Determines whether the specified context tag is equal to the current tag.
		/// </summary>
		/// <param name="ctxTag">Context tag to compare with the current tag.</param>
		/// <returns>
		///   <c>true</c> if the specified context tag is equal to the current
		///   tag; otherwise, <c>false</c>.
		/// </returns>
		public bool Equals(int ctxTag) {
			return this == ctxTag;
		}

		/// <summary>
		/// Determines whether the specified tag is equal to the current tag.
		/// </summary>
		/// <param name="other">Tag to compare with the current tag.</param>
		/// <returns>
		///   <c>true</c> if the specified tag is equal to the current
		///   tag; otherwise, <c>false</c>.
		/// </returns>
		public bool Equals(AsnTag other) {
			return this == other;
		}
	}
}
