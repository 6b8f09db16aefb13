/*
 * Maps four SWEEPState names to two-digit string codes, 00 through 03, held in mutable static
 * fields.
 */
namespace demo
{
    public static class GlobalConstants
    {
        public static string SWEEPState_NoScan = "00";
        public static string SWEEPState_Unauthorized = "01";
        public static string SWEEPState_Expire = "02";
        public static string SWEEPState_Authorized = "03";


    }
}
