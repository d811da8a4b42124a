/*
 * Exceptions raised while decoding ASN data. Each one keeps the decoder's stream and the byte
 * position where the problem began, and it offers a BACnet Error through GetError and a
 * SendResponseTo hook that answers a confirmed service indication with a matching reject or error.
 * AsnValueException is the base and InvalidTagException and InvalidDataTypeException are the two
 * main branches, with subclasses for closing-tag, tag-mismatch, missing-field, unknown-choice and
 * extra-field cases; ValueOutOfRange, InconsistentParameters and UnsupportedCharset derive from
 * the base directly. Several types are built from a nested Args object, which the decoder supplies
 * through GetOutOfRangeArgs, GetInconsistentParamsArgs or GetUnknownChoiceArgs; its GetMessage
 * composes the text before the base constructor runs.
 */
using System;
using System.Text;
using System.IO;
using TeldeTor.Types;
using TeldeTor.Services;


namespace TeldeTor
{
	public abstract class AsnValueException : BACnetException
	{
		/// <summary>
		/// Captured at construction, so handlers still see the stream and the reported position
		/// after decoding has moved on; the stream's own current position may differ from Position
		/// by then.
		/// </summary>
		private readonly Stream stream;
		private readonly long position;

		public abstract Error GetError();
		internal abstract void SendResponseTo(ConfServiceIndication indication);

		internal AsnValueException(string message, Asn.AsnDecoder decoder, long position) : 
			base(message) {
			// The decoder must be non-null: a null decoder throws NullReferenceException here,
			// after the derived message has already been built.
			this.stream = decoder.Stream;
			this.position = position;
		} // AsnValueException

		internal AsnValueException(string message, Asn.AsnDecoder decoder, long position, Exception inner) : 
			base(message, inner) {
			this.stream = decoder.Stream;
			this.position = position;
		}

		/// <summary>
		/// args.GetMessage() runs in the base-constructor call, before any derived constructor
		/// body, so Args must be fully populated when it is passed in.
		/// </summary>
		internal AsnValueException(Args args) : base(args.GetMessage()) 
		{
			this.stream = args.Decoder.Stream;
			this.position = args.Position;
		}

		internal AsnValueException(Args args, Exception inner) : base(args.GetMessage(), inner) 
		{
			this.stream = args.Decoder.Stream;
			this.position = args.Position;
		}

		public Stream Stream { get { return stream; } }
		public long Position { get { return position; } }

		/// <summary>
		/// Bundles the decoder and position; subclasses add their own fields and build the message
		/// text in GetMessage.
		/// </summary>
		internal abstract class Args 
		{
			public readonly Asn.AsnDecoder Decoder;
			public readonly long Position;

			public abstract string GetMessage();

			public Args(Asn.AsnDecoder decoder, long position)
			{
				Decoder = decoder;
				Position = position;
			}
		}
		
	} // AsnValueException
}

namespace TeldeTor.Asn {
	using Types;
	using Services;

	public class InvalidTagException : AsnValueException
	{
		/// <summary>
		/// Kept for callers and also passed, along with the position, to decoder.HexDump when the
		/// message is built.
		/// </summary>
		readonly int offset;
		
		/// <summary>
		/// Layout: a line with the position, then "Hex Dump:", then whatever decoder.HexDump
		/// appends for this position and offset, then a period.
		/// </summary>
		private static string message(Asn.AsnDecoder decoder, long position, int offset) 
		{
			var b = new StringBuilder(128);
			b.AppendFormat("Invalid tag at position {0};", position);
			b.Append(Environment.NewLine);
			b.Append("Hex Dump:");
			decoder.HexDump(b, position, offset);
			b.Append(".");

			return b.ToString();
		} // message

		private static string notEnoughDataMessage(AsnDecoder decoder, long position, int offset) 
		{
			var b = new StringBuilder(128);
			b.AppendFormat("Unexpected end of stream for tag at position {0};", position);
			b.Append(Environment.NewLine);
			b.Append("Hex Dump:");
			decoder.HexDump(b, position, offset);
			b.Append(".");

			return b.ToString();
		} // message

		private static string invalidLengthMessage(AsnDecoder decoder, long position, int offset, AsnTag tag, int length) 
		{
			var b = new StringBuilder(128);
			b.AppendFormat("Invalid Length={0} in {1} tag at position {2};", length, tag, position);
			b.Append(Environment.NewLine);
			b.Append("Hex Dump:");
			decoder.HexDump(b, position, offset);
			b.Append(".");

			return b.ToString();
		} // message

