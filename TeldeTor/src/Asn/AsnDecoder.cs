using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Collections;
using System.Text;

using TeldeTor.Types;

namespace TeldeTor.Asn
{
	/// <summary>
	/// The inverse of AsnEncoder: reads what the encoder writes. A type is read by its decoding
	/// constructor ctor(AsnDecoder) (and ctor(int, AsnDecoder) for its context form) when it has
	/// one, otherwise as an enum, a built-in primitive, a SEQUENCE OF, a Choice or a sequence of
	/// its AsnField fields. Readers are built once per type and cached, as the encoder's writers are.
	/// </summary>
	public sealed class AsnDecoder
	{
		internal Stream Stream { get { return stream; } }

		/// <summary>
		/// Names the field being read for error reports. Decoding constructors set it before each
		/// read; the sequence reader sets it from AsnFieldAttribute.Name and restores the outer
		/// name after a nested value.
		/// </summary>
		internal string CurrentField { get; set; }

		Stream stream;
		// absolute stream position where the data ends
		long end;

		// The header of the next item is read ahead by peek and consumed by take.
		bool peeked;
		long peekPos;
		int peekLvt;
		AsnTagInfo peekInfo;

		// Context for the exceptions: the type being read, where it started, and the header
		// position of the last item taken.
		Type currentType;
		long currentStart;
		long lastItemPos;

		public AsnDecoder(Stream stream)
		{
			init(stream);
			end = stream.Length;
		}

		/// <summary>
		/// Reads at most length bytes from the current position, so the decoder stops at the end
		/// of a value instead of reading later data in the same stream.
		/// </summary>
		public AsnDecoder(Stream stream, int length)
		{
			init(stream);
			if (length < 0)
				throw new ArgumentOutOfRangeException("length", length, "Value out of range.");
			end = stream.Position + length;
		}

		private void init(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			if (!stream.CanRead)
				throw new ArgumentException("The stream must support reading");

			this.stream = stream;
			currentType = typeof(object);
			currentStart = lastItemPos = stream.Position;
		}

		private long position { get { return peeked ? peekPos : stream.Position; } }

		private bool atEnd { get { return !peeked && stream.Position >= end; } }

		/// <summary>
		/// True at the end of the data and at a closing tag, where the content of the enclosing
		/// constructed value ends.
		/// </summary>
		private bool atContentEnd()
		{
			return atEnd || peek().IsClosing;
		}

		private int headerByte(long start)
		{
			int b = stream.Position < end ? stream.ReadByte() : -1;
			if (b < 0)
				throw InvalidTagException.NotEnoughData(this, start, (int)(stream.Position - start));
			return b;
		}

		/// <summary>
		/// Parses a tag header as putCtxTag, putAppTag and putLength write it: tag number in the
		/// high nibble (15 = a tag byte follows), class bit 8, and the length field 0-4, 5 for an
		/// extended length (1, 2 or 4 bytes after 254/255), 6/7 for opening/closing tags.
		/// </summary>
		private AsnTagInfo readTagInfo()
		{
			long start = stream.Position;
			int b = headerByte(start);
			int number = b >> 4;
			int lvt = b & 7;
			bool context = (b & 8) != 0;

			if (number == 15)
			{
				number = headerByte(start);
				// 255 marks "no tag" in AsnFieldAttribute and is never written.
				if (number == AsnCoder.NoTag)
					throw new InvalidTagException(this, start, 2);
			}

			int length = lvt;
			if (!context && number == (int)AppTag.Boolean)
			{
				// An application Boolean carries its value in the length field.
				if (lvt > 1)
					throw InvalidTagException.InvalidLength(this, start, (int)(stream.Position - start), AppTag.Boolean, lvt);
				length = 0;
			}
			else if (lvt == 5)
			{
				length = headerByte(start);
				if (length == 254)
					length = headerByte(start) << 8 | headerByte(start);
				else if (length == 255)
				{
					long l = 0;
					for (int i = 0; i < 4; i++)
						l = l << 8 | (uint)headerByte(start);
					if (l > int.MaxValue)
						throw new InvalidTagException(this, start, (int)(stream.Position - start));
					length = (int)l;
				}
			}
			else if (lvt > 5)
			{
				// Opening and closing tags exist only in the context class.
				if (!context)
					throw new InvalidTagException(this, start, (int)(stream.Position - start));
				length = 0;
			}

			if (length > end - stream.Position)
				throw InvalidTagException.NotEnoughData(this, start, (int)(end - start));

			peekLvt = lvt;
			return new AsnTagInfo((byte)b, (byte)number, (byte)(stream.Position - start), length);
		}

		private AsnTagInfo peek()
		{
			if (!peeked)
			{
				peekPos = stream.Position;
				peekInfo = readTagInfo();
				peeked = true;
			}
			return peekInfo;
		}

		private AsnTagInfo take()
		{
			AsnTagInfo info = peek();
			peeked = false;
			lastItemPos = peekPos;
			return info;
		}

		public AsnTag PeekTag()
		{
			// The end of the data and a closing tag give None, so a caller can test for an
			// absent trailing field without catching.
			return atContentEnd() ? AsnTag.None : peek().Tag;
		}

