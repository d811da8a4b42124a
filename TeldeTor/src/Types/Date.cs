/*
 * Models a calendar date that may contain wildcards or recurring patterns, and pairs it with a
 * time of day. Date keeps year, month, day of month and day of week in one byte each, offset by
 * one so that a stored zero means unspecified. Its constructors validate and shift the inputs, its
 * properties shift them back, and ToAsn writes the four wire bytes. ToString and IsPattern read
 * the special month and day codes straight from the stored bytes. DateTimePattern wraps a Date and
 * a Time, encodes both, and converts to System.DateTime only when neither part is a pattern.
 */
using System;
using System.IO;
using TeldeTor.Asn;

namespace TeldeTor.Types
{
	
	/// <summary>
	/// Represents a BACnet calendar date as a simple 32-bit value.
	/// </summary>
	public struct Date : IEquatable<Date>
	{
		public const int UnspecifiedYear = 2155;
		public const int MinYear = 1900;
		public const int MaxYear = 2154;
		public const byte UnspecifiedDay = 255;
		public const byte LastDayOfMonth = 32;
		public const byte OddDaysOfMonth = 33;
		public const byte EvenDaysOfMonth = 34;
		
		/// <summary>
		/// Stored byte meaning unspecified for every field; default(Date) is therefore fully
		/// unspecified, and its Year reports 2155.
		/// </summary>
		private const byte unspecified_ = 0;
		/// <summary>
		/// Stored month codes for the odd-month and even-month patterns; IsPattern treats both as
		/// patterns and ToString names them.
		/// </summary>
		private const byte oddMonths_ = 14;
		private const byte evenMonths_ = 15;
		
		private const string exYearOutOfRange = "The year is outside of the range allowed in BACnet.";
		private const string exDayOutOfRange = "Invalid day of month.";
		private const string exInvalidDayOrMonth = "Invalid day for the specified month.";

		private byte year_, month_, dayOfMonth_, dayOfWeek_;

		/// <summary>
		/// Returns 28 to 31. An unspecified year counts as leap, so (1900, February) gives 28 but
		/// (2155, February) gives 29. Any month not listed, including pattern months, gets 31.
		/// </summary>
		internal static byte lastDayOfMonth(int year, Month m)
		{
			switch (m)
			{
				case Month.February:
					return (year == UnspecifiedYear || DateTime.IsLeapYear(year)) ? (byte)29 : (byte)28;
				case Month.April:
				case Month.June:
				case Month.September:
				case Month.November:
					return 30;
				default:
					break;
			}
			return 31;
		}

		/// <summary>
		/// 255 and the special codes 32..34 pass for any month, and 0 and 35..254 fail. Days 1..28
		/// pass without looking at the month, and only 29..31 depend on lastDayOfMonth, so 30 fails
		/// for February in every year.
		/// </summary>
		internal static bool checkDay(int year, Month month, byte day)
		{
			if (day == UnspecifiedDay || (day >= LastDayOfMonth && day <= EvenDaysOfMonth))
			{
				return true;
			}
			if (day == 0 || day > EvenDaysOfMonth)
			{
				return false;
			}
			return (day <= 28) || (day <= lastDayOfMonth(year, month));
		}

		internal static bool checkYear(int year)
		{
			return (year == UnspecifiedYear || (year >= MinYear && year <= MaxYear));
		}
		
		public Date(int year, Month month, byte dayOfMonth)
		{
			if (!checkYear(year))
			{
				throw new ArgumentOutOfRangeException("year", year, exYearOutOfRange);
			}
			// A day above 34 is reported as out of range. Day 0, or a day too large for its month
			// such as 31 in April, raises ArgumentException instead.
			if (!checkDay(year, month, dayOfMonth))
			{
				if (dayOfMonth > EvenDaysOfMonth)
				{
					throw new ArgumentOutOfRangeException("dayOfMonth", dayOfMonth, exDayOutOfRange);
				}
				throw new ArgumentException(exInvalidDayOrMonth);
			}
			// Each field is stored one higher than its value, and the byte casts wrap the special
			// values round to zero. For example, year 2155 gives (byte)256 = 0 and day 255 gives
			// 0, while year 2011 is stored as 112.
			year_ = (byte)(year - MinYear + 1);
			month_ = (byte)((byte)month + 1);
			dayOfMonth_ = (byte)(dayOfMonth + 1);
			dayOfWeek_ = unspecified_;
		}
		
		public Date(int year, Month month, byte dayOfMonth, DayOfWeek? dayOfWeek)
		{
			if (!checkYear(year))
			{
				throw new ArgumentOutOfRangeException("year", year, exYearOutOfRange);
			}
			if (!checkDay(year, month, dayOfMonth))
			{
				if (dayOfMonth > EvenDaysOfMonth)
				{
					throw new ArgumentOutOfRangeException("dayOfMonth", dayOfMonth, exDayOutOfRange);
				}
				throw new ArgumentException(exInvalidDayOrMonth);
			}
			year_ = (byte)(year - MinYear + 1);
			month_ = (byte)((byte)month + 1);
			dayOfMonth_ = (byte)(dayOfMonth + 1);
			// System.DayOfWeek starts at Sunday = 0, so Sunday is stored as 1 and a null day of
			// week as 0.
			dayOfWeek_ = (dayOfWeek != null) ? (byte)(dayOfWeek + 1) : unspecified_;
		}

