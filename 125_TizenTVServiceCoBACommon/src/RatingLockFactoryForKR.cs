/*
 * Handles Korean ratings outside the DVB path. Whether the lock applies depends on a setting
 * chosen by model year, ratings map to ages by parsing, and any age of 18 or more is locked by a
 * fixed threshold instead of a configured one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Tizen.TV.Service.CoBA.Common {
    class RatingLockFactoryForKR : RatingLockFactoryBase {
        internal RatingLockFactoryForKR() {
            validRatingList = new List<string>() {"7+", "12+", "15+", "19+", "ALL"};
        }

        internal override bool IsCountrySpecificLockEnabled(int tvModelYear) {
            // Models from 2022 on read the AdultContentLock setting, and older models read
            // ChannelLock. If the relevant setting is off, there is no country-specific lock.
            if (tvModelYear >= 2022) {
                if (!IsAdultContentLockEnabled()) {
                    FSLogger.DebugC("Adult Content Lock is disabled.");
                    return false;
                }
            } else {
                if (!IsChannelLockEnabled()) {
                    FSLogger.DebugC("Channel Lock is disabled.");
                    return false;
                }
            }
            return true;
        }

        internal override int TransferRatingValue(string contentRating) {
            // NoLimit is the default, so "ALL" and any other text that fails to parse stay
            // unrestricted.
            int ratingValue = (int)RatingLockCommon.RatingAgeValue.NoLimit;
            if (string.IsNullOrEmpty(contentRating)) {
                ratingValue = (int)RatingLockCommon.RatingAgeValue.NoLimit;
            } else if (contentRating.Contains("19")) {
                ratingValue = (int)RatingLockCommon.RatingAgeValue.RatingAge19;
            } else {
                // NumberStyles.Any accepts a trailing sign, so "7+", "12+" and "15+" parse to 7,
                // 12 and 15. "19+" was already caught above as 19.
                if (int.TryParse(contentRating, NumberStyles.Any, CultureInfo.InvariantCulture, out int rating)) {
                    ratingValue = rating;
                }
            }

            return ratingValue;
        }

        internal override bool IsLockedContent(int ratingAge) {
            // With the threshold fixed at 18, "19+" (19) locks, while "15+" (15) and "ALL" (-1) do
            // not.
            int ratingThreshold = (int)RatingLockCommon.RatingAgeValue.RatingAge18;
            return ratingAge >= ratingThreshold ? true : false;
        }

        private bool IsAdultContentLockEnabled() {
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.AdultContentLock, out bool isLockEnabled);
            return isLockEnabled;
        }

        private bool IsChannelLockEnabled() {
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.ChannelLock, out bool isLockEnabled);
            return isLockEnabled;
        }
    }
}
