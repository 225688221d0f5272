/*
 * Maps French rating strings to ages for the inherited DVB threshold check, using either "Tous" or
 * a numeric age.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Tizen.TV.Service.CoBA.Common {

    class RatingLockFactoryForFR : RatingLockFactoryForDVB {
        internal RatingLockFactoryForFR() {
            validRatingList = new List<string>() {"10", "12", "18", "Tous", "16"};
        }

        internal override int TransferRatingValue(string contentRating) {
            // A null or empty rating maps to NoLimit (-1) rather than 18. "Tous" contains "T" and
            // maps to 10, while "16" parses to 16.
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
