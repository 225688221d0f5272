/*
 * Watches key-down events for five fixed five-key sequences and opens a diagnostic popup for
 * whichever one is entered. Init fills the sequence list and subscribes KeyEvent to the magic-key
 * event on EventMediator. Each string key then goes through AddKey into a sliding buffer of the
 * last five keys. CheckMagicKey compares that buffer with each sequence in order, and on a match
 * it runs ExcuteMagicKey with the sequence's index and empties the buffer. The popups show
 * versions or enforce-login settings, create or delete the enforce-login file, or delete CMS
 * consent history.
 */
using System;
using System.Collections.Generic;
using CSAccount.Common_Util.Widget;
using Tizen.Applications;
using Tizen.TV.Service.Cms;
namespace CSAccount.Common_Util
{
    public class CSAccountMagicKey
    {

        /// <summary>
        /// Each inner list is one sequence, and its position is the index ExcuteMagicKey switches
        /// on, so reordering the Add calls changes which popup a sequence opens.
        /// </summary>
        private List<List<string>> magicKeyList = new List<List<string>>();
        /// <summary>
        /// Holds at most five recent keys, oldest first.
        /// </summary>
        private List<string> buffer = new List<string>();
        /// <summary>
        /// Created eagerly; the constructor is private, so Instance is the only way to reach it.
        /// </summary>
        static CSAccountMagicKey instance = new CSAccountMagicKey();

        private CSAccountMagicKey()
        {

        }

        public static CSAccountMagicKey Instance => instance;

        /// <summary>
        /// Must run before anything can match, because the sequence list starts empty and the event
        /// handler is subscribed only here.
        /// </summary>
        public void Init()
        {
            List<string> list1 = new List<string>() { "0", "0", "1", "1", "4" };
            List<string> list2 = new List<string>() { "2", "2", "6", "7", "7" };
            List<string> list3 = new List<string>() { "2", "2", "7", "8", "8" };

            List<string> list4 = new List<string>() { "0", "0", "5", "1", "3" };
            List<string> list5 = new List<string>() { "0", "0", "1", "2", "3" };

            magicKeyList.Add(list1);
            magicKeyList.Add(list2);
            magicKeyList.Add(list3);
            magicKeyList.Add(list4);
            magicKeyList.Add(list5);

            EventMediator.On(SSOEvent.EVENT_KEY_DOWN_MAGIC_KEY, KeyEvent);
        }

        /// <summary>
        /// Payloads that are not strings are ignored.
        /// </summary>
        private void KeyEvent(object obj)
        {
            if(obj is string key)
            {
                AddKey(key);
            }
        }

        /// <summary>
        /// Example: after keys 9,0,0,1,1 the buffer is full, and pressing 4 drops the 9 and leaves
        /// 0,0,1,1,4, which matches index 0. Fewer than five keys never match, since every sequence
        /// has five entries and MatchedKey requires equal counts.
        /// </summary>
        public void AddKey(string key)
        {
            SSOLogger.Info(key);
            if (buffer != null)
            {
                if (buffer.Count == 5)
                {
                    buffer.RemoveAt(0);
                }

                buffer.Add(key);

                if (CheckMagicKey())
                {
                    // Clearing after a hit means the next sequence needs five fresh keys, so the
                    // trailing keys of one match cannot start another.
                    ClearBuffer();
                }
            }
        }

        private void ClearBuffer()
        {
            if (buffer != null)
            {
                buffer.Clear();
            }
        }