		/// <summary>
		/// A DateTime is already a valid calendar date, so only the year needs checking; 2155 is
		/// refused here because it is the unspecified code.
		/// </summary>
		public Date(DateTime datetime)
		{
			int year = datetime.Year;
			if (year < MinYear || year > MaxYear)
			{
				throw new ArgumentOutOfRangeException("year", year, exYearOutOfRange);
			}
			year_ = (byte)(year - MinYear + 1);
			// [1..12] -> [2..13]
			month_ = (byte)(datetime.Month + 1);
			// [1..31] -> [2..32]
			dayOfMonth_ = (byte)(datetime.Day + 1);
			// [0..6] -> [1..7]
			dayOfWeek_ = (byte)((byte)datetime.DayOfWeek + 1);
		}

		/// <summary>
		/// Undoes the stored offset, so each unspecified field (0) is written as 255. Day of week
		/// moves to Monday-first numbering: stored 2 (Monday) is written as 1, stored 1 (Sunday) as
		/// 7, and 0 as 255.
		/// </summary>
		internal void ToAsn(Stream s)
		{
			// [1900..2154] -> [0..254]
			s.WriteByte((byte)(year_ - 1));
			// [1..15] -> [0..14]
			s.WriteByte((byte)(month_ - 1));
			// [1..34] -> [0..33]
			s.WriteByte((byte)(dayOfMonth_ - 1));
			// [0..6] -> [1..7]
			s.WriteByte((dayOfWeek_ != 1) ? (byte)(dayOfWeek_ - 1) : (byte)7);
		}

		public override string ToString()
		{
			string year, dayOfMonth, dayOfWeek, month;
			if (year_ == 0)
				year = "*";
			else 
				year = this.Year.ToString();
			switch (month_)
			{
				case 0:
					month = "*";
					break;
				case oddMonths_:
					month = "odd-months";
					break;
				case evenMonths_:
					month = "even-months";
					break;
				default:
					month = this.Month.ToString();
					break;
			}
			switch (dayOfMonth_)
			{
				case 0:
					dayOfMonth = "*";
					break;
				case LastDayOfMonth + 1:
					dayOfMonth = "last-day-of-month";
					break;
				case OddDaysOfMonth + 1:
					dayOfMonth = "odd-days-of-month";
					break;
				case EvenDaysOfMonth + 1:
					dayOfMonth = "even-days-of-month";
					break;
				default:
					dayOfMonth = this.Day.ToString();
					break;
			}
			// The day of week appears only when specified, as a prefix such as "Monday, ".
			dayOfWeek = dayOfWeek_ != 0 ? this.DayOfWeek.ToString() + ", " : "";
			return "(" + dayOfWeek + year + '-' + month + '-' + dayOfMonth + ")";
		}

		/// <summary>
		/// Gets the year in the Gregorian calendar, if specified. May return <see cref="Date.UnspecifiedYear"/>.
		/// </summary>
		public int Year
		{
			// y' = [1..256] -> [0..255] -> [1900..2155] = y
			get { return MinYear + (((year_ - 1) & 255)); }
		}

		/// <summary>
		/// Gets the month, if specified.
		/// </summary>
		public Month Month
		{
			// m' = [1..15] -> [0..14] = m
			get { return (Month)(byte)(month_ - 1); }
		}

		/// <summary>
		/// Gets the day of the month, if specified.
		/// </summary>
		public byte Day
		{
			// dom' = [1..34] -> [0..33] = dom
			get { return (byte)(dayOfMonth_ - 1); }
		}

		/// <summary>
		/// Gets the day of the week, if specified.
		/// </summary>
		public DayOfWeek? DayOfWeek
		{
			// dow' = [1..7] -> [0..6]
			get { return (this.dayOfWeek_ != unspecified_) ? (DayOfWeek)(this.dayOfWeek_ - 1) : (DayOfWeek?)null; }
		}
		
		/// <summary>
		/// Determines if this <see cref="Date"/> represents a calendar date (such as '2011-10-18'),
		/// or a date pattern (such as '1995-*-*').
		/// </summary>
		public bool IsPattern
		{
			// year_ is 0 when YEAR is unspecified
			// month_ is 0 when unspecified; >= 14 is odd/even-months
			// dayOfMonth_ is 0 when unspecified; > 32 is last/odd/even-days-of-month
			// dow is always considered unspecified, since specifying it is redundant
			get { return ((year_ == 0) || (month_ == unspecified_ || month_ >= oddMonths_) || (dayOfMonth_ == unspecified_ || dayOfMonth_ > LastDayOfMonth)); }
		}

