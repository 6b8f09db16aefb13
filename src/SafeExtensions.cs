namespace demo
{
    /// <summary>
    /// Conversions that never throw, used when the parameter file is read.
    /// </summary>
    public static class SafeExtensions
    {
        /// <summary>
        /// The value as text; null gives an empty string.
        /// </summary>
        public static string ToSafeString(this object AValue)
        {
            return AValue == null ? string.Empty : AValue.ToString();
        }

        /// <summary>
        /// The value as a whole number; a value that is not one gives 0.
        /// </summary>
        public static int ToSafeInt(this object AValue)
        {
            int fiResult;
            return int.TryParse(AValue.ToSafeString(), out fiResult) ? fiResult : 0;
        }
    }
}