        /// <summary>
        /// Compares strings ordinally, element by element; the length check runs before the loop,
        /// so indexing dest stays in range.
        /// </summary>
        private bool MatchedKey(List<string> source, List<string> dest)
        {
            if (source.Count != dest.Count)
            {
                return false;
            }

            for (int i = 0; i < source.Count; i++)
            {
                if (dest[i] != source[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns on the first matching index; the five sequences are distinct, so at most one can
        /// match anyway.
        /// </summary>
        private bool CheckMagicKey()
        {
            for (int i = 0; i < magicKeyList.Count; i++)
            {
                if (MatchedKey(magicKeyList[i], buffer))
                {
                    ExcuteMagicKey(i);
                    return true;
                }
            }

            return false;
        }

        private void ExcuteMagicKey(int index)
        {
            SSOLogger.Info("");
            switch (index)
            {
                case 0:
                    DisplayCSAccountVerion();
                    break;
                case 1:
                    DisplayCSAccountEnforceLoginPopup();
                    break;
                // Indexes 1 and 2 are two different sequences that open the same enforce-login
                // popup; any index outside 0 to 4 does nothing.
                case 2:
                    DisplayCSAccountEnforceLoginPopup();
                    break;
                case 3:
                    DisplayCSAccountCmsDeleteConsentPopup();
                    break;
                case 4:
                    DisplayCSAccountCmsDeleteConsentPNPopup();
                    break;
            }
        }

        /// <summary>
        /// Any type other than Create is labelled Delete File in the toast. Success and failure use
        /// different toast identifiers, and the failure toast carries the exception message instead
        /// of letting the exception escape the popup callback.
        /// </summary>
        static void EnforceLoginFileHandler(EnforceLoginFileOperationType type)
        {
            string title = type == EnforceLoginFileOperationType.Create ? "Create File" : "Delete File";
            try
            {
                DeviceInfo.EnforceLoginFileOperation(type);
                SSOToastPopup popup = new SSOToastPopup("P_PopupToast_01");
                string szMsg = $"{title} Succeed";
                popup.ShowPopup(szMsg);
            }
            catch (Exception ex)
            {
                SSOToastPopup popup = new SSOToastPopup("P_PopupToast_03");
                string szMsg = $"{title} Failed : {ex.Message}";
                popup.ShowPopup(szMsg);
            }
        }

        private static void DisplayCSAccountEnforceLoginPopup()
        {
            SSOLogger.Start("");
            // The message lists the feature flag, the two settings keys and whether the
            // enforce-login file exists, one per line; the values are read once, when the popup is
            // built.
            string title = $"com.quavilor/featureconf/account.signin_mandatory : {DeviceInfo.ForceLoginFmsSupport}\n";
            title += $"db/comss/enforcelogin : {DeviceInfo.EnforceLoginVconf}\n";
            title += $"db/sso/disable_enforcelogin : {DeviceInfo.DisableLoginVconf}\n";
            title += $"{DeviceInfo.ENFORCE_LOGIN_FILE} : {(DeviceInfo.EnforceFileExit ? "Existed" : "Non Existed")}\n";

            PopupView popupInfo = new PopupView();
            popupInfo.TitleText = "EnforceLogin Config";
            popupInfo.MessageText = title;
            popupInfo.ButtonText = new string[] { "CreateFile", "DeleteFile" };
            popupInfo.NeedAutoHide = false;
            popupInfo.NeedResumeWhenPopupClose = true;
            // Button 1 creates the file and button 2 deletes it; any other close does nothing.
            popupInfo.PopupBackEvent = (popType, data) =>
            {
                if (PopupBack.IsButton1Click(popType))
                {
                    EnforceLoginFileHandler(EnforceLoginFileOperationType.Create);
                }
                else if (PopupBack.IsButton2Click(popType))
                {
                    EnforceLoginFileHandler(EnforceLoginFileOperationType.Delete);
                }
            };
            popupInfo.CreatePopup();
        }

        private static void DisplayCSAccountCmsDeleteConsentPopup()
        {
            SSOLogger.Start("");
            string title = $"Cms consent delete popup";

            PopupView popupInfo = new PopupView();
            popupInfo.TitleText = title;
            popupInfo.MessageText = "do you really delete consent history?";
            popupInfo.ButtonText = new string[] { "yes" };
            popupInfo.NeedAutoHide = false;
            popupInfo.NeedResumeWhenPopupClose = true;
            // Only the yes button acts. The CMS response is only logged, so a successful delete
            // shows no toast, while an exception shows a failure toast.
            popupInfo.PopupBackEvent = (popType, data) =>
            {
                if (PopupBack.IsButton1Click(popType))
                {
                    try
                    {
                        string ret;
                        new Cms().DeleteConsent(out ret);
                        SSOLogger.Info($"deleteconsent rsp is : {ret}");
                    }
                    catch (Exception ex)
                    {
                        SSOToastPopup popup = new SSOToastPopup("P_PopupToast_03");
                        string szMsg = $"DeleteConsent Failed : {ex.Message}";
                        popup.ShowPopup(szMsg);
                    }
                }
            };
            popupInfo.CreatePopup();
        }

        private static void DisplayCSAccountCmsDeleteConsentPNPopup()
        {
            SSOLogger.Start("");
            string title = $"Cms consent delete PN popup";

            PopupView popupInfo = new PopupView();
            popupInfo.TitleText = title;
            popupInfo.MessageText = "do you really delete consent [PN] history?";
            popupInfo.ButtonText = new string[] { "yes" };
            popupInfo.NeedAutoHide = false;
            popupInfo.NeedResumeWhenPopupClose = true;
            // Same flow as the consent delete popup, but it calls DeleteConsentPN and names that
            // call in the failure toast.
            popupInfo.PopupBackEvent = (popType, data) =>
            {
                if (PopupBack.IsButton1Click(popType))
                {
                    try
                    {
                        string ret;
                        new Cms().DeleteConsentPN(out ret);
                        SSOLogger.Info($"deleteconsent rsp is : {ret}");
                    }
                    catch (Exception ex)
                    {
                        SSOToastPopup popup = new SSOToastPopup("P_PopupToast_03");
                        string szMsg = $"DeleteConsentPN Failed : {ex.Message}";
                        popup.ShowPopup(szMsg);
                    }
                }
            };
            popupInfo.CreatePopup();
        }
        /// <summary>
        /// Shows the installed package versions of the account app and the CMS service, plus the
        /// Cms API version; a version that cannot be read shows as an empty string.
        /// </summary>
        private void DisplayCSAccountVerion()
        {
            SSOLogger.Start("");
            string CSAccount = "com.quavilor.tv.CSAccount";
            string csVersion = GetAPPVersion(CSAccount);

            string CMSService = "com.quavilor.tv.cms-service";
            string cmsVersion = GetAPPVersion(CMSService);

            string apiver = Tizen.TV.Service.Cms.ApiVersion.ToString();


            string title = CSAccount + ":" + csVersion + "\n";
            title += CMSService + ":" + cmsVersion + "\n";
            title += apiver + "\n";
            PopupView popupInfo = new PopupView();
            popupInfo.TitleText = "Version";
            popupInfo.MessageText = title;
            popupInfo.ButtonText = new string[] { "OK" };
            popupInfo.CreatePopup();
        }

        /// <summary>
        /// Resolves the app id to its package and returns that package's version. Only errors from
        /// the package lookup are caught, logged and turned into ""; the ApplicationInfo
        /// constructor runs outside the try, so a failure there reaches the caller.
        /// </summary>
        private string GetAPPVersion(string appID)
        {
            string version = "";
            ApplicationInfo appinfo = new ApplicationInfo(appID);
            if (appinfo != null)
            {
                try
                {
                    Package package = PackageManager.GetPackage(appinfo.PackageId);
                    if (package != null)
                    {
                        version = package.Version;
                    }
                }
                catch (Exception e)
                {
                    SSOLogger.Err("ex.message = " + e.Message);
                }
            }
            // Runs after the try/catch, so appinfo is disposed on both the success path and the
            // caught-error path.
            appinfo?.Dispose();
            return version;
        }
    }
}