		internal InvalidTagException(AsnDecoder decoder, long position, int offset) : 
			base(message(decoder, position, offset), decoder, position) 
		{
			this.offset = offset;
		} // InvalidTagException

		internal InvalidTagException(string message, AsnDecoder decoder, long position, int offset) : 
			base(message, decoder, position) 
		{
			this.offset = offset;
		} // InvalidTagException

		/// <summary>
		/// Same layout as the default message, but worded as an unexpected end of stream, for input
		/// that ends inside a tag.
		/// </summary>
		internal static InvalidTagException NotEnoughData(AsnDecoder decoder, long position, int offset) 
		{
			return new InvalidTagException(
				notEnoughDataMessage(decoder, position, offset), decoder, position, offset);
		} // NotEnoughData

		internal static InvalidTagException InvalidLength(AsnDecoder decoder, long position, int offset, AsnTag actualTag, int length) 
		{
			return new InvalidTagException(
				invalidLengthMessage(decoder, position, offset, actualTag, length), decoder, position, offset);
		} // InvalidLength

		public int Offset { get { return offset; } }
		/// <summary>
		/// The property error is InvalidDataType, while a confirmed request is rejected with
		/// InvalidTag instead.
		/// </summary>
		public override Error GetError() { return Error.Property.InvalidDataType; }

		internal override void SendResponseTo(ConfServiceIndication indication)
		{
			// see Clause 20.2.14 and Table 20-12 for enumeration RejectReason
			indication.Reject(RejectReason.InvalidTag);
		} // SendResponseTo

	} // InvalidTagException

	/// <summary>
	/// Base for errors where the bytes are well-formed but do not fit the .NET type being decoded;
	/// the type is reported in the message and through DecodedType.
	/// </summary>
	public class InvalidDataTypeException : AsnValueException
	{
		readonly Type decodedType;

		private static string message(AsnDecoder decoder, Type type, long position, string reason) 
		{
			var b = new StringBuilder(256);
			b.AppendFormat("Invalid data type at position {0};", position);
			b.Append(Environment.NewLine);
			b.AppendFormat("Decoded .NET type: {0};", type);
			b.Append(Environment.NewLine);
			b.Append(reason);
			b.Append(".");
			return b.ToString();
		} // message

		internal InvalidDataTypeException(AsnDecoder decoder, Type type, long position, string reason) : 
			base(message(decoder, type, position, reason), decoder, position) 
		{
			this.decodedType = type;
		} // InvalidDataTypeException

		internal InvalidDataTypeException(string message, AsnDecoder decoder, Type type, long position) :
			base(message, decoder, position) 
		{
			this.decodedType = type;
		} // InvalidDataTypeException

		/// <summary>
		/// InvalidDataTypeException.Args is abstract, so only a subclass Args that implements
		/// GetMessage, such as UnknownChoiceException.Args, can reach this constructor.
		/// </summary>
		internal InvalidDataTypeException(Args args) : base(args) 
		{
			this.decodedType = args.DecodedType;
		} // InvalidDataTypeException

		public Type DecodedType { get { return decodedType; } }

		public override Error GetError() { return Error.Property.InvalidDataType; }

		internal override void SendResponseTo(ConfServiceIndication indication)
		{
			// see Clause 20.2.14 and Table 20-12 for enumeration RejectReason
			indication.Reject(RejectReason.InvalidParameterDataType);
		} // SendResponseTo

		/// <summary>
		/// 'new' hides the base Args name; the constructor stores only DecodedType, and subclasses
		/// supply GetMessage.
		/// </summary>
		internal abstract new class Args : AsnValueException.Args {
			public readonly Type DecodedType;

			public Args(
				AsnDecoder decoder, Type type, long position, int offset,
				string fieldName, string reason) : base(decoder, position) {
				DecodedType = type;
			} // Args
		}
	} // InvalidDataTypeException

	public sealed class ValueOutOfRangeException : AsnValueException
	{
		readonly Type decodedType;
		readonly string fieldName;
		readonly int fieldOffset;

		/// <summary>
		/// The public constructors ask the decoder for Args that describe its current field, type
		/// and position; a non-null value is printed in the message in place of a hex dump.
		/// </summary>
		public ValueOutOfRangeException(AsnDecoder decoder) : 
			this(decoder.GetOutOfRangeArgs(null)) {}

		public ValueOutOfRangeException(AsnDecoder decoder, OverflowException innerException) : 
			this(decoder.GetOutOfRangeArgs(null), innerException) {}

