/*
 * Maps Spanish rating strings to ages by letter tests and numeric parsing; locking uses the
 * inherited DVB threshold check.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Tizen.TV.Service.CoBA.Common {

    class RatingLockFactoryForES : RatingLockFactoryForDVB {
        internal RatingLockFactoryForES() {
            validRatingList = new List<string>() {"12", "16", "13", "A", "7", "iA", "18"};
        }

        internal override int TransferRatingValue(string contentRating) {
            if (string.IsNullOrEmpty(contentRating)) {
                return (int) RatingLockCommon.RatingAgeValue.RatingAge18;
            } else if (contentRating.Contains("A")) {
                return (int) RatingLockCommon.RatingAgeValue.RatingAge7;
            } else if (contentRating.Contains("X")) {
                return (int) RatingLockCommon.RatingAgeValue.RatingAge31;
            } else {
                // Numeric ratings such as "13" parse directly. Empty or unparsable text counts as
                // 18.
                if (int.TryParse(contentRating, NumberStyles.Any, CultureInfo.InvariantCulture, out int ratingAge)) {
                    return ratingAge;
                } else return (int) RatingLockCommon.RatingAgeValue.RatingAge18;
            }
        }
    }
}
