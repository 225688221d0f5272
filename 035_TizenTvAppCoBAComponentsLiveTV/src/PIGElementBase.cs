using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    /// <summary>
    /// Element of a PIG tile: writes the tile's data as a HomeVideoPreview UIJson (title,
    /// subtitle, icon and the extension the home's video view plays the source by). Each kind of
    /// tile gives its title, type and icons.
    /// </summary>
    public abstract class PIGElementBase : Element
    {
        protected PIGData tileData = null;

        protected PIGElementBase(Entity component, PIGData data) : base(component)
        {
            tileData = data;
        }

        public override void Update()
        {
            if (tileData == null || !UpdateTileData())
            {
                return;
            }

            var uiData = new UIDataPIGCh();
            SetUIData(ref uiData);
            SetTitle(ref uiData);
            SetSourceData(ref uiData);
            UIJson = JsonConvert.SerializeObject(uiData);
        }

        /// <summary>Takes the tile's current data; false when there is none to show yet.</summary>
        protected virtual bool UpdateTileData()
        {
            return true;
        }

        protected abstract void SetTitle(ref UIDataPIGCh uiData);

        protected abstract void SetUIData(ref UIDataPIGCh uiData);

        protected abstract string GetDefaultFocusedIconPath();

        protected abstract string GetNoSignalImagePath();

        /// <summary>Title: the programme (else the channel name); subtitle: channel number and name.</summary>
        protected void SetTitleByChannelInfo(ref UIDataPIGCh uiData)
        {
            uiData.title = string.IsNullOrEmpty(tileData.ProgramName) ? tileData.ChannelName : tileData.ProgramName;
            uiData.subtitle = string.IsNullOrEmpty(tileData.ChannelNumber) ? tileData.ChannelName : (tileData.ChannelNumber + " " + tileData.ChannelName).Trim();
        }

        /// <summary>Title: the source's name in the source list (else the source type).</summary>
        protected void SetTitleBySourceName(ref UIDataPIGCh uiData)
        {
            string name = null;
            if (tileData.GetPIGDataType() == PIGDataType.App)
            {
                name = tileData.AppTitle;
            }
            else
            {
                SourceManagerName(ref name);
            }
            uiData.title = name;
        }

        private void SourceManagerName(ref string name)
        {
            string sourceId = LiveTVUtil.GetSourceIDForSourceManager(tileData.SourceType, (int)tileData.MbrIndex);
            Tizen.TV.Service.CoBA.Core.Manager.SourceManager.GetInstance().GetSourceInfo(sourceId, out var sourceInfo);
            name = sourceInfo?.EditName ?? FSLogger.GetEnumName(tileData.SourceType);
        }

        /// <summary>The extension the view plays the tile by.</summary>
        private void SetSourceData(ref UIDataPIGCh uiData)
        {
            var ext = uiData.extension;
            ext.source_type = (int)tileData.SourceType;
            ext.is_tvplus = tileData.IsTVPlus;
            ext.mbr_index = (int)tileData.MbrIndex;
            ext.action_play_url = tileData.ActionData;
            ext.action_type = tileData.ActionType.ToString();
            ext.is_lock = tileData.IsManualLocked() || tileData.IsRatingLocked() || tileData.IsAppLocked();
            ext.is_atsc30 = tileData.ATSC30;
            ext.default_focused_icon = GetDefaultFocusedIconPath();
            ext.no_signal_focused_icon = GetNoSignalImagePath();
            if (tileData.IsTVPlus)
            {
                ext.tvplus_antenna_mode = tileData.TVPlusTvMode.Item1.ToString();
                ext.tvplus_service_mode = tileData.TVPlusTvMode.Item2.ToString();
            }
            if (string.IsNullOrEmpty(uiData.focused_icon) && !string.IsNullOrEmpty(tileData.ThumbnailPath))
            {
                uiData.focused_icon = tileData.ThumbnailPath;
            }
        }
    }
}