		public ValueOutOfRangeException(AsnDecoder decoder, object value) : 
			this(decoder.GetOutOfRangeArgs(value)) {}

		public ValueOutOfRangeException(AsnDecoder decoder, object value, OverflowException innerException) : 
			this(decoder.GetOutOfRangeArgs(value), innerException) {}


		/// <summary>
		/// Delegates with a null inner exception, so both Args paths share one constructor body.
		/// </summary>
		internal ValueOutOfRangeException(Args args) : this(args, null) {
		} // ValueOutOfRangeException


		internal ValueOutOfRangeException(Args args, OverflowException innerException) : 
			base(args, innerException) {
			decodedType = args.DecodedType;
			fieldName = args.FieldName;
			fieldOffset = args.FieldOffset;
		} // ValueOutOfRangeException


		public Type DecodedType { get { return decodedType; } }
		public string FieldName { get { return fieldName; } }
		public int FieldOffset { get { return fieldOffset; } }

		public override Error GetError() { return Error.Property.ValueOutOfRange; }

		/// <summary>
		/// An enum target is rejected as UndefinedEnumeration and any other type as
		/// ParameterOutOfRange, e.g. an unknown enum code versus an integer beyond its type's
		/// range.
		/// </summary>
		internal override void SendResponseTo(ConfServiceIndication indication)
		{
			// see Clause 20.2.14 and Table 20-12 for enumeration RejectReason
			indication.Reject(
				DecodedType.IsEnum ? RejectReason.UndefinedEnumeration : 
				RejectReason.ParameterOutOfRange);
		} // SendResponseTo

		internal new class Args : AsnValueException.Args {

			public readonly Type DecodedType;
			public readonly string FieldName;
			public readonly int FieldOffset;
			public readonly int Offset;
			public readonly object Value;

			public Args(
				AsnDecoder decoder, Type type, long position, int fieldOffset, int offset,
				string fieldName, object value) : base(decoder, position) {
				DecodedType = type;
				FieldName = fieldName;
				FieldOffset = fieldOffset;
				Offset = offset;
				Value = value;
			} // Args

			/// <summary>
			/// Example: FieldName null, Position 12, Value 300 gives "Value out of range at
			/// position 12;", the .NET type line, then "Value was 300."; when Value is null, a hex
			/// dump of Position and Offset is written instead.
			/// </summary>
			public override string GetMessage() 
			{
				var fieldName = FieldName ?? "Value";
				var position = Position;
				var message = new StringBuilder(256);
				message.AppendFormat("{0} out of range at position {1};", fieldName, position);
				message.Append(Environment.NewLine);
				message.AppendFormat("Decoded .NET type: {0};", DecodedType); 
				message.Append(Environment.NewLine);
				if (Value != null) {
					message.AppendFormat("{0} was {1}.", fieldName, Value); 
				}
				else {
					message.Append("Hex Dump:"); 
					Decoder.HexDump(message, position, Offset); 
					message.Append("."); 
				} // if
				return message.ToString();
			} // GetMessage
		}
	} // ValueOutOfRangeException

	public sealed class InconsistentParametersException : AsnValueException
	{
		readonly int offset;
		readonly Type decodedType;

		/// <summary>
		/// The decoder supplies the type, position and offset; the message text becomes the Reason
		/// in GetMessage.
		/// </summary>
		public InconsistentParametersException(AsnDecoder decoder, string message) : 
			this(decoder.GetInconsistentParamsArgs(message)) {}

		internal InconsistentParametersException(Args args) : base(args) {
			decodedType = args.DecodedType;
			offset = args.Offset;
		} // InconsistentParametersException

		public Type DecodedType { get { return decodedType; } }
		public int Offset { get { return offset; } }

		public override Error GetError() { return Error.Property.ValueOutOfRange; }

		/// <summary>
		/// If the type that failed is the request type itself, the reject is
		/// InconsistentParameters; for any other type it is InvalidParameterDataType.
		/// </summary>
		internal override void SendResponseTo(ConfServiceIndication indication)
		{
			// see Clause 20.2.14 and Table 20-12 for enumeration RejectReason
			indication.Reject(
				indication.TypeOfRequest == DecodedType? 
				RejectReason.InconsistentParameters : 
				RejectReason.InvalidParameterDataType);
		} // SendResponseTo
		
