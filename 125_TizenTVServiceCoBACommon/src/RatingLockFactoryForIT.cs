/*
 * Maps Italian rating strings to ages for the inherited DVB threshold check, using the same rules
 * as the French factory with its own valid list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Tizen.TV.Service.CoBA.Common {

    class RatingLockFactoryForIT : RatingLockFactoryForDVB {
        internal RatingLockFactoryForIT() {
            validRatingList = new List<string>() {"16", "14", "12", "10", "T", "18"};
        }

        internal override int TransferRatingValue(string contentRating) {
            // A null or empty rating maps to NoLimit (-1) and "T" maps to 10. "14" parses to 14,
            // and other text counts as 18.
            if (string.IsNullOrEmpty(contentRating)) {
                return (int)RatingLockCommon.RatingAgeValue.NoLimit;
            } else if (contentRating.Contains("T")) {
                return (int)RatingLockCommon.RatingAgeValue.RatingAge10;
            } else {
                if (int.TryParse(contentRating, NumberStyles.Any, CultureInfo.InvariantCulture, out int ratingAge)) {
                    return ratingAge;
                } else return (int)RatingLockCommon.RatingAgeValue.RatingAge18;
            }
        }
    }
}
