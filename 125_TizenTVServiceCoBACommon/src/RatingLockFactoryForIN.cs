/*
 * Maps Indian U, U/A and A ratings to ages by exact match, for the inherited DVB threshold check.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Tizen.TV.Service.CoBA.Common {
    class RatingLockFactoryForIN : RatingLockFactoryForDVB {
        internal RatingLockFactoryForIN() {
            validRatingList = new List<string>() {"U/A", "U", "A"};
        }

        internal override int TransferRatingValue(string contentRating) {
            // Exact cases: "U" gives 3, "U/A" gives 12 and "A" gives 18. A null rating matches no
            // case and falls through.
            switch (contentRating) {
                case "U":
                    return (int)RatingLockCommon.RatingAgeValue.RatingAge3;
                case "A":
                    return (int)RatingLockCommon.RatingAgeValue.RatingAge18;
                case "U/A":
                    return (int)RatingLockCommon.RatingAgeValue.RatingAge12;
            }

            // Any other text is parsed as a number and otherwise counts as 18, so null and empty
            // both give 18.
            if (!string.IsNullOrEmpty(contentRating) &&
                int.TryParse(contentRating, NumberStyles.Any, CultureInfo.InvariantCulture, out int ratingAge)) {
                return ratingAge;
            } else return (int)RatingLockCommon.RatingAgeValue.RatingAge18;
        }
    }
}
