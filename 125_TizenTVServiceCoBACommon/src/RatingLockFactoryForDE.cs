/*
 * Maps German FSK rating strings to ages by substring tests, and inherits the DVB menu threshold
 * check for locking.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Tizen.TV.Service.CoBA.Common {
    class RatingLockFactoryForDE : RatingLockFactoryForDVB {
        internal RatingLockFactoryForDE() {
            validRatingList = new List<string>() {"FSK: 12", "FSK: 6", "FSK: 16", "FSK: 18", "FSK: 0"};
        }

        internal override int TransferRatingValue(string contentRating) {
            // Order matters: 18 and 16 are tested before 6, so "FSK: 16" gives 16 and not 6. A
            // null or empty rating counts as 18.
            if (string.IsNullOrEmpty(contentRating) || contentRating.Contains("18")) {
                return (int) RatingLockCommon.RatingAgeValue.RatingAge18;
            } else if (contentRating.Contains("16")) {
                return (int) RatingLockCommon.RatingAgeValue.RatingAge16;
            } else if (contentRating.Contains("12")) {
                return (int) RatingLockCommon.RatingAgeValue.RatingAge12;
            } else if (contentRating.Contains("6")) {
                return (int) RatingLockCommon.RatingAgeValue.RatingAge6;
            } else if (contentRating.Contains("0") || contentRating.Contains("3")) {
                return (int) RatingLockCommon.RatingAgeValue.RatingAge3;
            } else {
                // Only text containing none of 18, 16, 12, 6, 0 or 3 reaches this parse. For
                // example, "9" gives 9, and unparsable text counts as 18.
                if (int.TryParse(contentRating, NumberStyles.Any, CultureInfo.InvariantCulture, out int ratingAge)) {
                    return ratingAge;
                } else return (int) RatingLockCommon.RatingAgeValue.RatingAge18;
            }
        }
    }
}
