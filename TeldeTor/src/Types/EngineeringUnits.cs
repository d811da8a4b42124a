/*
 * Maps each engineering unit to an int code and, through an AsnName attribute, to the hyphenated
 * ASN.1 name that attribute records for it. Members are grouped by physical quantity rather than
 * sorted by code, so each member's explicit initialiser is what fixes its value. The named codes
 * run from 0 to 236. Two further members, PrivateValue at 256 and MaxValue at 65535, have no
 * AsnName. Because the enum is backed by int, any int can be cast to it, so a value obtained
 * elsewhere may match no member here.
 */
using TeldeTor.Asn;

namespace TeldeTor.Types
{
    /// <summary>
    /// The attribute on the type carries the ASN.1 type name, while each member's attribute carries
    /// the name for that one code. The int backing can hold codes far above the 16-bit MaxValue
    /// declared at the end.
    /// </summary>
    [AsnName("BACnetEngineeringUnits")]
    public enum EngineeringUnits : int
    {
        /// <summary>
        /// This member is declared first with code 166, and the next one is 0. Position in this
        /// list sets no code; only the initialiser does, so reordering members for readability
        /// leaves every code unchanged.
        /// </summary>
        [AsnName("meters-per-second-per-second")]
        MetersPerSecondPerSecond = 166,
        /// <summary>
        /// Every member here needs an explicit value. A member added without one takes the previous
        /// member's value plus one: placed after this line it would get 0 + 1 = 1 and share a code
        /// with SquareFeet, and C# accepts such duplicates without complaint.
        /// </summary>
        [AsnName("square-meters")]
        SquareMeters = 0,
        [AsnName("square-centimeters")]
        SquareCentimeters = 116,
        [AsnName("square-feet")]
        SquareFeet = 1,
        [AsnName("square-inches")]
        SquareInches = 115,
        /// <summary>
        /// Currency1 through Currency10 hold the ten consecutive codes 105 to 114. Adding an offset
        /// n from 0 to 9 to Currency1 therefore yields the currency numbered n + 1; for example,
        /// 105 + 3 = 108 is Currency4.
        /// </summary>
        [AsnName("currency1")]
        Currency1 = 105,
        [AsnName("currency2")]
        Currency2 = 106,
        [AsnName("currency3")]
        Currency3 = 107,
        [AsnName("currency4")]
        Currency4 = 108,
        [AsnName("currency5")]
        Currency5 = 109,
        [AsnName("currency6")]
        Currency6 = 110,
        [AsnName("currency7")]
        Currency7 = 111,
        [AsnName("currency8")]
        Currency8 = 112,
        [AsnName("currency9")]
        Currency9 = 113,
        [AsnName("currency10")]
        Currency10 = 114,
        [AsnName("milliamperes")]
        Milliamperes = 2,
        [AsnName("amperes")]
        Amperes = 3,
        [AsnName("amperes-per-meter")]
        AmperesPerMeter = 167,
        [AsnName("amperes-per-square-meter")]
        AmperesPerSquareMeter = 168,
        [AsnName("ampere-square-meters")]
        AmpereSquareMeters = 169,
        /// <summary>
        /// The decibel units use 199, 200 and 201 here but DecibelsA much later at 232, so units
        /// that belong together are not always adjacent in code space.
        /// </summary>
        [AsnName("decibels")]
        Decibels = 199,
        [AsnName("decibels-millivolt")]
        DecibelsMillivolt = 200,
        [AsnName("decibels-volt")]
        DecibelsVolt = 201,
        [AsnName("farads")]
        Farads = 170,
        [AsnName("henrys")]
        Henrys = 171,
        [AsnName("ohms")]
        Ohms = 4,
        [AsnName("ohm-meters")]
        OhmMeters = 172,
        /// <summary>
        /// Milliohms (145), Kilohms (122) and Megohms (123) show that codes do not rise with scale.
        /// Sorting units by code does not sort them by size, and no scale factor can be derived
        /// from the numbers.
        /// </summary>
        [AsnName("milliohms")]
        Milliohms = 145,
        [AsnName("kilohms")]
        Kilohms = 122,
        [AsnName("megohms")]
        Megohms = 123,
        [AsnName("microsiemens")]
        Microsiemens = 190,
        [AsnName("millisiemens")]
        Millisiemens = 202,
        [AsnName("siemens")]
        Siemens = 173,
        [AsnName("siemens-per-meter")]
        SiemensPerMeter = 174,
        [AsnName("teslas")]
        Teslas = 175,
        [AsnName("volts")]
        Volts = 5,
        /// <summary>
        /// Kilovolts and Megavolts take 6 and 7 right after Volts at 5, whereas Millivolts sits at
        /// 124, so a prefixed unit's code can lie far from its base unit's code.
        /// </summary>
        [AsnName("millivolts")]
        Millivolts = 124,
        [AsnName("kilovolts")]
        Kilovolts = 6,
        [AsnName("megavolts")]
        Megavolts = 7,
        [AsnName("volt-amperes")]
        VoltAmperes = 8,
        [AsnName("kilovolt-amperes")]
        KilovoltAmperes = 9,
        [AsnName("megavolt-amperes")]
        MegavoltAmperes = 10,
        [AsnName("volt-amperes-reactive")]
        VoltAmperesReactive = 11,
        [AsnName("kilovolt-amperes-reactive")]
        KilovoltAmperesReactive = 12,
        [AsnName("megavolt-amperes-reactive")]
        MegavoltAmperesReactive = 13,
        /// <summary>
        /// The attribute strings are kept exactly as written, including case. This one has a
        /// capital K in Kelvin, while the strings at WattsPerSquareMeterDegreeKelvin and
        /// MinutesPerDegreeKelvin use lowercase kelvin, so any case-sensitive match on these names
        /// depends on each string as it stands.
        /// </summary>
        [AsnName("volts-per-degree-Kelvin")]
        VoltsPerDegreeKelvin = 176,
        [AsnName("volts-per-meter")]
        VoltsPerMeter = 177,
        [AsnName("degrees-phase")]
        DegreesPhase = 14,
        [AsnName("power-factor")]
        PowerFactor = 15,
        [AsnName("webers")]
        Webers = 178,
        [AsnName("joules")]
        Joules = 16,
        [AsnName("kilojoules")]
        Kilojoules = 17,
        [AsnName("kilojoules-per-kilogram")]
        KilojoulesPerKilogram = 125,
        [AsnName("megajoules")]
        Megajoules = 126,
        /// <summary>
        /// WattHours and KilowattHours are adjacent at 18 and 19, but MegawattHours is 146. The
        /// reactive counterparts occupy 203 to 205 in the same watt, kilowatt, megawatt order.
        /// </summary>
        [AsnName("watt-hours")]
        WattHours = 18,
        [AsnName("kilowatt-hours")]
        KilowattHours = 19,
        [AsnName("megawatt-hours")]
        MegawattHours = 146,
        [AsnName("watt-hours-reactive")]
        WattHoursReactive = 203,
        [AsnName("kilowatt-hours-reactive")]
        KilowattHoursReactive = 204,
        [AsnName("megawatt-hours-reactive")]
        MegawattHoursReactive = 205,
        [AsnName("btus")]
        Btus = 20,
        [AsnName("kilo-btus")]
        KiloBtus = 147,
        [AsnName("mega-btus")]
        MegaBtus = 148,
        [AsnName("therms")]
        Therms = 21,
        [AsnName("ton-hours")]
        TonHours = 22,
        [AsnName("joules-per-kilogram-dry-air")]
        JoulesPerKilogramDryAir = 23,
        [AsnName("kilojoules-per-kilogram-dry-air")]
        KilojoulesPerKilogramDryAir = 149,
        [AsnName("megajoules-per-kilogram-dry-air")]
        MegajoulesPerKilogramDryAir = 150,
        [AsnName("btus-per-pound-dry-air")]
        BtusPerPoundDryAir = 24,
        [AsnName("btus-per-pound")]
        BtusPerPound = 117,
        [AsnName("joules-per-degree-Kelvin")]
        JoulesPerDegreeKelvin = 127,
        [AsnName("kilojoules-per-degree-Kelvin")]
        KilojoulesPerDegreeKelvin = 151,
        [AsnName("megajoules-per-degree-Kelvin")]
        MegajoulesPerDegreeKelvin = 152,
        [AsnName("joules-per-kilogram-degree-Kelvin")]
        JoulesPerKilogramDegreeKelvin = 128,
        /// <summary>
        /// The string is the singular newton, while NewtonMeters, NewtonSeconds and NewtonsPerMeter
        /// carry their own strings. The member name and its attribute string are separate, and only
        /// the string is what the attribute records.
        /// </summary>
        [AsnName("newton")]
        Newton = 153,
        [AsnName("cycles-per-hour")]
        CyclesPerHour = 25,
        [AsnName("cycles-per-minute")]
        CyclesPerMinute = 26,
        [AsnName("hertz")]
        Hertz = 27,
        [AsnName("kilohertz")]
        Kilohertz = 129,
        [AsnName("megahertz")]
        Megahertz = 130,
        /// <summary>
        /// PerHour is 131, whereas PerMinute and PerSecond are 100 and 101 further down, so the
        /// per-time units do not form one run of codes.
        /// </summary>
        [AsnName("per-hour")]
        PerHour = 131,
        [AsnName("grams-of-water-per-kilogram-dry-air")]
        GramsOfWaterPerKilogramDryAir = 28,
        [AsnName("percent-relative-humidity")]
        PercentRelativeHumidity = 29,
        [AsnName("micrometers")]
        Micrometers = 194,
        [AsnName("millimeters")]
        Millimeters = 30,
        [AsnName("centimeters")]
        Centimeters = 118,
        [AsnName("kilometers")]
        Kilometers = 193,
        [AsnName("meters")]
        Meters = 31,
        [AsnName("inches")]
        Inches = 32,
        [AsnName("feet")]
        Feet = 33,
        [AsnName("candelas")]
        Candelas = 179,
        [AsnName("candelas-per-square-meter")]
        CandelasPerSquareMeter = 180,
        [AsnName("watts-per-square-foot")]
        WattsPerSquareFoot = 34,
        [AsnName("watts-per-square-meter")]
        WattsPerSquareMeter = 35,
        [AsnName("lumens")]
        Lumens = 36,
        [AsnName("luxes")]
        Luxes = 37,
        [AsnName("foot-candles")]
        FootCandles = 38,
        [AsnName("milligrams")]
        Milligrams = 196,
        [AsnName("grams")]
        Grams = 195,
        [AsnName("kilograms")]
        Kilograms = 39,
        [AsnName("pounds-mass")]
        PoundsMass = 40,
        [AsnName("tons")]
        Tons = 41,
        [AsnName("grams-per-second")]
        GramsPerSecond = 154,
        [AsnName("grams-per-minute")]
        GramsPerMinute = 155,
        [AsnName("kilograms-per-second")]
        KilogramsPerSecond = 42,
        [AsnName("kilograms-per-minute")]
        KilogramsPerMinute = 43,
        [AsnName("kilograms-per-hour")]
        KilogramsPerHour = 44,
        [AsnName("pounds-mass-per-second")]
        PoundsMassPerSecond = 119,
        [AsnName("pounds-mass-per-minute")]
        PoundsMassPerMinute = 45,
        [AsnName("pounds-mass-per-hour")]
        PoundsMassPerHour = 46,
        [AsnName("tons-per-hour")]
        TonsPerHour = 156,
        [AsnName("milliwatts")]
        Milliwatts = 132,
        [AsnName("watts")]
        Watts = 47,
        [AsnName("kilowatts")]
        Kilowatts = 48,
        [AsnName("megawatts")]
        Megawatts = 49,
        [AsnName("btus-per-hour")]
        BtusPerHour = 50,
        [AsnName("kilo-btus-per-hour")]
        KiloBtusPerHour = 157,
        [AsnName("horsepower")]
        Horsepower = 51,
        [AsnName("tons-refrigeration")]
        TonsRefrigeration = 52,
        [AsnName("pascals")]
        Pascals = 53,
        [AsnName("hectopascals")]
        Hectopascals = 133,
        [AsnName("kilopascals")]
        Kilopascals = 54,
        [AsnName("millibars")]
        Millibars = 134,
        [AsnName("bars")]
        Bars = 55,
        [AsnName("pounds-force-per-square-inch")]
        PoundsForcePerSquareInch = 56,
        [AsnName("millimeters-of-water")]
        MillimetersOfWater = 206,
        [AsnName("centimeters-of-water")]
        CentimetersOfWater = 57,
        [AsnName("inches-of-water")]
        InchesOfWater = 58,
        [AsnName("millimeters-of-mercury")]
        MillimetersOfMercury = 59,
        [AsnName("centimeters-of-mercury")]
        CentimetersOfMercury = 60,
        [AsnName("inches-of-mercury")]
        InchesOfMercury = 61,
        /// <summary>
        /// Absolute temperatures (Celsius 62, Kelvin 63, Fahrenheit 64) and temperature differences
        /// (DeltaDegreesFahrenheit 120, DeltaDegreesKelvin 121) are separate members. A value
        /// tagged with one kind never shares a code with the other.
        /// </summary>
        [AsnName("degrees-Celsius")]
        DegreesCelsius = 62,
        [AsnName("degrees-Kelvin")]
        DegreesKelvin = 63,
        [AsnName("degrees-Kelvin-per-hour")]
        DegreesKelvinPerHour = 181,
        [AsnName("degrees-Kelvin-per-minute")]
        DegreesKelvinPerMinute = 182,
        [AsnName("degrees-Fahrenheit")]
        DegreesFahrenheit = 64,
        [AsnName("degree-days-Celsius")]
        DegreeDaysCelsius = 65,
        [AsnName("degree-days-Fahrenheit")]
        DegreeDaysFahrenheit = 66,
        [AsnName("delta-degrees-Fahrenheit")]
        DeltaDegreesFahrenheit = 120,
        [AsnName("delta-degrees-Kelvin")]
        DeltaDegreesKelvin = 121,
        [AsnName("years")]
        Years = 67,
        [AsnName("months")]
        Months = 68,
        [AsnName("weeks")]
        Weeks = 69,
        [AsnName("days")]
        Days = 70,
        [AsnName("hours")]
        Hours = 71,
        [AsnName("minutes")]
        Minutes = 72,
        [AsnName("seconds")]
        Seconds = 73,
        /// <summary>
        /// HundredthsSeconds (158) and Milliseconds (159) follow Seconds (73) in the list but not
        /// in code. Years through Seconds take the consecutive run 67 to 73.
        /// </summary>
        [AsnName("hundredths-seconds")]
        HundredthsSeconds = 158,
        [AsnName("milliseconds")]
        Milliseconds = 159,
        [AsnName("newton-meters")]
        NewtonMeters = 160,
        [AsnName("millimeters-per-second")]
        MillimetersPerSecond = 161,
        [AsnName("millimeters-per-minute")]
        MillimetersPerMinute = 162,
        [AsnName("meters-per-second")]
        MetersPerSecond = 74,
        [AsnName("meters-per-minute")]
        MetersPerMinute = 163,
        [AsnName("meters-per-hour")]
        MetersPerHour = 164,
        [AsnName("kilometers-per-hour")]
        KilometersPerHour = 75,
        [AsnName("feet-per-second")]
        FeetPerSecond = 76,
        [AsnName("feet-per-minute")]
        FeetPerMinute = 77,
        [AsnName("miles-per-hour")]
        MilesPerHour = 78,
        [AsnName("cubic-feet")]
        CubicFeet = 79,
        [AsnName("cubic-meters")]
        CubicMeters = 80,
        [AsnName("imperial-gallons")]
        ImperialGallons = 81,
        [AsnName("milliliters")]
        Milliliters = 197,
        [AsnName("liters")]
        Liters = 82,
        /// <summary>
        /// UsGallons (83) and ImperialGallons (81) are different members with different codes. The
        /// same split holds for their per-minute flow forms at 89 and 86.
        /// </summary>
        [AsnName("us-gallons")]
        UsGallons = 83,
        [AsnName("cubic-feet-per-second")]
        CubicFeetPerSecond = 142,
        [AsnName("cubic-feet-per-minute")]
        CubicFeetPerMinute = 84,
        [AsnName("cubic-feet-per-hour")]
        CubicFeetPerHour = 191,
        [AsnName("cubic-meters-per-second")]
        CubicMetersPerSecond = 85,
        [AsnName("cubic-meters-per-minute")]
        CubicMetersPerMinute = 165,
        [AsnName("cubic-meters-per-hour")]
        CubicMetersPerHour = 135,
        [AsnName("imperial-gallons-per-minute")]
        ImperialGallonsPerMinute = 86,
        [AsnName("milliliters-per-second")]
        MillilitersPerSecond = 198,
        [AsnName("liters-per-second")]
        LitersPerSecond = 87,
        [AsnName("liters-per-minute")]
        LitersPerMinute = 88,
        [AsnName("liters-per-hour")]
        LitersPerHour = 136,
        [AsnName("us-gallons-per-minute")]
        UsGallonsPerMinute = 89,
        [AsnName("us-gallons-per-hour")]
        UsGallonsPerHour = 192,
        [AsnName("degrees-angular")]
        DegreesAngular = 90,
        [AsnName("degrees-Celsius-per-hour")]
        DegreesCelsiusPerHour = 91,
        [AsnName("degrees-Celsius-per-minute")]
        DegreesCelsiusPerMinute = 92,
        [AsnName("degrees-Fahrenheit-per-hour")]
        DegreesFahrenheitPerHour = 93,
        [AsnName("degrees-Fahrenheit-per-minute")]
        DegreesFahrenheitPerMinute = 94,
        [AsnName("joule-seconds")]
        JouleSeconds = 183,
        [AsnName("kilograms-per-cubic-meter")]
        KilogramsPerCubicMeter = 186,
        [AsnName("kilowatt-hours-per-square-meter")]
        KilowattHoursPerSquareMeter = 137,
        [AsnName("kilowatt-hours-per-square-foot")]
        KilowattHoursPerSquareFoot = 138,
        [AsnName("megajoules-per-square-meter")]
        MegajoulesPerSquareMeter = 139,
        [AsnName("megajoules-per-square-foot")]
        MegajoulesPerSquareFoot = 140,
        /// <summary>
        /// NoUnits is an ordinary member with code 95 and its own string; it is not the enum's
        /// default. default(EngineeringUnits) is 0, which is SquareMeters.
        /// </summary>
        [AsnName("no-units")]
        NoUnits = 95,
        [AsnName("newton-seconds")]
        NewtonSeconds = 187,
        [AsnName("newtons-per-meter")]
        NewtonsPerMeter = 188,
        [AsnName("parts-per-million")]
        PartsPerMillion = 96,
        [AsnName("parts-per-billion")]
        PartsPerBillion = 97,
        [AsnName("percent")]
        Percent = 98,
        [AsnName("percent-obscuration-per-foot")]
        PercentObscurationPerFoot = 143,
        [AsnName("percent-obscuration-per-meter")]
        PercentObscurationPerMeter = 144,
        [AsnName("percent-per-second")]
        PercentPerSecond = 99,
        [AsnName("per-minute")]
        PerMinute = 100,
        [AsnName("per-second")]
        PerSecond = 101,
        [AsnName("psi-per-degree-Fahrenheit")]
        PsiPerDegreeFahrenheit = 102,
        [AsnName("radians")]
        Radians = 103,
        [AsnName("radians-per-second")]
        RadiansPerSecond = 184,
        [AsnName("revolutions-per-minute")]
        RevolutionsPerMinute = 104,
        [AsnName("square-meters-per-Newton")]
        SquareMetersPerNewton = 185,
        [AsnName("watts-per-meter-per-degree-Kelvin")]
        WattsPerMeterPerDegreeKelvin = 189,
        /// <summary>
        /// This string uses lowercase kelvin, unlike the capitalised Kelvin in most strings that
        /// name it, such as watts-per-meter-per-degree-Kelvin just above.
        /// </summary>
        [AsnName("watts-per-square-meter-degree-kelvin")]
        WattsPerSquareMeterDegreeKelvin = 141,
        /// <summary>
        /// From PerMille onward the members are declared in rising order, 207 through 236, each
        /// code one above the last.
        /// </summary>
        [AsnName("per-mille")]
        PerMille = 207,
        [AsnName("grams-per-gram")]
        GramsPerGram = 208,
        [AsnName("kilograms-per-kilogram")]
        KilogramsPerKilogram = 209,
        [AsnName("grams-per-kilogram")]
        GramsPerKilogram = 210,
        [AsnName("milligrams-per-gram")]
        MilligramsPerGram = 211,
        [AsnName("milligrams-per-kilogram")]
        MilligramsPerKilogram = 212,
        [AsnName("grams-per-milliliter")]
        GramsPerMilliliter = 213,
        [AsnName("grams-per-liter")]
        GramsPerLiter = 214,
        [AsnName("milligrams-per-liter")]
        MilligramsPerLiter = 215,
        [AsnName("micrograms-per-liter")]
        MicrogramsPerLiter = 216,
        [AsnName("grams-per-cubic-meter")]
        GramsPerCubicMeter = 217,
        [AsnName("milligrams-per-cubic-meter")]
        MilligramsPerCubicMeter = 218,
        [AsnName("micrograms-per-cubic-meter")]
        MicrogramsPerCubicMeter = 219,
        [AsnName("nanograms-per-cubic-meter")]
        NanogramsPerCubicMeter = 220,
        [AsnName("grams-per-cubic-centimeter")]
        GramsPerCubicCentimeter = 221,
        [AsnName("becquerels")]
        Becquerels = 222,
        [AsnName("kilobecquerels")]
        Kilobecquerels = 223,
        [AsnName("megabecquerels")]
        Megabecquerels = 224,
        [AsnName("gray")]
        Gray = 225,
        [AsnName("milligray")]
        Milligray = 226,
        [AsnName("microgray")]
        Microgray = 227,
        [AsnName("sieverts")]
        Sieverts = 228,
        [AsnName("millisieverts")]
        Millisieverts = 229,
        [AsnName("microsieverts")]
        Microsieverts = 230,
        [AsnName("microsieverts-per-hour")]
        MicrosievertsPerHour = 231,
        [AsnName("decibels-a")]
        DecibelsA = 232,
        [AsnName("nephelometric-turbidity-unit")]
        NephelometricTurbidityUnit = 233,
        /// <summary>
        /// The string pH keeps its mixed case while the member is PH. The C# name therefore cannot
        /// be turned into the string by lowercasing and hyphenating; the link exists only through
        /// this attribute.
        /// </summary>
        [AsnName("pH")]
        PH = 234,
        [AsnName("grams-per-square-meter")]
        GramsPerSquareMeter = 235,
        /// <summary>
        /// MinutesPerDegreeKelvin at 236 is the highest named code, so 237 to 255 have no member.
        /// Such a code cast to this enum gives ToString its number rather than a name.
        /// </summary>
        [AsnName("minutes-per-degree-kelvin")]
        MinutesPerDegreeKelvin = 236,

        /// <summary>
        /// PrivateValue and MaxValue have no AsnName, unlike every member above them. PrivateValue
        /// is 256, twenty above the highest named code of 236.
        /// </summary>
        PrivateValue = 256,
        /// <summary>
        /// (1 &lt;&lt; 16) - 1 evaluates to 65536 - 1 = 65535, the largest value that fits in 16
        /// unsigned bits. As a compile-time constant it fixes this member at 65535, however much
        /// more the int backing could hold.
        /// </summary>
        MaxValue = (1 << 16) - 1,
    }
}
