/*
 * Drives a Lottie device-status icon through a small state machine whose steps are named markers
 * in the loaded animation file. Public PlayAnimation maps cloud and activity status to one of four
 * target states. UpdateTarget then either steps toward that target at once or waits until the
 * current clip ends. Each step looks up the pair (current, target) in a static table, which yields
 * an intermediate state and a marker to play. currentState is advanced before the clip plays, and
 * the Finished handler calls Transact again until current equals target. Changing IconUrl loads
 * the new file's markers and jumps straight to the target state without any transition clips.
 */
using System;
using System.Collections.Generic;

using ZenlaLix.Common;
using ZenlaLix.Enum.Things;
using MimeVex.Utility;
using Tizen.TV.FLUX.Component;

namespace MimeVex.STComponent.AnimationIcon
{
    /// <summary>
    /// Every ordered pair of different states has an entry in animationTransaction, and each entry
    /// moves one state along the route. For example, Running to Disconnect first plays "inactivate"
    /// to reach Inactivate, and the next step plays "disconnect". The Running to Activate entry
    /// carries an empty marker name, so that step plays nothing unless the file has such a marker.
    /// </summary>
    internal class DeviceAnimationIcon : FrameImageBox
    {
        // tuple format <current, target to transact to>
        static readonly Dictionary<ValueTuple<DeviceAnimationState, DeviceAnimationState>, ValueTuple<DeviceAnimationState, string>> animationTransaction = new Dictionary<ValueTuple<DeviceAnimationState, DeviceAnimationState>, ValueTuple<DeviceAnimationState, string>>()
        {
            {   // disconnect -> for transition inactivate -> inactivate state
                new ValueTuple<DeviceAnimationState, DeviceAnimationState>(DeviceAnimationState.Disconnect, DeviceAnimationState.Inactivate),
                new ValueTuple<DeviceAnimationState, string>(DeviceAnimationState.Inactivate, "connect")
            },
            {   // disconnect -> for transition inactivate -> activate state
                new ValueTuple<DeviceAnimationState, DeviceAnimationState>(DeviceAnimationState.Disconnect, DeviceAnimationState.Activate),
                new ValueTuple<DeviceAnimationState, string>(DeviceAnimationState.Inactivate, "connect")
            },
            {   // disconnect -> for transition inactivate -> running state
                new ValueTuple<DeviceAnimationState, DeviceAnimationState>(DeviceAnimationState.Disconnect, DeviceAnimationState.Running),
                new ValueTuple<DeviceAnimationState, string>(DeviceAnimationState.Inactivate, "connect")
            },
            {   // inactivate -> for transition disconnect -> disconnect state
                new ValueTuple<DeviceAnimationState, DeviceAnimationState>(DeviceAnimationState.Inactivate, DeviceAnimationState.Disconnect),
                new ValueTuple<DeviceAnimationState, string>(DeviceAnimationState.Disconnect, "disconnect")
            },
            {   // inactivate -> for transition activate -> activate state
                new ValueTuple<DeviceAnimationState, DeviceAnimationState>(DeviceAnimationState.Inactivate, DeviceAnimationState.Activate),
                new ValueTuple<DeviceAnimationState, string>(DeviceAnimationState.Activate, "activate")
            },
            {   // inactivate -> for transition activate -> running state
                new ValueTuple<DeviceAnimationState, DeviceAnimationState>(DeviceAnimationState.Inactivate, DeviceAnimationState.Running),
                new ValueTuple<DeviceAnimationState, string>(DeviceAnimationState.Activate, "activate")
            },
            {   // activate -> for transition inactivate -> disconnect state
                new ValueTuple<DeviceAnimationState, DeviceAnimationState>(DeviceAnimationState.Activate, DeviceAnimationState.Disconnect),
                new ValueTuple<DeviceAnimationState, string>(DeviceAnimationState.Inactivate, "inactivate")
            },
            {   // activate -> for transition inactivate -> inactivate state
                new ValueTuple<DeviceAnimationState, DeviceAnimationState>(DeviceAnimationState.Activate, DeviceAnimationState.Inactivate),
                new ValueTuple<DeviceAnimationState, string>(DeviceAnimationState.Inactivate, "inactivate")
            },
            {   // activate -> for transition running -> running state
                new ValueTuple<DeviceAnimationState, DeviceAnimationState>(DeviceAnimationState.Activate, DeviceAnimationState.Running),
                new ValueTuple<DeviceAnimationState, string>(DeviceAnimationState.Running, "running")
            },
            {   // running -> for transition inactivate -> disconnect state
                new ValueTuple<DeviceAnimationState, DeviceAnimationState>(DeviceAnimationState.Running, DeviceAnimationState.Disconnect),
                new ValueTuple<DeviceAnimationState, string>(DeviceAnimationState.Inactivate, "inactivate")
            },
            {   // running -> for transition inactivate -> inactivate state
                new ValueTuple<DeviceAnimationState, DeviceAnimationState>(DeviceAnimationState.Running, DeviceAnimationState.Inactivate),
                new ValueTuple<DeviceAnimationState, string>(DeviceAnimationState.Inactivate, "inactivate")
            },
            {   // running -> for transition activate -> activate state
                new ValueTuple<DeviceAnimationState, DeviceAnimationState>(DeviceAnimationState.Running, DeviceAnimationState.Activate),
                new ValueTuple<DeviceAnimationState, string>(DeviceAnimationState.Activate, string.Empty)
            }
        };

