/*
 * Provides comparison rules for ordering content entries and a splitter for long speech text.
 * Level ranks entries by type and license, TranQuality by picture quality and CompAppName by name.
 * Rule_2, Rule_4 and Rule_5 chain these rules, each returning true when entry A ranks after entry
 * B, with name order as the last tie-break. Compare returns 1 or -1 from the type levels alone,
 * and PlayLongerTTS cuts text at spaces and returns the last chunk.
 */
using System;
using System.Globalization;
using Tizen.Applications;

namespace Tizen.TV.Service.CBCommon
{
    /*
      SID_FREE_M_FREE : 무료 (Free)
      COM_SID_FREE_SUBSCRIPTION : 개별 정기 구독 (Free with subscription)
    */
    public class CompareManager
    {
        public CompareManager()
        {

        }

        /// <summary>
        /// Lower numbers rank first: free licenses 2, LiveTV 4 regardless of license, Rent 5, free
        /// with subscription 6, anything else 7. The type is checked first, so ("LiveTV",
        /// "SID_FREE_M_FREE") gives 4, not 2.
        /// </summary>
        public int Level(string type, string license) // 컨테츠의 우선순위를 등급별로 리턴하는 함수
        {
            CBLog.Log();
            if (type == "LiveTV") // 라이브TV일 경우 4리턴
            {
                return 4;
            }
            else
            {
                if (license == "COM_SID_FREE_SUBSCRIPTION" || license == "Free with subscription") // 라이센스가 무료 서비스 또는 Free with subscription 일 경우 6 리턴
                {
                    CBLog.Log();
                    return 6;
                }
                else if (license == "SID_FREE_M_FREE" || license == "Free") // 라이센스가 무료일 경우 2를 리턴
                {
                    return 2;
                }
                else if (license == "Rent") // 라이센스가 대여일 경우 5리턴
                {
                    return 5;
                }
                else // 마지막인 경우 7리턴
                {
                    return 7;
                }
            }
        }

        public bool CompAppName(string name_a, string name_b) // 주어지는 두 string을 사전순으로 비교하여 a가 뒤에 오는지 리턴하는 함수
        {
            CBLog.Log();
            // The comparison is invariant and case-sensitive, and only a result of exactly 1
            // returns true. So ("Free Movie", "Comedy") is true, and identical names are false.
            int cv = string.Compare(name_a, name_b, CultureInfo.InvariantCulture, CompareOptions.None);

            if (cv == 1) // a가 뒤인 경우 true 리턴
            {
                CBLog.Log();
                return true;
            }
            else // a가 앞이거나 두 단어가 같은 경우 false 리턴
            {
                CBLog.Log();
                return false;
            }
        }

        /// <summary>
        /// Quality ranks run SD 1 &lt; HD 2 &lt; HD+ 3 &lt; UHD 4. Null or any other label, such as
        /// "SD+", gives -1 and ranks below SD.
        /// </summary>
        public int TranQuality(string quality) // 화질별로 우선순위를 리턴하는 함수
        {
            CBLog.Log();

            if (quality == null)
            {
                return -1;
            }

            switch (quality)
            {
                case "SD":
                    return 1;
                case "HD":
                    return 2;
                case "HD+":
                    return 3;
                case "UHD":
                    return 4;
                default:
                    break;
            }
            return -1;
        }
        // 정렬 규칙 1은 적용시키지 않음
        public bool Rule_2(string app_name_A, string app_name_B)
        {
            CBLog.Log();

            return CompAppName(app_name_A, app_name_B);
        }
        public bool Rule_4(string source_id_A, string source_id_B, string virtual_channel_A, string virtual_channel_B, string app_name_A, string app_name_B)
        {
            CBLog.Log();

            string countryCode = "KR";

            if (countryCode == "US" || countryCode == "Us" || countryCode == "us")
            {
                int vc1 = int.Parse(virtual_channel_A, CultureInfo.InvariantCulture);
                int vc2 = int.Parse(virtual_channel_B, CultureInfo.InvariantCulture);

                if (vc1 != vc2)
                {
                    CBLog.Log();
                    return vc1 > vc2;
                }
                else
                {
                    CBLog.Log();
                    return CompAppName(app_name_A, app_name_B);
                }
            }
            else
            {
                // Source ids must be integer strings, or int.Parse throws. The larger id ranks
                // after, so ("32", "57") returns false, and equal ids fall back to name order.
                int sid1 = int.Parse(source_id_A, CultureInfo.InvariantCulture);
                int sid2 = int.Parse(source_id_B, CultureInfo.InvariantCulture);
                if (sid1 != sid2)
                {
                    CBLog.Log();
                    return sid1 > sid2;
                }
                else
                {
                    CBLog.Log();
                    return CompAppName(app_name_A, app_name_B);
                }
            }
        }

