using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Core = Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    /// <summary>
    /// Base of the live-TV row's PIG tiles (the recent and the recommended PIG): holds the tile's
    /// data, redraws on the event thread, and reports the tile's choice (its KPI) when it is chosen:
    /// the home UI's view plug-in plays it.
    /// </summary>
    public abstract class CompPIGBase : Core.Component
    {
        public PIGData tileData = null;

        protected CompPIGBase(Core.Component parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            m_control = new ComponentControl(this);
        }

        public override void OnExit()
        {
            UnregisterEvent();
            base.OnExit();
        }

        protected virtual void RegisterEvent()
        {
        }

        protected virtual void UnregisterEvent()
        {
        }

        /// <summary>Redraws the tile on the event thread while the tile is valid.</summary>
        protected void UpdateViewWithMainThread(FSEventManager.Priority priority = FSEventManager.Priority.Medium)
        {
            FSEventManager.Send(o =>
            {
                if (!Valid)
                {
                    FSLogger.DebugC("[%s1] is not valid", s1: ID);
                    return;
                }
                UpdateElements();
                UpdateItem();
            }, new FSEventManager.Object(null), priority);
        }

        /// <summary>A lock setting changed: reads the child and rating lock again and redraws on a change.</summary>
        public void UpdateLockState()
        {
            if (tileData == null)
            {
                return;
            }
            bool changed = tileData.UpdateManualLock();
            changed = tileData.UpdateRatingLock() || changed;
            if (changed)
            {
                UpdateViewWithMainThread(FSEventManager.Priority.High);
            }
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            if (tileData == null)
            {
                return;
            }

            var info = new KPIManager.PIGInfo();
            MakePIGInfoForKPI(ref info);

            // The home UI's view plug-in launches the app or changes the source; the tile reports the choice.
            if (tileData.GetPIGDataType() != PIGDataType.App)
            {
                if (!tileData.HasValidActionPlayUrl() && tileData.SourceType == SourceType.NONE)
                {
                    FSLogger.ErrorC("[%s1] nothing to play", s1: ID);
                    return;
                }
                SetTVPlusCaller(false);
            }

            SendSelectKPI(info);
        }

        /// <summary>Marks a TV Plus launch as coming from this tile (by the tile's kind).</summary>
        protected virtual void SetTVPlusCaller(bool autoTune)
        {
        }

        protected virtual void SendSelectKPI(KPIManager.PIGInfo info)
        {
            FSParallelThread.Task((o) =>
            {
                try
                {
                    KPIManager.SendSelectPIG(info);
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
                return null;
            }, null, false);
        }

        protected virtual void MakePIGInfoForKPI(ref KPIManager.PIGInfo info)
        {
            SetSourceInfo(ref info);
            SetTitle(ref info);
            SetChannelInfo(ref info);
            SetActionInfo(ref info);
        }

        protected void SetRecentType(ref KPIManager.PIGInfo info)
        {
            info.ClickType = PIGType.Recent.ToString();
        }

        protected void SetSourceInfo(ref KPIManager.PIGInfo info)
        {
            if (tileData.GetPIGDataType() == PIGDataType.App)
            {
                info.SourceType = PIGDataType.App.ToString();
                info.SourceInfo = tileData.AppStoreID;
            }
            else
            {
                info.SourceType = FSLogger.GetEnumName(tileData.SourceType);
                info.SourceInfo = tileData.IsTVPlus ? "TVPLUS" : FSLogger.GetEnumName(tileData.MbrIndex);
            }
        }

        protected void SetTitle(ref KPIManager.PIGInfo info)
        {
            info.Title = tileData.GetPIGTitle();
        }

        protected void SetChannelInfo(ref KPIManager.PIGInfo info)
        {
            if (tileData.HasChannelInfo() && !string.IsNullOrEmpty(tileData.ChannelNumber))
            {
                info.ChInfo = tileData.ChannelNumber + " " + tileData.ChannelName;
            }
        }

        protected void SetActionInfo(ref KPIManager.PIGInfo info)
        {
            info.ActionInfo = tileData.GetPIGDataType() == PIGDataType.App ? tileData.AppID : tileData.ActionData;
        }
    }
}
