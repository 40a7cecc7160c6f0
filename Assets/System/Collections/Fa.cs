namespace System.Collections
{
    /// <summary>
    /// Persian digits for display. Only the Latin digits 0-9 change; every other character stays.
    /// Called as Fa.faConvert(x), or as faConvert(x) under "using static System.Collections.Fa".
    /// </summary>
    public static class Fa
    {
        /// <summary>
        /// For example "1,500" gives "۱,۵۰۰".
        /// </summary>
        public static string faConvert(string text)
        {
            char[] chars = text.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] >= '0' && chars[i] <= '9')
                {
                    chars[i] = (char)('۰' + (chars[i] - '0'));
                }
            }
            return new string(chars);
        }
    }

    /// <summary>
    /// The same conversion called as x.faConvert(); "using static" does not bring extension
    /// methods in as plain calls, so the two forms live in two classes.
    /// </summary>
    public static class FaExtension
    {
        public static string faConvert(this string text)
        {
            return Fa.faConvert(text);
        }
    }
}