        public bool Rule_5(double price_A, double price_B, string qualityA, string qualityB, string app_name_A, string app_name_B)
        {
            // A higher price ranks after, so prices 1.99 and 2.99 return false. Prices are
            // compared with exact equality, so only identical doubles reach the quality tie-break.
            if (price_A != price_B)
            {
                CBLog.Log();
                return price_A > price_B;
            }
            else
            {
                // A null quality counts as SD. Differing labels compare by TranQuality in reverse,
                // so the lower quality ranks after: A "SD" against B "HD" gives 2 > 1, which is
                // true. Equal labels, even two unknown "SD+", go to name order.
                string durationA = qualityA == null ? "SD" : qualityA;
                string durationB = qualityB == null ? "SD" : qualityB;

                if (durationA != durationB)
                {
                    CBLog.Log();
                    return TranQuality(durationB) > TranQuality(durationA);
                }
                else
                {
                    return CompAppName(app_name_A, app_name_B);
                }
            }
        }
        // 정렬 규칙 6은 적용시키지 않음
        public int Compare(string typeA, string typeB) // 주어지는 두 컨텐츠의 우선순위를 정해주는 함수
        {
            CBLog.Log();
            int result = -1;
            string level_free = "SID_FREE_M_FREE";
            string level_rent = "Rent";
            // Both levels use the free license, so only the type decides: LiveTV scores 4 and any
            // other type 2. That makes ("LiveTV", "TVPLUS") return 1, ("TVPLUS", "LiveTV") return
            // -1, and equal types also return -1.
            int levelA = Level(typeA, level_free);
            int levelB = Level(typeB, level_free);

            if (levelA != levelB)
            {
                if (levelA > levelB)
                {
                    CBLog.Log();
                    return 1;
                }
                else
                {
                    CBLog.Log();
                    return -1;
                }
            }
            else
            {
                CBLog.Log();
                return result;
            }
        }

        public string PlayLongerTTS(string voiceText, string langcode) // 주어지는 텍스트를 지정된 길이마다 잘라서 마지막 조각을 리턴해주는 함수
        {
            CBLog.Log();
            int splitStartIndex = 0;
            int splitEndIndex = 0;
            int splitLength = 1900;

            if (langcode.Contains("KR"))
            {
                splitLength = 600;
            }

            string version = "";
            ApplicationInfo appInfo = new ApplicationInfo(CommonFunctions.PKG_NAME_CB);
            if (appInfo != null)
            {
                CBLog.Log();
                global::System.Xml.XmlDocument manifestDoc = new global::System.Xml.XmlDocument();
                try
                {
                    string pkgId = appInfo.PackageId;
                    Package package = PackageManager.GetPackage(pkgId);
                    version = package?.Version;
                }
                catch (Exception)
                {
                    version = "0000-00000";
                }
                appInfo.Dispose();
            }
            string tempVoiceText = "";
            // Each pass takes a window of splitLength characters starting at splitStartIndex and
            // cuts at its last space, so earlier chunks end on word boundaries. The loop stops
            // once the remainder fits in one window.
            while (voiceText.Length - splitStartIndex > splitLength)
            {
                try
                {
                    splitEndIndex = voiceText.Substring(splitStartIndex, splitLength).LastIndexOf(' ');
                    // A space at offset 0 is the one the previous chunk ended on, and cutting
                    // there would make no progress and loop forever. So both that case and a
                    // window with no space cut at the full window length.
                    if (splitEndIndex > 0)
                    {
                        splitEndIndex = splitEndIndex + splitStartIndex;
                    }
                    else
                    {
                        splitEndIndex = splitStartIndex + splitLength;
                    }
                }
                catch (Exception e)
                {
                    CBLog.Log("exception = " + e.Message);
                    break;
                }
                CBLog.Log("splitEndIndex:  " + splitEndIndex.ToString());

                try
                {
                    tempVoiceText = voiceText.Substring(splitStartIndex, splitEndIndex - splitStartIndex);
                    CBLog.Log("tempVoiceText:  " + tempVoiceText);
                    splitStartIndex = splitEndIndex;
                }
                catch (Exception e)
                {
                    CBLog.Log("exception = " + e.Message);
                    break;
                }
            }
            // Only the final remainder is returned; earlier chunks go only to CBLog.Log. For 1500
            // characters with splitLength 600, whose last window spaces fall at 590 and 1180,
            // chunks end there and the last 320 characters are returned.
            tempVoiceText = voiceText.Substring(splitStartIndex);
            return tempVoiceText;
        }
    }
}
