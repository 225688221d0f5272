/*
 * Gives the default rating lock behaviour that country factories override: an exact lookup in
 * validRatingList, the lock always enabled, every rating mapped to NoLimit, and nothing locked.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common {
    internal class RatingLockFactoryBase {
        protected List<string> validRatingList = null;

        internal RatingLockFactoryBase() {
            validRatingList = new List<string>();
        }

        /// <summary>
        /// Matches whole strings only, so "FSK:12" does not match "FSK: 12".
        /// </summary>
        internal bool IsValidRating(string rating) {
            return validRatingList.Contains(rating);
        }

        internal virtual bool IsCountrySpecificLockEnabled(int tvModelYear) {
            return true;
        }

        internal virtual int TransferRatingValue(string rating) {
            return (int) RatingLockCommon.RatingAgeValue.NoLimit;
        }

        internal virtual bool IsLockedContent(int ratingAge) {
            return false;
        }
    }
}
