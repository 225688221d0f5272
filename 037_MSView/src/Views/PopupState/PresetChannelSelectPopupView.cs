/*
 * Shows the preset channel selection as a popup and holds channel data for display. The popup view
 * creates and initializes its inner selection view up front, shows it and listens for its hide
 * notice. It turns that notice into OnFinish for the owner. Destroy terminates and disposes the
 * inner view and nulls the field, so later Show or Hide calls skip it. The data class copies a
 * source and a live channel's fields, mostly as strings.
 */
using Types = Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.NUI;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using MSView.Common;

namespace MSView.Views.PopupState
{
    internal class PresetChannelSelectPopupView : IPopupViewControl
    {
        public PopupType PopupType { get; set; } = PopupType.PresetChannelSelect;
        public PopupRootLayout PopupRoot { get; set; } = new PopupRootLayout(Singleton<Models.MSWindowLayer>.GetInstance().GetLayer(Models.MSWindowLayer.MSLayerType.Popup),
                                                                         Tizen.TV.FLUX.Component.LayoutTypes.V);

        PresetSelectView presetSelectView;

        public event PopupFinishEvent OnFinish;

        public PresetChannelSelectPopupView()
        {
            this.presetSelectView = new PresetSelectView();
            this.presetSelectView.Initialize();
        }

        public void Destroy()
        {
            if(this.presetSelectView != null)
            {
                this.presetSelectView.Terminate();
                this.presetSelectView.DisposeAll(DisposeTypes.Explicit);
                this.presetSelectView = null;
            }
            PopupRoot.Dispose();
        }

        public void Hide()
        {
            FSLogger.Error("Hide");
            PopupRoot.Hide();

            if(this.presetSelectView != null)
            {
                // Dropping the handler pairs with the subscription in Show, so repeated show and
                // hide cycles do not stack handlers.
                this.presetSelectView.OnPopupHide -= this.OnPopupHide;
                this.presetSelectView.Hide();
            }
        }

        public void Show()
        {
            FSLogger.Error("Show");
            if(this.presetSelectView != null)
            {
                this.presetSelectView.Show();
                this.presetSelectView.OnPopupHide += this.OnPopupHide;
            }
        }

        private void OnPopupHide()
        {
            OnFinish?.Invoke(PopupType);
        }

        /// <summary>
        /// Top app changes never close this popup.
        /// </summary>
        public void EdenVSUpdate(int preCount, int curCount, string preAppId, string curAppId)
        {
            // do nothing
        }
    }

    /// <summary>
    /// The constructor sets only the source, activity, channel name, major, minor and channel
    /// number. The other properties keep their defaults, such as DownloadIconId at -1 and ServiceId
    /// at 0.
    /// </summary>
    public class PresetSelectChannelData
    {
        public string AppId { get; set; } = string.Empty;
        public Tizen.TV.Broadcast.Hybridcast.Types.Source Source { get; set; } = Tizen.TV.Broadcast.Hybridcast.Types.Source.Unknown;
        public Tizen.TV.Broadcast.Hybridcast.Types.LiveContentActivity ActivityID { get; set; } = Types.LiveContentActivity.Unknown;
        public string ProgramTitle { get; set; } = string.Empty;
        public string ChannelName { get; set; } = string.Empty;
        public string ChannelNumber { get; set; } = string.Empty;
        public ulong ServiceId { get; set; } = 0;
        public string Major { get; set; } = string.Empty;
        public string Minor { get; set; } = string.Empty;
        public string IconUrl { get; set; } = string.Empty;
        public int DownloadIconId { get; set; } = -1;

        public PresetSelectChannelData(Types.Source source,Types.LiveChannelAttribute channel)
        {
            this.Source = source;
            this.ActivityID = channel.ActivityID;
            // Major and Minor are stored as text even when they are -1, so -1 becomes the string
            // "-1".
            this.Major = channel.Major.ToString();
            this.Minor = channel.Minor.ToString();
            this.ChannelName = channel.ChannelName;
            // The major-minor pair is used when either part is not -1. Major 7 and Minor 1 give
            // "7-1", and Major -1 and Minor 3 give "-1-3". Only when both are -1 does the
            // channel's own ChannelNumber get used.
            ChannelNumber = channel.Major != -1
                                || channel.Minor != -1
                                ? $"{channel.Major}-{channel.Minor}" : channel.ChannelNumber;
        }
    }
}
