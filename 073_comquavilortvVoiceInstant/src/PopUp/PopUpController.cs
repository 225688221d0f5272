/*
 * Keeps one shared registry of open popups and is the single place that creates them from a string
 * ID. ShowPopup sets the text locale, builds the popup class that matches the ID, shows it and
 * appends it to PopupList. Popup button handlers then call back into Instance to destroy
 * themselves or to open the next popup. IsExistingPopup, DestroyPopup and DestroyAllPopup match
 * entries by PopupID alone, so the ID a popup was created with is also the key used to close it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI.BaseComponents;
using com.quavilor.tv.VoiceInstant.Control;
using com.quavilor.tv.VoiceInstant.Onboarding;
using com.quavilor.tv.VoiceInstant.Common;

namespace com.quavilor.tv.VoiceInstant.PopUp
{
    public class PopUpController
    {
        /// <summary>
        /// Popups in the order they were shown; an entry is added only after its Show() returns,
        /// and is removed by ID in DestroyPopup or all at once in DestroyAllPopup.
        /// </summary>
        protected List<PopupBase> PopupList = new List<PopupBase>();
        /// <summary>
        /// Created once by the static initializer; with the private constructor, Instance always
        /// returns this same object.
        /// </summary>
        private static readonly PopUpController _popUpController = new PopUpController();
        private PopUpController()
        {
        }
        public static PopUpController Instance
        {
            get
            {
                return _popUpController;
            }
        }
        /// <summary>
        /// Shows the popup for popupID unless one with that ID is already open. An unknown ID
        /// builds and adds nothing, but the locale switch below has still run and the list is still
        /// logged.
        /// </summary>
        public void ShowPopup(string popupID, bool bDisplayingOSDLanguage = true)
        {
            VoiceInstantLogger.Info("popupID :" + popupID);

            if (IsExistingPopup(popupID) == true)
            {
                VoiceInstantLogger.Info("The same popup already exists :" + popupID);
                return;
            }

            bool bOSDLanguage = bDisplayingOSDLanguage;

            // Checked in order: when IsChinaAIMode() is true or the ID is one of these two, the
            // OSD locale is set but false is passed to the popup. Otherwise a failed first-use
            // check or a caller's false selects the voice-control locale. Only the remaining case
            // sets the OSD locale and passes true. For example, ShowPopup("VoiceOff") with the
            // first-use check true and the default argument ends in the third branch with
            // bOSDLanguage true.
            if (FMSInfoControl.IsChinaAIMode() == true || "NetworkConnectConfirm" == popupID || "SetUpLaterPopupForPassThru" == popupID)
            {
                CommonFunc.SetLocalInfoByOSDLang();
                bOSDLanguage = false;
            }
            else if (VConfKeyControl.IsVABixbyFirstUse() == false || bDisplayingOSDLanguage == false)
            {
                CommonFunc.SetLocalInfoByVCLang();
                bOSDLanguage = false;
            }
            else
            {
                CommonFunc.SetLocalInfoByOSDLang();
                bOSDLanguage = true;
            }

            PopupBase popup = null;

            // Each ID maps to one popup class, and that class receives the same ID, which later
            // calls use to find and close it.
            switch (popupID)
            {
                case "SetUpLaterPopupForPassThru":
                    popup = new PassThruSetUpLaterPopup(popupID);
                    break;
                case "WakeUpWordPopupForPassThru":
                    popup = new PassThruWakeUpWordPopup(popupID);
                    break;
                case "SkipBixbySetup":
                    popup = new SkipBixbySetupPopup(popupID);
                    break;
                case "VoiceOff":
                    popup = new VoiceOffPopup(popupID);
                    break;
                case "VoiceAssistantSetupVANone":
                    popup = new VoiceAssistantSetupVANone(popupID);
                    break;
                case "VoiceAssistantSetupBixbyOnboarding":
                    popup = new VoiceAssistantSetupBixbyOnboarding(popupID);
                    break;
                case "VoiceAssistantSetupFailConnectServer":
                    popup = new VoiceAssistantSetupFailConnectServer(popupID);
                    break;
                case "ServerConnectError":
                    popup = new ServerConnectError(popupID);
                    break;
                case "TermsAgreement":
                    popup = new PopupTermsAgreement(popupID);
                    break;
                case "PerAccountStoreCountryDiffNoti":
                    popup = new PerAccountStoreCountryDiffNoti(popupID);
                    break;
                case "NetworkConnectConfirm":
                    popup = new NetworkConnectConfirm(popupID);
                    break;
                case "TermsPageInfo":
                    popup = new TermsPageInfo(popupID);
                    break;
                case "PerAccountBixbyTerms":
                    popup = new PerAccountBixbyTerms(popupID);
                    break;
                case "AccountLogIn":
                    popup = new AccountLogIn(popupID);
                    break;
                case "BixbyNeedToLinkConfirm":
                    popup = new BixbyNeedToLinkConfirm(popupID);
                    break;
                case "CurrentUserBlocked":
                    popup = new CurrentUserBlocked(popupID);
                    break;
                case "PerAccountBixbyDeleteDone":
                    popup = new PerAccountBixbyDeleteDone(popupID);
                    break;
                case "PerAccountBixbyDeleteIng":
                    // The flag is set before the popup is constructed, so it is already true while
                    // the popup's Init runs; nothing in these files clears it.
                    ProgramControl.BixbyAccountDeleteIng = true;
                    popup = new PerAccountBixbyDeleteIng(popupID);
                    break;
                case "PerAccountVoiceSetup":
                    popup = new PerAccountVoiceSetup(popupID);
                    break;
                case "TermsConditionsConfirm":
                    popup = new TermsConditionsConfirm(popupID);
                    break;
                case "VINotAvailable":
                    popup = new VINotAvailable(popupID);
                    break;
                default:
                    break;
            }

            // The language flag is handed over before Show is called, and the popup joins the list
            // only after Show returns.
            if (popup != null)
            {
                popup.SetIsOsdLanguage(bOSDLanguage);
                popup.Show();
                PopupList.Add(popup);
            }

            VoiceInstantLogger.Info("PopupList.Count:" + PopupList.Count);
            for (int i = 0; i < PopupList.Count; i++)
            {
                PopupBase item = PopupList[i];
                VoiceInstantLogger.Info("popupID :" + item.PopupID);
            }
        }

        /// <summary>
        /// Opens a terms-detail popup with the given title and URL, always under the voice-control
        /// locale with false passed. Unlike ShowPopup it does not check for an existing ID, so two
        /// calls add two entries with the same ID.
        /// </summary>
        public void ShowTermsDetailPopup(string popupID, string strTitle, string strUrl)
        {
            CommonFunc.SetLocalInfoByVCLang();

            PopupBase popup = new PopupTermsDetail(popupID, strTitle, strUrl);

            if (popup != null)
            {
                popup.SetIsOsdLanguage(false);
                popup.Show();
                PopupList.Add(popup);
            }

            VoiceInstantLogger.Info("PopupList.Count:" + PopupList.Count);
            for (int i = 0; i < PopupList.Count; i++)
            {
                PopupBase item = PopupList[i];
                VoiceInstantLogger.Info("popupID :" + item.PopupID);
            }
        }

        /// <summary>
        /// Linear scan that returns true on the first ID match. A null entry yields a null ID
        /// through the null-conditional, so with a null popupID a null entry counts as a match.
        /// </summary>
        public bool IsExistingPopup(string popupID)
        {
            VoiceInstantLogger.Info("PopupID :" + popupID);

            for (int i = 0; i < PopupList.Count; i++)
            {
                PopupBase item = PopupList[i];
                if (item?.PopupID ==  popupID)
                {
                    VoiceInstantLogger.Info("The same PopID already exists :" + item?.PopupID);
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Removes and destroys every entry whose ID equals popupID; with no match the list is left
        /// unchanged. Each entry leaves the list before its Destroy runs.
        /// </summary>
        public void DestroyPopup(string popupID)
        {
            VoiceInstantLogger.Info("PopupID :" + popupID);
            VoiceInstantLogger.Info("before DestroyPopup PopupList.Count:" + PopupList.Count);

            // After a removal the index steps back, so the element that slides into slot i is
            // still checked and every entry sharing the ID goes, including stacked detail popups.
            for (int i = 0; i < PopupList.Count; i++)
            {
                PopupBase item = PopupList[i];
                if (item?.PopupID == popupID)
                {
                    PopupList?.Remove(item);
                    i--;
                    item?.Destroy();
                    item = null;
                }
            }

            VoiceInstantLogger.Info("after DestroyPopup PopupList.Count:" + PopupList.Count);
        }

        /// <summary>
        /// Destroys every entry while the list stays intact, then clears it once at the end, so
        /// indices do not shift during the loop; null entries are skipped by the null-conditional
        /// call.
        /// </summary>
        public void DestroyAllPopup()
        {
            VoiceInstantLogger.Info("before DestroyPopup PopupList.Count:" + PopupList.Count);

            for (int i = 0; i < PopupList.Count; i++)
            {
                PopupBase item = PopupList[i];
                VoiceInstantLogger.Info("PopupID :" + item?.PopupID);
                item?.Destroy();
                item = null;
            }
            PopupList.Clear();
            VoiceInstantLogger.Info("after DestroyPopup PopupList.Count:" + PopupList.Count);
        }

        /// <summary>
        /// True when no popup is registered, including right after DestroyAllPopup.
        /// </summary>
        public bool IsPopupListEmpty()
        {
            return PopupList.Count == 0;
        }
    }
}