		internal new class Args : AsnValueException.Args {
			public readonly int Offset;
			public readonly Type DecodedType;
			public string Reason;

			public Args(
				AsnDecoder decoder, Type type, long position, int offset, string reason) : 
				base(decoder, position) 
			{
				DecodedType = type;
				Offset = offset;
				Reason = reason;
			}

			/// <summary>
			/// Reason is appended as given, with no trailing period; a null Reason appends nothing.
			/// </summary>
			public override string GetMessage() 
			{
				var position = Position;
				var message = new StringBuilder(256);
				message.AppendFormat("Inconsistent parameters in a sequence at position {0};", position);
				message.Append(Environment.NewLine);
				message.AppendFormat("Decoded .NET type: {0};", DecodedType); 
				message.Append(Environment.NewLine);
				message.Append(Reason); 
				return message.ToString();
			} // GetMessage
		} // Args

	} // InconsistentParametersException

	public sealed class InvalidClosingTagException : InvalidTagException
	{
		readonly byte expectedTag, actualTag;
		readonly int openingTagOffset;

		/// <summary>
		/// Both tags are checked for 0..0xFE while the message is built, so a bad tag throws
		/// ArgumentOutOfRangeException from the constructor instead of creating this exception. The
		/// opening position is position plus openingTagOffset, e.g. 40 + 3 reports 43.
		/// </summary>
		static string message(AsnDecoder decoder, int openingTagOffset, long position, int offset, 
			int expectedTag, int actualTag) 
		{
			if (expectedTag < 0 || expectedTag > 0xFE)
				throw new ArgumentOutOfRangeException("expectedTag", expectedTag, "Value is out of range.");
			if (actualTag < 0 || actualTag > 0xFE)
				throw new ArgumentOutOfRangeException("actualTag", actualTag, "Value is out of range.");

			var msgFmt = "Invalid closing tag at position {0};" + Environment.NewLine +
				"Expected closing tag {1}, but was {2};" + Environment.NewLine +
				"The opening tag was at position {3}.";
			return string.Format(msgFmt, position, expectedTag, actualTag, position + openingTagOffset);
		} // message

		internal InvalidClosingTagException(AsnDecoder decoder, int openingTagOffset, long position, 
			int offset, int expectedTag, int actualTag) : 
			base(message(decoder, openingTagOffset, position, offset, expectedTag, actualTag), decoder, position, offset) 
		{
			this.openingTagOffset = openingTagOffset;
			// The byte casts cannot lose data because message() already rejected values outside
			// 0..0xFE, and it runs first, in the base-constructor call.
			this.expectedTag = (byte)expectedTag;
			this.actualTag = (byte)actualTag;
		} // InvalidClosingTagException

		public int ExpectedTag { get { return expectedTag; } }
		public int ActualTag { get { return actualTag; } }
		/// <summary>
		/// Computed on each read from Position and the stored offset, matching the value printed in
		/// the message.
		/// </summary>
		public long OpeningTagPosition { get { return Position + openingTagOffset; } }
	} // InvalidClosingTagException

	public sealed class MissingClosingTagException : InvalidTagException
	{
		readonly int startOffset;
		readonly byte expectedTag;

		/// <summary>
		/// Same tag range check as InvalidClosingTagException; the message gives only the tag and
		/// the opening position, with no hex dump.
		/// </summary>
		static string message(AsnDecoder decoder, int startOffset, long position, int offset, int expectedTag) 
		{
			if (expectedTag < 0 || expectedTag > 0xFE)
				throw new ArgumentOutOfRangeException("expectedTag", expectedTag, "Value is out of range.");

			return string.Format (
				"Missing closing tag {0};" + Environment.NewLine +
				"The opening tag was at position {1}.", expectedTag, position + startOffset);
		} // message

		internal MissingClosingTagException(AsnDecoder decoder, int startOffset, long position, int offset, int expectedTag) : 
			base(message(decoder, startOffset, position, offset, expectedTag), decoder, position, offset) 
		{
			this.startOffset = startOffset;
			this.expectedTag = (byte)expectedTag;
		} // MissingClosingTagException

		public int Tag { get { return expectedTag; } }
		public long OpeningTagPosition { get { return Position + startOffset; } }
	} // MissingClosingTagException

	public sealed class UnexpectedClosingTagException : InvalidTagException
	{
		readonly byte tag;

		/// <summary>
		/// The range check runs before construction, so the byte cast below is lossless.
		/// </summary>
		static string message(AsnDecoder decoder, long position, int offset, int tag) 
		{
			if (tag < 0 || tag > 0xFE)
				throw new ArgumentOutOfRangeException("tag", tag, "Value is out of range.");

			return string.Format("Unexpected closing tag {0} at position {1}.", tag, position);
		} // message