		public static bool operator ==(Date a, Date b)
		{
			return a.Equals(b);
		}
		
		public static bool operator !=(Date a, Date b)
		{
			return !a.Equals(b);
		}

		public bool Equals(Date other)
		{
			return this.year_ == other.year_ && this.month_ == other.month_ && this.dayOfMonth_ == other.dayOfMonth_ && this.dayOfWeek_ == other.dayOfWeek_;
		}

		public override bool Equals(object obj)
		{
			return obj is Date && this.Equals((Date)obj);
		}

		public override int GetHashCode()
		{
			// Packs the four stored bytes with shifts; Equals compares the same four bytes, so
			// equal dates always hash alike.
			return (this.year_) | (this.month_ << 8) | (this.dayOfMonth_ << 12) | (this.dayOfWeek_ << 18);
		}
	}

	/// <summary>
	/// Then ASN.1 BACnetDateTime type.
	/// </summary>
	[AsnName("BACnetDateTime")]
	public struct DateTimePattern : IEquatable<DateTimePattern>
	{
		[AsnField("date")]
		private Date date;

		[AsnField("time")]
		private Time time;

		/// <summary>
		/// A fixed lead byte is written before the date's four bytes, and another before the time's
		/// encoding.
		/// </summary>
		internal void ToAsn(Stream s)
		{
			s.WriteByte(0xA4);
			date.ToAsn(s);
			s.WriteByte(0xB4);
			time.ToAsn(s);
		}

		public DateTimePattern(DateTime datetime)
		{
			// The day of week is taken from the DateTime too, so the result is fully specified.
			// Milliseconds are cut to hundredths, so 999 ms becomes 99.
			this.date = new Date(datetime.Year, (Month)(byte)datetime.Month, (byte)datetime.Day, datetime.DayOfWeek);
			this.time = new Time((byte)datetime.Hour, (byte)datetime.Minute, (byte)datetime.Second, (byte)(datetime.Millisecond / 10));
		}

		public DateTimePattern(Date date, Time time)
		{
			this.date = date;
			this.time = time;
		}

		public DateTimePattern(int year, Month month, byte dayOfMonth)
		{
			this.date = new Date(year, month, dayOfMonth);
			this.time = default(Time);
		}
		
		public DateTimePattern(int year, Month month, byte dayOfMonth, DayOfWeek dayOfWeek)
		{
			this.date = new Date(year, month, dayOfMonth, dayOfWeek);
			this.time = default(Time);
		}
		
		public override string ToString()
		{
			return "{" + this.date.ToString() + ", " + this.time.ToString() + "}";
		}

		public Date Date
		{
			get { return this.date; }
		}

		public Time Time
		{
			get { return this.time; }
		}
		
		public DateTime ToDateTime()
		{
			// A pattern has wildcard or recurring fields that DateTime cannot hold, so conversion
			// refuses it. Hundredths are scaled back to milliseconds, so 999 ms that went in
			// through the DateTime constructor comes back as 990.
			if (IsPattern)
			{
				throw new InvalidOperationException("Can't convert DateTime pattern to DateTime");
			}
			return new DateTime(this.Date.Year, (byte)this.Date.Month, this.Date.Day, this.time.Hour, this.time.Minute, this.time.Second, this.time.Hundredths * 10);
		}
		
		public DateTime ToDateTime(DateTimeKind kind)
		{
			if (IsPattern)
			{
				throw new InvalidOperationException("Can't convert DateTime pattern to DateTime");
			}
			return new DateTime(this.Date.Year, (byte)this.Date.Month, this.Date.Day, this.time.Hour, this.time.Minute, this.time.Second, this.time.Hundredths * 10, kind);
		}

		public DateTime ToDateTime(System.Globalization.Calendar calendar)
		{
			if (IsPattern)
			{
				throw new InvalidOperationException("Can't convert DateTime pattern to DateTime");
			}
			return new DateTime(this.Date.Year, (byte)this.Date.Month, this.Date.Day, this.time.Hour, this.time.Minute, this.time.Second, this.time.Hundredths * 10, calendar);
		}

		public bool IsPattern
		{
			get
			{
				return date.IsPattern || time.IsPattern;
			}
		}

		public static bool operator ==(DateTimePattern a, DateTimePattern b)
		{
			return a.Equals(b);
		}
		
		public static bool operator !=(DateTimePattern a, DateTimePattern b)
		{
			return !a.Equals(b);
		}

		public bool Equals(DateTimePattern other)
		{
			return this.date.Equals(other.date) && this.time.Equals(other.time);
		}
		
		public override bool Equals(object obj)
		{
			return obj is DateTimePattern && this.Equals((DateTimePattern)obj);
		}

		public override int GetHashCode()
		{
			int a = this.date.GetHashCode();
			// Mixes the date hash with a shift-add and a shift-xor before combining, so a date and
			// a time whose hashes are equal do not simply cancel to zero.
			a += (a << 10);
			a ^= (a >> 6);
			return a ^ this.time.GetHashCode();
		}
	}
	
}
