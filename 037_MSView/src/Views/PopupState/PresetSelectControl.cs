/*
 * Connects the preset selection popup to PresetSelectChannelDataManager. Initialize reads the TV
 * source from the launch data and hooks the manager's thumbnail event, forwarding it as a
 * PresetSelectControlEvent; Terminate unhooks it. GetFilteredList always asks for the "Sports"
 * genre, and TuneChannel remembers the tuned index. SaveShortcut turns the current launch data
 * into a saved shortcut under the first free default name, with its TV viewer entries pointing at
 * that remembered channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Service.CoBA.Common;
using MSView.Controls.Common;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using MSView.Controls.Screen;
using MSView.Models.VirtualScreeen.VSInfo;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using MSView.Controls.Layout;

namespace MSView.Views.PopupState
{
    internal class PresetSelectControl
    {
        public delegate void DelegateControlEvent(PresetSelectControlEvent controlEvent);

        public event DelegateControlEvent OnControlEvent;

        private PresetSelectChannelDataManager channelDataManager = null;

        /// <summary>
        /// -1 until TuneChannel runs. SaveShortcut reads the entry at this index, so it needs a
        /// prior tune, since -1 would throw from the list indexer.
        /// </summary>
        private int SelectedIndex = -1;
        /// <summary>
        /// Shortcut text formatted with the sports label; GetDefaultName appends a number to it.
        /// </summary>
        private readonly string defaultSaveName = string.Format(TextResource.TextResource.Resources.TV_SID_MVIEW_MIX_CBMAY_SHORTCUT, TextResource.TextResource.Resources.COM_SID_SPORTS);

        public PresetSelectControl()
        {
            FSLogger.Error($"PresetSelectState Create");
            channelDataManager = new PresetSelectChannelDataManager();
        }

        public void Initialize()
        {
            // The source must be set before GetFilteredList or TuneChannel, because both branch on
            // it.
            channelDataManager.SetSource(GetSourceInPresetLaunchData());
            channelDataManager.OnThumnailDownloadDone += OnThumnailDownloadDone;
        }

        public void Terminate()
        {
            channelDataManager.OnThumnailDownloadDone -= OnThumnailDownloadDone;
        }

        public void SaveShortcut()
        {
            FSLogger.Error($"SaveShortcut Create");
            string DefaultSaved = GetDefaultName();
            PresetSelectChannelData preset = channelDataManager.GetChannelDataBy(SelectedIndex);

            MVLaunchData mvLaunchData = null;
            // Nothing is saved unless the popup was launched by the preset launcher and launch
            // data is available.
            bool isSupportLaunchBy = Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchBy == MVLaunchBy.PresetLauncher;
            if (isSupportLaunchBy && (mvLaunchData = Singleton<MVInfoController>.GetInstance().GetMVLaunchData()) != null)
            {
                MMOSaveData mmolist = MVDataConverter.FromMVLaunchData.ToMMOSaveData(mvLaunchData);
                mmolist.name = DefaultSaved;
                for (int i = 0; i < mmolist.applist.Count; i++)
                {
                    VSScreenInfo screenInfo;
                    // Apps with a known screen position take their name and launcher icon from it.
                    Singleton<ScreenListManager>.GetInstance().GetAppScreenPosition(mmolist.applist[i].appid, out screenInfo);
                    if (screenInfo != null)
                    {
                        mmolist.applist[i].appname = screenInfo.AppName;
                        mmolist.applist[i].iconurl = screenInfo.AppLauncherIconPath;
                    }

                    // TV viewer apps are pointed at the tuned channel. External channels (Major
                    // "-1") store their channel number as the major, and a preset without an icon
                    // path falls back to a bundled sample image.
                    if(MSView.Common.MVConfig.TvViewerList.Contains(mmolist.applist[i].appid))
                    {                        
                        mmolist.applist[i].major = preset.Major == "-1" ? preset.ChannelNumber : preset.Major;
                        mmolist.applist[i].minor = preset.Minor;

                        if (preset.IconUrl != string.Empty)
                        {
                            mmolist.applist[i].iconurl = preset.IconUrl;
                        }
                        else
                        {
                            mmolist.applist[i].iconurl = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "icon_bg_sample.png");
                        }
                    }
                }
                Singleton<SaveControl>.GetInstance().SaveShortcutData(mmolist);
            }
        }

        /// <summary>
        /// Example: with "&lt;name&gt; 1" and "&lt;name&gt; 2" already saved, the first call
        /// recurses twice and returns "&lt;name&gt; 3", and each level rescans the whole saved
        /// list.
        /// </summary>
        private string GetDefaultName(int number = 1)
        {
            string saveName = $"{defaultSaveName} {number}";
            foreach (MMOSaveData item in Singleton<SaveControl>.GetInstance().GetSavedList())                
            {
                if (item.name.Equals(saveName))
                {
                    return GetDefaultName(number = number + 1);
                }
            }
            FSLogger.Error($"Saved Name : {saveName}");
            return saveName;
        }

        public List<PresetSelectChannelData> GetChannelDataList()
        {
            return channelDataManager.GetChannelDataList();
        }

        public List<PresetSelectChannelData> GetFilteredList()
        {
            return channelDataManager.GetFilteredList("Sports");
        }

        public void TuneChannel(int index)
        {
            SelectedIndex = index;
            channelDataManager.TuneChannel(index);
        }

        private Tizen.TV.Broadcast.Hybridcast.Types.Source GetSourceInPresetLaunchData()
        {
            MVLaunchAppInfo tvViewerAppInfo = Singleton<MVInfoController>.GetInstance().GetTVViewerItemInMVLaunchData();
            Tizen.TV.Broadcast.Hybridcast.Types.Source source;
            // A missing app entry, missing source info, or change_source text that Enum.TryParse
            // rejects yields Source.None.
            if (tvViewerAppInfo != null && tvViewerAppInfo.source_info != null && Enum.TryParse<Tizen.TV.Broadcast.Hybridcast.Types.Source>(tvViewerAppInfo.source_info.change_source, out source))
            {
                return source;
            }
            return Tizen.TV.Broadcast.Hybridcast.Types.Source.None;
        }

        private void OnThumnailDownloadDone()
        {
            OnControlEvent?.Invoke(PresetSelectControlEvent.OnThumbnailDownloadDone);
        }
    }
}
