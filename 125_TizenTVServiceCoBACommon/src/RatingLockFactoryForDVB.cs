/*
 * Base for the DVB country factories: it locks content by comparing its age with a threshold built
 * from the configured rating lock value.
 */
namespace Tizen.TV.Service.CoBA.Common {
    internal class RatingLockFactoryForDVB : RatingLockFactoryBase {
        private const int RatingLockOff = 255;

        internal override bool IsLockedContent(int ratingAge) {
            int vconfRating = GetProgramRatingLock();
            // The config value is offset by 3, so 9 gives a threshold of 12 and ages 12 and above
            // lock. A value of 255 turns the lock off for every age.
            int menuRating = vconfRating + (int) RatingLockCommon.RatingAgeValue.RatingAge3;

            FSLogger.DebugC("contentRatingAge: %d1, vconfRating: %d2, menuRating: %d3", ratingAge, vconfRating, menuRating);

            if (vconfRating != RatingLockOff && ratingAge >= menuRating) {
                return true;
            } else {
                return false;
            }
        }

        private int GetProgramRatingLock() {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.RatingLockDvb, out int ratingLockMode);
            return ratingLockMode;
        }
    }
}
