/*
 * Shows an action's status as a Lottie icon over a progress indicator, playing the ready,
 * progress, success and fail segments of one animation file. PlayAnimation hands a state to
 * UpdateTarget, which replaces a queue of pending states. Transact takes one state at a time from
 * that queue, picks a marker segment for mainIcon, and starts or stops progressIcon. The two
 * Finished handlers call Transact again, so each queued segment starts after the one before it
 * ends. currentState decides which child's finish event moves the queue forward.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Tizen.Tv.App.ViewPlugin.DigitalButlerPreview;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using DisposeTypes = Tizen.NUI.DisposeTypes;

namespace ViewPluginDigitalButlerPreview.Animation
{
    class ActionIcon : Layout
    {
        /// <summary>
        /// InitUI must run before the Finished handlers are attached, because it creates both
        /// children; InitMainIcon then gives mainIcon its file and marker table.
        /// </summary>
        public ActionIcon() : base(LayoutTypes.RELATIVE)
        {
            this.InitUI();
            this.InitMainIcon();

            this.progressIcon.Finished += this.OnProgressIconFinished;
            this.mainIcon.Finished += this.OnMainIconFinished;

            // Joining or leaving a window resets the icon to READY, so an earlier progress or
            // result animation does not carry over.
            this.RemovedFromWindow += (sender, e) =>
            {
                this.StopAnimation();
            };

            this.AddedToWindow += (sender, e) =>
            {
                this.StopAnimation();
            };
        }

        public void PlayAnimation(ActionIconState state)
        {
            this.UpdateTarget(state);
        }

        /// <summary>
        /// Halts both children and empties the queue, then requests READY through the normal path
        /// so the icon settles on the "ready" segment. currentState is then forced to READY
        /// whatever Transact managed to start.
        /// </summary>
        public void StopAnimation()
        {
            this.progressIcon.StopAnimation();
            this.mainIcon.Stop();

            this.animationQueue.Clear();
            this.PlayAnimation(ActionIconState.READY);
            this.currentState = ActionIconState.READY;
        }

        #region Private: - UI -
        private ProgressIcon progressIcon;
        private FrameImageBox mainIcon;

        private void InitUI()
        {
            this.progressIcon = new ProgressIcon()
            {
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                    HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                }
            };
            this.Add(this.progressIcon);

            this.mainIcon = new FrameImageBox()
            {
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                    HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                },
                LiteAnimationOff = false,
                LoopCount = 1,
            };

            this.Add(this.mainIcon);
        }

        /// <summary>
        /// Maps marker names to frame ranges. The dictionary comes from LottieCache and is shared
        /// with every other user of the same file.
        /// </summary>
        private Dictionary<string, LottieTool.Scene> mainIconMarkers;

        private void InitMainIcon()
        {
            string iconURL = Globals.GetImageResourcePath("ic_scene_progress_light.json");
            this.mainIconMarkers = LottieCache.Instance.LoadMarkers(iconURL);

            this.mainIcon.JsonFilePath = iconURL;
        }
        #endregion

        #region Dispose

        bool disposedValue = false;

        /// <summary>
        /// disposedValue makes the cleanup run only once. mainIcon is disposed only on explicit
        /// disposal, and base.Dispose is called on every call.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if(!this.disposedValue)
            {
                if(type == DisposeTypes.Explicit)
                {
                    this.mainIcon?.Dispose();
                }

                this.disposedValue = true;
            }

            base.Dispose(type);
        }

        #endregion

        private ActionIconState currentState;

        /// <summary>
        /// Stops the current segment, then replaces all pending states. SUCCESS and FAIL queue
        /// READY after themselves, so the icon returns to ready once the result has played. For
        /// example, SUCCESS gives the queue [SUCCESS, READY]: Transact plays "success", its
        /// Finished event plays "ready", and the next Finished finds the queue empty.
        /// </summary>
        private void UpdateTarget(ActionIconState target)
        {
            PreviewLogger.Entry();

            this.mainIcon.Stop();

            switch(target)
            {
                case ActionIconState.READY:
                    {
                        this.animationQueue.Clear();
                        this.animationQueue.Enqueue(ActionIconState.READY);

                        break;
                    }
                case ActionIconState.PROGRESS:
                    {
                        this.animationQueue.Clear();
                        this.animationQueue.Enqueue(ActionIconState.PROGRESS);
                        break;
                    }
                case ActionIconState.SUCCESS:
                    {
                        this.animationQueue.Clear();
                        this.animationQueue.Enqueue(ActionIconState.SUCCESS);
                        this.animationQueue.Enqueue(ActionIconState.READY);

                        break;
                    }

                case ActionIconState.FAIL:
                    {
                        this.animationQueue.Clear();
                        this.animationQueue.Enqueue(ActionIconState.FAIL);
                        this.animationQueue.Enqueue(ActionIconState.READY);
                        break;
                    }
            }

            // After the Stop above the icon is normally idle, so the first queued state starts at
            // once. An endless loop would never raise Finished, so that case also starts directly.
            if(this.mainIcon.AnimationState != FrameImageBox.AnimationStates.Playing)
            {
                PreviewLogger.Debug("not playing. transact");
                this.Transact();
            }
            else if(this.mainIcon.LoopCount == -1 || this.mainIcon.LoopCount == 0)
            {
                PreviewLogger.Debug("running infinite. transact");
                this.Transact();
            }

            PreviewLogger.Exit();
        }

        /// <summary>
        /// Limits mainIcon to the marker's frame range, so only that segment of the shared file
        /// runs. An unknown marker is only logged.
        /// </summary>
        private void PlayMainIconAnimation(string marker)
        {
            if(this.mainIconMarkers.TryGetValue(marker, out var scene))
            {
                PreviewLogger.Info($"play animation: {marker}");
                this.mainIcon.Stop();
                this.mainIcon.SetMinandMaxFrame(scene.Range.Start.Value, scene.Range.End.Value, false);
                this.mainIcon.Play();
            }
            else
            {
                PreviewLogger.Info($"failed to play animation: {marker}");
            }
        }

        Queue<ActionIconState> animationQueue = new Queue<ActionIconState>();

        /// <summary>
        /// Does nothing while the queue is empty or a segment is still playing, and leaves the next
        /// step to a Finished handler. Otherwise it dequeues one state, runs progressIcon only for
        /// PROGRESS, and plays the matching marker. currentState changes even if the marker is
        /// missing.
        /// </summary>
        private void Transact()
        {
            if(this.animationQueue.Count == 0)
            {
                PreviewLogger.Info($"animation transaction complete: {this.currentState}");
                return;
            }

            if(this.mainIcon.AnimationState == FrameImageBox.AnimationStates.Playing)
            {
                PreviewLogger.Info($"animation is playing. ignore transaction");
                return;
            }

            var next = this.animationQueue.Dequeue();
            PreviewLogger.Info($"next animation: {next}");

            switch(next)
            {
                case ActionIconState.READY:
                    {
                        this.progressIcon.StopAnimation();
                        this.PlayMainIconAnimation("ready");
                        break;
                    }
                case ActionIconState.PROGRESS:
                    {
                        this.progressIcon.PlayAnimation();
                        this.PlayMainIconAnimation("progress");
                        break;
                    }
                case ActionIconState.SUCCESS:
                    {
                        this.progressIcon.StopAnimation();
                        this.PlayMainIconAnimation("success");
                        break;
                    }
                case ActionIconState.FAIL:
                    {
                        this.progressIcon.StopAnimation();
                        this.PlayMainIconAnimation("fail");
                        break;
                    }
            }

            this.currentState = next;
        }

        /// <summary>
        /// In PROGRESS the main icon's end is ignored, because pacing belongs to progressIcon. In
        /// any other state the end of a segment starts the next queued state.
        /// </summary>
        private void OnMainIconFinished(object sender, FrameImageBox.FinishedEventArgs e)
        {
            if(this.currentState != ActionIconState.PROGRESS)
            {
                this.Transact();
            }
        }

        /// <summary>
        /// Advances only in PROGRESS. If nothing is queued, Transact just logs that it is complete.
        /// </summary>
        private void OnProgressIconFinished(object sender, EventArgs e)
        {
            if(this.currentState == ActionIconState.PROGRESS)
            {
                this.Transact();
            }
        }
    }
}
