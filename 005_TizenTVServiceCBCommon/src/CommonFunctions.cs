/*
 * Stateless helpers: a greatest common divisor, a lookup of an installed package's version,
 * conversion of Tizen locale strings to .NET culture names, kids' content rating checks against a
 * program lock, and conversion of epoch seconds to local time. The class holds only constants, so
 * its methods can be called in any order on one instance. IsSafeToKidEU falls back to
 * ParseEUContentsRating when a rating is not a plain number; the other methods stand alone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.Applications;
using System.Xml;
using Tizen.TV.Service.CBCommon;

namespace Tizen.TV.Service.CBCommon
{
    public class CommonFunctions
    {
        public const string PKG_NAME_CB = "com.quavilor.tv.ContentsBrowser";

        public const string CONTENTS_RATING_KOR_LIMITED = "제한";
        public const string CONTENTS_RATING_KOR_ALL = "ALL";
        /// <summary>
        /// Euclid's algorithm replaces (a, b) with (b, a % b) until b is zero, and the last a is
        /// the result. GCD(4, 26) steps through (26, 4), (4, 2) and (2, 0), then returns 2; when b
        /// starts at 0, a is returned unchanged.
        /// </summary>
        public int GCD(int a, int b) // 두수의 최대공약수를 구해주는 함수. a 숫자 b숫자
        {
            CBLog.Log();
            int r;
            while (b != 0)
            {
                r = a % b;
                a = b;
                b = r;
            }
            int gcd = a;

            return gcd;
        }

        /// <summary>
        /// Resolves the package that owns appID through ApplicationInfo and PackageManager and
        /// returns its Version. An exception during the lookup returns the fixed text "0000-00000"
        /// instead, and the ApplicationInfo is disposed in both cases.
        /// </summary>
        public string GetAPPVersion(string appID = PKG_NAME_CB)   // 어플리케이션 버전 읽어오는 함수
        {
            CBLog.Log();
            string appVersion = "";

            ApplicationInfo appInfo = new ApplicationInfo(appID);
            if (appInfo != null)
            {
                CBLog.Log();
                XmlDocument manifestDoc = new XmlDocument();
                try
                {
                    string pkgId = appInfo.PackageId;
                    Package package = PackageManager.GetPackage(pkgId);

                    appVersion = package?.Version;
                }
                catch (Exception)
                {
                    appVersion = "0000-00000";
                }
                appInfo.Dispose();
            }
            return appVersion;
        }

        public string TizenToDotnetLocale(string locale) // 로케일 정보를 얻어오는 함수.
        {
            CBLog.Log();

            // Everything from the first '.' onward is dropped, so a POSIX-style name such as
            // "en_US.UTF-8" becomes "en_US" before the mapping.
            if (locale.Contains("."))
            {
                locale = locale.Substring(0, locale.IndexOf('.'));
            }

            CBLog.Log();

            switch (locale)
            {
                case "az_AZ":
                    locale = "az-Cyrl-AZ";
                    break;
                case "bs_BA":
                    locale = "bs";
                    break;
                case "ckb_I":
                    locale = "ckb_IQ";
                    break;
                case "kok_I":
                    locale = "kok_IN";
                    break;
                case "sr_RS":
                    locale = "sr";
                    break;
                case "uz_UZ":
                case "uz_UZ@cyrillic":
                    locale = "uz-Cyrl-UZ";
                    break;
                case "pa_PK":
                    locale = "pa-IN";
                    break;
                case "ha_NG":
                    locale = "ha-Latn-NG";
                    break;
                case "ku_TR":
                    locale = "ku";
                    break;
                default:
                    break;
            }
            // Underscores become hyphens for every result, including unmapped ones: "ckb_I" maps
            // to "ckb_IQ" and is returned as "ckb-IQ", and "en_US" becomes "en-US".
            return locale.Replace('_', '-');
        }

        public bool IsSafeToKidKOR(string content_rating) // 키즈에서 플레이 가능한 컨텐츠인지 확인하는 함수
        {
            CBLog.Log();

            bool isSafe = false;
            int contentRating = -1;

            // Only the text before the first '+' is parsed, so "15+" is read as 15 and is safe,
            // while "19" is read as 19 and is not. A null rating throws here.
            string[] splitContentRating = content_rating.Split('+');

            if ((splitContentRating != null) && (splitContentRating.Length != 0))
            {
                CBLog.Log();

                try
                {
                    contentRating = int.Parse(splitContentRating[0], CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    // For non-numeric ratings, the limited constant and any unrecognised text
                    // (including an empty string) map to 19 and are rejected. "ALL" in any letter
                    // case maps to 0 and is allowed.
                    if (content_rating == CONTENTS_RATING_KOR_LIMITED)
                    {
                        contentRating = 19;
                    }
                    else if (content_rating.Equals(CONTENTS_RATING_KOR_ALL, StringComparison.OrdinalIgnoreCase))
                    {
                        contentRating = 0;
                    }
                    else
                    {
                        contentRating = 19;
                    }
                }
            }

            isSafe = (contentRating < 19) ? true : false;

            return isSafe;
        }

        public bool IsSafeToKidINDIA(string content_rating, int programLock) // 인도향 키즈에서 플레이 가능한 컨텐츠인지 확인하는 함수
        {
            CBLog.Log();
            bool isSafe = false;
            // "U" returns true and "S" returns false immediately. "U/A" and "A" become ages 12 and
            // 18, and any other string keeps -1.
            int contentRating = -1;

            // check U
            if (content_rating == "U")
            {
                CBLog.Log();
                return true;
            }
            // check U/A
            else if (content_rating == "U/A")
            {
                CBLog.Log();
                contentRating = 12;
            }
            // check A
            else if (content_rating == "A")
            {
                CBLog.Log();
                contentRating = 18;
            }
            // check S
            else if (content_rating == "S")
            {
                CBLog.Log();
                return false;
            }
            // The threshold is programLock + 3. With programLock 5, only ages below 8 pass, so
            // "U/A" and "A" are rejected, while an unrecognised rating at -1 passes.
            isSafe = (contentRating < (programLock + 3)) ? true : false;
            return isSafe;
        }

        public int ParseEUContentsRating(string str_content_rating) // EU에서 쓰이는 컨텐츠 등급을 계산하는 함수
        {
            CBLog.Log();
            int rating = -1;

            // This branch expects "FSK:" as a prefix: the first four characters are removed and
            // the rest must parse as an integer, so "FSK:19" gives 19. A non-numeric remainder
            // throws to the caller.
            if (str_content_rating.Contains("FSK:"))
            {
                CBLog.Log();
                str_content_rating = str_content_rating.Remove(0, 4);
                rating = int.Parse(str_content_rating, CultureInfo.InvariantCulture);
            }
            else if ((str_content_rating == "T") || (str_content_rating == "A") || (str_content_rating == "Tous"))
            {
                CBLog.Log();
                rating = 0;
            }
            else if ((str_content_rating == "U"))
            {
                CBLog.Log();
                rating = 4;
            }
            else if (str_content_rating == "PG")
            {
                CBLog.Log();
                rating = 8;
            }
            else if (str_content_rating == "12A")
            {
                CBLog.Log();
                rating = 12;
            }
            else if (str_content_rating == "R18" || str_content_rating == "X" || str_content_rating == "NR")
            {
                CBLog.Log();
                rating = 18;
            }

            return rating;
        }

        public bool IsSafeToKidEU(string content_rating, int programLock) // EU 키즈에서 플레이 가능한 컨텐츠인지 확인해주는 함수
        {
            CBLog.Log();
            bool isSafe = false;
            int iAudienceCategoryAge = -1;

            // A null or empty rating keeps -1. A plain number such as "18" is used directly, and
            // anything else goes through ParseEUContentsRating, whose own parse exceptions are not
            // caught here.
            if (content_rating != null && content_rating.Length > 0)
            {
                CBLog.Log();
                try
                {
                    iAudienceCategoryAge = int.Parse(content_rating, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    CBLog.Log();
                    iAudienceCategoryAge = ParseEUContentsRating(content_rating);
                }
            }

            // Same threshold as the Indian check: with programLock 5, "18" (18) and "PG" (8) are
            // rejected, while "U" (4) passes.
            isSafe = (iAudienceCategoryAge < (programLock + 3)) ? true : false;

            return isSafe;
        }

        public DateTime ConvertLocalTime(string time)
        {
            CBLog.Log();

            // The string is read as seconds since the Unix epoch. The epoch value has unspecified
            // kind, which ToLocalTime treats as UTC before shifting it into the device's time
            // zone. Non-numeric input throws from long.Parse.
            DateTime originTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            DateTime convertTZ = originTime.AddSeconds(long.Parse(time, CultureInfo.InvariantCulture)).ToLocalTime();

            return convertTZ;
        }
    }
}