		internal bool IsCtxTag(int ctxTag)
		{
			if (atContentEnd())
				return false;
			AsnTagInfo info = peek();
			return info.IsContext && info.Number == ctxTag;
		}

		internal bool IsAppTag(AppTag appTag)
		{
			if (atContentEnd())
				return false;
			AsnTagInfo info = peek();
			return !info.IsContext && info.Number == (int)appTag;
		}

		private Exception missingField(AsnTag expected, AsnTag actual, long at)
		{
			return new MissingRequiredFieldException(this, currentType, currentStart,
				(int)(at - currentStart), expected, actual, CurrentField);
		}

		/// <summary>
		/// Takes the header of a primitive value under the expected tag and returns the length of
		/// its content. A context tag with another number, a closing tag or the end of the data
		/// means the field is missing; any other difference is a mismatch.
		/// </summary>
		private int takePrimitive(AsnTag expected)
		{
			long at = position;
			if (atContentEnd())
				throw missingField(expected, AsnTag.None, at);
			AsnTagInfo info = peek();
			if (info.Tag != expected || !info.IsPrimitive)
			{
				if (expected.IsContext && info.Tag != expected)
					throw missingField(expected, info.Tag, at);
				throw new MismatchTagException(this, currentType, at, expected, info.Tag);
			}
			take();
			return info.ValueLength;
		}

		/// <summary>
		/// Takes an opening tag and returns its position for closeTag.
		/// </summary>
		private long openTag(int ctxTag)
		{
			long at = position;
			if (atContentEnd())
				throw missingField(new AsnTag(ctxTag), AsnTag.None, at);
			AsnTagInfo info = peek();
			if (!info.IsContext || info.Number != ctxTag)
				throw missingField(new AsnTag(ctxTag), info.Tag, at);
			if (!info.IsOpening)
				throw new MismatchTagException(this, currentType, at, new AsnTag(ctxTag), info.Tag);
			take();
			return at;
		}

		private void closeTag(int ctxTag, long opening)
		{
			long at = position;
			if (atEnd)
				throw new MissingClosingTagException(this, (int)(opening - at), at, 0, ctxTag);
			AsnTagInfo info = take();
			if (!info.IsClosing)
				throw new TooManyFieldsException(this, currentType, opening, (int)(at - opening), info.Tag);
			if (info.Number != ctxTag)
				throw new InvalidClosingTagException(this, (int)(opening - at), at, info.TagLength, ctxTag, info.Number);
		}

		private Exception invalidLength(int length)
		{
			return InvalidTagException.InvalidLength(this, lastItemPos, peekInfo.TagLength, peekInfo.Tag, length);
		}

		private void checkLength(int length, int expected)
		{
			if (length != expected)
				throw invalidLength(length);
		}

		private Exception outOfRange(object value)
		{
			return new ValueOutOfRangeException(GetOutOfRangeArgs(value));
		}

		private byte[] readBytes(int count)
		{
			var data = new byte[count];
			for (int n = 0; n < count; )
			{
				int r = stream.Read(data, n, count - n);
				if (r <= 0)
					throw InvalidTagException.NotEnoughData(this, lastItemPos, (int)(stream.Position - lastItemPos));
				n += r;
			}
			return data;
		}

		/// <summary>
		/// Zero-extends 1 to 8 big-endian bytes, the inverse of putUint and putUlong.
		/// </summary>
		private ulong readUnsigned(int length, ulong max)
		{
			if (length < 1 || length > 8)
				throw invalidLength(length);
			ulong v = 0;
			foreach (byte b in readBytes(length))
				v = v << 8 | b;
			if (v > max)
				throw outOfRange(v);
			return v;
		}

		/// <summary>
		/// Sign-extends 1 to 8 big-endian bytes, the inverse of the Integer writers.
		/// </summary>
		private long readSigned(int length, long min, long max)
		{
			if (length < 1 || length > 8)
				throw invalidLength(length);
			byte[] data = readBytes(length);
			long v = (sbyte)data[0];
			for (int i = 1; i < length; i++)
				v = v << 8 | data[i];
			if (v < min || v > max)
				throw outOfRange(v);
			return v;
		}

		private unsafe float readReal(int length)
		{
			checkLength(length, 4);
			uint v = (uint)readUnsigned(4, uint.MaxValue);
			return *(float*)&v;
		}

		private double readDouble(int length)
		{
			checkLength(length, 8);
			return BitConverter.Int64BitsToDouble((long)readUnsigned(8, ulong.MaxValue));
		}

		private OctetStringMemory readOctetString(int length)
		{
			return new OctetStringMemory(readBytes(length));
		}

		/// <summary>
		/// The character set byte (and for DBCS the code page) comes first, as putString writes
		/// it; the string keeps its set and code page so it is written back the same way.
		/// </summary>
		private CharString readCharString(int length)
		{
			long at = lastItemPos;
			if (length < 1)
				throw invalidLength(length);
			byte[] data = readBytes(length);
			CharSet cs = (CharSet)data[0];
			int cp = 0, start = 1;
			if (cs == CharSet.DBCS)
			{
				if (length < 3)
					throw invalidLength(length);
				cp = data[1] << 8 | data[2];
				start = 3;
			}
			// getEncoding gives the system default for an unknown set, so those are refused here.
			if (data[0] > (byte)CharSet.Latin1)
				throw new UnsupportedCharsetException(this, at, cs, cp);
			Encoding enc;
			try
			{
				enc = AsnEncoder.getEncoding(cs, cp);
			}
			catch (ArgumentException x)
			{
				throw new UnsupportedCharsetException(this, at, cs, cp, x);
			}
			return new CharString(enc.GetString(data, start, length - start), cs, cp, enc);
		}

