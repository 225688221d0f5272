/*
 * Carries one account's ID, an index string and a high-security flag as one object; the
 * constructor sets all three and each can be changed afterwards.
 */
using System;

namespace CSAccount.Common_Util
{
    public class EditProfileInfo
    {
        public string AccountId { get; set; }

        public string Index { get; set; }

        public bool IsHighSecurity { get; set; }

        public EditProfileInfo(string id, string index, bool isHigh)
        {
            AccountId = id;
            Index = index;
            IsHighSecurity = isHigh;
        }
    }
}
