/*
 * Holds the fixed data for one entry in the account list: account id, icon URL, checked and
 * customized flags, a preset string and an untyped extra object. All of these are set once by a
 * constructor and exposed through get-only properties, while the click and focus handlers can be
 * attached later.
 */
using CSAccount.Common_Util;

namespace CSAccount.AccountList
{
    public class AccountListItemData
    {
        /// <summary>
        /// The field name is spelled this way here and is read through AccountId.
        /// </summary>
        private readonly string accoundId = string.Empty;

        private readonly string iconUrl = string.Empty;

        private readonly bool isChecked;

        private readonly bool isCustomized;

        private readonly object extendInfo;

        private readonly string preset = string.Empty;

        public AccountListItemData(string id, string url, bool icheck, string preset, bool iscustomized = false, object info = null)
        {
            accoundId = id;
            iconUrl = url;
            isChecked = icheck;
            extendInfo = info;
            isCustomized = iscustomized;
            this.preset = preset;
        }

        /// <summary>
        /// This overload leaves AccountId as an empty string and IsCustomized false, which suits
        /// entries that do not stand for an account.
        /// </summary>
        public AccountListItemData(string url, bool icheck, string preset, object info = null)
        {
            iconUrl = url;
            isChecked = icheck;
            extendInfo = info;
            this.preset = preset;
        }

        public string Preset
        {
            get { return preset; }
        }

        public object ExtendInfo
        {
            get { return extendInfo; }
        }

        public string AccountId
        {
            get { return accoundId; }
        }

        public string IconUrl
        {
            get { return iconUrl; }
        }

        public bool IsChecked
        {
            get { return isChecked; }
        }

        public bool IsCustomized
        {
            get { return isCustomized; }
        }

        /// <summary>
        /// ClickAction and FocusAction are the only settable members, so handlers can be attached
        /// after the item is built.
        /// </summary>
        public ActionHandler.ClickHandler ClickAction { set; get; }

        public ActionHandler.FocusHandler FocusAction { set; get; }
    }
}
