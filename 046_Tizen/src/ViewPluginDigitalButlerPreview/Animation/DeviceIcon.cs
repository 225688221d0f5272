/*
 * Animates a device icon from one Lottie file whose named markers hold the connect, disconnect,
 * inactivate, activate and running segments. Callers pass the device's cloud status, active state
 * and running flag. GetAnimationTarget reduces these to one of four states, and UpdateTarget
 * stores that state as targetState. Transact then walks currentState toward targetState one step
 * at a time through the animationTransaction table, playing each step's segment. The Finished
 * event calls Transact again until the two states match, while setting IconURL jumps straight to
 * the target without the steps in between.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Tv.App.ViewPlugin.DigitalButlerPreview;
using Tizen.TV.FLUX.Component;
using Enum = ViewPluginDigitalButlerPreview.Enum;

namespace ViewPluginDigitalButlerPreview.Animation
{
    class DeviceIcon : FrameImageBox
    {
        private enum DeviceAnimationState
        {
            Disconnect,
            Inactivate,
            Activate,
            Running,
        }

        /// <summary>
        /// Maps a (current, target) pair to the next state on the way and the marker to play for
        /// that step. Every pair of distinct states has an entry, so long moves are split into
        /// steps. For example, Disconnect to Running goes to Inactivate ("connect"), then Activate
        /// ("activate"), then Running ("running"). The Running to Activate step carries no marker
        /// name, so unless the markers include that name, nothing new plays for it.
        /// </summary>
        private static readonly Dictionary<(DeviceAnimationState from, DeviceAnimationState to), (DeviceAnimationState changeTo, string animationName)> animationTransaction = new Dictionary<(DeviceAnimationState from, DeviceAnimationState to), (DeviceAnimationState changeTo, string animationName)>()
        {
            { (DeviceAnimationState.Disconnect, DeviceAnimationState.Inactivate),   (DeviceAnimationState.Inactivate,    "connect") },
            { (DeviceAnimationState.Disconnect, DeviceAnimationState.Activate),     (DeviceAnimationState.Inactivate,    "connect") },
            { (DeviceAnimationState.Disconnect, DeviceAnimationState.Running),      (DeviceAnimationState.Inactivate,    "connect") },

            { (DeviceAnimationState.Inactivate, DeviceAnimationState.Disconnect),   (DeviceAnimationState.Disconnect,    "disconnect") },
            { (DeviceAnimationState.Inactivate, DeviceAnimationState.Activate),     (DeviceAnimationState.Activate,      "activate") },
            { (DeviceAnimationState.Inactivate, DeviceAnimationState.Running),      (DeviceAnimationState.Activate,      "activate") },

            { (DeviceAnimationState.Activate, DeviceAnimationState.Disconnect),     (DeviceAnimationState.Inactivate,    "inactivate") },
            { (DeviceAnimationState.Activate, DeviceAnimationState.Inactivate),     (DeviceAnimationState.Inactivate,    "inactivate") },
            { (DeviceAnimationState.Activate, DeviceAnimationState.Running),        (DeviceAnimationState.Running,       "running") },

            { (DeviceAnimationState.Running, DeviceAnimationState.Disconnect),      (DeviceAnimationState.Inactivate,    "inactivate") },
            { (DeviceAnimationState.Running, DeviceAnimationState.Inactivate),      (DeviceAnimationState.Inactivate,    "inactivate") },
            { (DeviceAnimationState.Running, DeviceAnimationState.Activate),        (DeviceAnimationState.Activate,      "") },
        };

        /// <summary>
        /// This table stays empty until IconURL is set, so any animation requested before then
        /// finds no marker.
        /// </summary>
        Dictionary<string, LottieTool.Scene> lottieMarkers = new Dictionary<string, LottieTool.Scene>();

        /// <summary>
        /// Recomputes the target from all three inputs on every call. If the result equals the
        /// current target, nothing else happens.
        /// </summary>
        public void PlayAnimation((Enum.CloudDeviceStatus cloudDeviceStatus, Enum.ActiveState activeState, bool runningState) value)
        {
            PreviewLogger.Info($"set target status : {value.cloudDeviceStatus} {value.activeState} {value.runningState}");

            this.UpdateTarget(GetAnimationTarget(value.cloudDeviceStatus, value.activeState, value.runningState));
        }

        /// <summary>
        /// Stops playback only; currentState and targetState keep their values.
        /// </summary>
        public void StopAnimation()
        {
            this.Stop();
        }

        public DeviceIcon()
        {
            this.Finished += this.OnFinished;
        }

        /// <summary>
        /// Both fields start at Inactivate, so a first request for Inactivate is ignored and any
        /// other target is reached starting from Inactivate.
        /// </summary>
        private DeviceAnimationState targetState = DeviceAnimationState.Inactivate;
        private DeviceAnimationState currentState = DeviceAnimationState.Inactivate;

        public string IconURL
        {
            get => this.JsonFilePath;
            set => this.UpdateIconURL(value);
        }

        /// <summary>
        /// Disconnected or UnKnown cloud status gives Disconnect. InActive or Connected status
        /// depends on activeState: UnKnown gives Running or Activate according to runningState, and
        /// Inactive or DeActive gives Inactivate. Any other combination is logged and treated as
        /// Inactivate.
        /// </summary>
        private static DeviceAnimationState GetAnimationTarget(Enum.CloudDeviceStatus cloudDeviceStatus, Enum.ActiveState activeState, bool runningState)
        {
            switch(cloudDeviceStatus)
            {
                case Enum.CloudDeviceStatus.Disconnected:
                case Enum.CloudDeviceStatus.UnKnown:
                    {
                        return DeviceAnimationState.Disconnect;
                    }

                case Enum.CloudDeviceStatus.InActive:
                case Enum.CloudDeviceStatus.Connected:
                    {
                        switch(activeState)
                        {
                            case Enum.ActiveState.UnKnown:
                                {
                                    if(runningState)
                                    {
                                        return DeviceAnimationState.Running;
                                    }
                                    else
                                    {
                                        return DeviceAnimationState.Activate;
                                    }
                                }

                            case Enum.ActiveState.Inactive:
                            case Enum.ActiveState.DeActive:
                                {
                                    return DeviceAnimationState.Inactivate;
                                }
                        }

                        break;
                    }
            }

            PreviewLogger.Error($"No map to state {cloudDeviceStatus} {activeState}");
            return DeviceAnimationState.Inactivate;
        }

        /// <summary>
        /// Returns the marker holding each state's own segment, or an empty string for values
        /// outside the enum.
        /// </summary>
        private static string GetAnimationTitle(DeviceAnimationState state)
        {
            switch(state)
            {
                case DeviceAnimationState.Disconnect:
                    {
                        return "disconnect";
                    }
                case DeviceAnimationState.Inactivate:
                    {
                        return "inactivate";
                    }
                case DeviceAnimationState.Activate:
                    {
                        return "activate";
                    }
                case DeviceAnimationState.Running:
                    {
                        return "running";
                    }
            }

            return string.Empty;
        }

        /// <summary>
        /// Names the marker whose last frame is shown when a requested marker is missing.
        /// </summary>
        private string lastPlayedAnimation = string.Empty;

        /// <summary>
        /// An unchanged URL is ignored. Otherwise this loads the new markers and sets currentState
        /// to targetState without playing transition segments. Running keeps playing its own
        /// segment. Any other state stops on the last frame of its marker, or simply stops if the
        /// file lacks that marker.
        /// </summary>
        private void UpdateIconURL(string newURL)
        {
            PreviewLogger.Entry();

            if(this.JsonFilePath == newURL)
            {
                return;
            }

            this.JsonFilePath = newURL;

            this.lottieMarkers = LottieCache.Instance.LoadMarkers(newURL);

            this.currentState = this.targetState;

            if(this.currentState == DeviceAnimationState.Running)
            {
                this.PlayAnimation(GetAnimationTitle(this.currentState));
            }
            else
            {
                this.Stop();

                if(this.lottieMarkers.TryGetValue(GetAnimationTitle(this.currentState), out var scene))
                {
                    this.CurrentFrameIndex = scene.Range.End.Value;
                }
            }

            PreviewLogger.Exit();
        }

        /// <summary>
        /// A repeated target is ignored. When the icon is idle, Transact starts at once. While a
        /// finite segment plays, the change waits for Finished, but an endless loop is interrupted
        /// right away because it would never finish.
        /// </summary>
        private void UpdateTarget(DeviceAnimationState newTarget)
        {
            PreviewLogger.Info($"{this.targetState} == {newTarget}");

            if(this.targetState == newTarget)
            {
                return;
            }

            this.targetState = newTarget;

            if(this.AnimationState != AnimationStates.Playing)
            {
                PreviewLogger.Error("not playing. transact");
                this.Transact();
                return;
            }

            if(this.LoopCount == -1 || this.LoopCount == 0) // run to Inifinite
            {
                PreviewLogger.Error("running infinite. transact");
                this.Transact();
            }
        }

        /// <summary>
        /// Returns true once a segment has started and leaves the remaining steps to OnFinished. If
        /// a step's marker is missing, currentState still advances and the loop tries the next step
        /// at once, so missing segments are skipped instead of blocking.
        /// </summary>
        private bool Transact()
        {
            PreviewLogger.Entry();

            if(this.currentState == this.targetState)
            {
                PreviewLogger.Info($"Animation transaction complete: {this.targetState}");
                return false;
            }

            while(this.currentState != this.targetState)
            {
                // This is reached only for states outside the table, since every pair of distinct
                // states is listed.
                if(!animationTransaction.TryGetValue((currentState, targetState), out var result))
                {
                    PreviewLogger.Error($"No Transaction defined: {this.currentState} -> {this.targetState}");
                    return false;
                }

                this.currentState = result.changeTo;

                if(this.PlayAnimation(result.animationName))
                {
                    PreviewLogger.Error($"play animtation: {result.animationName}");
                    return true;
                }
            }

            PreviewLogger.Exit();
            return false;
        }

        /// <summary>
        /// Plays the named marker's frame range with the loop count stored in the marker, and
        /// records the name. If the marker is missing, it stops, and when the previously played
        /// marker exists it jumps to that marker's last frame so the icon rests there. It returns
        /// false in both missing cases.
        /// </summary>
        private bool PlayAnimation(string name)
        {
            PreviewLogger.Entry();

            if(this.lottieMarkers.TryGetValue(name, out var scene))
            {
                this.Stop();

                PreviewLogger.Info($"play for : {name} : {scene.Range.Start.Value}-{scene.Range.End.Value} x {scene.Loop}");

                this.SetMinandMaxFrame(scene.Range.Start.Value, scene.Range.End.Value, false);
                this.LoopCount = scene.Loop;

                lastPlayedAnimation = name;
                this.Play();

                return true;
            }
            else
            {
                PreviewLogger.Error($"nothing to play for : {name}");
                PreviewLogger.Error($"file: {this.JsonFilePath}");

                if(lottieMarkers.TryGetValue(lastPlayedAnimation, out var last))
                {
                    PreviewLogger.Info($"move to last frame");
                    Stop();
                    this.CurrentFrameIndex = last.Range.End.Value;
                    return false;
                }
                else
                {
                    this.Stop();
                }

                PreviewLogger.Exit();
                return false;
            }
        }

        /// <summary>
        /// Each finished segment moves the icon one more step toward targetState; when the two
        /// states already match, Transact only logs.
        /// </summary>
        private void OnFinished(object sender, FinishedEventArgs e)
        {
            PreviewLogger.Info($"Animation finished : {this.ID} : [{this.currentState}]");
            this.Transact();
        }
    }
}