		internal UnexpectedClosingTagException(AsnDecoder decoder, long position, int offset, int tag) : 
			base(message(decoder, position, offset, tag), decoder, position, offset) 
		{
			this.tag = (byte)tag;
		} // UnexpectedClosingTagException

		public int Tag { get { return tag; } }
	} // UnexpectedClosingTagException

	public sealed class MismatchTagException : InvalidDataTypeException
	{
		readonly AsnTag expectedTag;
		readonly AsnTag actualTag;

		/// <summary>
		/// Unlike the InvalidTagException messages, this one has no hex dump; both tags are
		/// formatted through AsnTag's ToString.
		/// </summary>
		static string message(Type type, long position, AsnTag expected, AsnTag actual) 
		{
			var msgFmt = "Mismatch tag at position {0};" + Environment.NewLine +
				"Expected tag {1}, but was {2};" + Environment.NewLine +
				"Decoded .NET type: {3};";
			return string.Format(msgFmt, position, expected, actual, type);
		} // message

		internal MismatchTagException(AsnDecoder decoder, Type type, long position, AsnTag expected, AsnTag actual) : 
			base(message(type, position, expected, actual), decoder, type, position) 
		{
			this.actualTag = actual;
			this.expectedTag = expected;
		} // MismatchTagException

		public AsnTag ExpectedTag { get { return expectedTag; } }
		public AsnTag ActualTag { get { return actualTag; } }

	} // MismatchTagException

	public sealed class MissingRequiredFieldException : InvalidDataTypeException
	{
		readonly string fieldName;
		readonly int fieldOffset;
		readonly AsnTag expectedTag;
		readonly AsnTag actualTag;

		/// <summary>
		/// The message names the field and type only; the expected and actual tags are available
		/// only through the properties.
		/// </summary>
		static string message(Type type, long position, string fieldName) {
			return string.Format("Missing required field at position {0};" + Environment.NewLine +
				"Decoded .NET type: {1};" + Environment.NewLine +
				"Missing field: {2};", position, type, fieldName);
		} // message
			
		internal MissingRequiredFieldException(AsnDecoder decoder, Type type, 
			long position, int fieldOffset, AsnTag expectedTag, AsnTag actualTag, string fieldName) : 
			base(message(type, position, fieldName), decoder, type, position) 
		{
			this.fieldName = fieldName;
			this.fieldOffset = fieldOffset;
			this.expectedTag = expectedTag;
			this.actualTag = actualTag;
		} // MissingRequiredFieldException

		public string FieldName { get { return fieldName; } }
		public int FieldOffset { get { return fieldOffset; } }
		public AsnTag ExpectedTag { get { return expectedTag; } }
		public AsnTag ActualTag { get { return actualTag; } }
		
		/// <summary>
		/// MissingRequiredParameter when the type missing a field is the request type itself,
		/// otherwise InvalidParameterDataType; GetError stays the inherited InvalidDataType.
		/// </summary>
		internal override void SendResponseTo(ConfServiceIndication indication)
		{
			// see Clause 20.2.14 and Table 20-12 for enumeration RejectReason
			indication.Reject(
				indication.TypeOfRequest == DecodedType? 
				RejectReason.MissingRequiredParameter : 
				RejectReason.InvalidParameterDataType);
		} // SendResponseTo

	} // MissingRequiredFieldException

	public sealed class UnknownChoiceException : InvalidDataTypeException {

		readonly AsnTag tag;

		/// <summary>
		/// Placeholders are out of order in the text: {0} is the position, {1} the tag and {2} the
		/// type, matching the argument order in GetMessage.
		/// </summary>
		static string msgFmt = "Unexpected tag {1} in Choice at position {0};" + Environment.NewLine +
				"Decoded .NET type: {2};";

		public UnknownChoiceException(AsnDecoder decoder) : 
			this(decoder.GetUnknownChoiceArgs()) {
		} // UnknownChoiceException
		
		internal UnknownChoiceException(Args args) : base(args) {
			this.tag = args.Tag;
		} // UnknownChoiceException

		public AsnTag Tag { get { return tag; } }
		
