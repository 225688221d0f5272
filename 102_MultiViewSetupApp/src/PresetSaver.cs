/*
 * Manages saved multi-view presets through the SaveDataManager singleton. Initailize starts a
 * background load of the saved list, and IsMaxSavedDataReached waits for that load or repeats it
 * on the calling thread. When source selection finishes, the current layout and per-screen items
 * become an MMOSaveData record that is compared with the saved ones. A match opens a popup whose
 * answer either restarts the composition or launches the multi view; otherwise the page advances.
 * The name the user types is checked for emptiness and uniqueness before RequestSave writes the
 * record, and events report name availability, save results and list reloads.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.Service.CoBA.Common;
using static MultiViewSetupApp.UI.AppSourceSelectPage.AppSourceSelectPageContext;
using static MultiViewSetupApp.MMOConfig;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.Common;
using MultiViewSetupApp.UI.AppSourceSelectPage;
using MultiViewSetupApp.Controls;
using MultiViewSetupApp.Utils;
using Tizen.Tv.App.MultiViewSetupApp.Text.TextResources;

namespace MultiViewSetupApp
{
    internal class PresetSaver : Singleton<PresetSaver>
    {
        public delegate void SaveAvailableEvent(bool available);
        public delegate void SaveSuccessEvent(bool success);
        public delegate void SavedListUpdatedEvent();
        /// <summary>
        /// These events start with empty handlers, so raising them with no subscriber does not
        /// throw.
        /// </summary>
        public event SaveSuccessEvent OnSaveSuccess = (success) => { };
        public event SavedListUpdatedEvent SaveListUpdated = () => { };
        public event SaveAvailableEvent OnAvailableSaveDataName = (available) => { };
        private SaveDataManager sdm = Singleton<SaveDataManager>.GetInstance();
        /// <summary>
        /// The preset name being edited. UpdateSavedDataList resets it to the first unused default
        /// name, which discards any typed text.
        /// </summary>
        private string saveDataName;
        /// <summary>
        /// Kept so UpdateSaveDataName can tell whether the user changed the suggested name.
        /// </summary>
        private string defaultName;
        private List<MMOSaveData> savedDataList = new List<MMOSaveData>();
        private Task asyncTask;
        /// <summary>
        /// Set only after the manager is initialized and the list is read, so a throw in either
        /// step leaves it false.
        /// </summary>
        private bool isSavedDataListLoadDone = false;
        /// <summary>
        /// Milliseconds passed to Task.Wait.
        /// </summary>
        private const int LOAD_SAVED_DATA_LIST_ASYNC_TIMEOUT = 5000;
        /// <summary>
        /// Non-null only while the duplicate prompt is open. OnCompleted clears it, and Terminate
        /// disposes any popup still open.
        /// </summary>
        private DuplicatedItemPopup duplicatedItemPopup;

        public PresetSaver()
        {

        }

        public void Initailize()
        {
            FSLogger.Error("Initailize()");
            // Loading runs on a background task so this returns at once. The subscriptions that
            // follow are undone in reverse order by Terminate.
            LoadSavedDataListAsync();
            sdm.OnFileChanged += OnFileChanged;
            Singleton<AppSourceSelectPageContext>.GetInstance().OnSelectFinished += OnSelectFinished;
        }

        public void Terminate()
        {
            FSLogger.Error("Terminate()");
            Singleton<AppSourceSelectPageContext>.GetInstance().OnSelectFinished -= OnSelectFinished;
            sdm.OnFileChanged -= OnFileChanged;
            sdm.Terminate();
            if (duplicatedItemPopup != null)
            {
                duplicatedItemPopup.OnCompleted -= OnCompleted;
                duplicatedItemPopup.Dispose();
            }
        }

        private void LoadSavedDataListAsync()
        {
            // The task is created and started in two steps, so asyncTask is assigned before
            // anything waits on it. Exceptions are logged inside the task, so a failed load still
            // completes the task successfully and leaves isSavedDataListLoadDone false.
            asyncTask = new Task(() =>
            {
                try
                {
                    LoadSavedDataList();
                }
                catch (Exception e)
                {
                    FSLogger.Error(e.Message);
                }
            });
            asyncTask.Start();
        }

        private void LoadSavedDataList()
        {
            FSLogger.Error("LoadSavedDataList");
            // The manager must be initialized before UpdateSavedDataList reads its list.
            sdm.Initialize("/opt/usr/home/owner/apps_rw/com.quavilor.tv.multiscreen/shared/trusted/", true);
            UpdateSavedDataList();
            isSavedDataListLoadDone = true;
        }

        private void WaitUntilLoadingIsCompleted()
        {
            using (var t = new CheckTime("Wait for loading saved data list"))
            {
                try
                {
                    // After 5000 ms Wait returns false without throwing. A faulted task throws an
                    // AggregateException, which is only logged, and the state check below decides
                    // whether to reload.
                    asyncTask.Wait(LOAD_SAVED_DATA_LIST_ASYNC_TIMEOUT);
                }
                catch (Exception e)
                {
                    FSLogger.Error("Error: " + e.Message);
                }

                // A timed-out or faulted task, or a load that did not finish, leads to a synchronous reload on the calling thread,
                // which can run alongside a still-running task.
                if (asyncTask.IsCompletedSuccessfully == false || isSavedDataListLoadDone == false)
                {
                    FSLogger.Error("Loading saved data list async task is incompleted. Retry to load saved data list.");
                    LoadSavedDataList();
                }
            }
        }

        private void UpdateSavedDataList()
        {
            FSLogger.Error("UpdateSavedDataList()");
            // Both the proposed name and defaultName are reset to the first free default name
            // computed from the new list.
            savedDataList = sdm.GetSaveList();
            saveDataName = GetDefaultName();
            defaultName = saveDataName;
        }

        public void RequestSave()
        {
            FSLogger.Error("RequestSave()");
            // With a valid name, the record is built with forLaunch set, so multi-HDMI sources are
            // stored with their viewer app id. An invalid name writes nothing and raises both
            // events with false.
            if (IsValidInputName())
            {
                // savedDataList is not changed here. It is refreshed only by OnFileChanged,
                // RemoveDataFromFile or a reload.
                Save(MakeSaveData(true));
                OnSaveSuccess(true);
            }
            else
            {
                OnAvailableSaveDataName(false);
                OnSaveSuccess(false);
            }
        }

        public string GetName()
        {
            return saveDataName;
        }

        private string GetDefaultName(int number = 1)
        {
            // number++ formats the current number and leaves number one higher, and the recursive
            // call passes that value, so the candidates run 1, 2, 3 and so on. Example: if the
            // names for 1 and 2 are saved, the name for 3 is returned. Each level rescans the
            // whole list.
            string name = string.Format(Resources.COM_TV_SID_MLED_MIX_JUN_MY_MULTI_VIEW, number++);
            if (savedDataList != null)
            {
                foreach (MMOSaveData savedData in savedDataList)
                {
                    if (savedData.name.Equals(name))
                    {
                        return GetDefaultName(number++);
                    }
                }
            }
            FSLogger.Error("GetDefaultText  " + name);
            return name;
        }

        public List<MMOSaveData> GetSaveList()
        {
            return savedDataList;
        }

        public void RemoveDataFromFile(List<MMOSaveData> deletedDataList)
        {
            // Each record is removed in memory and the file is written once. The reload afterwards
            // also resets the proposed name to a fresh default.
            foreach (MMOSaveData data in deletedDataList)
            {
                sdm.RemoveData(data);
            }
            sdm.SaveToFile();
            UpdateSavedDataList();
        }

        private void Save(MMOSaveData data)
        {
            FSLogger.Error("Save " + saveDataName);
            sdm.AddData(data);
            sdm.SaveToFile();
        }

        private MMOSaveData MakeSaveData(bool forLaunch = false)
        {
            var context = Singleton<AppSourceSelectPageContext>.GetInstance();
            var mmoContext = Singleton<MMOContext>.GetInstance();
            var saveData = new MMOSaveData()
            {
                name = saveDataName,
                LayoutId = mmoContext.SelectedMMOLayout.ToString(),
                style = mmoContext.SelectedMMOLayout.GetConvertedStyle(),
                isVerticalState = mmoContext.SelectedMMOLayout.IsPortraitLayout(),
                applist = new List<MMOSaveItem>()
            };

            // The style fixes the screen count: PIP1, PIP2 and DPS take 2; TRIPLE, SYNCVIEW and
            // MMOPOSITION take 3; QUAD, PAPV, LCUT and MULTIPV take 4; UNEVEN takes 5. Any other
            // style leaves applist empty.
            switch (saveData.style)
            {
                case MMOStyle.PIP1:
                case MMOStyle.PIP2:
                case MMOStyle.DPS:
                    AddScreenItemToAppList(ref saveData.applist, MVScreenPosition.SCREEN_02, forLaunch);
                    break;

                case MMOStyle.TRIPLE:
                case MMOStyle.SYNCVIEW:
                case MMOStyle.MMOPOSITION:
                    AddScreenItemToAppList(ref saveData.applist, MVScreenPosition.SCREEN_03, forLaunch);
                    break;

                case MMOStyle.QUAD:
                case MMOStyle.PAPV:
                case MMOStyle.LCUT:
                case MMOStyle.MULTIPV:
                    AddScreenItemToAppList(ref saveData.applist, MVScreenPosition.SCREEN_04, forLaunch);
                    break;

                case MMOStyle.UNEVEN:
                    AddScreenItemToAppList(ref saveData.applist, MVScreenPosition.SCREEN_05, forLaunch);
                    break;
            }

            return saveData;
        }

        private void AddScreenItemToAppList(ref List<MMOSaveItem> appList, MVScreenPosition maxScreen, bool forLaunch)
        {
            // Visits every enum value from SCREEN_01 to maxScreen inclusive. For SCREEN_04 that
            // adds four items in screen order, and IsDuplicatedAppList relies on that order when
            // it compares by index.
            for (MVScreenPosition screen = MVScreenPosition.SCREEN_01; screen <= maxScreen; screen++)
            {
                appList.Add(GetScreenItem(screen, forLaunch));
            }
        }

        private void OnSelectFinished()
        {
            string existedName;
            // The record is built with forLaunch false, so source app ids are not swapped. The
            // duplicate test uses only LayoutId, the item count and app names.
            if (IsDuplicatedItem(MakeSaveData(), out existedName))
            {
                // The user's answer arrives in OnCompleted. In the else branch the page advances
                // at once.
                duplicatedItemPopup = new DuplicatedItemPopup(existedName);
                duplicatedItemPopup.OnCompleted += OnCompleted;
                duplicatedItemPopup.ShowPopup();
            }
            else
            {
                Singleton<AppSourceSelectPageContext>.GetInstance().GoNextPage();
            }
        }

        private bool IsDuplicatedItem(MMOSaveData newSaveData, out string name)
        {
            // A saved record matches when it has the same item count, the same LayoutId and the
            // same app name at every position. The first match's name is returned; otherwise the
            // result is false with an empty name.
            foreach (MMOSaveData savedData in savedDataList)
            {
                if (savedData.applist.Count != newSaveData.applist.Count)
                {
                    continue;
                }

                if (savedData.LayoutId != newSaveData.LayoutId)
                {
                    continue;
                }

                if (IsDuplicatedAppList(savedData.applist, newSaveData.applist))
                {
                    FSLogger.Error("IsDuplicatedItem name: " + savedData.name);
                    name = savedData.name;
                    return true;
                }
            }
            name = string.Empty;
            return false;
        }

        private bool IsDuplicatedAppList(List<MMOSaveItem> savedAppList, List<MMOSaveItem> appList)
        {
            // Walks the saved list by index and reads appList at the same index. IsDuplicatedItem
            // has already checked that the counts are equal, so the index stays in range. Only
            // appname is compared.
            foreach (var (data, idx) in savedAppList.Select((data, index) => (data, index)))
            {
                var appItem = appList[idx];
                if (data.appname != appItem.appname)
                {
                    FSLogger.Error("It's new app list.");
                    return false;
                }
            }
            return true;
        }

        private MMOSaveItem GetScreenItem(MVScreenPosition screen, bool forLaunch)
        {
            var manager = Singleton<AppSourceSelectPageContext>.GetInstance();
            var saveItem = new MMOSaveItem();
            ItemData selectedItem = manager.GetItemInScreen(screen);
            saveItem.appid = selectedItem.appID;
            saveItem.appname = selectedItem.title;
            // For input sources the source type is stored. When saving for launch and the source
            // is multi-HDMI capable, appid is replaced by the viewer app id looked up with the
            // source type's numeric value.
            if (selectedItem.itemType == ItemType.SOURCE && (selectedItem as SourceItemData) is SourceItemData src)
            {
                saveItem.sourcetype = src.sourceType.ToString();
                if (forLaunch == true && Singleton<MultiHDMIDataControl>.GetInstance().IsMultiHDMISupportSource(src.sourceType) == true)
                {
                    FSLogger.Error($"{src.sourceType}");
                    saveItem.appid = Singleton<MultiHDMIDataControl>.GetInstance().GetTVViewerAppId((int)src.sourceType);
                }
            }
            // Mobile items carry the selected device id as the UniqueId launch parameter, but only
            // when an id is set.
            if (selectedItem.itemType == ItemType.MOBILE && Singleton<MMOContext>.GetInstance().SelectedMobileID != "")
            {
                saveItem.launchParam.Add("UniqueId", Singleton<MMOContext>.GetInstance().SelectedMobileID);
            }

            // PC items carry their title as the mirroring-app launch parameter.
            if (selectedItem.itemType == ItemType.PC && selectedItem as PCItemData is PCItemData pcItemData)
            {
                saveItem.launchParam.Add(MMOConfig.LAUNCH_PARAM_MIRRORING_APP, pcItemData.title);
            }
            saveItem.iconurl = manager.GetItemInScreen(screen).focused_icon;
            return saveItem;
        }

        internal void UpdateSaveDataName(string text)
        {
            saveDataName = text;
            // ChangedName records whether the text differs from the suggested default;
            // MultiViewLauncher copies it into the launch data. Availability is raised on every
            // edit and is true only for a non-empty name that is not already saved.
            Singleton<MMOContext>.GetInstance().ChangedName = saveDataName != defaultName;
            if (IsValidInputName())
            {
                OnAvailableSaveDataName(true);
            }
            else
            {
                OnAvailableSaveDataName(false);
            }
        }

        public bool IsMaxSavedDataReached()
        {
            // Blocks the caller until the first load is done: up to 5000 ms of waiting, plus a
            // synchronous reload if needed. Only then is the count compared with MAX_SAVED_COUNT.
            if (!isSavedDataListLoadDone)
            {
                WaitUntilLoadingIsCompleted();
            }
            FSLogger.Error($"IsMaxSavedDataReached() {savedDataList.Count} : {MMOConfig.MAX_SAVED_COUNT}");
            return savedDataList.Count >= MMOConfig.MAX_SAVED_COUNT;
        }

        public bool IsValidInputName()
        {
            FSLogger.Error("IsValidInputName() " + saveDataName);
            if (string.IsNullOrEmpty(saveDataName))
            {
                return false;
            }
            else if (IsExistName())
            {
                return false;
            }
            return true;
        }

        public bool IsExistName()
        {
            foreach (MMOSaveData data in savedDataList)
            {
                // Exact, case-sensitive string equality.
                if (data.name == saveDataName)
                {
                    return true;
                }
            }
            return false;
        }

        private void OnFileChanged(FileSystemEventArgs e)
        {
            FSLogger.Error($"OnFileChanged() {e.ChangeType}");
            // Unlike UpdateSavedDataList, this keeps saveDataName and defaultName, so a name being
            // typed survives the reload. Subscribers learn of it through SaveListUpdated.
            sdm.LoadFromFile();
            savedDataList = sdm.GetSaveList();
            SaveListUpdated();
        }

        private void OnCompleted(bool change)
        {
            FSLogger.Error($"OnCompleted() {change}");
            // The popup is unhooked, hidden, disposed and nulled before acting, so Terminate does
            // not dispose it a second time.
            if (duplicatedItemPopup != null)
            {
                duplicatedItemPopup.OnCompleted -= OnCompleted;
                duplicatedItemPopup.HidePopup();
                duplicatedItemPopup.Dispose();
                duplicatedItemPopup = null;
            }
            // true restarts the composition flow. false keeps the duplicate composition and
            // launches it directly.
            if (change)
            {
                Singleton<AppSourceSelectPageContext>.GetInstance().GoToFirstStateWhenChangeComposition();
            }
            else
            {
                Singleton<MultiViewLauncher>.GetInstance().Launch();
            }
        }
    }
}
