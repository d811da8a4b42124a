/*
 * Serializes values to a writable stream as tag-length-value bytes: each tag byte holds a tag
 * number, a class bit (set for context tags) and a three-bit length or type field. The numbers 5,
 * 6 and 7 in that field mean "extended length follows", "opening" and "closing". Fixed-type Write
 * overloads come in pairs, one with an application tag and one with a caller-supplied context tag
 * number. Any other type goes through Write<T>, which uses a per-type cached Encoder<T>. newWriter
 * builds that encoder once from the public Write overloads, an AsnSerialize method, a choice
 * hierarchy or the type's ordered fields, and a build failure is cached as an encoder that
 * rethrows. Strings are transcoded with the character set in a ReadOnlyOptions snapshot taken from
 * mutable Options or the static DefaultOptions.
 */
using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Threading;
using System.CodeDom.Compiler;

using TeldeTor.Types;

namespace TeldeTor.Asn
{
    /// <summary>
    /// Holds a writable stream and an options snapshot. Every Write call appends its bytes to the
    /// stream at once, with no buffering or framing of its own, so nesting is decided entirely by
    /// the order in which callers make their Write calls.
    /// </summary>
    public sealed class AsnEncoder
    {
        /// <summary>
        /// Mutable builder for the string options. Each setter keeps charSet, codePage and the
        /// cached encoding consistent with one another. Converting to ReadOnlyOptions copies all
        /// three, so later changes do not reach encoders already created.
        /// </summary>
        public sealed class Options
        {
            private CharSet charSet;
            private int codePage;
            internal Encoding encoding;

            // creates a writable structure initialised with default options
            public Options() {
                // DefaultOptions is read once, so the three copied fields come from the same
                // snapshot even if another thread replaces the default meanwhile.
                ReadOnlyOptions defOptions = DefaultOptions;
                charSet = defOptions.CharSet;
                codePage = defOptions.CodePage;
                encoding = defOptions.encoding;
            }

            /// <summary>
            /// Starts a modifiable copy of existing options, for example to change only the code
            /// page of a snapshot.
            /// </summary>
            public Options(ReadOnlyOptions options) {
                charSet = options.CharSet;
                codePage = options.CodePage;
                encoding = options.encoding;
            }

            public CharSet CharSet {
                get { return charSet; }
                set 
                {
                    // Any character set other than DBCS clears the code page, so the encoding is
                    // then resolved from the set alone; with DBCS the current code page is kept.
                    if ((charSet = value) != CharSet.DBCS)
                        codePage = 0;
                    // Resolving here makes an unsupported choice fail at assignment with the
                    // ArgumentException from getEncoding, rather than at the first string write.
                    encoding = getEncoding(charSet, codePage);
                }
            }

            public int CodePage {
                get { return codePage; }
                set
                {
                    // codepage is ushort
                    if ((codePage = (ushort)value) != 0)
                        charSet = CharSet.DBCS;
                    // A nonzero page switches the set to DBCS. Setting 1000 stores 1000 with DBCS,
                    // while 70000 is truncated by the ushort cast to 4464. Zero leaves the
                    // character set unchanged.
                    encoding = getEncoding(charSet, codePage);
                }
            }

            /// <summary>
            /// Encoding used for a DBCS CharString when the encoder's own options are not DBCS; it
            /// is whatever Encoding.GetEncoding(0) returns on the running platform.
            /// </summary>
            internal static readonly Encoding defDbcsEncoding = Encoding.GetEncoding(0);
        }

        // immutable runtie options
        public sealed class ReadOnlyOptions
        {
            /// <summary>
            /// Initial value of DefaultOptions: UTF8 with code page 0 and the UTF8 encoding.
            /// </summary>
            public static readonly ReadOnlyOptions Default = new ReadOnlyOptions();

            CharSet charSet;
            int codePage;
            internal Encoding encoding;

            private ReadOnlyOptions() {
                charSet = CharSet.UTF8;
                encoding = Encoding.UTF8;
            }

            /// <summary>
            /// Copies the builder's current values. Options.encoding is already resolved, so no
            /// encoding lookup (and no lookup failure) can happen here.
            /// </summary>
            public ReadOnlyOptions(Options options) {
                charSet = options.CharSet;
                codePage = options.CodePage;
                encoding = options.encoding;
            }

            /// <summary>
            /// Lets an Options instance be passed wherever ReadOnlyOptions is expected, such as the
            /// constructor or DefaultOptions; each conversion makes a new, independent snapshot.
            /// </summary>
            public static implicit operator ReadOnlyOptions(Options options) {
                return new ReadOnlyOptions(options);
            }

            public CharSet CharSet {
                get { return charSet; }
            }

            public int CodePage {
                get { return codePage; }
            }
        }

        /// <summary>
        /// Process-wide default that constructors read at construction time; replacing it affects
        /// only encoders created afterwards.
        /// </summary>
        private static ReadOnlyOptions defOptions = ReadOnlyOptions.Default;

        public static ReadOnlyOptions DefaultOptions {
            get { return defOptions; }
            set { 
                // The full fence keeps the writes that built the new options object ahead of the
                // publication of the reference, so other threads that read defOptions see its
                // fields initialised.
                Thread.MemoryBarrier();
                defOptions = value;
            }
        }
        public ReadOnlyOptions CurrentOptions { get { return options; } }
        internal Stream Stream { get { return stream; } }

        /// <summary>
        /// Fixed for the encoder's lifetime; the string writers read CharSet, CodePage and encoding
        /// from it on every call.
        /// </summary>
        ReadOnlyOptions options;
        Stream stream;

        /// <summary>
        /// Every byte reaches the stream through these two helpers; the multi-byte helpers below
        /// write high byte first.
        /// </summary>
        private void put(byte bt)
        {
            stream.WriteByte(bt);
        }

        private void put(byte[] array)
        {
            stream.Write(array, 0, array.Length);
        }

        /// <summary>
        /// Writes a context tag with bit 3 as the class bit and len in the low three bits. Tags 0
        /// to 14 fit in the high nibble: tag 3 with len 1 gives 0x39. Tags 15 to 254 put 0xF in the
        /// nibble and add a second byte: tag 20 with len 2 gives 0xFA and then 0x14. Negative tags
        /// throw. Callers pass 0 to 4 as an inline length, 5 when a length byte follows, and 6 or 7
        /// to open or close constructed content.
        /// </summary>
        private void putCtxTag(int ctxTag, byte len)
        {
            if (ctxTag >= 15 && ctxTag < 255)
            {
                put((byte)(0xF8 | len));
                put((byte)ctxTag);
            }
            else if (ctxTag >= 0)
                put((byte)(ctxTag << 4 | 8 | len));
            else
                throw new ArgumentOutOfRangeException("ctxTag", ctxTag, "Value out of range.");
        }

        /// <summary>
        /// Application tags keep bit 3 clear. The AppTag value goes in the high nibble and len in
        /// the low three bits; len is not range-checked here.
        /// </summary>
        private void putAppTag(AppTag tag, byte len)
        {
            byte app = (byte)((byte)tag << 4 | len);
            put(app);
        }

        /// <summary>
        /// Picks up DefaultOptions as it is at this moment.
        /// </summary>
        public AsnEncoder(Stream stream) 
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            if (!stream.CanWrite)
                throw new ArgumentException("The stream must support writing");

            this.stream = stream;
            options = defOptions;
        }

        public AsnEncoder(Stream stream, ReadOnlyOptions options)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            if (!stream.CanWrite)
                throw new ArgumentException("The stream must support writing");

