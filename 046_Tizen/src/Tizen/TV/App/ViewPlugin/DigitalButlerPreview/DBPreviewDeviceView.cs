/*
 * Device preview card that turns JSON strings into a device tile. BindItemData and UpdateItemData
 * parse the payload into DBPreviewData, copy it to the base card's text properties and to private
 * cached fields, and set the action image. They then rebuild or reuse the device icon and play its
 * animation. UpdateItemData first compares the payload with the cache and returns early when
 * nothing changed, while a vconf key read in the constructor and watched through a change callback
 * sets the dim flag that dims the card and blocks selection.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.System;
using Tizen.TV.System;
using Tizen.NUI.BaseComponents;
using Tizen.Tv.App.ViewPlugin.DigitalButlerPreview;
using Tizen.TV.FLUX.Component;
using ViewPluginDigitalButlerPreview.Animation;
using ViewPluginDigitalButlerPreview.Enum;

namespace Tizen.Tv.App.ViewPlugin.DigitalButlerPreview
{
    internal class DBPreviewDeviceView : DBPreviewBaseDeviceView
    {
        /// <summary>
        /// Current icon child of DeviceIconArea, either a DeviceIcon or an ImageBox; MakeNewIcon
        /// swaps it when the icon kind changes.
        /// </summary>
        private Component newDeviceIcon;
        /// <summary>
        /// These strings and the state fields below cache the last applied payload so
        /// IsUpdateRequired can skip unchanged updates.
        /// </summary>
        private string deviceIcon = "";
        private string deviceName = "";
        private string deviceState = "";
        private string actionIcon = "";
        private string roomName = "";

        private ViewPluginDigitalButlerPreview.Animation.ProgressIconAnimation progressIcon;
        /// <summary>
        /// Starts as Unknown, which GetActiveState never returns, and cloudState and runningState
        /// start null, so the first comparison always finds a change.
        /// </summary>
        private ActiveState deviceActiveState = ActiveState.Unknown;
        private CloudDeviceStatus? cloudState = null;
        private bool? runningState = null;
        /// <summary>
        /// True while the watched vconf value is 0; a dimmed card ignores selection.
        /// </summary>
        private bool dim = false;

        public DBPreviewDeviceView()
        {
            PreviewLogger.Info(" DB: DBPreviewDeviceView ");
            // A return of 0 is treated as a successful read; only a successful read of 0 dims the
            // card here, and any other outcome leaves it undimmed until the callback fires.
            int ret = Vconf.GetInt(Globals.ST_SERVICE_UP, out int val);
            if(ret == 0 && val == 0)
            {
                PreviewLogger.Debug($"value of the vconf: {val}");
                dim = true;
                dimCard(dim);
            }
            // Registers OnSTServiceVconfChange for later changes of the same key, with no user
            // data.
            Vconf.NotifyKeyChanged(Globals.ST_SERVICE_UP, OnSTServiceVconfChange, IntPtr.Zero);
        }

        public override void BindItemData(object data)
        {
            try
            {
                // data is expected to be a JSON object string; a parse failure is caught and only
                // logged below, leaving the card as it was.
                DBPreviewData deviceData = JObject.Parse(data as string).ToObject<DBPreviewData>();
                if (deviceData is not null)
                {
                    // These properties feed the base card's visible text, while the private fields
                    // below form the cache that IsUpdateRequired reads.
                    this.DeviceName = deviceData.title;
                    this.DeviceState = deviceData.subtitle;
                    this.RoomName = deviceData.room;
                    deviceIcon = deviceData.iconImageUrl;
                    deviceName = deviceData.title;
                    deviceState = deviceData.subtitle;
                    actionIcon = deviceData.actionImageUrl;
                    deviceActiveState = deviceData.activeState.GetActiveState();
                    roomName = deviceData.room;
                    cloudState = deviceData.cloudState.GetCloudDeviceStatus();
                    runningState = deviceData.runningState;

                    PreviewLogger.Debug("deviceName " + deviceName + " and deviceIcon " + deviceIcon);
                    // An empty or missing action image clears the action icon resource instead of
                    // keeping the previous one.
                    if (!string.IsNullOrEmpty(deviceData.actionImageUrl))
                    {
                        ActiveIconInc.SetImageResource(deviceData.actionImageUrl);
                        ActiveIconInc.RaiseToTop();
                    }
                    else
                    {
                        ActiveIconInc.SetImageResource("");
                    }
                    // Runs after the cache is filled; MakeNewIcon also reparses data to start the
                    // icon animation.
                    MakeNewIcon(deviceIcon, data);
                    this.UpdateLayout();
                }
                else
                {
                    PreviewLogger.Error("Device data is null");
                }
            }
            catch (Exception e)
            {
                PreviewLogger.Error(e.Message);
            }
        }

        /// <summary>
        /// Returns false only when all eight cached values equal the payload's; for example, a
        /// payload whose activeState changes from 0 to 1 maps InActive to Active and returns true.
        /// </summary>
        private bool IsUpdateRequired(in DBPreviewData devicedata)
        {
            ActiveState activeState = devicedata.activeState.GetActiveState();
            if(deviceActiveState == activeState && roomName == devicedata.room && devicedata.iconImageUrl == deviceIcon && devicedata.title == deviceName &&
                devicedata.subtitle == deviceState && devicedata.actionImageUrl == actionIcon &&
                cloudState == devicedata.cloudState.GetCloudDeviceStatus() && runningState == devicedata.runningState)
            {
                PreviewLogger.Debug("no change in device card");
                return false;
            }
            return true;
        }
        public override void UpdateItemData(object data)
        {
            try
            {
                DBPreviewData deviceData = JObject.Parse(data as string).ToObject<DBPreviewData>();
                if (deviceData is not null)
                {
                    // Skipping here avoids rebuilding the icon and replaying its animation when
                    // the same payload arrives again.
                    if (!IsUpdateRequired(in deviceData))
                    {
                        PreviewLogger.Debug("no change in device card");
                        return;
                    }
                    this.DeviceName = deviceData.title;
                    this.DeviceState = deviceData.subtitle;
                    this.RoomName = deviceData.room;
                    // The cached fields are what IsUpdateRequired compares against, so all of them
                    // must be set together.
                    deviceActiveState = deviceData.activeState.GetActiveState();
                    deviceIcon = deviceData.iconImageUrl;
                    deviceName = deviceData.title;
                    deviceState = deviceData.subtitle;
                    actionIcon = deviceData.actionImageUrl;
                    roomName = deviceData.room;
                    cloudState = deviceData.cloudState.GetCloudDeviceStatus();
                    runningState = deviceData.runningState;

                    PreviewLogger.Debug($"deviceName {deviceName} and deviceIcon {deviceIcon} and ActiveState {deviceActiveState}");
                    if (!string.IsNullOrEmpty(deviceData.actionImageUrl))
                    {
                        ActiveIconInc.SetImageResource(deviceData.actionImageUrl);
                        ActiveIconInc.RaiseToTop();
                    }
                    else
                    {
                        ActiveIconInc.SetImageResource("");
                    }
                    MakeNewIcon(deviceIcon, data);
                    this.UpdateLayout();
                }
                else
                {
                    PreviewLogger.Error("Device data is null");
                }
            }
            catch (Exception e)
            {
                PreviewLogger.Error(e.Message);
            }
        }

        /// <summary>
        /// While dimmed, selection only logs; otherwise the base click runs and the progress
        /// animation starts.
        /// </summary>
        public override void OnSelected()
        {
            PreviewLogger.Entry();
            if (!dim)
            {
                base.OnSelected();
                PlayProgressAnimation();
            }
            else
                PreviewLogger.Error("Data has not been received yet");
        }
        public void PlayProgressAnimation()
        {
            PreviewLogger.Entry();
            // The progress animation is shown only for cards that have an action image.
            if (string.IsNullOrEmpty(this.actionIcon))
            {
                PreviewLogger.Error("actionIcon is null or empty.");
                return;
            }
            // Created once and kept as a child of ActiveIconBGInc; later selections replay the
            // same instance.
            if (progressIcon == null)
            {
                progressIcon = new ProgressIconAnimation();
                progressIcon.UnitSize = Globals.F_ACTION_ICON_SIZE;
                this.ActiveIconBGInc.Add(progressIcon);
            }
            progressIcon.PlayAnimation();
        }
        /// <summary>
        /// Builds a Lottie icon that plays once, with lite animation off and a zero-width border.
        /// </summary>
        private DeviceIcon MakeNewLottieIcon(string iconPath)
        {
            PreviewLogger.Entry();
            DeviceIcon findAnimationView = new DeviceIcon();
            findAnimationView.UnitSize = Globals.F_ACTION_ICON_SIZE;
            findAnimationView.IconURL = iconPath;
            findAnimationView.LiteAnimationOff = true;
            findAnimationView.LoopCount = 1;
            findAnimationView.BorderColor = Color.Blue;
            findAnimationView.BorderWidth = 0;
            PreviewLogger.Info("File Name [" + findAnimationView.JsonFilePath + "]");
            return findAnimationView;
        }

        /// <summary>
        /// Static counterpart of MakeNewLottieIcon, with the same size and border settings.
        /// </summary>
        private ImageBox MakeNewImageIcon(string iconPath)
        {
            PreviewLogger.Entry();
            var deviceIcon = new ImageBox
            {
                UnitSize = Globals.F_ACTION_ICON_SIZE,
                ResourceUrl = iconPath,
                BorderColor = Color.Blue,
                BorderWidth = 0
            };
            PreviewLogger.Info("File Name [" + deviceIcon.ResourceUrl + "]");
            return deviceIcon;
        }

        /// <summary>
        /// Parses the data a second time to read cloud and running state; only Lottie icons
        /// animate.
        /// </summary>
        private void PlayIconAnimation(object data)
        {
            PreviewLogger.Entry();
            var deviceData = JObject.Parse(data as string).ToObject<DBPreviewData>();
            CloudDeviceStatus deviceCloudState = deviceData.cloudState.GetCloudDeviceStatus();
            ActiveState deviceActiveState = deviceData.activeState.GetActiveState();
            PreviewLogger.Info($"deviceCloudState is: {deviceCloudState}  -  activeState is: {deviceActiveState}  -  runningState is: {deviceData.runningState}");
            if (newDeviceIcon is DeviceIcon)
            {
                (newDeviceIcon as DeviceIcon).PlayAnimation((deviceCloudState, deviceActiveState, deviceData.runningState));
            }
            PreviewLogger.Exit();
        }

        /// <summary>
        /// Chooses the icon kind by whether path contains ".json"; for example "icon.json" gives a
        /// DeviceIcon and "icon.png" an ImageBox. An icon of the matching kind is updated in place,
        /// and one of the other kind is removed and replaced.
        /// </summary>
        private void MakeNewIcon(string path, object data)
        {
            PreviewLogger.Entry();
            if (path.Contains(".json"))
            {
                PreviewLogger.Info("json data");
                // Clearing the reference lets the null check below create the Lottie icon in place
                // of the removed ImageBox.
                if (newDeviceIcon is ImageBox)
                {
                    this.DeviceIconArea.Remove(newDeviceIcon as ImageBox);
                    newDeviceIcon = null;
                }

                if(newDeviceIcon is DeviceIcon deviceIconComp)
                {
                    deviceIconComp.IconURL = path;
                }
                // newDeviceIcon is null here only for the first .json icon or right after an
                // ImageBox was removed.
                if (this.newDeviceIcon == null && !string.IsNullOrEmpty(path))
                {
                    newDeviceIcon = MakeNewLottieIcon(path);
                    this.DeviceIconArea.Add(newDeviceIcon);
                }
            }
            else
            {
                // Covers both the case of no icon yet and a DeviceIcon left from an earlier .json
                // path.
                if (!(newDeviceIcon is ImageBox))
                {
                    this.DeviceIconArea.Remove(newDeviceIcon);
                    newDeviceIcon = MakeNewImageIcon(path);
                    this.DeviceIconArea.Add(newDeviceIcon);
                }
                else
                {
                    var img = newDeviceIcon as ImageBox;
                    // Setting ResourceUrl only when it differs avoids reloading the same image.
                    if (img.ResourceUrl != path)
                    {
                        img.ResourceUrl = path;
                    }
                    else
                        PreviewLogger.Info("Already icon image box is created. icon path : " + path);
                }
            }

            // Runs on every bind and applied update, even when the icon object was reused.
            PlayIconAnimation(data);
            this.UpdateLayout();
        }

        /// <summary>
        /// Called by vconf when the key changes: a failed read or the value 7 undims, 0 dims, and
        /// any other value keeps the current dim state before dimCard reapplies it.
        /// </summary>
        private void OnSTServiceVconfChange(IntPtr node, IntPtr data)
        {
            int ret = Vconf.GetInt(Globals.ST_SERVICE_UP, out int val);
            if(ret != 0 || val == 7)
            {
                dim = false;
            }
            else if(val == 0)
            {
                dim = true;
            }
            PreviewLogger.Debug($"value of vconf: {val}");
            dimCard(dim);
        }
    }
}