        /// <summary>
        /// Example: OK with Online and runningState true gives Running. A target equal to the one
        /// already pending is dropped inside UpdateTarget.
        /// </summary>
        public void PlayAnimation(CloudDeviceStatus cloudDeviceStatus, ActiveState activeState, bool runningState)
        {
            Logger.Info($"set target status : {cloudDeviceStatus} {activeState} {runningState}");
            UpdateTarget(GetAnimationTarget(cloudDeviceStatus, activeState, runningState));
        }

        /// <summary>
        /// Only stops playback; currentState and targetState keep their values.
        /// </summary>
        public void StopAnimation()
        {
            Stop();
        }

        /// <summary>
        /// Setting a path equal to the current one does nothing; any other path reloads the markers
        /// and resets the shown state in UpdateIconUrl.
        /// </summary>
        public string IconUrl
        {
            get
            {
                return JsonFilePath;
            }
            set
            {
                UpdateIconUrl(value);
            }
        }

        /// <summary>
        /// Maps each marker name to its scene, which holds a frame range and a loop count. It is
        /// replaced whenever IconUrl changes and is read by every marker play or seek.
        /// </summary>
        private Dictionary<string, LottieTool.Scene> lottieMarkers = new Dictionary<string, LottieTool.Scene>();

        enum DeviceAnimationState
        {
            Disconnect,
            Inactivate,
            Activate,
            Running
        };

        /// <summary>
        /// targetState is the last requested state. currentState is the state that the playing or
        /// last played clip leads to. Both start as Inactivate, so a first request that maps to
        /// Inactivate changes nothing.
        /// </summary>
        DeviceAnimationState targetState = DeviceAnimationState.Inactivate;
        DeviceAnimationState currentState = DeviceAnimationState.Inactivate;

        // error handling
        string lastPlayedAnimation = string.Empty;

        /// <summary>
        /// The base player's Finished event is what advances multi-step transitions: each finished
        /// clip calls Transact for the next step.
        /// </summary>
        public DeviceAnimationIcon()
        {
            Finished += OnFinished;
        }

        /// <summary>
        /// Offline or Invalid cloud status gives Disconnect whatever the other arguments are. OK or
        /// Stopped with Online gives Running when runningState is true, otherwise Activate. OK or
        /// Stopped with Offline or Ready gives Inactivate. Any other combination is logged and
        /// falls back to Inactivate.
        /// </summary>
        private static DeviceAnimationState GetAnimationTarget(CloudDeviceStatus cloudDeviceStatus, ActiveState activeState, bool runningState)
        {
            switch (cloudDeviceStatus)
            {
                case CloudDeviceStatus.Offline:
                case CloudDeviceStatus.Invalid:
                    return DeviceAnimationState.Disconnect;

                case CloudDeviceStatus.OK:
                case CloudDeviceStatus.Stopped:
                    switch (activeState)
                    {
                        case ActiveState.Online:
                            if (runningState)
                            {
                                return DeviceAnimationState.Running;
                            }
                            else
                            {
                                return DeviceAnimationState.Activate;
                            }
                        case ActiveState.Offline:
                        case ActiveState.Ready:
                            return DeviceAnimationState.Inactivate;
                        default:
                            break;
                    }
                    break;
            }

            Logger.Error($"No map to state {cloudDeviceStatus} {activeState}");

            return DeviceAnimationState.Inactivate;         // error didn't find matching cloudDeviceStatus and activating
        }

        /// <summary>
        /// Gives the marker name used to show a state directly when the icon file changes. The
        /// transition table uses its own names, such as "connect", which are not produced here.
        /// </summary>
        private static string GetAnimationTitle(DeviceAnimationState state)
        {
            switch (state)
            {
                case DeviceAnimationState.Activate:
                    return "activate";
                case DeviceAnimationState.Disconnect:
                    return "disconnect";
                case DeviceAnimationState.Inactivate:
                    return "inactivate";
                case DeviceAnimationState.Running:
                    return "running";
                default:
                    break;
            }

            return string.Empty;
        }

