/*
 * Maps UK rating strings to ages by substring tests and parsing, for the inherited DVB threshold
 * check.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Tizen.TV.Service.CoBA.Common {
    class RatingLockFactoryForGB : RatingLockFactoryForDVB {
        internal RatingLockFactoryForGB() {
            validRatingList = new List<string>() {"R18", "15", "NR", "12A", "PG", "18", "12", "U"};
        }

        internal override int TransferRatingValue(string contentRating) {
            if (string.IsNullOrEmpty(contentRating)) {
                return (int)RatingLockCommon.RatingAgeValue.RatingAge18;
            } else if (contentRating.Contains("PG") || contentRating.Contains("U")) {
                return (int)RatingLockCommon.RatingAgeValue.RatingAge8;
            } else if (contentRating.Contains("18")) {
                return (int) RatingLockCommon.RatingAgeValue.RatingAge18;
            } else if (contentRating.Contains("15")) {
                return (int) RatingLockCommon.RatingAgeValue.RatingAge15;
            } else if (contentRating.Contains("12")) {
                return (int) RatingLockCommon.RatingAgeValue.RatingAge12;
            } else {
                // "NR" contains none of the tested text and is not numeric, so, like a null or
                // empty rating, it counts as 18.
                if (int.TryParse(contentRating, NumberStyles.Any, CultureInfo.InvariantCulture, out int ratingAge)) {
                    return ratingAge;
                } else return (int) RatingLockCommon.RatingAgeValue.RatingAge18;
            }
        }
    }
}