		/// <summary>
		/// The first byte counts the unused bits of the last byte; bit 0 is the high bit of the
		/// first data byte.
		/// </summary>
		private byte[] readBitStringData(int length, out int count)
		{
			if (length < 1)
				throw invalidLength(length);
			byte[] data = readBytes(length);
			int unused = data[0];
			if (unused > 7 || (length == 1 && unused != 0))
				throw invalidLength(length);
			count = (length - 1) * 8 - unused;
			return data;
		}

		private BitArray readBitArray(int length)
		{
			int count;
			byte[] data = readBitStringData(length, out count);
			var bits = new BitArray(count);
			for (int i = 0; i < count; i++)
				bits[i] = (data[1 + i / 8] & (0x80 >> (i % 8))) != 0;
			return bits;
		}

		/// <summary>
		/// The inverse of putBitString(ulong, int): data bytes come low byte first, each reversed.
		/// </summary>
		private ulong readBitString(int length, out int count)
		{
			byte[] data = readBitStringData(length, out count);
			if (count > 64)
				throw new ValueOutOfRangeException(GetOutOfRangeArgs(count, "BitString length"));
			ulong v = 0;
			for (int k = 1; k < length; k++)
				v |= (ulong)AsnCoder.ReverseBits(data[k]) << (8 * (k - 1));
			if (count < 64)
				v &= (1UL << count) - 1;
			return v;
		}

		/// <summary>
		/// Year-1900 (255 unspecified), month, day, and day of week with Monday 1 to Sunday 7 (255
		/// unspecified), as Date.ToAsn writes them.
		/// </summary>
		private Date readDate(int length)
		{
			checkLength(length, 4);
			byte[] d = readBytes(4);
			DayOfWeek? dow = null;
			if (d[3] == 7)
				dow = DayOfWeek.Sunday;
			else if (d[3] >= 1 && d[3] <= 6)
				dow = (DayOfWeek)d[3];
			else if (d[3] != 255)
				throw outOfRange(null);
			if (d[1] == 0 || (d[1] > (byte)Month.EvenMonths && d[1] != (byte)Month.Unspecified))
				throw outOfRange(null);
			try
			{
				return new Date(d[0] == 255 ? Date.UnspecifiedYear : Date.MinYear + d[0], (Month)d[1], d[2], dow);
			}
			catch (ArgumentException)
			{
				throw outOfRange(null);
			}
		}

		private Time readTime(int length)
		{
			checkLength(length, 4);
			byte[] t = readBytes(4);
			try
			{
				return new Time(t[0], t[1], t[2], t[3]);
			}
			catch (ArgumentException)
			{
				throw outOfRange(null);
			}
		}

		private ObjectId readObjectId(int length)
		{
			checkLength(length, 4);
			return new ObjectId((uint)readUnsigned(4, uint.MaxValue));
		}

		private DeviceId readDeviceId(int length)
		{
			ObjectId objId = readObjectId(length);
			if (objId.ObjectType != ObjectType.Device)
				throw outOfRange(objId);
			return new DeviceId(objId);
		}

		/// <summary>
		/// A DateTime is sent as a BACnetDateTime; a pattern has no DateTime and is out of range.
		/// </summary>
		private DateTime readDateTime(DateTimeKind kind)
		{
			DateTimePattern value = TypeInfo<DateTimePattern>.Decoder.ReadNoTag(this);
			if (value.IsPattern)
				throw outOfRange(value);
			try
			{
				return value.ToDateTime(kind);
			}
			catch (ArgumentException)
			{
				throw outOfRange(value);
			}
		}

		/// <summary>
		/// Captures the items up to the end of the content, skipping nested opening and closing
		/// pairs, as an AsnValue over the same stream.
		/// </summary>
		private AsnValue readAnyValue()
		{
			long start = position;
			while (!atContentEnd())
				skipItem();
			return new AsnValue(stream, start, (int)(position - start));
		}

		private void skipItem()
		{
			long at = position;
			AsnTagInfo info = take();
			if (info.IsOpening)
			{
				while (!atContentEnd())
					skipItem();
				closeTag(info.Number, at);
			}
			else
				stream.Position += info.ValueLength;
		}

		/// <summary>
		/// Reads items back to back up to the end of the content. An item that reads nothing would
		/// never reach the end, so it fails instead.
		/// </summary>
		private void readItems<T>(Func<AsnDecoder, T> read, Action<T> action)
		{
			while (!atContentEnd())
			{
				long before = position;
				T item = read(this);
				if (position == before)
					throw new InvalidDataTypeException(this, typeof(T), before, "The data does not start an item of this type");
				action(item);
			}
		}

		struct Frame
		{
			public Type Type;
			public long Start;
			public string Field;
		}

		private Frame enter(Type type)
		{
			var frame = new Frame { Type = currentType, Start = currentStart, Field = CurrentField };
			currentType = type;
			currentStart = position;
			return frame;
		}

