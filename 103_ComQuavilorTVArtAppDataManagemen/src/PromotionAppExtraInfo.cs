/*
 * Holds one list of string key-value parameters, plus an error type, an error app id and a
 * separate error parameter list. The constructor creates neither list, so both start as null and
 * must be assigned before use. As lists of pairs, they allow duplicate keys, unlike a dictionary.
 */
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class PromotionAppExtraInfo
    {
        public PromotionAppExtraInfo()
        {

        }

        //  inApp Param
        public List<KeyValuePair<string, string>> Param { get; set; }

        // error Info
        public string ErrorType { get; set; }

        public string ErrorAppid { get; set; }

        public List<KeyValuePair<string, string>> ErrorParam { get; set; }

    }
}
