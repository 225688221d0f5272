/*
 * Supplies list titles and first-item focus decisions for the PC-on-screen lists, both driven by
 * static state in ResourcePConScreen. GetListTitle turns a list instance id into a localized
 * title, choosing between variants by work mode or by the latest communication item count.
 * SetFirstVoiceGuide consumes one-shot flags set for page creation and for resume, and sets
 * CurrentState.FirstFocus when the first list item should take focus. Each branch clears the flag
 * it acts on, so a given create or resume is handled once.
 */
namespace Tizen.Tv.App.CoBA.Components
{
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Core;
    using System;
    using Tizen.TV.Service.ViewPlugin.Page;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Tizen.Tv.App.CoBA.Components.PConScreen;
    using Tizen.TV.Broadcast;

    public class ResourceUtil
    {
        public static string GetListTitle(string instanceID)
        {
            // Unknown ids fall through with this empty title, as does "device" in work mode, which
            // has no title there.
            string title = "";
            switch (instanceID)
            {
                case "device":
                    if (!ResourcePConScreen.workMode)
                    {
                        title = Text.PConScreen.Resources.TV_SID_PCONTV_CBAUG_AVAILABLE_DEVICE;
                    }
                    break;
                case "service":
                    if (!ResourcePConScreen.workMode)
                    {
                        title = Text.PConScreen.Resources.TV_SID_PCONTV_CBAUG_HOW_TO_CONNECT_DEVICE;
                    }
                    else
                    {
                        title = Text.PConScreen.Resources.TV_SID_SMNT_CCNOV_DISCOVER_HOW_TO_USE;
                    }
                    break;
                case "howtouse":
                    title = Text.PConScreen.Resources.TV_SID_SMNT_CCNOV_CONNECTION_GUIDE;
                    break;
                case "web":
                    if (!ResourcePConScreen.workMode)
                    {
                        title = Text.PConScreen.Resources.COM_SID_REMOTE_CBJAN_WEB_SERVICE;
                    }
                    else
                    {
                        title = Text.PConScreen.Resources.TV_SID_SMNT_CCNOV_BOOKMARKS;
                    }
                    break;
                case "video":
                    title = Text.PConScreen.Resources.COM_SID_SIGNAGE_WORKSAPCE_CCJAN_VIDEO_CONFERENCE;
                    break;
                case "communication":
                    // Exactly one latest item picks the shorter work title; zero or several items
                    // pick the communication title.
                    if (CommunicationDataManager.GetItemCountLatest() == 1)
                    {
                        title = Text.PConScreen.Resources.COM_SID_SMNT_CDJAN_WORK_LEN20;
                    }
                    else
                    {
                        title = Text.PConScreen.Resources.TV_SID_SMNT_CCNOV_WORK_COMMUNICATION;
                    }
                    break;
                case "personal":
                    title = Text.PConScreen.Resources.TV_SID_SMNT_CCNOV_PERSONAL_CARE;
                    break;
            }

            return title;
        }

        public static void SetFirstVoiceGuide(int itemCount, bool lastVisible, bool isDeviceItem = false)
        {
            FSLogger.Info(string.Format("ResourcePConScreen.isFirstVoiceGuideForCreate = {0}", ResourcePConScreen.isFirstVoiceGuideForCreate));
            FSLogger.Info(string.Format("ResourcePConScreen.isFirstVoiceGuideWithDeviceForResume = {0}", ResourcePConScreen.isFirstVoiceGuideWithDeviceForResume));

            // The create flag wins over the resume flag: both are cleared here, so a resume
            // pending at creation is dropped and the recorded first item is reset.
            if (ResourcePConScreen.isFirstVoiceGuideForCreate)
            {
                ResourcePConScreen.isFirstVoiceGuideWithDeviceForResume = false;
                ResourcePConScreen.isFirstVoiceGuideForCreate = false;
                ResourcePConScreen.FirstVoiceGuideItem = "";
                {
                    // Focus is set only when the list has items; an empty list leaves FirstFocus
                    // as it was.
                    if (itemCount > 0)
                    {
                        FSLogger.Debug("CurrentState.FirstFocus = true !!");
                        CurrentState.FirstFocus = true; // First Item Focus
                    }
                }
            }
            else if (ResourcePConScreen.isFirstVoiceGuideWithDeviceForResume)
            {
                FSLogger.Info(string.Format("itemCount = {0}, lastVisible = {1}, isDeviceItem = {2}", itemCount, lastVisible, isDeviceItem));
                FSLogger.Info("ResourcePConScreen.FirstVoiceGuideItem = " + ResourcePConScreen.FirstVoiceGuideItem + " !!");
                FSLogger.Info("(AppControlUtil.FirstDevice = " + AppControlUtil.FirstDevice + " !!");

                ResourcePConScreen.isFirstVoiceGuideWithDeviceForResume = false;
                {
                    // Focus moves when the item count and lastVisible disagree, for example 3
                    // items with lastVisible false, or 0 items with lastVisible true; 3 items with
                    // lastVisible true falls to the check below.
                    if ((itemCount > 0 && !lastVisible) || (itemCount == 0 && lastVisible))
                    {
                        FSLogger.Debug("CurrentState.FirstFocus = true !! >> change visibility of device list");
                        CurrentState.FirstFocus = true; // First Item Focus
                    }
                    else
                    {
                        // Otherwise focus moves only for a device list whose recorded first item
                        // is set and differs from AppControlUtil.FirstDevice.
                        if (!string.IsNullOrEmpty(ResourcePConScreen.FirstVoiceGuideItem) && isDeviceItem && !ResourcePConScreen.FirstVoiceGuideItem.Equals(AppControlUtil.FirstDevice))
                        {
                            FSLogger.Debug("CurrentState.FirstFocus = true !!  >> changed first item !!");
                            CurrentState.FirstFocus = true; // First Item Focus
                        }
                    }
                }

                // Clearing the recorded item here keeps an old value from being compared on a
                // later resume.
                ResourcePConScreen.FirstVoiceGuideItem = "";
            }
        }
    }
}