		private void leave(Frame frame)
		{
			currentType = frame.Type;
			currentStart = frame.Start;
			CurrentField = frame.Field;
		}

		/// <summary>
		/// Makes T the decoded type of the exceptions raised while read runs.
		/// </summary>
		private static Func<AsnDecoder, T> typed<T>(Func<AsnDecoder, T> read)
		{
			return decoder => {
				Frame frame = decoder.enter(typeof(T));
				T value = read(decoder);
				decoder.leave(frame);
				return value;
			};
		}

		/// <summary>
		/// The context form of a constructed value: opening tag, the untagged form, closing tag.
		/// </summary>
		private static Func<AsnDecoder, int, T> wrapped<T>(Func<AsnDecoder, T> read)
		{
			return (decoder, ctxTag) => {
				long opening = decoder.openTag(ctxTag);
				T value = read(decoder);
				decoder.closeTag(ctxTag, opening);
				return value;
			};
		}

		class Decoder<T>
		{
			public readonly Func<AsnDecoder, T> ReadNoTag;
			public readonly Func<AsnDecoder, int, T> ReadCtxTag;
			/// <summary>
			/// Whether a peeked tag can start the untagged form.
			/// </summary>
			public readonly Func<AsnTag, bool> MatchTag;
			/// <summary>
			/// True when T reads its own absence (it has ctor(int, AsnDecoder)), so a field of T
			/// is always handed to T, as the encoder always calls AsnSerialize(int, AsnEncoder).
			/// </summary>
			public readonly bool SelfOptional;

			public Decoder(Func<AsnDecoder, T> readNoTag, Func<AsnDecoder, int, T> readCtxTag,
				Func<AsnTag, bool> matchTag, bool selfOptional = false)
			{
				ReadNoTag = readNoTag;
				ReadCtxTag = readCtxTag;
				MatchTag = matchTag ?? (tag => !tag.IsNone);
				SelfOptional = selfOptional;
			}
		}

		private class UnsupportedDecoder<T> : Decoder<T>
		{
			public readonly Exception exception;

			public UnsupportedDecoder(Exception e) :
				base(decoder => { throw e; }, (decoder, ctxTag) => { throw e; }, null)
			{
				exception = e;
			}
		}

		private static Decoder<T> primitive<T>(AppTag appTag, Func<AsnDecoder, int, T> content)
		{
			AsnTag tag = appTag;
			return new Decoder<T>(
				decoder => content(decoder, decoder.takePrimitive(tag)),
				(decoder, ctxTag) => content(decoder, decoder.takePrimitive(new AsnTag(ctxTag))),
				t => t == tag);
		}

		private static Decoder<T> anyValue<T>() where T : AnyValue
		{
			Func<AsnDecoder, T> read = decoder => (T)(object)decoder.readAnyValue();
			return new Decoder<T>(read, wrapped(read), null);
		}

		/// <summary>
		/// Readers of the types the encoder writes with its own Write overloads.
		/// </summary>
		private static readonly Dictionary<Type, object> readFn = new Dictionary<Type, object>
		{
			{ typeof(DBNull), primitive(AppTag.Null, (d, l) => { d.checkLength(l, 0); return DBNull.Value; }) },
			{ typeof(bool), new Decoder<bool>(
				d => { d.takePrimitive(AppTag.Boolean); return d.peekLvt != 0; },
				(d, ctxTag) => { d.checkLength(d.takePrimitive(new AsnTag(ctxTag)), 1); return d.readUnsigned(1, 1) != 0; },
				t => t == AppTag.Boolean) },
			{ typeof(byte), primitive(AppTag.Unsigned, (d, l) => (byte)d.readUnsigned(l, byte.MaxValue)) },
			{ typeof(ushort), primitive(AppTag.Unsigned, (d, l) => (ushort)d.readUnsigned(l, ushort.MaxValue)) },
			{ typeof(uint), primitive(AppTag.Unsigned, (d, l) => (uint)d.readUnsigned(l, uint.MaxValue)) },
			{ typeof(ulong), primitive(AppTag.Unsigned, (d, l) => d.readUnsigned(l, ulong.MaxValue)) },
			{ typeof(sbyte), primitive(AppTag.Integer, (d, l) => (sbyte)d.readSigned(l, sbyte.MinValue, sbyte.MaxValue)) },
			{ typeof(short), primitive(AppTag.Integer, (d, l) => (short)d.readSigned(l, short.MinValue, short.MaxValue)) },
			{ typeof(int), primitive(AppTag.Integer, (d, l) => (int)d.readSigned(l, int.MinValue, int.MaxValue)) },
			{ typeof(long), primitive(AppTag.Integer, (d, l) => d.readSigned(l, long.MinValue, long.MaxValue)) },
			{ typeof(float), primitive(AppTag.Real, (d, l) => d.readReal(l)) },
			{ typeof(double), primitive(AppTag.Double, (d, l) => d.readDouble(l)) },
			{ typeof(OctetString), primitive<OctetString>(AppTag.OctetString, (d, l) => d.readOctetString(l)) },
			{ typeof(OctetStringMemory), primitive(AppTag.OctetString, (d, l) => d.readOctetString(l)) },
			{ typeof(CharString), primitive(AppTag.CharString, (d, l) => d.readCharString(l)) },
			{ typeof(string), primitive(AppTag.CharString, (d, l) => d.readCharString(l).String) },
			{ typeof(BitArray), primitive(AppTag.BitString, (d, l) => d.readBitArray(l)) },
			{ typeof(Date), primitive(AppTag.Date, (d, l) => d.readDate(l)) },
			{ typeof(Time), primitive(AppTag.Time, (d, l) => d.readTime(l)) },
			{ typeof(ObjectId), primitive(AppTag.ObjectId, (d, l) => d.readObjectId(l)) },
			{ typeof(DeviceId), primitive(AppTag.ObjectId, (d, l) => d.readDeviceId(l)) },
			{ typeof(DateTime), new Decoder<DateTime>(
				d => d.readDateTime(DateTimeKind.Unspecified),
				wrapped(d => d.readDateTime(DateTimeKind.Unspecified)),
				t => t == AppTag.Date) },
			{ typeof(AnyValue), anyValue<AnyValue>() },
			{ typeof(AsnValue), anyValue<AsnValue>() },
		};

