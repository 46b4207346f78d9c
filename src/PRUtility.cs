using System.Collections.Generic;

namespace PRUtility
{
    public class Helper
    {
        ///-----------------------------------------------------
        /// <summary>
        /// Turns a report line from reading order into the order a left-to-right printer must be
        /// given. A line with no Hebrew letter is returned unchanged. A line with one is reversed
        /// character by character, but each number (digits, with '.', ',', ':' or '/' between
        /// two digits) keeps its reading order.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string IsContainDigitsHebReversConverter(string s)
        {
            if (string.IsNullOrEmpty(s) || !IsContainHeb(s))
            {
                return s;
            }

            List<string> parts = new List<string>();
            int i = 0;
            while (i < s.Length)
            {
                int start = i;
                if (char.IsDigit(s[i]))
                {
                    i++;
                    while (i < s.Length && (char.IsDigit(s[i]) ||
                        (".,:/".IndexOf(s[i]) >= 0 && i + 1 < s.Length && char.IsDigit(s[i + 1]))))
                    {
                        i++;
                    }
                }
                else
                {
                    i++;
                }
                parts.Add(s.Substring(start, i - start));
            }

            parts.Reverse();
            return string.Concat(parts);
        }

        ///-----------------------------------------------------
        private static bool IsContainHeb(string s)
        {
            foreach (char c in s)
            {
                if (c >= '\u05D0' && c <= '\u05EA')
                {
                    return true;
                }
            }
            return false;
        }
    }
}