		/// <summary>
		/// An unknown choice in the request type itself is rejected as MissingRequiredParameter; in
		/// any other type, as InvalidParameterDataType.
		/// </summary>
		internal override void SendResponseTo(ConfServiceIndication indication)
		{
			// see Clause 20.2.14 and Table 20-12 for enumeration RejectReason
			indication.Reject(
				indication.TypeOfRequest == DecodedType? 
				RejectReason.MissingRequiredParameter : 
				RejectReason.InvalidParameterDataType);
		} // SendResponseTo

		internal new class Args : InvalidDataTypeException.Args {
			public readonly AsnTag Tag;
			/// <summary>
			/// Passes null fieldName and reason to the base Args; GetMessage below builds the whole
			/// text.
			/// </summary>
			public Args(AsnDecoder decoder, Type type, long position, int offset, AsnTag tag) : 
				base(decoder, type, position, offset, null, null) {
				Tag = tag;
			} // Args

			public override string GetMessage() 
			{
				return string.Format(UnknownChoiceException.msgFmt, Position, Tag, DecodedType);
			} // GetMessage
		}
	} // UnknownChoiceException

	public sealed class TooManyFieldsException : InvalidDataTypeException
	{
		readonly AsnTag unexpectedTag;
		readonly int fieldOffset;

		static string message(AsnDecoder decoder, Type type, long position, int offset, AsnTag unexpectedTag) {
			// Two positions are reported: position, where decoding of the type began, and the
			// stream's current Position when the exception is built.
			var actualStreamPosition = decoder.Stream.Position;
			var b = new StringBuilder(256);
			b.AppendFormat("Invalid data type at position {0};", position);
			b.Append(Environment.NewLine);
			b.AppendFormat("Decoded .NET type: {0};", type);
			b.Append(Environment.NewLine);
			b.AppendFormat("Unexpected tag {0} after all fields at position {1}.", unexpectedTag, actualStreamPosition);

			return b.ToString();
		} // message
			
		internal TooManyFieldsException(AsnDecoder decoder, Type type, 
			long position, int fieldOffset, AsnTag unexpectedTag) : 
			base(message(decoder, type, position, fieldOffset, unexpectedTag), decoder, type, position) 
		{
			this.fieldOffset = fieldOffset;
			this.unexpectedTag = unexpectedTag;
		} // TooManyFieldsException

		public AsnTag UnexpectedTag { get { return unexpectedTag; } }
		public int FieldOffset { get { return fieldOffset; } }
		
		/// <summary>
		/// Extra fields after the request type's own fields give TooManyArguments; extra fields
		/// anywhere else give InvalidParameterDataType.
		/// </summary>
		internal override void SendResponseTo(ConfServiceIndication indication)
		{
			// see Clause 20.2.14 and Table 20-12 for enumeration RejectReason
			indication.Reject(
				indication.TypeOfRequest == DecodedType? 
				RejectReason.TooManyArguments : 
				RejectReason.InvalidParameterDataType);
		} // SendResponseTo
	} // TooManyFieldsException

	public sealed class UnsupportedCharsetException : AsnValueException
	{
		readonly CharSet charSet;
		readonly int codePage;

		private static string message(AsnDecoder decoder, long position, CharSet charSet, int codePage) {
			// For DBCS the message names the code page; for any other charset it names the CharSet
			// value.
			if (charSet != CharSet.DBCS) 
				return string.Format("Unsupported CharSet {0} at position {1}.", 
					charSet.ToString(), position);
			else
				return string.Format("Unsupported CodePage {0} at position {1}.", 
					codePage, position);
		} // message
			
		internal UnsupportedCharsetException(AsnDecoder decoder, long position, CharSet charset, int codepage) : 
			base(message(decoder, position, charset, codepage), decoder, position) 
		{
			this.charSet = charset;
			this.codePage = codepage;
		} // UnsupportedCharsetException

		internal UnsupportedCharsetException(AsnDecoder decoder, long position, CharSet charset, int codepage, Exception innerException) : 
			base(message(decoder, position, charset, codepage), decoder, position, innerException) 
		{
			this.charSet = charset;
			this.codePage = codepage;
		} // UnsupportedCharsetException

		public CharSet CharSet { get { return charSet; } }
		public int CodePage { get { return codePage; } }

		/// <summary>
		/// Unlike the other exceptions here, the response is an error reply rather than a reject.
		/// </summary>
		public override Error GetError() { return Error.Property.CharSetNotSupported; }

		internal override void SendResponseTo(ConfServiceIndication indication)
		{
			indication.ErrorUnsupportedCharset();
		} // SendResponseTo
	} // UnsupportedCharsetException

}