		/// <summary>
		/// An Enumerated value is accepted when it fits the underlying type and lies within the
		/// enum's MinValue and MaxValue members if it has them; it need not be a named member.
		/// </summary>
		private static object newEnumReader<TEnum>()
			where TEnum : struct, IComparable, IFormattable, IConvertible
		{
			Type type = typeof(TEnum);
			ulong max, min = 0;
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.SByte: max = (ulong)sbyte.MaxValue; break;
				case TypeCode.Byte: max = byte.MaxValue; break;
				case TypeCode.Int16: max = (ulong)short.MaxValue; break;
				case TypeCode.UInt16: max = ushort.MaxValue; break;
				case TypeCode.Int32: max = int.MaxValue; break;
				case TypeCode.UInt32: max = uint.MaxValue; break;
				case TypeCode.Int64: max = long.MaxValue; break;
				case TypeCode.UInt64: max = ulong.MaxValue; break;
				default:
					throw new InvalidOperationException(string.Format("Unsupported type: {0}", type));
			}
			FieldInfo fi = type.GetField("MaxValue", BindingFlags.Public | BindingFlags.Static);
			if (fi != null)
				max = Math.Min(max, Convert.ToUInt64(fi.GetValue(null)));
			fi = type.GetField("MinValue", BindingFlags.Public | BindingFlags.Static);
			if (fi != null && Convert.ToInt64(fi.GetValue(null)) > 0)
				min = Convert.ToUInt64(fi.GetValue(null));

			return primitive(AppTag.Enum, (decoder, length) => {
				ulong v = decoder.readUnsigned(length, ulong.MaxValue);
				// The enum is the decoded type, so the reject reason is UndefinedEnumeration.
				if (v > max || v < min)
					throw new ValueOutOfRangeException(decoder.outOfRangeArgs(type, v, decoder.CurrentField));
				return (TEnum)Enum.ToObject(type, v);
			});
		}

		private static readonly GenericDelegate<Func<object>> gdNewEnumReader =
			new GenericDelegate<Func<object>>(() => newEnumReader<int>());

		/// <summary>
		/// Flags enums come as bit strings; BitString checks the bit count against its MinLength
		/// and MaxLength.
		/// </summary>
		private static object newEnumAsBitStringReader<TEnum>()
			where TEnum : struct, IComparable, IFormattable, IConvertible
		{
			int len = BitString<TEnum>.MaxLength;
			return primitive(AppTag.BitString, (decoder, length) => {
				int count;
				ulong value = decoder.readBitString(length, out count);
				return new BitString<TEnum>(value, count, decoder).Value;
			});
		}

		private static readonly GenericDelegate<Func<object>> gdNewEnumAsBitStringReader =
			new GenericDelegate<Func<object>>(() => newEnumAsBitStringReader<int>());

