/*
 * Holds the data for one PIGData entry, which is treated as an app when AppID is non-empty and as
 * a broadcast source otherwise, along with its display window and two lock flags. UpdateManualLock
 * and UpdateRatingLock refresh the lock flags under synclock by querying the TV service or the
 * TVPlus API, and report whether the flag changed. ClearData restores the field initializer values
 * under the same lock. Subclasses decide through HasChannelInfo whether an entry has channel info,
 * and IsTimeout depends on that answer.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public abstract class PIGData
    {
        // App Info //
        public String AppID = "";
        public String AppTitle = "";
        public String AppStoreID = "";
        public bool AppPlayable = false;
        public bool AppLock = false;

        // Source Info //
        public SourceType SourceType = SourceType.NONE;
        public SourceMbrActivityIndex MbrIndex = SourceMbrActivityIndex.Undefined;
        public bool IsTVPlus = false;
        /// <summary>
        /// Defaults to Max for both modes, and ClearData restores this same pair; PrintPIGContent
        /// logs it only when IsTVPlus is set.
        /// </summary>
        public Tuple<AntennaMode, ServiceMode> TVPlusTvMode = new Tuple<AntennaMode, ServiceMode>(AntennaMode.Max, ServiceMode.Max);

        /// <summary>
        /// Serves as the service key passed to FindService and as the log tag for lock updates;
        /// HasValidActionPlayUrl only checks that it is non-empty.
        /// </summary>
        public String ActionData = "";
        public ActionType ActionType = ActionType.Unknown;
        /// <summary>
        /// Written only by UpdateManualLock and ClearData; callers read it through IsManualLocked.
        /// </summary>
        private bool manualLock = false;   //Child Lock
        public String ChannelName = "";
        public String ChannelNumber = "";
        public bool ATSC30 = false;
        public String ProgramName = "";
        /// <summary>
        /// DisplayFrom and DisplayUntil form an inclusive UTC window for IsTimeout; both being zero
        /// means there is no window.
        /// </summary>
        public UInt64 DisplayFrom = 0;
        public UInt64 DisplayUntil = 0;
        public String ThumbnailPath = "";
        protected bool ratingLock = false;
        /// <summary>
        /// Guards the lock refreshes and ClearData; it is protected so subclasses can take the same
        /// lock.
        /// </summary>
        protected object synclock = new object();

        /// <summary>
        /// Without channel info the entry never times out, and the base HasChannelInfo always
        /// returns false. For example, with a window of 100 to 200, a time of 200 gives false and
        /// 201 gives true. A window of 0 to 0 gives true for any time once channel info exists.
        /// </summary>
        public bool IsTimeout(UInt64 curUTCTime)
        {
            if (!HasChannelInfo())
                return false;

            if ((DisplayFrom != 0 || DisplayUntil != 0)
                && curUTCTime >= DisplayFrom
                && curUTCTime <= DisplayUntil)
                return false;

            return true;
        }

        #region Public Function
        /// <summary>
        /// Returns true only when the manual lock flag actually flipped. Sources other than TV
        /// return false and leave the flag untouched.
        /// </summary>
        public bool UpdateManualLock()
        {
            if (SourceType != SourceType.TV)
            {
                FSLogger.DebugC("%s1 is no need to update manual lock", s1: FSLogger.GetEnumName(SourceType));
                return false;
            }
            lock (synclock)
            {
                LockedMode state = LockedMode.Unlocked;
                bool oldState = manualLock;
                bool newState = oldState;
                try
                {
                    using (new CheckTime("GetLockedMode of " + ActionData, "UpdateManualLock"))
                    {
                        using (ServiceData serviceData = Singleton<TVServiceManager>.GetInstance().FindService(ActionData, false))
                        {
                            // A service that cannot be found is treated as Unlocked, so a
                            // previously set manual lock clears.
                            state = serviceData != null ? serviceData.GetLockedMode() : LockedMode.Unlocked;
                        }
                    }
                    // Both Locked and LockBlocked count as locked.
                    newState = (state == LockedMode.Locked || state == LockedMode.LockBlocked);
                    FSLogger.InfoC("[%s1] Update ManualLock %s2 -> %s3, LockedMode: %s4", s1: ActionData, s2: oldState ? "T" : "F", s3: newState ? "T" : "F", s4: FSLogger.GetEnumName(state));
                    manualLock = newState;
                }
                catch (Exception e)
                {
                    // An exception thrown during the lookup leaves newState equal to oldState, so
                    // the method reports no change.
                    FSLogger.Error(e);
                }
                return !(oldState == newState);
            }
        }

        /// <summary>
        /// When locked is given, its value is used directly and nothing is queried. Otherwise the
        /// TVPlus API or the FTA AV control supplies the state. The return value is true only if
        /// the flag changed.
        /// </summary>
        public virtual bool UpdateRatingLock(Boolean? locked = null)
        {
            if (SourceType != SourceType.TV)
            {
                FSLogger.DebugC("%s1 is no need to update program rating lock", s1: FSLogger.GetEnumName(SourceType));
                return false;
            }
            lock (synclock)
            {
                bool oldState = ratingLock;
                bool newState = oldState;

                try
                {
                    if (locked != null)
                    {
                        newState = locked.Value;
                    }
                    else if (IsTVPlus)
                    {
                        using (new CheckTime("CheckTVPlusRatingLock", "UpdateRatingLock"))
                        {
                            ITVPlus tvplus = HybridcastAPIFactory.GetTVPlusAPI();
                            if (tvplus == null)
                            {
                                FSLogger.ErrorC("Can't get TVPlus API.");
                                // Returning here leaves the lock statement, which releases
                                // synclock; ratingLock keeps its old value.
                                return false;
                            }
                            newState = tvplus.CheckTVPlusRatingLock();
                        }
                    }
                    else
                    {
                        using (new CheckTime("GetRatingLockState", "UpdateRatingLock"))
                        {
                            using (IAVControl av = TVServiceAPI.Instance().CreateAVControl(Profile.FTA))
                            {
                                int ret = av.GetRatingLockState(ref newState);
                                FSLogger.InfoC("GetRatingLockState. ret: %d1, currentLock: %s1", ret, s1: newState ? "T" : "F");
                                // Any return code other than 1 counts as failure and keeps the old
                                // state. For example, if ret is 0, newState is reset to oldState
                                // and the method returns false.
                                if (ret != 1)
                                {
                                    FSLogger.ErrorC("GetRatingLockState failed. ret: %d1", ret);
                                    newState = oldState;
                                }
                            }
                        }
                    }

                    FSLogger.InfoC("[%s1] Update RatingLock %s2 -> %s3", s1: ActionData, s2: oldState ? "T" : "F", s3: newState ? "T" : "F");
                    ratingLock = newState;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
                return !(oldState == newState);
            }
        }

        public bool IsManualLocked()
        {
            return manualLock;
        }

        public bool IsRatingLocked()
        {
            return ratingLock;
        }

        /// <summary>
        /// Subclasses override this; IsTimeout returns false until this reports true.
        /// </summary>
        public virtual bool HasChannelInfo()
        {
            return false;
        }

        /// <summary>
        /// Any non-empty AppID makes the entry an App, whatever SourceType holds. Each call writes
        /// a debug log line, so IsAppPlayable, IsAppLocked and GetPIGTitle log as well.
        /// </summary>
        public PIGDataType GetPIGDataType()
        {
            if(!String.IsNullOrEmpty(AppID))
            {
                FSLogger.DebugC("Recent APP. %s1, %s2, %s3", s1: AppID, s2: AppTitle, s3: AppStoreID);
                return PIGDataType.App;
            }
            return PIGDataType.Source;
        }

        public bool IsAppPlayable()
        {
            // AppPlayable is ignored for source entries, so a source entry with AppPlayable set
            // still returns false.
            if(GetPIGDataType() == PIGDataType.App && AppPlayable)
                    return true;
            return false;
        }

        public bool IsAppLocked()
        {
            if(GetPIGDataType() == PIGDataType.App && AppLock)
                return true;
            return false;
        }

        public bool HasValidActionPlayUrl()
        {
            return !String.IsNullOrEmpty(ActionData);
        }
        #endregion


        #region Protected Function 
        /// <summary>
        /// Chooses its layout by the same AppID test as GetPIGDataType; source entries print
        /// channel and lock details, and app entries print only the app fields.
        /// </summary>
        protected virtual void PrintPIGContent()
        {
            if (String.IsNullOrEmpty(AppID))
            {
                FSLogger.DebugC("    - Source:          %s1, %s2 (tvplus: %s3)", s1: FSLogger.GetEnumName(SourceType), s2: FSLogger.GetEnumName(MbrIndex), s3: IsTVPlus ? "T" : "F");
                if (IsTVPlus)
                {
                    FSLogger.DebugC("    - TVPlus TvMode:   %s1, %s2", s1: TVPlusTvMode.Item1.ToString(), s2: TVPlusTvMode.Item2.ToString());
                }
                FSLogger.DebugC("    - ActionData:      %s1", s1: ActionData);
                FSLogger.DebugC("    - ActionType:      %s1", s1: FSLogger.GetEnumName(ActionType));
                FSLogger.DebugC("    - ChannelName:     %s1", s1: ChannelName);
                FSLogger.DebugC("    - ChannelNumber:   %s1", s1: ChannelNumber);
                FSLogger.DebugC("    - ATSC 3.0 Ch:     %s1", s1: ATSC30 ? "T" : "F");
                FSLogger.DebugC("    - ProgramName:     %s1", s1: ProgramName);
                // The timestamps are cast to long to match the %d1 placeholder.
                FSLogger.DebugC("    - DisplayFrom:     %d1", (long)DisplayFrom);
                FSLogger.DebugC("    - DisPlayUntil:    %d1", (long)DisplayUntil);
                FSLogger.DebugC("    - ThumbnailPath:   %s1", s1: ThumbnailPath);
                FSLogger.DebugC("    - ManualLock:      %s1", s1: manualLock ? "T" : "F");
                FSLogger.DebugC("    - RatingLock:      %s1", s1: ratingLock ? "T" : "F");
            }
            else
            {
                FSLogger.DebugC("    - App ID:          %s1", s1: AppID);
                FSLogger.DebugC("    - App Title:       %s1", s1: AppTitle);
                FSLogger.DebugC("    - App StoreID:     %s1", s1: AppStoreID);
                FSLogger.DebugC("    - App Playable:    %s1", s1: AppPlayable ? "T" : "F");
                FSLogger.DebugC("    - App Lock:        %s1", s1: AppLock ? "T" : "F");
            }
        }

        /// <summary>
        /// Resets every field to its initializer value while holding synclock, so it cannot
        /// interleave with a lock refresh running on another thread.
        /// </summary>
        protected virtual void ClearData()
        {
            lock (synclock)
            {
                AppID = "";
                AppTitle = "";
                AppStoreID = "";
                AppPlayable = false;
                AppLock = false;

                SourceType = SourceType.NONE;
                MbrIndex = SourceMbrActivityIndex.Undefined;
                IsTVPlus = false;
                TVPlusTvMode = new Tuple<AntennaMode, ServiceMode>(AntennaMode.Max, ServiceMode.Max);

                ActionData = "";
                ActionType = ActionType.Unknown;
                manualLock = false;
                ChannelName = "";
                ChannelNumber = "";
                ATSC30 = false;
                ProgramName = "";
                DisplayFrom = 0;
                DisplayUntil = 0;
                ThumbnailPath = "";
                ratingLock = false;
            }
        }

        /// <summary>
        /// Falls back to the literal string "null" when the chosen title is empty. For example, an
        /// app entry with an empty AppTitle returns "null", and a source entry returns its
        /// ProgramName.
        /// </summary>
        internal string GetPIGTitle()
        {
            if (GetPIGDataType() == PIGDataType.App)
            {
                return String.IsNullOrEmpty(AppTitle) ? "null" : AppTitle;
            }
            else
            {
                return String.IsNullOrEmpty(ProgramName) ? "null" : ProgramName;
            }
        }
        #endregion
    }
}
