// Written for the components that lock tiles by parental rating (010's DH category tiles, 035's
// recommended live programmes), which call it and hold no copy of it.
using System;
using System.Text.RegularExpressions;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Whether a content's parental rating is locked on this TV. A rating is locked when its lock
    /// is on (the broadcast programme rating lock for TV Plus content, the child lock otherwise)
    /// and the age the rating names (the number in it: "18", "TV-14", "PG-13", "KR-19") is at or
    /// above the locked age (LOCK_STATE_RATING_AGE; 0 or less locks nothing). A rating without an
    /// age is not locked.
    /// </summary>
    public class RatingLockInfo : Singleton<RatingLockInfo>
    {
        private static readonly Regex AgePattern = new Regex(@"\d+");

        private RatingLockInfo()
        {
        }

        public bool IsContentRatingLocked(string rating, bool isTVPlus = false)
        {
            if (string.IsNullOrEmpty(rating))
            {
                return false;
            }

            bool lockOn;
            FSConfigAdapter.GetInstance().GetConfigBool(isTVPlus ? FSConfigAdapter.BoolKey.RatingLock : FSConfigAdapter.BoolKey.CHILDLOCK_ONOFF, out lockOn);
            if (!lockOn)
            {
                return false;
            }

            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.LOCK_STATE_RATING_AGE, out int lockedAge);
            Match age = AgePattern.Match(rating);
            bool locked = lockedAge > 0 && age.Success && int.Parse(age.Value) >= lockedAge;
            FSLogger.Debug("rating %s1, locked age %d1 : %s2", rating, lockedAge, locked ? "T" : "F");
            return locked;
        }
    }
}