        private void UpdateIconUrl(string newUrl)
        {
            if (JsonFilePath == newUrl)
            {
                return;
            }

            // The new file's markers replace the old ones before the state jump below, so seeking
            // uses the new file's frame ranges.
            JsonFilePath = newUrl;
            lottieMarkers = LottieCache.Instance.LoadMarkers(newUrl);

            {
                // new icon starts directly at the target state
                currentState = targetState;

                // Running is shown by playing its marker. Other states stop and seek to the last
                // frame of their marker; if the file lacks that marker, the frame is left where it
                // is.
                if (currentState == DeviceAnimationState.Running)
                {
                    // if target state is running then play immedately
                    PlayAnimation(GetAnimationTitle(currentState));
                }
                else
                {
                    Stop();

                    // use range end to seek first frame 
                    LottieTool.Scene scene;
                    if (lottieMarkers.TryGetValue(GetAnimationTitle(currentState), out scene))
                    {
                        CurrentFrameIndex = scene.Range.End.Value;
                    }
                }
            }
        }

        private void UpdateTarget(DeviceAnimationState newTarget)
        {
            Logger.Debug($"{targetState} == {newTarget}");
            if (targetState == newTarget)
            {
                return; // no change in state
            }

            targetState = newTarget;

            // An icon that is not playing transitions at once. While a clip plays, loop counts of
            // -1 and 0 are treated as infinite and would never raise Finished, so the transition
            // also starts now. A finite clip is left to finish, and OnFinished then continues
            // toward whatever targetState is at that moment.
            if (AnimationState != AnimationStates.Playing)
            {
                Logger.Debug($"not playing. transact");

                // if not playing then do transaction immediately
                Transact();
            }
            else if (LoopCount == -1 || LoopCount == 0)
            {
                Logger.Debug($"running infinite. transact");
                Transact();
            }
        }

        /// <summary>
        /// Returns true when a clip was started and the rest of the route must wait for Finished.
        /// Returns false when the target is reached, when no entry is found, or when the last
        /// step's marker could not be played. A step whose marker fails does not wait: the loop
        /// moves on at once. For example, going from Running to Activate sets Activate, fails on
        /// the empty name, and ends.
        /// </summary>
        private bool Transact()
        {
            do
            {
                if (currentState == targetState)
                {
                    Logger.Info($"Animation transaction complete: {targetState}");
                    // transact complete
                    return false;
                }

                if (!animationTransaction.TryGetValue(new ValueTuple<DeviceAnimationState, DeviceAnimationState>(currentState, targetState),
                                                        out ValueTuple<DeviceAnimationState, string> nextTarget))
                {
                    Logger.Error($"No Transaction defined: {currentState} -> {targetState}");
                    return false;
                }

                // currentState moves before the clip plays, so a later Finished event or a new
                // request already sees the state this clip leads to.
                currentState = nextTarget.Item1;

                if (PlayAnimation(nextTarget.Item2))
                {
                    Logger.Error("play animtation: " + nextTarget.Item2);
                    // playing intermediate animation for transact
                    return true;
                }

            } while (currentState != targetState);

            return false;
        }

        /// <summary>
        /// Restricts playback to the marker's frame range, applies its loop count, records the name
        /// and plays. If the marker is absent, playback stops, and the icon is parked on the last
        /// frame of the previously played marker when that marker exists. Both failure paths return
        /// false so Transact can continue without waiting.
        /// </summary>
        private bool PlayAnimation(string name)
        {
            LottieTool.Scene scene;
            if (lottieMarkers.TryGetValue(name, out scene))
            {
                Stop();

                Logger.Info($"play for : {name} : {scene.Range.Start.Value}-{scene.Range.End.Value} x {scene.Loop}");
                SetMinandMaxFrame(scene.Range.Start.Value, scene.Range.End.Value, false); // range was already collected from LottieCache, but maxframe will again parsed in framebox.play
                LoopCount = scene.Loop;

                lastPlayedAnimation = name; // error handling

                Play();

                return true;
            }

            Logger.Error("nothing to play for : " + name);
            Logger.Error("file: " + JsonFilePath);
            // error handling for file broken
            LottieTool.Scene scene2;
            if (lottieMarkers.TryGetValue(lastPlayedAnimation, out scene2))
            {
                Logger.Info("move to last frame");
                Stop();
                CurrentFrameIndex = scene2.Range.End.Value;
                return false;
            }
            else
            {
                Stop();
                return false;
            }
        }

        /// <summary>
        /// Each finished clip advances one more step. The return value of Transact is not needed,
        /// because any newly started clip raises Finished again.
        /// </summary>
        private void OnFinished(object sender, FinishedEventArgs e)
        {
            Logger.Info($"Animation finished : {ID} : [{currentState}]");
            Transact();
        }
    }
}