            this.stream = stream;
            // A null options argument falls back to the current DefaultOptions.
            this.options = options ?? defOptions;
        }

        public void Write(int ctxTag, DBNull value)
        {
            putCtxTag(ctxTag, 0);
        }

        /// <summary>
        /// A single zero byte: tag number 0 in application form with length 0 and no content.
        /// </summary>
        public void Write(DBNull value)
        {
            put(0);
        }

        /// <summary>
        /// The context form carries the boolean as a one-byte content, unlike the application form
        /// below.
        /// </summary>
        public void Write(int ctxTag, bool value)
        {
            putCtxTag(ctxTag, 1);
            put(value ? (byte)1 : (byte)0);
        }

        /// <summary>
        /// The application form stores the boolean in the length field itself and writes no content
        /// byte; true sets the low bits to 1.
        /// </summary>
        public void Write(bool value)
        {
            putAppTag(AppTag.Boolean, value ? (byte)1 : (byte)0);
        }

        public void Write(int ctxTag, byte value)
        {
            putCtxTag(ctxTag, 1);
            put(value);
        }

        public void Write(byte value)
        {
            putAppTag(AppTag.Unsigned, 1);
            put(value);
        }

        /// <summary>
        /// Writes one content byte when the value fits and two otherwise, high byte first. For
        /// example, 300 is written as length 2, then 0x01 and 0x2C.
        /// </summary>
        [CLSCompliant(false)]
        public void Write(int ctxTag, ushort value)
        {
            if (value <= byte.MaxValue)
                putCtxTag(ctxTag, 1);
            else
            {
                putCtxTag(ctxTag, 2);
                put((byte)(value >> 8));
            }
            put((byte)value);
        }

        [CLSCompliant(false)]
        public void Write(ushort value)
        {
            if (value <= byte.MaxValue)
                putAppTag(AppTag.Unsigned, 1);
            else
            {
                putAppTag(AppTag.Unsigned, 2);
                put((byte)(value >> 8));
            }
            put((byte)value);
        }

        /// <summary>
        /// Returns the minimal number of big-endian bytes for an unsigned value: 0 to 255 gives 1,
        /// 300 gives 2, 0x10000 gives 3 and 0x1000000 gives 4. Zero still takes one byte.
        /// </summary>
        private static byte getUintLen(uint v) 
        {
            if (v <= byte.MaxValue)
                return 1;

            if (v <= ushort.MaxValue)
                return 2;

            if (v <= 0xffffff)
                return 3;

            return 4;
        }

        /// <summary>
        /// Writes the low l bytes of v, high byte first, by falling through the cases. An l of 1,
        /// or any value outside 2 to 4, writes only the low byte. Because only low bytes are kept,
        /// the signed writers reuse this helper for two's-complement values.
        /// </summary>
        private void putUint(uint v, byte l) 
        {
            switch(l)
            {
                case 4: put((byte)(v >> 24)); goto case 3;
                case 3: put((byte)(v >> 16)); goto case 2;
                case 2: put((byte)(v >> 8)); goto default;
                default: put((byte)v);
                    break;
            }
        }

        [CLSCompliant(false)]
        public void Write(int ctxTag, uint value)
        {
            byte len = getUintLen(value);
            putCtxTag(ctxTag, len);
            putUint(value, len);
        }

        [CLSCompliant(false)]
        public void Write(uint value)
        {
            byte len = getUintLen(value);
            putAppTag(AppTag.Unsigned, len);
            putUint(value, len);
        }

        /// <summary>
        /// Always writes four bytes big-endian, whatever the value's magnitude; ObjectId, DeviceId,
        /// floats and the 64-bit forms depend on this fixed width.
        /// </summary>
        private void putU4(uint v) 
        {
            put((byte)(v >> 24));
            put((byte)(v >> 16));
            put((byte)(v >> 8));
            put((byte)v);
        }

        /// <summary>
        /// Writes an explicit length byte and then the value: the high 32 bits in minimal form,
        /// followed by the low 32 bits in full. For 0x1_0000_0000 the high part is 1, so the output
        /// is 5, 0x01, 00 00 00 00. Callers first write a tag with length field 5 to announce this
        /// length byte.
        /// </summary>
        private void putUlong(ulong val) 
        {
            uint hi = (uint)(val >> 32);
            byte len = getUintLen(hi);
            put((byte)(len + 4));
            putUint(hi, len);
            putU4((uint)val);
        }

        [CLSCompliant(false)]
        public void Write(int ctxTag, ulong value)
        {
            uint x = (uint)value;

            // (uint)value equals value only for 0 to uint.MaxValue. Those values use the compact
            // uint path, and only larger ones take the length-byte form.
            if (x == value)
            {
                Write(ctxTag, x);
                return;
            }

            putCtxTag(ctxTag, 5);
            putUlong(value);
        }

        [CLSCompliant(false)]
        public void Write(ulong value)
        {
            uint x = (uint)value;

            if (x == value)
            {
                Write(x);
                return;
            }

            putAppTag(AppTag.Unsigned, 5);
            putUlong(value);
        }

        /// <summary>
        /// Accepts a signed int but encodes it as unsigned; negative values throw
        /// ArgumentOutOfRangeException before anything is written.
        /// </summary>
        public void WriteUnsigned(int ctxTag, int value) 
        {
            if (value < 0)
                throw new ArgumentOutOfRangeException("value", value, "Negative value");

            byte len = getUintLen((uint)value);
            putCtxTag(ctxTag, len);
            putUint((uint)value, len);
        }

        public void WriteUnsigned(int value) 
        {
            if (value < 0)
                throw new ArgumentOutOfRangeException("value", value, "Negative value");

            byte len = getUintLen((uint)value);
            putAppTag(AppTag.Unsigned, len);
            putUint((uint)value, len);
        }

        public void WriteUnsigned(int ctxTag, long value) 
        {
            if (value < 0)
                throw new ArgumentOutOfRangeException("value", value, "Negative value");

            uint x = (uint)value;

            // After the negative check, values within uint range reuse the uint writer, and only
            // larger longs use field 5 with putUlong.
            if (x == value)
            {
                Write(ctxTag, x);
                return;
            }

            putCtxTag(ctxTag, 5);
            putUlong((ulong)value);
        }

        public void WriteUnsigned(long value) 
        {
            if (value < 0)
                throw new ArgumentOutOfRangeException("value", value, "Negative value");

            uint x = (uint)value;

            if (x == value)
            {
                Write(x);
                return;
            }

            putAppTag(AppTag.Unsigned, 5);
            putUlong((ulong)value);
        }

        [CLSCompliant(false)]
        public void Write(int ctxTag, sbyte value)
        {
            putCtxTag(ctxTag, 1);
            put((byte)value);
        }

        [CLSCompliant(false)]
        public void Write(sbyte value)
        {
            // An sbyte always takes one byte in two's complement, so -1 is written as 0xFF under
            // AppTag.Integer.
            putAppTag(AppTag.Integer, 1);
            put((byte)value);
        }

        public void Write(int ctxTag, short value)
        {
            sbyte x = (sbyte)value;

            // The value fits one byte when truncating it to sbyte and sign-extending back gives
            // the same number. So 127 and -128 take one byte, while 128 needs the two bytes 0x00
            // 0x80.
            if (x == value)
                putCtxTag(ctxTag, 1);
            else
            {
                putCtxTag(ctxTag, 2);
                put((byte)(value >> 8));
            }

            put((byte)value);
        }

        public void Write(short value)
        {
            sbyte x = (sbyte)value;

            if (x == value)
                putAppTag(AppTag.Integer, 1);
            else
            {
                putAppTag(AppTag.Integer, 2);
                put((byte)(value >> 8));
            }

            put((byte)value);
        }

        /// <summary>
        /// Returns the minimal two's-complement length. Three bytes suffice when the top 16 bits
        /// are only the sign extension of bit 23, which is checked by comparing v &gt;&gt; 16 with
        /// its own low byte sign-extended. For -70000 (0xFFFEEE90), v &gt;&gt; 16 is -2 both ways,
        /// so the result is 3. For 0x800000, v &gt;&gt; 16 is 128 but its low byte as sbyte is
        /// -128, so the result is 4.
        /// </summary>
        private static byte getIntLen(int v) 
        {
            sbyte sb = (sbyte)v;

            if (sb == v)
                return 1;

            short sh = (short)v;

            if (sh == v)
                return 2;

            sb = (sbyte)(v >> 16);

            if (sb == (short)(v >> 16))
                return 3;

            return 4;
        }

        /// <summary>
        /// putUint keeps the low len bytes, which for a negative value are its two's-complement
        /// bytes; -2 with length 1 writes 0xFE.
        /// </summary>
        public void Write(int ctxTag, int value)
        {
            byte len = getIntLen(value);
            putCtxTag(ctxTag, len);
            putUint((uint)value, len);
        }

        public void Write(int value)
        {
            byte len = getIntLen(value);
            putAppTag(AppTag.Integer, len);
            putUint((uint)value, len);
        }

        /// <summary>
        /// Same layout as putUlong, but the high 32 bits are sized as a signed int. So
        /// -0x1_0000_0000 has high part -1, which is one byte 0xFF, giving length byte 5 and then
        /// FF 00 00 00 00.
        /// </summary>
        private void putLong(long v) 
        {
            int hi = (int)(v >> 32);
            byte len = getIntLen(hi);
            put((byte)(len + 4));
            putUint((uint)hi, len);
            uint lo = (uint)v;
            putU4(lo);
        }

        public void Write(int ctxTag, long value)
        {
            int x = (int)value;

            // Longs within int range reuse the int writer, so only values outside that range use
            // the length-byte form.
            if (x == value)
            {
                Write(ctxTag, x);
                return;
            }

            putCtxTag(ctxTag, 5);
            putLong(value);
        }

        public void Write(long value)
        {
            int x = (int)value;

            if (x == value)
            {
                Write(x);
                return;
            }

            putAppTag(AppTag.Integer, 5);
            putLong(value);
        }

        /// <summary>
        /// Reinterprets the float's IEEE 754 bit pattern as a uint through a pinned pointer and
        /// writes it high byte first, with no numeric conversion.
        /// </summary>
        private unsafe void putReal(ref float v)
        {
            fixed (float* pv = &v)
            {
                uint* p = (uint*)pv;
                putU4(*p);
            }
        }

        public void Write(int ctxTag, float value)
        {
            putCtxTag(ctxTag, 4);
            putReal(ref value);
        }

        public void Write(float value)
        {
            putAppTag(AppTag.Real, 4);
            putReal(ref value);
        }

        /// <summary>
        /// Writes the 64-bit IEEE 754 pattern as two big-endian halves, high half first, for eight
        /// bytes in all.
        /// </summary>
        private unsafe void putDouble(ref double v) 
        {
            fixed (double* pd = &v)
            {
                ulong* p = (ulong*)pd;
                putU4((uint)(*p >> 32));
                putU4((uint)*p);
            }
        }

        /// <summary>
        /// Eight bytes exceed the inline limit of 4, so the tag carries 5 and an explicit length
        /// byte of 8 comes before the data.
        /// </summary>
        public void Write(int ctxTag, double value)
        {
            putCtxTag(ctxTag, 5);
            put(8); // length
            putDouble(ref value);

        }

        public void Write(double value)
        {
            putAppTag(AppTag.Double, 5);
            put(8); // length
            putDouble(ref value);
        }

        /// <summary>
        /// Writes the extended length that follows a tag whose length field is 5. Below 254 it is
        /// one byte. From 254 to 65535 it is a 254 marker plus two bytes, so 300 gives FE 01 2C.
        /// Anything larger is a 255 marker plus four bytes.
        /// </summary>
        private void putLength(int len)
        {
            if (len < 254)
                put((byte)len);
            else if (len < 65536)
            {
                put(254);
                put((byte)(len >> 8));
                put((byte)len);
            }
            else
            {
                put(255);
                putU4((uint)len);
            }
        }

        /// <summary>
        /// Chooses between an inline length of 0 to 4 and field 5 followed by putLength. For
        /// example, 10 content bytes under tag 2 write 0x2D and then 0x0A.
        /// </summary>
        private void putLCtxTag(int ctxTag, int len)
        {
            if (len < 5)
                putCtxTag(ctxTag, (byte)len);
            else
            {
                putCtxTag(ctxTag, 5);
                putLength(len);
            }
        }

        /// <summary>
        /// Application counterpart of putLCtxTag: the tag in the high nibble, the length inline
        /// below 5, and otherwise 5 plus putLength.
        /// </summary>
        private void putLAppTag(AppTag tag, int len) 
        {
            byte app = (byte)((byte)tag << 4);
            if (len < 5)
                put((byte)(app | len));
            else
            {
                put((byte)(app | 5));
                putLength(len);
            }
        }

        public void Write(int ctxTag, WeekNDay value)
        {
            // WeekNDay.ToAsn writes the three content bytes announced by this tag directly to the
            // stream.
            putCtxTag(ctxTag, 3);
            value.ToAsn(stream);
        }

        public void Write(WeekNDay value) 
        {
            putAppTag(AppTag.OctetString, 3);
            value.ToAsn(stream);
        }

        public void Write(int ctxTag, OctetString value)
        {
            // The tag announces Length before WriteTo runs, so that count must match the number of
            // bytes WriteTo emits.
            putLCtxTag(ctxTag, value.Length);
            value.WriteTo(stream);
        }

        public void Write(OctetString value) 
        {
            putLAppTag(AppTag.OctetString, value.Length);
            value.WriteTo(stream);
        }

        public void Write(int ctxTag, char[] inArray)
        {
            // Characters are first turned into UTF-16 little-endian bytes; putString then converts
            // them to the character set in the encoder's options.
            putString(ctxTag, Encoding.Unicode.GetBytes(inArray));
        }

        public void Write(char[] inArray)
        {
            putString(AsnCoder.NoTag, Encoding.Unicode.GetBytes(inArray));
        }

        public void Write(int ctxTag, string value)
        {
            putString(ctxTag, Encoding.Unicode.GetBytes(value));
        }

        public void Write(string value)
        {
            putString(AsnCoder.NoTag, Encoding.Unicode.GetBytes(value));
        }

        /// <summary>
        /// A CharString may carry its own character set and encoding, which then take precedence
        /// over the encoder's options.
        /// </summary>
        public void Write(CharString value)
        {
            putString(AsnCoder.NoTag, value);
        }

        public void Write(int ctxTag, CharString value)
        {
            putString(ctxTag, value);
        }

        /// <summary>
        /// Maps a character set to an Encoding. UTF8 and UCS2 return fixed instances, with UCS2 as
        /// big-endian UTF-16. JIS, UCS4 and Latin1 replace cp with a fixed code page, while DBCS
        /// and any other value look cp up as given. A lookup failure becomes an ArgumentException
        /// that names the code page for DBCS and the character set otherwise.
        /// </summary>
        internal static Encoding getEncoding(CharSet cs, int cp)
        {
            switch (cs)
            {
                case CharSet.UTF8:
                    return Encoding.UTF8;
                case CharSet.JIS:
                    cp = 20932;
                    break;
                case CharSet.UCS4:
                    cp = 12001; // code page for UTF-32
                    break;
                case CharSet.UCS2: // UTF-16 would be reasonable but the asn usage is unclear
                    return Encoding.BigEndianUnicode;
                case CharSet.Latin1:
                    cp = 28591;
                    break;
            }
            Encoding enc;
            try
            {
                enc = Encoding.GetEncoding(cp);
            }
            catch (Exception x)
            {
                string msg = cs == CharSet.DBCS ? 
                    string.Format("Unsupported code page: {0}.", cp) : 
                    string.Format("Unsupported character set: {0}.", cs);
                throw new ArgumentException(msg, x);
            }
            return enc;
        }
        /// <summary>
        /// Plain strings and char arrays always use the encoder's options: its character set, code
        /// page and resolved encoding.
        /// </summary>
        private void putString(int ctxTag, byte[] unicodeBytes)
        {
            putString(ctxTag, options.CharSet, options.CodePage, options.encoding, unicodeBytes);
        }

        /// <summary>
        /// A CharString without its own encoding either follows the options entirely (when CharSet
        /// is null) or is written as DBCS. For DBCS it uses the options' encoding only when the
        /// options are DBCS too, and defDbcsEncoding otherwise. The options' code page is passed in
        /// both cases, and putString replaces 0 with the encoding's own page.
        /// </summary>
        private void putString(int ctxTag, CharString value)
        {
            byte[] unicodeBytes = Encoding.Unicode.GetBytes(value.String);
            Encoding enc = value.encoding;
            if (enc == null)
            {
                CharSet cs;
                if (value.CharSet == null)
                {
                    cs = options.CharSet;
                    enc = options.encoding;
                }
                else
                {
                    cs = CharSet.DBCS;
                    if (options.CharSet == CharSet.DBCS)
                        enc = options.encoding;
                    else
                        enc = Options.defDbcsEncoding;
                }
                putString(ctxTag, cs, options.CodePage, enc, unicodeBytes);
            }
            else
                putString(ctxTag, value.CharSet.Value, value.CodePage, enc, unicodeBytes);
        }

        /// <summary>
        /// The content is one character-set byte, then two code-page bytes for DBCS, then the
        /// converted text, and the tag's length counts all of it. For "AB" in UTF8 that is 2 text
        /// bytes plus 1, so length 3. A DBCS string of 4 bytes gives 4 + 1 + 2 = 7, written as
        /// length field 5 followed by 7.
        /// </summary>
        private void putString(int ctxTag, CharSet cs, int cp, Encoding enc, byte[] unicodeBytes)
        {
            byte[] bytes = Encoding.Convert(Encoding.Unicode, enc, unicodeBytes);
            int len = bytes.Length + 1;
            if (cs == CharSet.DBCS)
                len += 2;
            // AsnCoder.NoTag selects the application CharString tag instead of a context tag.
            if (ctxTag != AsnCoder.NoTag)
                putLCtxTag(ctxTag, len);
            else
                putLAppTag(AppTag.CharString, len);
            put((byte)cs);
            if (cs == CharSet.DBCS)
            {
                // A zero code page is replaced by the encoding's own page, cut to 16 bits, so a
                // DBCS value always names a page; it is written high byte first.
                if (cp == 0)
                    cp = (ushort)enc.CodePage;
                put((byte)(cp >> 8));
                put((byte)(cp & 0xff));
            }
            put(bytes);
        }

        /// <summary>
        /// Writes the count of unused trailing bits, then the bits packed into bytes.
        /// BitArray.CopyTo puts bit 0 in the lowest bit of byte 0, and each byte goes through
        /// AsnCoder.ReverseBits before writing. Ten bits need 2 bytes with 6 unused, so the output
        /// is 6 and then two data bytes. An empty array writes only a 0.
        /// </summary>
        private void putBitString(BitArray v) 
        {
            if (v.Count == 0)
                put(0);
            else
            {
                int len = (v.Count + 7) / 8;
                var data = new byte[len];
                put((byte)(len * 8 - v.Count));
                v.CopyTo(data, 0);
                for (var n = 0; n < len; n++)
                    data[n] = AsnCoder.ReverseBits(data[n]);
                put(data);
            }
        }

        /// <summary>
        /// Takes bits from value starting at its lowest byte, one byte at a time, each passed
        /// through ReverseBits. A length of 12 gives 2 bytes with 4 unused, and higher bytes of
        /// value are never written.
        /// </summary>
        private void putBitString(ulong value, int length) 
        {
            int len = (length + 7) / 8;
            put((byte)(len * 8 - length));
            while (len-- > 0)
            {
                put(AsnCoder.ReverseBits((byte)value));
                value >>= 8;
            }
        }

        public void Write(BitArray bitArray) 
        {
            // The length counts the unused-bits byte plus the data bytes, matching putBitString:
            // 10 bits give 3, and an empty array gives 1 for its single zero byte.
            putLAppTag(AppTag.BitString, (bitArray.Count + 7) / 8 + 1);
            putBitString(bitArray);
        }

        public void Write(int ctxTag, BitArray bitArray) 
        {
            putLCtxTag(ctxTag, (bitArray.Count + 7) / 8 + 1);
            putBitString(bitArray);
        }

        /// <summary>
        /// Occupies the cache slot of a type whose encoder could not be built. Both delegates
        /// rethrow the original exception, and getEncoder&lt;T&gt; detects this class so that
        /// composite encoders fail while they are being built.
        /// </summary>
        private class UnsupportedEncoder<T> : Encoder<T>
        {
            public readonly Exception exception;

            /// <summary>
            /// The delegates must exist before the base constructor runs, when this cannot be
            /// referenced, so they are bound to a struct copy that carries the exception instead.
            /// </summary>
            UnsupportedEncoder(Impl impl) :
                base(impl.WriteNoTag, impl.WriteCtxTag)
            {
                exception = impl.exception;
            }

            public UnsupportedEncoder(Exception e) : this(new Impl(e)) { }

            struct Impl
            {
                public readonly Exception exception;

                public Impl(Exception e)
                {
                    exception = e;
                }

                public void WriteNoTag(AsnEncoder encoder, T value)
                {
                    throw exception;
                }

                public void WriteCtxTag(AsnEncoder encoder, int ctxTag, T value)
                {
                    throw exception;
                }
            }
        }

        /// <summary>
        /// Builds an encoder for an enum marked for bit-string encoding. The enum's numeric value
        /// supplies the bits and BitString&lt;TEnum&gt;.MaxLength the bit count, so every value of
        /// the type takes the same number of bytes. check runs before any byte is written.
        /// </summary>
        private static object newEnumAsBitStringWriter<TEnum>()
            where TEnum : struct, IComparable, IFormattable, IConvertible
        {
            int len = BitString<TEnum>.MaxLength;
            return new Encoder<TEnum>(
                (AsnEncoder encoder, TEnum value) => {
                    BitString<TEnum>.check(value);
                    encoder.putLAppTag(AppTag.BitString, (len + 7) / 8 + 1);
                    encoder.putBitString(value.ToUInt64(null), len);
                },
                (AsnEncoder encoder, int ctxTag, TEnum value) => {
                    BitString<TEnum>.check(value);
                    encoder.putLCtxTag(ctxTag, (len + 7) / 8 + 1);
                    encoder.putBitString(value.ToUInt64(null), len);
                }
                );
        }

        /// <summary>
        /// newWriter calls Get with the actual enum type and casts the result to that type's
        /// Encoder.
        /// </summary>
        private static readonly GenericDelegate<Func<object>> gdNewEnumAsBitStringWriter =
            new GenericDelegate<Func<object>>(() => newEnumAsBitStringWriter<int>());

        [CLSCompliant(false)]
        public void Write<TEnum>(int ctxTag, BitString<TEnum> bitString)
            where TEnum : struct, IComparable, IFormattable, IConvertible
        {
            int len = bitString.Length;
            putLCtxTag(ctxTag, (len + 7) / 8 + 1);
            putBitString(bitString.Value.ToUInt64(null), len);
        }

        [CLSCompliant(false)]
        public void Write<TEnum>(BitString<TEnum> bitString)
            where TEnum : struct, IComparable, IFormattable, IConvertible
        {
            int len = bitString.Length;
            putLAppTag(AppTag.BitString, (len + 7) / 8 + 1);
            putBitString(bitString.Value.ToUInt64(null), len);
        }

        /// <summary>
        /// Shared by the signed enum writers, which reject negative values before writing anything.
        /// </summary>
        static ArgumentOutOfRangeException negativeEnum(object value)
        {
            return new ArgumentOutOfRangeException("value", value,
                "A BACnet Enumerated value cannot be negative");
        }

        /// <summary>
        /// Picks an encoder by the enum's underlying integral type. Untagged values get AppTag.Enum
        /// with the minimal unsigned length, and context-tagged values go through the unsigned
        /// context Write overloads, so both forms use the same byte count. Signed types throw for
        /// negative values, and any other type code reaches the default and throws
        /// InvalidOperationException.
        /// </summary>
        private static object newEnumWriter<TEnum>()
            where TEnum : struct, IComparable, IFormattable, IConvertible
        {

            TypeCode tc = Type.GetTypeCode(typeof(TEnum));

            switch (tc)
            {
                case TypeCode.SByte:
                    return new Encoder<TEnum>(
                        (AsnEncoder encoder, TEnum value) => {
                            sbyte v = value.ToSByte(null);
                            if (v < 0)
                                throw negativeEnum(value);
                            byte vv = (byte)v;
                            encoder.putAppTag(AppTag.Enum, 1);
                            encoder.put(vv);
                        },
                        (AsnEncoder encoder, int ctxTag, TEnum value) => {
                            sbyte v = value.ToSByte(null);
                            if (v < 0)
                                throw negativeEnum(value);
                            byte vv = (byte)v;
                            encoder.Write(ctxTag, vv);
                        }
                        );
                case TypeCode.Int16:
                    return new Encoder<TEnum>(
                        (AsnEncoder encoder, TEnum value) => {
                            short v = value.ToInt16(null);
                            if (v < 0)
                                throw negativeEnum(value);
                            // After the negative check the ushort cast keeps the value unchanged,
                            // so 300 writes length 2 and then 0x01 0x2C.
                            ushort vv = (ushort)v;
                            if (vv <= byte.MaxValue)
                                encoder.putAppTag(AppTag.Enum, 1);
                            else
                            {
                                encoder.putAppTag(AppTag.Enum, 2);
                                encoder.put((byte)(vv >> 8));
                            }
                            encoder.put((byte)vv);
                        },
                        (AsnEncoder encoder, int ctxTag, TEnum value) => {
                            short v = value.ToInt16(null);
                            if (v < 0)
                                throw negativeEnum(value);
                            ushort vv = (ushort)v;
                            encoder.Write(ctxTag, vv);
                        }
                        );
                case TypeCode.Int32:
                    return new Encoder<TEnum>(
                        (encoder, value) => {
                            int v = value.ToInt32(null);
                            if (v < 0)
                                throw negativeEnum(value);
                            uint vv = (uint)v;
                            byte len = getUintLen(vv);
                            encoder.putAppTag(AppTag.Enum, len);
                            encoder.putUint(vv, len);
                        },
                        (encoder, ctxTag, value) => {
                            int v = value.ToInt32(null);
                            if (v < 0)
                                throw negativeEnum(value);
                            uint vv = (uint)v;
                            encoder.Write(ctxTag, vv);
                        }
                        );
                case TypeCode.Int64:
                    return new Encoder<TEnum>(
                        (encoder, value) => {
                            long v = value.ToInt64(null);
                            if (v < 0)
                                throw negativeEnum(value);
                            // Values within uint range take the minimal form; larger ones use
                            // field 5 with a length byte, as Write(ulong) does.
                            ulong vv = (ulong)v;
                            uint x = (uint)vv;
                            if (x == vv)
                            {
                                byte len = getUintLen(x);
                                encoder.putAppTag(AppTag.Enum, len);
                                encoder.putUint(x, len);
                            }
                            else
                            {
                                encoder.putAppTag(AppTag.Enum, 5);
                                encoder.putUlong(vv);
                            }
                        },
                        (encoder, ctxTag, value) => {
                            long v = value.ToInt64(null);
                            if (v < 0)
                                throw negativeEnum(value);
                            ulong vv = (ulong)v;
                            encoder.Write(ctxTag, vv);
                        }
                        );
                // The unsigned underlying types need no sign check and otherwise mirror the signed
                // cases.
                case TypeCode.Byte:
                    return new Encoder<TEnum>(
                        (encoder, value) => {
                            byte v = value.ToByte(null);
                            encoder.putAppTag(AppTag.Enum, 1);
                            encoder.put(v);
                        },
                        (encoder, ctxTag, value) => {
                            byte v = value.ToByte(null);
                            encoder.Write(ctxTag, v);
                        }
                    );
                case TypeCode.UInt16:
                    return new Encoder<TEnum>(
                        (encoder, value) => {
                            ushort v = value.ToUInt16(null);
                            if (v <= byte.MaxValue)
                                encoder.putAppTag(AppTag.Enum, 1);
                            else
                            {
                                encoder.putAppTag(AppTag.Enum, 2);
                                encoder.put((byte)(v >> 8));
                            }
                            encoder.put((byte)v);
                        },
                        (encoder, ctxTag, value) => {
                            ushort v = value.ToUInt16(null);
                            encoder.Write(ctxTag, v);
                        }
                        );
                case TypeCode.UInt32:
                    return new Encoder<TEnum>(
                        (encoder, value) => {
                            uint v = value.ToUInt32(null);
                            byte len = getUintLen(v);
                            encoder.putAppTag(AppTag.Enum, len);
                            encoder.putUint(v, len);
                        },
                        (encoder, ctxTag, value) => {
                            uint v = value.ToUInt32(null);
                            encoder.Write(ctxTag, v);
                        }
                    );
                case TypeCode.UInt64:
                    return new Encoder<TEnum>(
                        (encoder, value) => {
                            ulong v = value.ToUInt64(null);
                            uint x = (uint)v;
                            if (x == v)
                            {
                                byte len = getUintLen(x);
                                encoder.putAppTag(AppTag.Enum, len);
                                encoder.putUint(x, len);
                            }
                            else
                            {
                                encoder.putAppTag(AppTag.Enum, 5);
                                encoder.putUlong(v);
                            }
                        },
                        (encoder, ctxTag, value) => {
                            ulong v = value.ToUInt64(null);
                            encoder.Write(ctxTag, v);
                        }
                        );
                default:
                    throw new InvalidOperationException(string.Format("Unsupported type: {0}", typeof(TEnum)));
            }
        }

        /// <summary>
        /// Used by newWriter through Get with the actual enum type.
        /// </summary>
        private static readonly GenericDelegate<Func<object>> gdNewEnumWriter =
            new GenericDelegate<Func<object>>(() => newEnumWriter<int>());

        public void Write(int ctxTag, Date value)
        {
            // Date.ToAsn writes the four content bytes announced by this tag.
            putCtxTag(ctxTag, 4);
            value.ToAsn(stream);
        }

        public void Write(Date value) 
        {
            putAppTag(AppTag.Date, 4);
            value.ToAsn(stream);
        }

        /// <summary>
        /// The context form encloses ToAsn's output between opening (6) and closing (7) tags that
        /// carry the same tag number.
        /// </summary>
        public void Write(int ctxTag, DateTimePattern value)
        {
            putCtxTag(ctxTag, 6);
            value.ToAsn(stream);
            putCtxTag(ctxTag, 7);
        }

        /// <summary>
        /// Writes no tag of its own; ToAsn emits all of the content.
        /// </summary>
        public void Write(DateTimePattern value) 
        {
            value.ToAsn(stream);
        }

        public void Write(int ctxTag, DateTime value)
        {
            putCtxTag(ctxTag, 6);
            Write(value);
            putCtxTag(ctxTag, 7);
        }

        /// <summary>
        /// Converts to DateTimePattern and uses its encoding, so a DateTime and the equivalent
        /// pattern produce the same bytes.
        /// </summary>
        public void Write(DateTime value) 
        {
            Write(new DateTimePattern(value));
        }


        public void Write(int ctxTag, Time value)
        {
            putCtxTag(ctxTag, 4);
            value.ToAsn(stream);
        }

        public void Write(Time value) 
        {
            putAppTag(AppTag.Time, 4);
            value.ToAsn(stream);
        }

        /// <summary>
        /// Four bytes big-endian from Value. DeviceId below uses the same ObjectId application tag
        /// and layout.
        /// </summary>
        public void Write(ObjectId value) 
        {
            putAppTag(AppTag.ObjectId, 4);
            putU4(value.Value);
        }

        public void Write(int ctxTag, ObjectId value)
        {
            putCtxTag(ctxTag, 4);
            putU4(value.Value);
        }

        public void Write(DeviceId value) 
        {
            putAppTag(AppTag.ObjectId, 4);
            putU4(value.Value);
        }

        public void Write(int ctxTag, DeviceId value)
        {
            putCtxTag(ctxTag, 4);
            putU4(value.Value);
        }

        /// <summary>
        /// Primitive serializables write their own tag, so neither form adds opening or closing
        /// tags.
        /// </summary>
        public void Write(int ctxTag, IAsnPrimitiveSerializable value)
        {
            value.AsnSerialize(ctxTag, this);
        }

        public void Write(IAsnPrimitiveSerializable value)
        {
            value.AsnSerialize(this);
        }

        /// <summary>
        /// Constructed values are enclosed in opening and closing tags in the context form, while
        /// the untagged form writes the content directly.
        /// </summary>
        public void Write(int ctxTag, IAsnSerializable value) 
        {
            putCtxTag(ctxTag, 6);
            value.AsnSerialize(this);
            putCtxTag(ctxTag, 7);
        }

        public void Write(IAsnSerializable value)
        {
            value.AsnSerialize(this);
        }

        private delegate void FieldEncoder<T>(AsnEncoder encoder, T obj);

        /// <summary>
        /// Emits a small method that reads field fi from a T argument, or reads the static field
        /// directly, and returns the value as F. The last DynamicMethod argument skips visibility
        /// checks, so private fields can be read. The IL loads the field value unchanged, so F must
        /// be the field's exact type, including Nullable&lt;X&gt; for nullable fields.
        /// </summary>
        static Func<T, F> createGetter<T, F>(FieldInfo fi)
        {
            // Generating IL code is only valid when the reflected type is T.
            // This shouldn't be a problem in this library.

            DynamicMethod method = new DynamicMethod(
                fi.ReflectedType.ToString() + ".get_" + fi.Name,
                typeof(F), new Type[] { typeof(T) }, true);

            ILGenerator il = method.GetILGenerator();

            if (fi.IsStatic)
                il.Emit(OpCodes.Ldsfld, fi);
            else
            {
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Ldfld, fi);
            }

            il.Emit(OpCodes.Ret);
            return (Func<T, F>)method.CreateDelegate(typeof(Func<T, F>));
        }

        /// <summary>
        /// Combines a field getter with the cached encoder of the field's type. The attribute fixes
        /// at build time whether the context or application form is used and whether a null value
        /// is skipped. A required field that is null is handed to the encoder unchanged.
        /// </summary>
        private static FieldEncoder<T> newFieldEncoderF<T, F>(FieldInfo fi, AsnFieldAttribute attr)
        {
            // Throws here, while the containing type's encoder is being built, if F itself cannot
            // be encoded.
            var enc = getEncoder<F>();

            Func<T, F> getter = createGetter<T, F>(fi);
            var write = enc.WriteNoTag;
            var ctxWrite = enc.WriteCtxTag;

            if (!attr.Optional)
            {
                if (attr.IsContext)
                {
                    int ctxTag = attr.Tag;
                    return (encoder, obj) => ctxWrite(encoder, ctxTag, getter(obj));
                }
                else
                    return (encoder, obj) => write(encoder, getter(obj));
            }
            else // Optional
            {
                if (attr.IsContext)
                {
                    int ctxTag = attr.Tag;
                    return (encoder, obj) => {
                        F value = getter(obj);
                        // For a value-type F this test is always true, which is why
                        // newFieldEncoder rejects Optional fields of non-nullable value types.
                        if (value != null)
                            ctxWrite(encoder, ctxTag, value);
                    };
                }
                else
                    return (encoder, obj) =>
                    {
                        F value = getter(obj);
                        if (value != null)
                            write(encoder, value);
                    };
            }
        }

        /// <summary>
        /// newFieldEncoder and getChoiceEncoder call Get with the containing type and the field
        /// type.
        /// </summary>
        private static readonly GenericDelegate<Func<FieldInfo, AsnFieldAttribute, object>> gdGetFieldEncoderF =
            new GenericDelegate<Func<FieldInfo, AsnFieldAttribute, object>>((fi, attr) => newFieldEncoderF<object, object>(fi, attr));


        // works with both reference and value types
        static FieldEncoder<T> newFieldEncoderStructOptional<T, F>(FieldInfo fi, AsnFieldAttribute attr) 
            where F : struct 
        {
            // The encoder is for the underlying struct F, while the getter reads the Nullable<F>
            // field; only a present value is unwrapped and written.
            var enc = getEncoder<F>();
            Func<T, F?> getter = createGetter<T, F?>(fi);
            var write = enc.WriteNoTag;
            var ctxWrite = enc.WriteCtxTag;

            if (attr.IsContext)
            {
                int ctxTag = attr.Tag;
                return (encoder, obj) => {
                    F? value = getter(obj);
                    if (value != null)
                        ctxWrite(encoder, ctxTag, value.Value);
                };
            }
            else
                return (encoder, obj) =>
                {
                    F? value = getter(obj);
                    if (value != null)
                        write(encoder, value.Value);
                };
        }

        private static readonly GenericDelegate<Func<FieldInfo, AsnFieldAttribute, object>> gdGetFieldStructOptional =
            new GenericDelegate<Func<FieldInfo, AsnFieldAttribute, object>>((fi, attr) => newFieldEncoderStructOptional<object, int>(fi, attr));


        /// <summary>
        /// Checks that nullability and the Optional flag agree, then builds the encoder through one
        /// of two generic helpers. A Nullable&lt;X&gt; field must be Optional and is encoded as X.
        /// An Optional field must be a reference type or nullable, because a plain struct can never
        /// be absent.
        /// </summary>
        static FieldEncoder<T> newFieldEncoder<T>(FieldInfo fi, AsnFieldAttribute attr)
        {
            Type fieldType = fi.FieldType;
            Type under = Nullable.GetUnderlyingType(fieldType);
            var genDel = gdGetFieldEncoderF;
            if (under != null)
            {
                if (!attr.Optional)
                    throw new InvalidOperationException(
                        string.Format("The {0} field in {1} is nullable but it is not marked as optional.", fi.Name, fi.DeclaringType));

                genDel = gdGetFieldStructOptional;
                fieldType = under;
            }
            else if (attr.Optional && fieldType.IsValueType)
                throw new InvalidOperationException(
                    string.Format("The {0} field in {1} is optional but not nullable.", fi.Name, fi.DeclaringType));

            return (FieldEncoder<T>)genDel.Get(typeof(T), fieldType)(fi, attr);
        }

        /// <summary>
        /// Encodes T as its ordered fields, written one after another with no surrounding tag in
        /// the untagged form; the context form adds opening and closing tags. All field encoders
        /// are built up front, so one unsupported field type makes the whole type unsupported.
        /// </summary>
        private static Encoder<T> newSequenceWriter<T>()
        {
            // Generating IL code is only valid when the reflected type is T.

            var data = AsnCoder.GetOrderedFields(typeof(T));

            var encFields = new FieldEncoder<T>[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                var d = data[i];
                encFields[i] = newFieldEncoder<T>(d.Field, d.Attr);
            }

            Action<AsnEncoder, T> write = (AsnEncoder encoder, T obj) => {
                foreach (var d in encFields) 
                    d(encoder, obj);
            };

            return new Encoder<T>(write, (AsnEncoder encoder, int ctxTag, T value) =>
            {
                encoder.putCtxTag(ctxTag, 6);
                write(encoder, value);
                encoder.putCtxTag(ctxTag, 7);
            }
            );
        }

        /// <summary>
        /// Writes each element in turn with the element type's untagged encoder and adds no count
        /// or terminator. The context form below encloses the elements in opening and closing tags.
        /// </summary>
        public void Write<T>(IEnumerable<T> sequenceOf)
        {
            Action<AsnEncoder, T> write = TypeInfo<T>.Encoder.WriteNoTag;
            foreach (T value in sequenceOf)
                write(this, value);
        }

        public void Write<T>(int ctxTag, IEnumerable<T> sequenceOf)
        {
            putCtxTag(ctxTag, 6);
            Write(sequenceOf);
            putCtxTag(ctxTag, 7);
        }

        /// <summary>
        /// A choice alternative must be required and have exactly one instance field. That field's
        /// encoder, built with the alternative as the containing type, becomes the alternative's
        /// encoder, and the alternative class's own attribute supplies the tag and context flag.
        /// </summary>
        private static object getChoiceEncoder(Type type, AsnFieldAttribute attr)
        {
            if (attr.Optional)
                throw new InvalidOperationException(
                    string.Format(AsnCoder.ChoiceErrorOptional, type));

            FieldInfo[] fields = type.GetFields(AsnCoder.InstanceFlags);

            if (fields.Length != 1)
                throw new InvalidOperationException(
                    string.Format(AsnCoder.ChoiceErrorTooManyFields, type));

            return gdGetFieldEncoderF.Get(type, fields[0].FieldType)(fields[0], attr);
        }

        /// <summary>
        /// Validates a choice base. It must be abstract, and each nested type deriving from it must
        /// be sealed, carry an AsnField attribute and pass getChoiceEncoder. At least one such type
        /// must exist. The encoders built here are discarded; only their exceptions matter.
        /// </summary>
        private static void checkChoice(Type type) 
        {
            if (!type.IsAbstract)
                throw new InvalidOperationException(string.Format(AsnCoder.ChoiceErrorNonAbstract, type));
            int nestedCount = 0;
            foreach (var t in type.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (t.IsSubclassOf(type))
                {
                    if (!t.IsSealed)
                        throw new InvalidOperationException(string.Format(AsnCoder.ChoiceErrorNonSealedItem, type, t.Name));
                    AsnFieldAttribute attr = AsnCoder.GetAsnField(t);
                    if (attr == null)
                        throw new InvalidOperationException(
                            string.Format(AsnCoder.ChoiceErrorNoAttr, type));
                    getChoiceEncoder(t, attr);
                    nestedCount++;
                }
            }
            if (nestedCount == 0)
                throw new InvalidOperationException
                        (string.Format(AsnCoder.ChoiceErrorNoItems, type));
        }

        /// <summary>
        /// Handles two cases. When T is the choice itself, values are written through
        /// Write(object), so the alternative's runtime type picks its encoder. When T is an
        /// alternative, its parent is validated and the single-field encoder is used, with opening
        /// and closing tags added in the context form.
        /// </summary>
        private static Encoder<T> newChoiceWriter<T>()
        {
            // Generating IL code is only valid when the reflected type is T.

            Type type = typeof(T);

            // Alternatives are nested inside and derive from the choice class, so their base type
            // equals their declaring type; any other T is treated as the choice itself.
            if (type.BaseType != type.DeclaringType)
            {
                checkChoice(type);
                return new Encoder<T>((encoder, value) => encoder.Write((object)value), (encoder, ctxTag, value) => encoder.Write(ctxTag, (object)value));
            }

            checkChoice(type.DeclaringType);
            var attr = AsnCoder.GetAsnField(type);
            var writer = (FieldEncoder<T>)getChoiceEncoder(typeof(T), attr);
            return new Encoder<T>(
                (AsnEncoder encoder, T value) => writer(encoder, value),
                (encoder, ctxTag, value) => {
                    encoder.putCtxTag(ctxTag, 6);
                    writer(encoder, value);
                    encoder.putCtxTag(ctxTag, 7);
                }
            );
        }

        /// <summary>
        /// Returns the cached encoder, or rethrows the exception recorded when building it failed,
        /// so composite encoders fail at build time rather than at their first write.
        /// </summary>
        private static Encoder<T> getEncoder<T>()
        {
            // Generating IL code is only valid when the reflected type is T.
            Encoder<T> encoder = TypeInfo<T>.Encoder;
            UnsupportedEncoder<T> unsupported = encoder as UnsupportedEncoder<T>;
            if (unsupported != null)
                throw unsupported.exception;
            return encoder; 
        }

        private static object getEncoderObject<T>()
        {
            return getEncoder<T>();
        }

        /// <summary>
        /// Used by newWriter to force building, and therefore checking, the encoder for a generic
        /// argument that is known only at runtime.
        /// </summary>
        private static readonly GenericDelegate<Func<object>> gdGetEncoder =
            new GenericDelegate<Func<object>>(() => getEncoderObject<object>());

        /// <summary>
        /// The pair of public Write overloads for one parameter type; either member stays null when
        /// only one form exists.
        /// </summary>
        class WriteInfo
        {
            public MethodInfo WriteNoTag;
            public MethodInfo WriteCtxTag;
        }

        /// <summary>
        /// Indexes the public Write overloads by the type of their value parameter, with
        /// one-parameter methods filling WriteNoTag and two-parameter methods WriteCtxTag. Methods
        /// with other names, such as WriteUnsigned, are not indexed.
        /// </summary>
        private static Dictionary<Type, WriteInfo> initWriteFn() 
        {
            var writeFn = new Dictionary<Type, WriteInfo>();

            foreach (MethodInfo m in typeof(AsnEncoder).GetMethods())
            {
                if (m.Name != "Write")
                    continue;

                ParameterInfo[] args = m.GetParameters();

                if (args.Length < 1 || args.Length > 2)
                    continue;

                Type type = args[args.Length - 1].ParameterType;

                // Types that mention a generic parameter are stored under their open definition,
                // so IEnumerable<T> goes under IEnumerable<> and BitString<TEnum> under
                // BitString<>. A bare T, as in Write<T>(T value), is skipped, which keeps the
                // generic fallbacks out of the index.
                if (type.ContainsGenericParameters)
                {
                    if (!type.IsGenericType)
                        continue;
                    else
                        // we can only use the open generic type!
                        type = type.GetGenericTypeDefinition();
                }

                WriteInfo wi;
                if (writeFn.TryGetValue(type, out wi))
                {
                    if (args.Length == 1)
                        wi.WriteNoTag = m;
                    else
                        wi.WriteCtxTag = m;
                }
                else
                    if (args.Length == 1)
                        writeFn.Add(type, new WriteInfo { WriteNoTag = m });
                    else
                        writeFn.Add(type, new WriteInfo { WriteCtxTag = m });
            }
            return writeFn;
        }




        /// <summary>
        /// Built once during type initialisation and never modified afterwards, so lookups take no
        /// lock.
        /// </summary>
        private static Dictionary<Type, WriteInfo> writeFn = initWriteFn();

        /// <summary>
        /// Finds a Write method which handles a type or any of its interfaces or base types.
        /// </summary>
        /// <param name="type">The input type.</param>
        /// <param name="wi">An output WriteInfo for the matching Write methods.</param>
        /// <returns>The matching type.</returns>
        private static Type findWriteInfo(Type type, out WriteInfo wi)
        {
            // Base types are searched first, excluding object so that Write(object) is never
            // chosen, and then interfaces by their open definition. For List<int> no base type
            // matches, so IEnumerable<int> is found under IEnumerable<> and returned in its closed
            // form, from which newWriter reads int.
            if (type.IsGenericType)
                type = type.GetGenericTypeDefinition();
            Type t = type;
            while (t != null && t != typeof(object))
            {
                if (writeFn.TryGetValue(t, out wi))
                    return t;
                t = t.BaseType;
            }
            foreach (Type i in type.GetInterfaces())
            {
                Type ti = i;
                if (ti.IsGenericType && !ti.IsGenericTypeDefinition)
                    ti = ti.GetGenericTypeDefinition();
                if (writeFn.TryGetValue(ti, out wi))
                    return i;
            }
            wi = null;
            return null;
        }

        /// <summary>
        /// Untyped encoder for a runtime type, taken from the locked objectEncoder cache; the call
        /// throws when that type cannot be encoded.
        /// </summary>
        internal static Action<AsnEncoder, object> GetObjectEncoder(Type type)
        {
            return getEncoder(type).WriteNoTag;
        }

        internal static Action<AsnEncoder, T> GetObjectEncoder<T>()
        {
            return TypeInfo<T>.Encoder.WriteNoTag;
        }

        /// <summary>
        /// Adapts the encoder of a base or interface type F to T. For a value-type T, each call
        /// converts the value to F, which boxes it when F is a reference type.
        /// </summary>
        private static object makeEncoder<F, T>() where T : F
        {
            var enc = getEncoder<F>();
            return new Encoder<T>
            (
                (AsnEncoder encoder, T value) => enc.WriteNoTag(encoder, value),
                (AsnEncoder encoder, int ctxTag, T value) =>
                    enc.WriteCtxTag(encoder, ctxTag, value)
            );
        }

        /// <summary>
        /// newWriter calls Get with the handling type and T.
        /// </summary>
        private static readonly GenericDelegate<Func<object>> gdMakeEncoder =
            new GenericDelegate<Func<object>>(() => makeEncoder<object, object>());

        /// <summary>
        /// Reading Tag runs PriorityValue&lt;T&gt;'s static initialisation at build time; the
        /// caller ignores the returned tag.
        /// </summary>
        private static AsnTag ValidatePriorityValue<T>()
        {
            return PriorityValue<T>.Tag;
        }

        private static readonly GenericDelegate<Func<AsnTag>> gdValidatePriorityValue =
            new GenericDelegate<Func<AsnTag>>(() => ValidatePriorityValue<object>());

        /// <summary>
        /// Chooses how T is encoded, in this order: enums; types matched by a public Write overload
        /// directly or through a base type or interface; types with an instance
        /// AsnSerialize(AsnEncoder); rejection of non-generic enumerables; choice classes; and
        /// finally field-by-field sequences. Anything else throws, and TypeInfo records the
        /// exception.
        /// </summary>
        private static Encoder<T> newWriter<T>()
        {
            // Generating IL code is only valid when the reflected type is T.

            // Enumerated and bit string don't need fancy specialisation.
            if (typeof(T).IsEnum)
            {
                // An AsnFlags attribute on the enum selects bit-string encoding instead of
                // Enumerated.
                if (AsnCoder.GetAsnFlags(typeof(T)) != null)
                    return (Encoder<T>)gdNewEnumAsBitStringWriter.Get(typeof(T))();
                return (Encoder<T>)gdNewEnumWriter.Get(typeof(T))();
            }

            Type handledType = findWriteInfo(typeof(T), out WriteInfo wi);
            if (handledType != null)
            {
                Type ot = typeof(T);
                if (ot.IsGenericType)
                {
                    if (!ot.IsGenericTypeDefinition)
                        ot = ot.GetGenericTypeDefinition();
                    // For PriorityValue<X>, the wrapped type X is checked before any delegate is
                    // created.
                    if (ot == typeof(PriorityValue<>))
                    {
                        Type valueType = typeof(T).GetGenericArguments()[0];
                        gdValidatePriorityValue.Get(valueType)();
                    }
                }
                // Delegate binding accepts a method whose parameter is a base or interface type
                // only for reference-type arguments. Value types handled by another type therefore
                // go through makeEncoder, which converts the value explicitly.
                if (ot.IsValueType && handledType != ot)
                    return (Encoder<T>)gdMakeEncoder.Get(handledType, typeof(T))();

                MethodInfo writeNoTag = wi.WriteNoTag;
                MethodInfo writeCtxTag = wi.WriteCtxTag;

                // Generic overloads are closed over the element type. When
                // Write<T>(IEnumerable<T>) matches through IEnumerable<int>, gt is int directly.
                // When BitString<TEnum> matches by its open definition, gt is the generic
                // parameter; it is replaced by T's first type argument, and the bit string is
                // validated.
                if (handledType.IsGenericType)
                {
                    Type gt = handledType.GetGenericArguments()[0];
                    if (gt.IsGenericParameter)
                    {
                        gt = typeof(T).GetGenericArguments()[0];
                        if (typeof(BitString<>).IsAssignableFrom(ot))
                        {
                            AsnCoder.ValidateBitString<T>();
                        }
                    }
                    else if (gt.ContainsGenericParameters)
                    {
                        gt = gt.GetGenericTypeDefinition()
                                .MakeGenericType(typeof(T).GetGenericArguments()[0]);
                    }
                    // this is just a validity test
                    Func<object> get = gdGetEncoder.Get(gt);
                    get();
                    writeNoTag = wi.WriteNoTag.MakeGenericMethod(gt);
                    writeCtxTag = wi.WriteCtxTag.MakeGenericMethod(gt);
                }
                // The Write methods are instance methods. Binding them with a null target gives
                // open-instance delegates, whose first AsnEncoder argument becomes this on each
                // call.
                return new Encoder<T>(
                    (Action<AsnEncoder, T>)
                        Delegate.CreateDelegate(
                            typeof(Action<AsnEncoder, T>), null, writeNoTag), 
                    (Action<AsnEncoder, int, T>)
                        Delegate.CreateDelegate(
                            typeof(Action<AsnEncoder, int, T>), null, writeCtxTag));
            }

            // Looks on T for AsnSerialize(AsnEncoder) using the flags in AsnCoder.InstanceFlags.
            MethodInfo m = typeof(T).GetMethod(
                "AsnSerialize",
                AsnCoder.InstanceFlags,
                null,
                new Type[] { typeof(AsnEncoder) },
                null
            );

            if (m != null)
            {
                var serialize = (Action<T, AsnEncoder>)Delegate.CreateDelegate(
                    typeof(Action<T, AsnEncoder>), m);

                m = typeof(T).GetMethod(
                    "AsnSerialize",
                    AsnCoder.InstanceFlags,
                    null,
                    new Type[] { typeof(int), typeof(AsnEncoder) },
                    null
                );

                Action<AsnEncoder, int, T> cf;

                // A type may also supply AsnSerialize(int, AsnEncoder) to write its own context
                // form; otherwise its untagged output is enclosed in opening and closing tags.
                if (m != null)
                {
                    var serialize2 = (Action<T, int, AsnEncoder>)Delegate.CreateDelegate(
                        typeof(Action<T, int, AsnEncoder>), m);
                    cf = (encoder, ctxTag, value) => serialize2(value, ctxTag, encoder);
                }
                else
                    cf = (encoder, ctxTag, value) => {
                        encoder.putCtxTag(ctxTag, 6);
                        serialize(value, encoder);
                        encoder.putCtxTag(ctxTag, 7);
                    };

                return new Encoder<T>((encoder, value) => serialize(value, encoder), cf);
            }

            // Non-generic collections give no element type, so they are rejected rather than
            // encoded as a sequence of their fields.
            if (typeof(System.Collections.IEnumerable).IsAssignableFrom(typeof(T)))
                throw new InvalidOperationException(
                    string.Format(AsnCoder.NotGenericEnumeration, typeof(T)));

            // Choice types get their own writer, because their fields do not form a sequence.
            if (typeof(T).IsSubclassOf(typeof(Choice)))
                return newChoiceWriter<T>();

            // TypeCode.Object excludes primitives, strings, DateTime and similar types, and an
            // abstract type has no instances of its own whose fields could be read.
            if (Type.GetTypeCode(typeof(T)) == TypeCode.Object && !typeof(T).IsAbstract)
                return newSequenceWriter<T>();

            throw new InvalidOperationException(string.Format("Unsupported type: {0}", typeof(T)));
        }

        /// <summary>
        /// Per-type cache whose static constructor runs once for each closed T under the runtime's
        /// type-initialisation lock. The catch stores a failure as an UnsupportedEncoder, so later
        /// uses rethrow the original exception instead of a TypeInitializationException.
        /// </summary>
        struct TypeInfo<T>
        {
            public static Encoder<T> Encoder;

            static TypeInfo()
            {
                try
                {
                    Encoder = newWriter<T>();
                } catch (Exception x)
                {
                    Encoder = new UnsupportedEncoder<T>(x);
                }
            }
        }

        /// <summary>
        /// Dispatch follows the static type T, so a derived value declared as its base uses the
        /// base's encoder, whereas Write(object) uses the runtime type.
        /// </summary>
        public void Write<T>(T value)
        {
            TypeInfo<T>.Encoder.WriteNoTag(this, value);
        }

        public void Write<T>(int ctxTag, T value)
        {
            TypeInfo<T>.Encoder.WriteCtxTag(this, ctxTag, value);
        }


        /// <summary>
        /// Immutable pair of the untagged and context-tagged writers for T; every path through
        /// newWriter produces one of these.
        /// </summary>
        class Encoder<T>
        {
            public readonly Action<AsnEncoder, T> WriteNoTag;
            public readonly Action<AsnEncoder, int, T> WriteCtxTag;

            public Encoder(Action<AsnEncoder, T> writeNoTag, Action<AsnEncoder, int, T> writeCtxTag)
            {
                WriteNoTag = writeNoTag;
                WriteCtxTag = writeCtxTag;
            }
        }


        /// <summary>
        /// Wraps T's encoder for callers that hold only an object. Values are cast back to T, so a
        /// value of an unrelated type throws InvalidCastException.
        /// </summary>
        private static Encoder<object> newObjectEncoder<T>()
        {
            var enc = getEncoder<T>();
            return new Encoder<object>(
                (AsnEncoder encoder, object value) => enc.WriteNoTag(encoder, (T)value),
                (AsnEncoder encoder, int ctxTag, object value) =>
                    enc.WriteCtxTag(encoder, ctxTag, (T)value)
            );
        }

        /// <summary>
        /// getEncoder(Type) calls Get with the runtime type of the value.
        /// </summary>
        private static readonly GenericDelegate<Func<Encoder<object>>> gdNewObjectEncoder =
            new GenericDelegate<Func<Encoder<object>>>(() => newObjectEncoder<object>());


        /// <summary>
        /// Shared across threads; every read and write in getEncoder holds this dictionary's
        /// monitor.
        /// </summary>
        private static Dictionary<Type, Encoder<object>> objectEncoder = new Dictionary<Type, Encoder<object>>();

        /// <summary>
        /// Builds the encoder on the first request for each runtime type and caches it. An
        /// InvalidOperationException from building, as raised for unsupported types, is rethrown as
        /// an ArgumentException naming the type. Nothing is cached in that case, so the next call
        /// builds and fails again.
        /// </summary>
        private static Encoder<object> getEncoder(Type type)
        {
            Encoder<object> enc;

            Monitor.Enter(objectEncoder);
            try
            {
                if (!objectEncoder.TryGetValue(type, out enc))
                {
                    try
                    {
                        enc = gdNewObjectEncoder.Get(type)();
                    }
                    catch (InvalidOperationException x)
                    {
                        throw new ArgumentException(
                            string.Format("{0}: Unsupport object type.", type), x);
                    }
                    objectEncoder.Add(type, enc);
                }
            }
            finally { Monitor.Exit(objectEncoder); }

            return enc;
        }

        /// <summary>
        /// Selects the encoder by the value's runtime type, so a reference declared as an abstract
        /// choice or a base class is written as its actual class.
        /// </summary>
        public void Write(object value)
        {
            getEncoder(value.GetType()).WriteNoTag(this, value);
        }

        public void Write(int ctxTag, object value)
        {
            getEncoder(value.GetType()).WriteCtxTag(this, ctxTag, value);
        }
    }
}
