/*
 * Holds the age scale the rating lock factories share, plus a helper that reduces a rating string
 * to ASCII letters and digits.
 */
using System.Text.RegularExpressions;

namespace Tizen.TV.Service.CoBA.Common {
    /// <summary>
    /// Common class and enums for Rating Lock
    /// </summary>
    public static class RatingLockCommon {
        /// <summary>
        /// Rating age of content contents.
        /// </summary>
        public enum RatingAgeValue {
            /// <summary>
            /// NoLimit (-1) marks content with no age limit; from RatingAge3 = 3 the implicit
            /// values rise by one, so each RatingAgeN equals N.
            /// </summary>
            NoLimit = -1,
            RatingAge3 = 3,
            RatingAge4,
            RatingAge5,
            RatingAge6,
            RatingAge7,
            RatingAge8,
            RatingAge9,
            RatingAge10,
            RatingAge11,
            RatingAge12,
            RatingAge13,
            RatingAge14,
            RatingAge15,
            RatingAge16,
            RatingAge17,
            RatingAge18,
            RatingAge19,
            RatingAge31 = 31,
            RatingAgeMax = 99,
        }

        /// <summary>
        /// Runs the privilege check first, then drops every run of characters outside a-z, A-Z and
        /// 0-9, so "FSK: 12" becomes "FSK12".
        /// </summary>
        public static string RemoveSpecialCharacters(string str) {
            FSPrivilegeUtil.PrivilegeChecker();
            return Regex.Replace(str, "[^a-zA-Z0-9]+", "", RegexOptions.Compiled);
        }
    }
}
