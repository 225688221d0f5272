/*
 * Holds one last-watched item as plain public fields: app details, a source type and optional
 * channel data. Channel data goes through SetChannelInfo so the private flag stays in step with
 * ChannelInfo. The copy constructor makes its own copy of the channel, and equality compares
 * channel data only when both sides have it.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    /// <summary>
    /// The last-watched item the recent PIG shows: a recent app (AppID set), or a source; a tuner
    /// source carries its channel (ChannelInfo, set by SetChannelInfo).
    /// </summary>
    public class PIGSource
    {
        public string AppID = "";
        public string AppTitle = "";
        public string AppStoreID = "";
        public bool AppPlayable = false;
        public bool AppLock = false;

        public SourceType SourceType = SourceType.None;
        public bool IsTVPlus = false;
        /// <summary>Never null; meaningful while HasChannelInfo.</summary>
        public PIGChannel ChannelInfo = new PIGChannel();
        /// <summary>
        /// True only after SetChannelInfo with a non-null channel; Clear and a null argument reset
        /// it.
        /// </summary>
        private bool hasChannelInfo = false;

        public PIGSource()
        {
        }

        /// <summary>
        /// A null that throws NullReferenceException; the channel is copied through PIGChannel's
        /// copy constructor, so the two objects never share one channel instance.
        /// </summary>
        public PIGSource(PIGSource that)
        {
            AppID = that.AppID;
            AppTitle = that.AppTitle;
            AppStoreID = that.AppStoreID;
            AppPlayable = that.AppPlayable;
            AppLock = that.AppLock;
            SourceType = that.SourceType;
            IsTVPlus = that.IsTVPlus;
            ChannelInfo = new PIGChannel(that.ChannelInfo);
            hasChannelInfo = that.hasChannelInfo;
        }

        public bool HasAppInfo()
        {
            return !string.IsNullOrEmpty(AppID);
        }

        public bool HasChannelInfo()
        {
            return hasChannelInfo;
        }

        public void SetChannelInfo(PIGChannel channelInfo)
        {
            // A null argument stores an empty PIGChannel and marks no channel, keeping ChannelInfo
            // non-null.
            ChannelInfo = channelInfo ?? new PIGChannel();
            hasChannelInfo = channelInfo != null;
        }

        /// <summary>Forgets the source (the app fields stay: they follow the recent app setting).</summary>
        public void Clear()
        {
            SourceType = SourceType.None;
            IsTVPlus = false;
            ChannelInfo = new PIGChannel();
            hasChannelInfo = false;
        }

        public void Print()
        {
            FSLogger.InfoC("[PIGSource] App: %s1/%s2/%s3, Source: %s4, TVPlus: %s5", AppID, AppTitle, AppStoreID, FSLogger.GetEnumName(SourceType), IsTVPlus ? "T" : "F");
            if (hasChannelInfo)
            {
                FSLogger.InfoC("[PIGSource] Channel: %s1 %s2 (%s3), Program: %s4 %s5~%s6", ChannelInfo.ChannelNumber, ChannelInfo.ChannelName, ChannelInfo.ActionData, ChannelInfo.ProgramName, ChannelInfo.StartTime, ChannelInfo.EndTime);
            }
        }

        public override bool Equals(object obj)
        {
            var that = obj as PIGSource;
            // ChannelInfo is compared only when both objects have channel info, so leftover
            // channel fields behind a false flag never affect equality.
            return that != null
                && AppID == that.AppID && AppTitle == that.AppTitle && AppStoreID == that.AppStoreID
                && AppPlayable == that.AppPlayable && AppLock == that.AppLock
                && SourceType == that.SourceType && IsTVPlus == that.IsTVPlus
                && hasChannelInfo == that.hasChannelInfo && (!hasChannelInfo || ChannelInfo.Equals(that.ChannelInfo));
        }

        public override int GetHashCode()
        {
            // Uses only SourceType and AppID, which Equals also compares, so equal objects always
            // hash alike.
            return (int)SourceType ^ (AppID ?? "").GetHashCode();
        }
    }
}
