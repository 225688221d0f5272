/*
 * Converts a Tizen locale string into a .NET culture name; CWPopup uses the result to set the text
 * resource culture. It strips any encoding suffix, rewrites a few special codes and finally turns
 * underscores into hyphens.
 */
using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentsBrowser.ContentsBrowserWidget
{
    public class CommonFunctions
    {
        public static readonly CommonFunctions Instance = new CommonFunctions();
        public string TizenToDotnetLocale(string locale)
        {
            // Drops everything from the first '.', so "en_US.UTF-8" becomes "en_US" and finally
            // "en-US". A null locale throws here.
            if (locale.Contains("."))
            {
                locale = locale.Substring(0, locale.IndexOf('.'));
            }
            // Codes that would not map by underscore replacement alone are rewritten, for example
            // "ckb_I" becomes "ckb_IQ" and then "ckb-IQ".
            switch (locale)
            {
                case ("az_AZ"):
                    locale = "az-Cyrl-AZ";
                    break;
                case ("bs_BA"):
                    locale = "bs";
                    break;
                case ("ckb_I"):
                    locale = "ckb_IQ";
                    break;
                case ("kok_I"):
                    locale = "kok_IN";
                    break;
                case ("sr_RS"):
                    locale = "sr";
                    break;
                case ("uz_UZ"):
                // Both the plain and the "@cyrillic" Uzbek forms map to the Cyrillic culture.
                case("uz_UZ@cyrillic"):
                    locale = "uz-Cyrl-UZ";
                    break;
                case ("pa_PK"):
                    locale = "pa-IN";
                    break;
                case ("ha_NG"):
                    locale = "ha-Latn-NG";
                    break;
                case ("ku_TR"):
                    locale = "ku";
                    break;
            }
            return locale.Replace('_', '-');
        }
    }
}
