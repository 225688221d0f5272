/*
 * Shared settings for the manager: log tag, AOT trigger count, scan interval, free-space limit and
 * the language folder names that mark resource DLLs. AOTTriggerCount, unlike the rest, is not
 * readonly. Each language entry is wrapped in slashes, so Utils.IsResXFile matches a whole path
 * segment such as "/en-US/" and not a name that merely contains "en-US".
 */
using System.Collections.Generic;

namespace HybridAOTManager
{
    class ComData
    {
        // Tv AOT Trigger Count
        internal static int AOTTriggerCount = 16;

        // Log Tag
        internal static readonly string LogTag = "HybridAOTManager";

        internal static readonly string HybridAOTDataPath = "/opt/usr/home/owner/share/dotnet/HybridAOT/";
        /// <summary>
        /// Milliseconds, so 3 * 1000 is three seconds.
        /// </summary>
        internal static readonly int MonitorInterval = 3 * 1000;                      // Provide Interval of scanning fd
        /// <summary>
        /// In KB to match Utils.GetAvailableSpaceforPath: 100 × 1024 = 102400 KB, which is 100 MB.
        /// </summary>
        internal static readonly long MinimumFlashSize = 100L * 1024;             // Minimum memory unit (KB) : 100MB

        // Available LocCodes
        internal static readonly List<string> LanguageDirs = new List<string> { "/af-ZA/", "/am-ET/", "/ar-AE/", "/as-IN/", "/az/", "/bg-BG/", "/bh-IN/", "/bn-IN/", "/bs/", "/ckb-IQ/", "/cs-CZ/", "/da-DK/", "/de-DE/", "/el-GR/", "/en-AU/", "/en-GB/", "/en-US/", "/es-ES/", "/es-MX/", "/et-EE/", "/fa-IR/", "/fi-FI/", "/fr-CA/", "/fr-FR/", "/gu-IN/", "/ha/", "/ha-Latn-NG/", "/hi-IN/", "/hr-HR/", "/hu-HU/", "/hy-AM/", "/id-ID/", "/ig-NG/", "/it-IT/", "/ja-JP/", "/ka-GE/", "/kk/", "/kk-KZ/", "/km-KH/", "/kn-IN/", "/ko-KR/", "/ks/", "/ks-IN/", "/ku/", "/lt-LT/", "/lv-LV/", "/mai-IN/", "/mi-NZ/", "/mk-MK/", "/ml-IN/", "/mni-IN/", "/mn-MN/", "/mr-IN/", "/ms-MY/", "/my-MM/", "/ne-NP/", "/nl-NL/", "/nn-NO/", "/or-IN/", "/pa/", "/pl-PL/", "/pt-BR/", "/pt-PT/", "/ro-RO/", "/ru-RU/", "/sa-IN/", "/sd-IN/", "/sk-SK/", "/sl-SI/", "/sq-AL/", "/sr/", "/sv-SE/", "/sw-KE/", "/ta-IN/", "/te-IN/", "/th-TH/", "/tr-TR/", "/tu-IN/", "/uk-UA/", "/ur-PK/", "/uz-Cyrl-UZ/", "/vi-VN/", "/xh-ZA/", "/yo-NG/", "/zh-CN/", "/zh-HK/", "/zh-TW/", "/zu-ZA/", "/sat-IN/", "/he-IL/", "/kok-IN/", "/ms/" };
    }
}
