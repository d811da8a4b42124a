/*
 * Holds two hexadecimal string constants and has no behavior. Because both are const, the compiler
 * places their literal values directly into any code that reads them.
 */
namespace TeldeTor
{
    static class PublicKey
    {
        /// <summary>
        /// The forty eight-character pieces are constant expressions, so the compiler joins them
        /// into one 320-digit string (160 bytes when read as hex pairs) with no runtime
        /// concatenation. Changing the order or length of any piece changes the value.
        /// </summary>
        public const string Value = "00240000" +
                                    "04800000" +
                                    "94000000" +
                                    "06020000" +
                                    "00240000" +
                                    "52534131" +
                                    "00040000" +
                                    "01000100" +
                                    "67515091" +
                                    "d74153a9" +
                                    "ef23bdda" +
                                    "6baf37aa" +
                                    "d2962cb1" +
                                    "acec4d6f" +
                                    "921a1148" +
                                    "de8000b0" +
                                    "3428c743" +
                                    "5dddfb09" +
                                    "59a46c23" +
                                    "6973939a" +
                                    "dfb0d591" +
                                    "9f521b11" +
                                    "07ac3d81" +
                                    "04f91f0d" +
                                    "2820b2a3" +
                                    "176aa4c5" +
                                    "57b6efb3" +
                                    "266af46f" +
                                    "bef56636" +
                                    "4585532e" +
                                    "50ba1fb5" +
                                    "ded3ef0c" +
                                    "72ec4a57" +
                                    "cdbfe396" +
                                    "814b057b" +
                                    "a5a1a2c9" +
                                    "5db70e2d" +
                                    "d00b9343" +
                                    "61ad6b28" +
                                    "2f67e8d4";

        /// <summary>
        /// Sixteen hex digits, which is eight bytes when parsed as pairs.
        /// </summary>
        public const string Token = "debdb97ed16a7445";
    }
}
