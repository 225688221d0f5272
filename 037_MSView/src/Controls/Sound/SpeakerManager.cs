/*
 * Wraps the TV sound manager calls for multiview: master mute and volume, mixing mode, per-zone
 * speaker selection and per-zone volume balance. Each call logs a nonzero return, and most run
 * inside a CheckDeadlock scope. The singleton keeps two per-zone lists, indexed by
 * MVScreenPosition cast to int, that record the route last reported for each zone and whether a
 * report has arrived; screen swaps keep them in step. It also tracks the Bluetooth sub-audio zone
 * from a vconf key and whether at least two last-connected Bluetooth speakers are recorded. The
 * constructor attaches the callbacks, Initialize must run before the lists are used or events are
 * forwarded, and Terminate clears the lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Multimedia;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Network.BluetoothDevice;
using Tizen.TV.System;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using MSView.Common;
using MSView.Controls.Screen;
using MSView.Controls.Mobile;
using MSView.Controls.Common;

namespace MSView.Controls.Sound
{
    class SpeakerManager : Singleton<SpeakerManager>
    {
        public delegate void onMasterMuteChanged(Object sender, MasterMuteChangeEvent e);
        public event onMasterMuteChanged OnMasterMuteChanged;

        public delegate void onMasterVolumeChanged(Object sender, MasterVolumeChangeEvent e);
        public event onMasterVolumeChanged OnMasterVolumeChanged;

        /// <summary>
        /// Raised from MultiviewSpeakerChanged with the screen position the report was resolved to,
        /// which can be MVScreenPosition.invalid when the report named no single zone.
        /// </summary>
        public delegate void onMultiviewSpeakerChanged(Object sender, MultiviewSpeakerSelectionChangedEventArgs e, MVScreenPosition changedZone);
        public event onMultiviewSpeakerChanged OnMultiviewSpeakerChanged;

        /// <summary>
        /// Raised by SetMultiviewMixingMode before the native call, so listeners are told of the
        /// change even when that call then fails.
        /// </summary>
        public delegate void onSoundMixingModeChanged(bool onOff);
        public event onSoundMixingModeChanged OnSoundMixingModeChanged;

        /// <summary>
        /// Raised by OnSwitchScreen only after both per-zone lists have been swapped, so handlers
        /// read the swapped state.
        /// </summary>
        public delegate void onScreenSwitched(MVScreenPosition source, MVScreenPosition destination);
        public event onScreenSwitched OnScreenSwitched;

        /// <summary>
        /// Gates the Audio event handlers: until Initialize sets it, speaker, volume and mute
        /// changes are logged and dropped.
        /// </summary>
        private bool initDone = false;

        /// <summary>
        /// Position of the Bluetooth sub-audio zone, or invalid when none is set; refreshed by
        /// GetDualSoundValue.
        /// </summary>
        private MVScreenPosition dualSoundZonePosition = MVScreenPosition.invalid;
        /// <summary>
        /// Both lists hold NumOfViews + 1 entries after Initialize and are indexed by screen
        /// position, so slot 0 is allocated but the all-zone update fills only slots 1..NumOfViews.
        /// </summary>
        private List<bool> isInitDoneSpeakerList = new List<bool>();
        private List<SoundTvOutputRoute> selectedSpeakerList = new List<SoundTvOutputRoute>();

        private BluetoothAudio btAudio = null;
        /// <summary>
        /// Set true when at least two last-connected Bluetooth speakers are recorded; the Bluetooth
        /// event can only lower it.
        /// </summary>
        private bool isLastConnectedBtSpeakerMax = false;

        /// <summary>
        /// CheckLastConnectedSpeakerMax runs first because it creates btAudio, and RegisterCallback
        /// attaches the Bluetooth handler only when btAudio is not null.
        /// </summary>
        private SpeakerManager()
        {
            CheckLastConnectedSpeakerMax();
            RegisterCallback();
        }

        /// <summary>
        /// Detaches the Audio, screen-switch and Bluetooth handlers; the vconf notification added
        /// in RegisterCallback is not removed here.
        /// </summary>
        ~SpeakerManager()
        {
            UnregisterCallback();
        }

        /// <summary>
        /// Entries are appended rather than reset, so the lists grow on every call unless Terminate
        /// has cleared them in between.
        /// </summary>
        public void Initialize()
        {
            FSLogger.Info("MSprofileMajor0 SpeakerManager Init START");

            // The loop bound is inclusive: with NumOfViews = 2 it adds three entries, giving valid
            // indices 0, 1 and 2.
            for(int i = 0; i <= CommonConfig.NumOfViews; i++)
            {
                isInitDoneSpeakerList.Add(false);
                selectedSpeakerList.Add(SoundTvOutputRoute.Off);
            }

            // Set before the dual-sound and Bluetooth checks; from here on, Audio events are
            // forwarded to this class's own events.
            initDone = true;
            FSLogger.Info("MSprofileMajor0 SpeakerManager Init END");
            GetDualSoundValue();
            CheckLastConnectedSpeakerMax();
        }

        /// <summary>
        /// Handlers stay attached after this; clearing initDone makes them drop events, and the
        /// emptied lists make OnSwitchScreen fail its bounds check and return.
        /// </summary>
        public void Terminate()
        {
            FSLogger.Info("Terminate");

            initDone = false;

            selectedSpeakerList.Clear();
            isInitDoneSpeakerList.Clear();
        }

        /// <summary>
        /// A failed read is only logged, so the caller gets false and cannot tell it from "not
        /// muted".
        /// </summary>
        public bool GetMasterMute()
        {
            using (new CheckDeadlock("GetMasterMute"))
            {
                bool mute = false;

                int ret = Audio.SoundManagerGetMasterMute(ref mute);
                if (ret != 0)
                {
                    FSLogger.Error("Fail to get master mute");
                }

                return mute;
            }
        }

        /// <summary>
        /// Returns true only when the sound manager returns 0.
        /// </summary>
        public bool SetMasterMute(bool onoff)
        {
            using (new CheckDeadlock(string.Format("SetMasterMute : {0}", onoff)))
            {
                int ret = Audio.SoundManagerSetMasterMute(onoff);
                if (ret != 0)
                {
                    FSLogger.Error("Fail to set master mute");
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// A failed read returns 0, the same value as a real volume of zero.
        /// </summary>
        public int GetMasterVolume()
        {
            using (new CheckDeadlock("GetMasterVolume"))
            {
                int volume = 0;

                int ret = Audio.SoundManagerGetMasterVolume(ref volume);
                if (ret != 0)
                {
                    FSLogger.Error("Fail to get master volume");
                }

                return volume;
            }
        }

        public bool SetMasterVolume(int volume)
        {
            using (new CheckDeadlock(string.Format("SetMasterVolume : {0}", volume)))
            {
                int ret = Audio.SoundManagerSetMasterVolume(volume);
                if (ret != 0)
                {
                    FSLogger.Error("Fail to set master volume");
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Returns false when the read fails, so a failure looks like mixing being off.
        /// </summary>
        public bool IsMultiviewMixingModeOn()
        {
            using (new CheckDeadlock("GetMultiviewMixingMode"))
            {
                bool onoff = false;

                int ret = Audio.SoundManagerGetMultiviewMixingMode(ref onoff);
                if (ret != 0)
                {
                    FSLogger.Error("Fail to get multiview mixing mode");
                }

                FSLogger.Error(string.Format("MixingMode : {0}", onoff));
                return onoff;
            }
        }

        /// <summary>
        /// When turning mixing on, both screen positions are mapped to zone ids through
        /// ScreenManager.GetRscID; when turning it off, the zone arguments are ignored.
        /// </summary>
        public bool SetMultiviewMixingMode(bool onoff, MVScreenPosition zone1 = MVScreenPosition.Invalid, MVScreenPosition zone2 = MVScreenPosition.Invalid)
        {
            using (new CheckDeadlock(string.Format("SetMultiviewMixingMode : {0}", onoff)))
            {
                OnSoundMixingModeChanged?.Invoke(onoff);

                if (onoff)
                {
                    int ret = Audio.SoundManagerSetMultiviewMixingMode(onoff,
                    Singleton<ScreenManager>.GetInstance().GetRscID(zone1),
                    Singleton<ScreenManager>.GetInstance().GetRscID(zone2));

                    if (ret != 0)
                    {
                        FSLogger.Error("Fail to set multiview mixing mode");
                        return false;
                    }
                }
                else
                {
                    int ret = Audio.SoundManagerSetMultiviewMixingMode(onoff);
                    if (ret != 0)
                    {
                        FSLogger.Error("Fail to set multiview mixing mode");
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Unlike the other accessors this runs without a CheckDeadlock scope; it returns Off when
        /// the read fails.
        /// </summary>
        public SoundTvOutputRoute GetMultiviewSpeakerRoute(MVScreenPosition curZone)
        {
            SoundTvOutputRoute speaker = SoundTvOutputRoute.Off;

            int ret = Audio.SoundManagerGetMultiviewSpeakerSelectionWithZoneId(ref speaker, Singleton<ScreenManager>.GetInstance().GetRscID(curZone));

            if (ret != 0)
            {
                FSLogger.Error(string.Format("[vsid : {0}] Fail to get multiview speaker selection", curZone));
                return SoundTvOutputRoute.Off;
            }

            FSLogger.Error(string.Format("Current Zone:{0}, Speaker : {1}", curZone, speaker));
            return speaker;
        }

        /// <summary>
        /// Returns 0 when the read fails.
        /// </summary>
        public int GetMultiviewVolumeBalance(MVScreenPosition zone)
        {
            using (new CheckDeadlock(string.Format("GetMultiviewVolumeBalance : {0}", zone)))
            {
                int volume = 0;

                int ret = Audio.SoundManagerGetMultiviewVolumeBalanceWithZoneId(ref volume, Singleton<ScreenManager>.GetInstance().GetRscID(zone));
                if (ret != 0)
                {
                    FSLogger.Error("Fail to get multiview volume balance");
                }

                return volume;
            }
        }

        public bool SetMultiviewVolumeBalance(int rate, MVScreenPosition zone)
        {
            using (new CheckDeadlock(string.Format("SetMultiviewVolumeBalance : {0}, {1}", rate, zone)))
            {
                int ret = Audio.SoundManagerSetMultiviewVolumeBalanceWithZoneId(rate, Singleton<ScreenManager>.GetInstance().GetRscID(zone));
                if (ret != 0)
                {
                    FSLogger.Error("Fail to set multiview volume balance");
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Reads the single, non-zone speaker route; returns Off when the read fails.
        /// </summary>
        public SoundTvOutputRoute GetSpeakerSelection()
        {
            using (new CheckDeadlock("GetSpeakerSelection"))
            {
                SoundTvOutputRoute route = SoundTvOutputRoute.Off;
                int ret = Audio.SoundManagerGetSpeakerSelection(ref route);
                if (ret != 0)
                {
                    FSLogger.Error("Fail to get speaker selection");
                }

                return route;
            }
        }

        public bool SetSpeakerSelection(SoundTvOutputRoute route, MVScreenPosition zone)
        {
            using (new CheckDeadlock(string.Format("SetSpeakerSelection zone:{0}, route:{1}", zone, route)))
            {
                // Like the getters, this maps the screen position through GetRscID to get the
                // zone id.
                int ret = Audio.SoundManagerSetMultiviewSpeakerSelectionWithZoneId(route, Singleton<ScreenManager>.GetInstance().GetRscID(zone));
                if (ret != 0)
                {
                    FSLogger.Error("Fail to set speaker selection");
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// True once GetDualSoundValue has mapped a non-negative vconf index to a position other
        /// than invalid.
        /// </summary>
        public bool IsDualSpeakerEnabled()
        {
            FSLogger.Error(string.Format("IsDualSpeakerEnabled : {0}",
                !dualSoundZonePosition.Equals(MVScreenPosition.invalid)));
            return !dualSoundZonePosition.Equals(MVScreenPosition.invalid);
        }

        /// <summary>
        /// Returns invalid when no sub-audio zone is set.
        /// </summary>
        public MVScreenPosition GetSubSpeakerZone()
        {
            FSLogger.Error(string.Format("GetSubSpeakerZone : {0}", dualSoundZonePosition));
            return dualSoundZonePosition;
        }

        /// <summary>
        /// Swaps the stored route and the "reported" flag between the two positions, so each zone's
        /// speaker follows the screen it was moved with.
        /// </summary>
        private void OnSwitchScreen(MVScreenPosition source, MVScreenPosition destination)
        {
            int src = (int)source;
            int dest = (int)destination;

            FSLogger.Error(string.Format("OnSwitchZone source:{0}, destination:{1}", source, destination));
            // Rejects any index past the end. With NumOfViews = 2 the count is 3, so a destination
            // of 3 is refused, and an empty list before Initialize or after Terminate refuses
            // every swap.
            if (selectedSpeakerList.Count() <= src || selectedSpeakerList.Count() <= dest)
            {
                FSLogger.Error(string.Format("Fail to Switch zone speaker. selectedSpeakerList.Count():{0}", selectedSpeakerList.Count()));
                return;
            }

            SoundTvOutputRoute tempSpeaker = selectedSpeakerList[src];
            selectedSpeakerList[src] = selectedSpeakerList[dest];
            selectedSpeakerList[dest] = tempSpeaker;

            bool tempInitDone = isInitDoneSpeakerList[src];
            isInitDoneSpeakerList[src] = isInitDoneSpeakerList[dest];
            isInitDoneSpeakerList[dest] = tempInitDone;

            OnScreenSwitched?.Invoke(source, destination);
        }

        /// <summary>
        /// Each handler is removed before it is added, so calling this again does not attach any
        /// handler twice.
        /// </summary>
        private void RegisterCallback()
        {
            FSLogger.Error("RegisterCallback");

            Singleton<ResourceCenterControl>.GetInstance().OnSwitchScreen -= OnSwitchScreen;
            Audio.masterMuteChanged -= MasterMuteChanged;
            Audio.masterVolumeChanged -= MasterVolumeChanged;
            Audio.multiviewSpeakerSelectionChanged -= MultiviewSpeakerChanged;
            Singleton<ResourceCenterControl>.GetInstance().OnSwitchScreen += OnSwitchScreen;
            Audio.masterMuteChanged += MasterMuteChanged;
            Audio.masterVolumeChanged += MasterVolumeChanged;
            Audio.multiviewSpeakerSelectionChanged += MultiviewSpeakerChanged;

            // The Bluetooth handler is hooked only when CheckLastConnectedSpeakerMax managed to
            // create btAudio.
            if (btAudio != null)
            {
                try
                {
                    btAudio.LastBluetoothSpeakerInfoChangedEventHandler -= OnLastBtSpeakerInfoChanged;
                }
                catch(Exception e)
                {
                    FSLogger.Error("Fail to unregister callback. error : " + e.Message);
                }

                btAudio.LastBluetoothSpeakerInfoChangedEventHandler += OnLastBtSpeakerInfoChanged;
            }
            // The vconf notification is first ignored and then requested, so OnChangeDualSoundInfo
            // fires once per key change even after repeated registration; failures in either step
            // are logged and do not stop the other.
            try
            {
                if (Vconf.IgnoreKeyChanged("memory/org.tizen.btapp/sub_audio_zoneid", OnChangeDualSoundInfo) != 0)
                {
                    FSLogger.Debug("vconf[memory/org.tizen.btapp/sub_audio_zoneid] Ignore error");
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to ignore vconf callback err : " + e.Message);
            }

            try
            {
                if (Vconf.NotifyKeyChanged("memory/org.tizen.btapp/sub_audio_zoneid", 
                    OnChangeDualSoundInfo, IntPtr.Zero) != 0)
                {
                    FSLogger.Debug("vconf[memory/org.tizen.btapp/sub_audio_zoneid] Notify error");
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get vconf callback err : " + e.Message);
            }
        }

        /// <summary>
        /// Mirrors RegisterCallback, except that the vconf key notification is left in place.
        /// </summary>
        private void UnregisterCallback()
        {
            FSLogger.Error("m_UnregisterCallback");
 
            Singleton<ResourceCenterControl>.GetInstance().OnSwitchScreen -= OnSwitchScreen;
            Audio.masterMuteChanged -= MasterMuteChanged;
            Audio.masterVolumeChanged -= MasterVolumeChanged;
            Audio.multiviewSpeakerSelectionChanged -= MultiviewSpeakerChanged;

            if (btAudio != null)
            {
                btAudio.LastBluetoothSpeakerInfoChangedEventHandler -= OnLastBtSpeakerInfoChanged;
            }
        }

        /// <summary>
        /// Records the newly reported route in the per-zone lists, turns mixing off if the
        /// Bluetooth sub-audio zone is active, and then forwards the report with the position it
        /// was resolved to.
        /// </summary>
        private void MultiviewSpeakerChanged(object sender, MultiviewSpeakerSelectionChangedEventArgs e)
        {
            FSLogger.Error(string.Format("MultiviewSpeakerChanged. [vsid:{0}] [{1}]", e.Zoneid, e.Route));

            if (initDone == false)
            {
                FSLogger.Error("SpeakerManager is not ready");
                return;
            }

            MVScreenPosition changedZone = MVScreenPosition.invalid;
            // A zone id of -1 is treated as applying to all views. Without dual-sound support,
            // slots 1..NumOfViews all take the route and the focused audio zone is reported. With
            // dual-sound support, nothing is stored and changedZone stays invalid.
            if (e.Zoneid == -1)
            {
                if (!CommonConfig.IsDualSoundSupport)
                {
                    FSLogger.Error("set selectedSpeakerVS1 and selectedSpeakerVS2.");
                    changedZone = Singleton<ResourceCenterControl>.GetInstance().CurrentAudioFocus;
                    for (int i = 1; i <= CommonConfig.NumOfViews; i++)
                    {
                        selectedSpeakerList[i] = e.Route;
                        isInitDoneSpeakerList[i] = true;
                    }
                }
            }
            else
            {
                ScreenManager mScreenManager = Singleton<ScreenManager>.GetInstance();
                // The zone id is mapped back to a screen position and used directly as a list
                // index, relying on the lists having been sized by Initialize.
                changedZone = mScreenManager.GetScreenPositionByRscID(e.Zoneid);
                selectedSpeakerList[(int)changedZone] = e.Route;
                isInitDoneSpeakerList[(int)changedZone] = true;
            }

            // While a Bluetooth sub-audio zone is active, any speaker change while mixing is on
            // sends the sound-distribution KPI and switches mixing off through
            // SetMultiviewMixingMode.
            if (IsDualSpeakerEnabled() && IsMultiviewMixingModeOn())
            {
                Singleton<SoundDistributionControl>.GetInstance().SendChangeSoundDistributionKPI();
                SetMultiviewMixingMode(false, MVScreenPosition.invalid, MVScreenPosition.invalid);
            }

            OnMultiviewSpeakerChanged?.Invoke(sender, e, changedZone);
        }

        /// <summary>
        /// Runs on the vconf key change. It rereads the sub-audio zone, and when a zone is now set
        /// it reports the Bluetooth speaker connection and resets the sound-distribution values.
        /// </summary>
        private void OnChangeDualSoundInfo(IntPtr node, IntPtr userData)
        {
            FSLogger.Error("OnChangeDualSoundInfo");

            // get the current dual sound zone index value.
            GetDualSoundValue();
            if (dualSoundZonePosition != MVScreenPosition.invalid)
            {
                KPI.KPIManager.API.SendKPIConnectBTSpeaker(dualSoundZonePosition);
                // Sound Picture Adjust
                Singleton<SoundDistributionControl>.GetInstance().InitSoundDistributionValue();
            }
        }

        /// <summary>
        /// A negative vconf value maps to invalid, and any other value is translated from a zone id
        /// to a screen position. If reading the key throws, the previous position is kept.
        /// </summary>
        private void GetDualSoundValue()
        {
            try
            {
                int dualSoundZoneIndex;
                Vconf.GetInt("memory/org.tizen.btapp/sub_audio_zoneid", out dualSoundZoneIndex);
                FSLogger.Error(string.Format("GetDualSoundValue : {0}", dualSoundZoneIndex));
                dualSoundZonePosition = dualSoundZoneIndex < 0 ? MVScreenPosition.invalid :
                    Singleton<ScreenManager>.GetInstance().GetScreenPositionByRscID(dualSoundZoneIndex);
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get GetDualSoundValue Vconf : " + e.Message);
            }
        }

        /// <summary>
        /// Forwards volume changes only after Initialize, like the mute handler below.
        /// </summary>
        private void MasterVolumeChanged(object sender, MasterVolumeChangeEvent e)
        {
            FSLogger.Error(string.Format("MasterVolumeChanged : {0}", e.Level));

            if (initDone == false)
            {
                FSLogger.Error("SpeakerManager is not ready");
                return;
            }

            OnMasterVolumeChanged?.Invoke(sender, e);
        }

        private void MasterMuteChanged(object sender, MasterMuteChangeEvent e)
        {
            FSLogger.Error(string.Format("MasterMuteChanged : {0}", e.Mute));

            if (initDone == false)
            {
                FSLogger.Error("SpeakerManager is not ready");
                return;
            }

            OnMasterMuteChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Sends the Bluetooth settings app a launch request whose bundle carries the disconnect
        /// command.
        /// </summary>
        public void DisconnectMultiviewBtSubAudio()
        {
            FSLogger.Error("DisconnectMultiviewBtSubAudio");
            Dictionary<string, string> bundle = new Dictionary<string, string>();
            bundle.Add("cmd", "disconnect_multiview_bt_sub_audio");
            Singleton<AppLauncher>.GetInstance().LaunchApp(
                "org.tizen.btapp", AppLauncher.LaunchType.Normal, bundle, true);
        }

        /// <summary>
        /// btAudio is created only once and reused on later calls. A null list leaves the flag
        /// unchanged; otherwise a count of 2 or more sets it true and 1 sets it false. An exception
        /// only logs and leaves the flag as it was.
        /// </summary>
        private void CheckLastConnectedSpeakerMax()
        {
            // if btAudio is null, create BluetoothAudio.
            try
            {
                if (btAudio == null)
                {
                    btAudio = new BluetoothAudio();
                }

                List<LastBluetoothSpeaker> list = btAudio.GetLastConnectedSpeakerInfo();
                if(list == null)
                {
                    FSLogger.Error("CheckLastConnectedSpeakerMax last BT Speaker is null");
                    return;
                }
                FSLogger.Error(string.Format("CheckLastConnectedSpeakerMax last bt speaker count : {0}", list.Count));
                isLastConnectedBtSpeakerMax = list.Count >= 2;
            }
            catch(Exception e)
            {
                FSLogger.Error("Fail to GetLastConnectedSpeakerInfo " + e.Message);
            }
        }

        /// <summary>
        /// The check lowers the flag only while it is true: with it set, an update listing one
        /// speaker makes it false, and no update here can set it back to true.
        /// </summary>
        private void OnLastBtSpeakerInfoChanged(object sender, LastBtSpkInfoChangedEventArgs e)
        {
            FSLogger.Error(string.Format("OnLastBtSpeakerInfoChanged last bt speaekr count : {0}", e.List.Count));
            e.List.ForEach(speaker => FSLogger.Error("connected speaker : " + speaker.Info.Name));
            if (isLastConnectedBtSpeakerMax)
            {
                // if isLastConnectedBtSpeakerMax is true and now receive callback, that means 1 of 2 speaeks is connect
                // so we need to check Max value.
                    isLastConnectedBtSpeakerMax = e.List.Count >= 2;
            }
        }
        /// <summary>
        /// Reflects the last value from CheckLastConnectedSpeakerMax or OnLastBtSpeakerInfoChanged.
        /// </summary>
        public bool IsLastConnectedBtSpeakerMax()
        {
            FSLogger.Error(string.Format("IsLastConnectedBtSpeakerMax {0}", isLastConnectedBtSpeakerMax));
            return isLastConnectedBtSpeakerMax;
        }

        /// <summary>
        /// Based on the non-zone route from GetSpeakerSelection, so a failed read gives Off and
        /// returns false.
        /// </summary>
        public bool IsCurrentUSBSpeaker()
        {
            SoundTvOutputRoute currentSpeaker = GetSpeakerSelection();
            FSLogger.Error(string.Format("current speaker : {0}", currentSpeaker));
            return currentSpeaker == SoundTvOutputRoute.USB;
        }

    }
}