		/// <summary>
		/// A static MatchTag(AsnTag) of the type or of a base type.
		/// </summary>
		private static Func<AsnTag, bool> findMatchTag(Type type)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethod("MatchTag", AsnCoder.StaticFlags | BindingFlags.DeclaredOnly,
					null, new Type[] { typeof(AsnTag) }, null);
				if (m != null && m.ReturnType == typeof(bool))
					return (Func<AsnTag, bool>)Delegate.CreateDelegate(typeof(Func<AsnTag, bool>), m);
			}
			return null;
		}

		/// <summary>
		/// A type with a decoding constructor reads itself; without ctor(int, AsnDecoder) its
		/// context form is wrapped in opening and closing tags, as the encoder wraps
		/// AsnSerialize(AsnEncoder).
		/// </summary>
		private static Decoder<T> newConstructorReader<T>(Func<AsnDecoder, T> ctor)
		{
			Func<AsnDecoder, T> read = typed(ctor);
			Func<int, AsnDecoder, T> ctxCtor = Utils.GetConstructor<int, AsnDecoder, T>(CtorFlags.NonPublic);
			if (ctxCtor == null)
				return new Decoder<T>(read, wrapped(read), findMatchTag(typeof(T)));

			return new Decoder<T>(read,
				(decoder, ctxTag) => {
					Frame frame = decoder.enter(typeof(T));
					T value = ctxCtor(ctxTag, decoder);
					decoder.leave(frame);
					return value;
				},
				findMatchTag(typeof(T)), true);
		}

		class FieldDecoder
		{
			public Action<AsnDecoder, object> Read;
			public Func<AsnTag, bool> MatchTag;
		}

		/// <summary>
		/// A required field is always read; an optional one only when the next tag starts it,
		/// otherwise it stays null.
		/// </summary>
		private static FieldDecoder newFieldDecoderF<F>(FieldInfo fi, AsnFieldAttribute attr)
		{
			var dec = getDecoder<F>();
			var read = dec.ReadNoTag;
			var ctxRead = dec.ReadCtxTag;
			var match = dec.MatchTag;
			bool optional = attr.Optional && !dec.SelfOptional;
			var field = new FieldDecoder();

			if (attr.IsContext)
			{
				int ctxTag = attr.Tag;
				field.MatchTag = tag => tag == ctxTag;
				if (optional)
					field.Read = (decoder, obj) => {
						if (decoder.IsCtxTag(ctxTag))
							fi.SetValue(obj, ctxRead(decoder, ctxTag));
					};
				else
					field.Read = (decoder, obj) => fi.SetValue(obj, ctxRead(decoder, ctxTag));
			}
			else
			{
				field.MatchTag = match;
				if (optional)
					field.Read = (decoder, obj) => {
						if (match(decoder.PeekTag()))
							fi.SetValue(obj, read(decoder));
					};
				else
					field.Read = (decoder, obj) => fi.SetValue(obj, read(decoder));
			}
			return field;
		}

		private static readonly GenericDelegate<Func<FieldInfo, AsnFieldAttribute, FieldDecoder>> gdNewFieldDecoderF =
			new GenericDelegate<Func<FieldInfo, AsnFieldAttribute, FieldDecoder>>((fi, attr) => newFieldDecoderF<object>(fi, attr));

		/// <summary>
		/// The same declaration rules as the encoder: nullable fields must be optional and
		/// optional value-type fields must be nullable. A nullable field is read as its
		/// underlying type.
		/// </summary>
		private static FieldDecoder newFieldDecoder(FieldInfo fi, AsnFieldAttribute attr)
		{
			Type fieldType = fi.FieldType;
			Type under = Nullable.GetUnderlyingType(fieldType);
			if (under != null)
			{
				if (!attr.Optional)
					throw new InvalidOperationException(
						string.Format("The {0} field in {1} is nullable but it is not marked as optional.", fi.Name, fi.DeclaringType));
				fieldType = under;
			}
			else if (attr.Optional && fieldType.IsValueType)
				throw new InvalidOperationException(
					string.Format("The {0} field in {1} is optional but not nullable.", fi.Name, fi.DeclaringType));

			return gdNewFieldDecoderF.Get(fieldType)(fi, attr);
		}

		/// <summary>
		/// Fields are read in the order of GetOrderedFields into an instance made by the
		/// parameterless constructor (or the default value of a struct).
		/// </summary>
		private static Decoder<T> newSequenceReader<T>()
		{
			var data = AsnCoder.GetOrderedFields(typeof(T));
			Func<T> create = Utils.GetConstructor<T>(CtorFlags.NonPublic);
			if (create == null && !typeof(T).IsValueType)
				throw new InvalidOperationException(
					string.Format("{0} does not have a parameterless constructor.", typeof(T)));

			var fields = new FieldDecoder[data.Length];
			var names = new string[data.Length];
			for (int i = 0; i < data.Length; i++)
			{
				fields[i] = newFieldDecoder(data[i].Field, data[i].Attr);
				names[i] = data[i].Attr.Name;
			}

			Func<AsnDecoder, T> read = typed((AsnDecoder decoder) => {
				// A struct is boxed once so that every field is set on the same copy.
				object obj = create != null ? create() : default(T);
				for (int i = 0; i < fields.Length; i++)
				{
					decoder.CurrentField = names[i];
					fields[i].Read(decoder, obj);
				}
				return (T)obj;
			});
			return new Decoder<T>(read, wrapped(read), fields[0].MatchTag);
		}

		/// <summary>
		/// SEQUENCE OF: items back to back up to the end of the content; the context form is
		/// wrapped in opening and closing tags.
		/// </summary>
		private static object newListReader<T, E>()
		{
			var dec = getDecoder<E>();
			var readItem = dec.ReadNoTag;
			bool array = typeof(T).IsArray;
			Func<AsnDecoder, T> read = decoder => {
				var list = new List<E>();
				decoder.readItems(readItem, list.Add);
				return array ? (T)(object)list.ToArray() : (T)(object)list;
			};
			return new Decoder<T>(read, wrapped(read), dec.MatchTag);
		}

		private static readonly GenericDelegate<Func<object>> gdNewListReader =
			new GenericDelegate<Func<object>>(() => newListReader<object, object>());

		class ChoiceItem
		{
			public Func<AsnTag, bool> MatchTag;
			public Func<AsnDecoder, object> Read;
		}

		/// <summary>
		/// An item is its one field under the item's own AsnField tag; it is built by the
		/// constructor that takes that field.
		/// </summary>
		private static ChoiceItem newChoiceItemReader<TItem, F>(AsnFieldAttribute attr)
		{
			var dec = getDecoder<F>();
			Func<F, TItem> create = Utils.GetConstructor<F, TItem>(CtorFlags.NonPublic);
			if (create == null)
				throw new InvalidOperationException(
					string.Format("{0}: A choice item must have a constructor taking its field.", typeof(TItem)));

			var item = new ChoiceItem();
			if (attr.IsContext)
			{
				int ctxTag = attr.Tag;
				var ctxRead = dec.ReadCtxTag;
				item.MatchTag = tag => tag == ctxTag;
				item.Read = decoder => create(ctxRead(decoder, ctxTag));
			}
			else
			{
				var read = dec.ReadNoTag;
				item.MatchTag = dec.MatchTag;
				item.Read = decoder => create(read(decoder));
			}
			return item;
		}

		private static readonly GenericDelegate<Func<AsnFieldAttribute, ChoiceItem>> gdNewChoiceItemReader =
			new GenericDelegate<Func<AsnFieldAttribute, ChoiceItem>>(attr => newChoiceItemReader<object, object>(attr));

		/// <summary>
		/// The abstract choice base with its sealed nested items, checked as the encoder checks
		/// them; the peeked tag selects the item.
		/// </summary>
		private static Decoder<T> newChoiceReader<T>()
		{
			Type type = typeof(T);
			if (!type.IsAbstract)
				throw new InvalidOperationException(string.Format(AsnCoder.ChoiceErrorNonAbstract, type));

			var items = new List<ChoiceItem>();
			foreach (var t in type.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (!t.IsSubclassOf(type))
					continue;
				if (!t.IsSealed)
					throw new InvalidOperationException(string.Format(AsnCoder.ChoiceErrorNonSealedItem, type, t.Name));
				AsnFieldAttribute attr = AsnCoder.GetAsnField(t);
				if (attr == null)
					throw new InvalidOperationException(string.Format(AsnCoder.ChoiceErrorNoAttr, type));
				if (attr.Optional)
					throw new InvalidOperationException(string.Format(AsnCoder.ChoiceErrorOptional, t));
				FieldInfo[] fields = t.GetFields(AsnCoder.InstanceFlags);
				if (fields.Length != 1)
					throw new InvalidOperationException(string.Format(AsnCoder.ChoiceErrorTooManyFields, t));
				items.Add(gdNewChoiceItemReader.Get(t, fields[0].FieldType)(attr));
			}
			if (items.Count == 0)
				throw new InvalidOperationException(string.Format(AsnCoder.ChoiceErrorNoItems, type));

			var itemArray = items.ToArray();
			Func<AsnDecoder, T> read = typed((AsnDecoder decoder) => {
				AsnTag tag = decoder.PeekTag();
				foreach (var item in itemArray)
					if (item.MatchTag(tag))
						return (T)item.Read(decoder);
				throw new UnknownChoiceException(decoder);
			});
			return new Decoder<T>(read, wrapped(read), tag => Array.Exists(itemArray, item => item.MatchTag(tag)));
		}

		private static Decoder<T> getDecoder<T>()
		{
			Decoder<T> decoder = TypeInfo<T>.Decoder;
			UnsupportedDecoder<T> unsupported = decoder as UnsupportedDecoder<T>;
			if (unsupported != null)
				throw unsupported.exception;
			return decoder;
		}

		/// <summary>
		/// Builds the reader for T once, trying in order: a decoding constructor, enums, the
		/// built-in readers, SEQUENCE OF (arrays and the interfaces List implements), a Choice,
		/// and finally a sequence of AsnField fields; anything else is unsupported.
		/// </summary>
		private static Decoder<T> newReader<T>()
		{
			Type type = typeof(T);

			// The decoding constructor comes first: several types are encoded from their
			// attributes but decoded by hand.
			if (!type.IsAbstract)
			{
				Func<AsnDecoder, T> ctor = Utils.GetConstructor<AsnDecoder, T>(CtorFlags.NonPublic);
				if (ctor != null)
					return newConstructorReader(ctor);
			}

			if (type.IsEnum)
			{
				if (AsnCoder.GetAsnFlags(type) != null)
					return (Decoder<T>)gdNewEnumAsBitStringReader.Get(type)();
				return (Decoder<T>)gdNewEnumReader.Get(type)();
			}

			object reader;
			if (readFn.TryGetValue(type, out reader))
				return (Decoder<T>)reader;

			Type itemType = null;
			if (type.IsArray && type.GetArrayRank() == 1)
				itemType = type.GetElementType();
			else if (type.IsGenericType && type.GetGenericArguments().Length == 1)
			{
				Type e = type.GetGenericArguments()[0];
				if (type.IsAssignableFrom(typeof(List<>).MakeGenericType(e)))
					itemType = e;
			}
			if (itemType != null)
				return (Decoder<T>)gdNewListReader.Get(type, itemType)();

			if (typeof(IEnumerable).IsAssignableFrom(type))
				throw new InvalidOperationException(string.Format(AsnCoder.NotGenericEnumeration, type));

			if (type.IsSubclassOf(typeof(Choice)))
				return newChoiceReader<T>();

			if (Type.GetTypeCode(type) == TypeCode.Object && !type.IsAbstract)
				return newSequenceReader<T>();

			throw new InvalidOperationException(string.Format("Unsupported type: {0}", type));
		}

		struct TypeInfo<T>
		{
			public static Decoder<T> Decoder;

			/// <summary>
			/// Runs once per T; a failure is stored as an UnsupportedDecoder so every later read
			/// of T rethrows it.
			/// </summary>
			static TypeInfo()
			{
				try
				{
					Decoder = newReader<T>();
				}
				catch (Exception x)
				{
					Decoder = new UnsupportedDecoder<T>(x);
				}
			}
		}

		public void Read<T>(out T value)
		{
			value = TypeInfo<T>.Decoder.ReadNoTag(this);
		}

		public void Read<T>(int ctxTag, out T value)
		{
			value = TypeInfo<T>.Decoder.ReadCtxTag(this, ctxTag);
		}

		/// <summary>
		/// Reads a BACnetDateTime as a DateTime of the given kind.
		/// </summary>
		internal void Read(out DateTime value, DateTimeKind kind)
		{
			value = readDateTime(kind);
		}

		/// <summary>
		/// Reads the whole data as one T; anything left over fails.
		/// </summary>
		internal T GetAll<T>()
		{
			long start = position;
			currentType = typeof(T);
			currentStart = start;
			T value = TypeInfo<T>.Decoder.ReadNoTag(this);
			checkAtEnd((int)(end - start), typeof(T));
			return value;
		}

		private static object getAllObject<T>(AsnDecoder decoder)
		{
			return decoder.GetAll<T>();
		}

		private static readonly GenericDelegate<Func<AsnDecoder, object>> gdGetAllObject =
			new GenericDelegate<Func<AsnDecoder, object>>(decoder => getAllObject<object>(decoder));

		private static Dictionary<Type, Func<AsnDecoder, object>> objectDecoder = new Dictionary<Type, Func<AsnDecoder, object>>();

		internal object GetAll(Type type)
		{
			Func<AsnDecoder, object> getAll;
			lock (objectDecoder)
			{
				if (!objectDecoder.TryGetValue(type, out getAll))
				{
					getAll = gdGetAllObject.Get(type);
					objectDecoder.Add(type, getAll);
				}
			}
			return getAll(this);
		}

		/// <summary>
		/// Calls action for each T up to the end of the data or a closing tag; the caller checks
		/// the end with checkAtEnd.
		/// </summary>
		internal void ForEach<T>(Action<T> action)
		{
			currentType = typeof(IEnumerable<T>);
			currentStart = position;
			readItems(TypeInfo<T>.Decoder.ReadNoTag, action);
		}

		/// <summary>
		/// Throws when data remains of the length bytes that the value spans; the extra tag is
		/// read first, so the exception reports the position after it.
		/// </summary>
		internal void checkAtEnd(int length, Type type)
		{
			if (atEnd)
				return;
			long start = end - length;
			long at = position;
			AsnTagInfo info = take();
			if (info.IsClosing)
				throw new UnexpectedClosingTagException(this, at, info.TagLength, info.Number);
			throw new TooManyFieldsException(this, type, start, (int)(at - start), info.Tag);
		}

		/// <summary>
		/// Appends up to 64 bytes from position as hex; it runs while exception messages are built,
		/// so it leaves the stream where it was and never throws.
		/// </summary>
		internal void HexDump(StringBuilder sb, long position, int count)
		{
			try
			{
				if (!stream.CanSeek)
					return;
				long saved = stream.Position;
				try
				{
					stream.Position = position;
					int n = Math.Min(count, 64);
					for (int i = 0; i < n; i++)
					{
						int b = stream.ReadByte();
						if (b < 0)
							break;
						sb.AppendFormat(" {0:X2}", b);
					}
					if (count > n)
						sb.Append(" ...");
				}
				finally
				{
					stream.Position = saved;
				}
			}
			catch (Exception)
			{
			}
		}

		private ValueOutOfRangeException.Args outOfRangeArgs(Type type, object value, string fieldName)
		{
			return new ValueOutOfRangeException.Args(this, type, lastItemPos,
				(int)(lastItemPos - currentStart), (int)(position - lastItemPos), fieldName, value);
		}

		/// <summary>
		/// The value is the last item read, in CurrentField of the type being decoded.
		/// </summary>
		internal ValueOutOfRangeException.Args GetOutOfRangeArgs(object value)
		{
			return outOfRangeArgs(currentType, value, CurrentField);
		}

		internal ValueOutOfRangeException.Args GetOutOfRangeArgs(object value, string fieldName)
		{
			return outOfRangeArgs(currentType, value, fieldName);
		}

		internal InconsistentParametersException.Args GetInconsistentParamsArgs(string reason)
		{
			return new InconsistentParametersException.Args(this, currentType, currentStart,
				(int)(position - currentStart), reason);
		}

		/// <summary>
		/// The unknown choice is the tag that was peeked.
		/// </summary>
		internal UnknownChoiceException.Args GetUnknownChoiceArgs()
		{
			AsnTag tag = PeekTag();
			return new UnknownChoiceException.Args(this, currentType, position,
				peeked ? peekInfo.TagLength : 0, tag);
		}
	}
}
