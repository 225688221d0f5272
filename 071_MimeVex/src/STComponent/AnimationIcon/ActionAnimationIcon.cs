/*
 * Drives one status icon through ready, progress, success and fail animations by playing named
 * marker segments of a single Lottie file, with a separate progress animation layered under it for
 * the progress state. PlayAnimation replaces a small queue of pending states, and Transact takes
 * one state at a time from it and starts the matching segment. The Finished events of the two
 * child animations call Transact again, so success and fail play their segment and then fall back
 * to ready on their own. The icon resets to ready whenever it is added to or removed from a
 * window.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIControls.General;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using MimeVex.Utility;
using static MimeVex.Utility.LottieTool;
using ZenlaLix.Common;

namespace MimeVex.STComponent.AnimationIcon
{
    
    internal class ActionAnimationIcon: Layout
    {
        #region UI Component
        private bool disposedValue = false;
        private ProgressAnimationIcon progressIcon;
        private FrameImageBox mainIcon;
        #endregion
        #region resource group
        /// <summary>
        /// Maps marker names in the Lottie file to their frame ranges. It is filled once in
        /// InitMainIcon and read by PlayMainIconAnimation.
        /// </summary>
        private Dictionary<string, Scene> mainIconMarkers;
        #endregion
        /// <summary>
        /// State of the segment most recently started by Transact. The Finished handlers use it to
        /// decide which child animation's end moves the queue on.
        /// </summary>
        private ActionIconState currentState;
        public void PlayAnimation(ActionIconState state)
        {
            
            UpdateTarget(state);
        }
        /// <summary>
        /// Stops both child animations, drops pending states and then requests the ready segment.
        /// currentState is set afterwards, so it reads READY even when UpdateTarget did not reach
        /// Transact.
        /// </summary>
        public void StopAnimation()
        {
            progressIcon.StopAnimation();
            mainIcon.Stop();

            animationQueue.Clear();
            PlayAnimation(ActionIconState.READY);
            currentState = ActionIconState.READY;
        }
        /// <summary>
        /// Pending states, played front to back. Besides Transact dequeuing, only UpdateTarget and
        /// StopAnimation change it.
        /// </summary>
        private System.Collections.Generic.Queue<ActionIconState> animationQueue = new Queue<ActionIconState>();

        public ActionAnimationIcon():base(LayoutTypes.FRAME)
        {
            // InitUI must run first, because InitMainIcon sets the JSON path on the mainIcon that
            // InitUI creates.
            InitUI();
            InitMainIcon();

            progressIcon.Finished += OnProgressIconFinished;
            mainIcon.Finished += OnMainIconFinished;
            // Resetting on both window events makes the icon start again from the ready segment
            // each time it is attached or detached.
            RemovedFromWindow += (object sender, EventArgs e) => StopAnimation();
            AddedToWindow+= (object sender, EventArgs e) => StopAnimation();
        }

        private void InitUI()
        {
            progressIcon = new ProgressAnimationIcon()
            {
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FitToParent,
                    HeightResizePolicy = ResizePolicyTypes.FitToParent
                }
            };
            // progressIcon is added before mainIcon, so in this frame layout mainIcon is drawn
            // above it.
            this.Add(progressIcon);

            // LoopCount 1 plays each segment once, so its end raises Finished, which lets the
            // queue advance.
            mainIcon = new FrameImageBox()
            {
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FitToParent,
                    HeightResizePolicy = ResizePolicyTypes.FitToParent
                },
                LiteAnimationOff = false,
                LoopCount = 1
            };
            this.Add(mainIcon);
        }

        private void InitMainIcon()
        {
            var mainIconJson = GlobalImageResourceManager.GetImageResourcePath("ic_scene_progress_light.json");
            mainIconMarkers = LottieCache.Instance.LoadMarkers(mainIconJson);
            mainIcon.JsonFilePath = mainIconJson;
        }

        protected override void Dispose(DisposeTypes type)
        {
            // The guard makes repeated Dispose calls release mainIcon only once, and only on
            // explicit disposal.
            if (!disposedValue)
            {
                if (type == DisposeTypes.Explicit)
                {
                    mainIcon?.Dispose();
                }
                disposedValue = true;
            }
            base.Dispose(type);
        }

        /// <summary>
        /// Replaces the whole queue with the target's sequence, so a new request discards anything
        /// still pending. For example, SUCCESS leaves [SUCCESS, READY]: the success segment plays
        /// now and ready follows when it finishes.
        /// </summary>
        private void UpdateTarget(ActionIconState target)
        {
            Logger.Start();
            mainIcon.Stop();

            switch (target)
            {
                case ActionIconState.READY:
                    animationQueue.Clear();
                    animationQueue.Enqueue(ActionIconState.READY);
                    break;
                case ActionIconState.PROGRESS:
                    animationQueue.Clear();
                    animationQueue.Enqueue(ActionIconState.PROGRESS);
                    break;
                case ActionIconState.SUCCESS:
                    animationQueue.Clear();
                    animationQueue.Enqueue(ActionIconState.SUCCESS);
                    animationQueue.Enqueue(ActionIconState.READY);
                    break;
                case ActionIconState.FAIL:
                    animationQueue.Clear();
                    animationQueue.Enqueue(ActionIconState.FAIL);
                    animationQueue.Enqueue(ActionIconState.READY);
                    break;
            }

            // mainIcon was just stopped, so normally the first branch starts the sequence at once.
            // If it still reports playing, the sequence starts now only for a loop count of -1 or
            // 0; otherwise it waits for the next Finished event to call Transact.
            if (mainIcon.AnimationState != FrameImageBox.AnimationStates.Playing)
            {
                Logger.Debug("not playing. transact");
                Transact();
            }
            else if (mainIcon.LoopCount == -1 || mainIcon.LoopCount == 0)
            {
                Logger.Debug("running infinite. transact");
                Transact();
            }
            Logger.End();
        }

        private void PlayMainIconAnimation(string marker)
        {
            // An unknown marker only logs and leaves the icon stopped.
            if (mainIconMarkers.TryGetValue(marker, out Scene scene))
            {
                Logger.Info($"play animation: {marker}");
                mainIcon.Stop();
                var startFrame =  scene.Range.Start.Value;
                var endFrame = scene.Range.End.Value;
                // Limits playback to the marker's frame range, so only that segment of the shared
                // file is shown.
                mainIcon.SetMinandMaxFrame(startFrame, endFrame, false);
                mainIcon.Play();
            }
            else
            {
                Logger.Info($"failed to play animation: {marker}");
            }
        }

        /// <summary>
        /// Starts the next queued state. It does nothing while mainIcon is playing, and with an
        /// empty queue it only logs the settled state.
        /// </summary>
        private void Transact()
        {
            if (animationQueue.Count == 0)
            {
                Logger.Info($"animation transaction complete: {currentState}");
                return;
            }

            if (mainIcon.AnimationState == FrameImageBox.AnimationStates.Playing)
            {
                Logger.Info("animation is playing. ignore transaction");
                return;
            }

            var next = animationQueue.Dequeue();
            Logger.Info($"next animation: {next}");
            switch (next)
            {
                case ActionIconState.READY:
                    progressIcon.StopAnimation();
                    PlayMainIconAnimation("ready");
                    break;
                case ActionIconState.PROGRESS:
                    // Only PROGRESS runs the separate progress animation; every other state stops
                    // it.
                    progressIcon.PlayAnimation();
                    PlayMainIconAnimation("progress");
                    break;
                case ActionIconState.SUCCESS:
                    progressIcon.StopAnimation();
                    PlayMainIconAnimation("success");
                    break;
                case ActionIconState.FAIL:
                    progressIcon.StopAnimation();
                    PlayMainIconAnimation("fail");
                    break;
            }
            currentState = next;
        }

        /// <summary>
        /// During PROGRESS the end of the main segment is ignored and the progress animation's end
        /// drives the queue instead. In every other state the main segment's end does.
        /// </summary>
        private void OnMainIconFinished(object sender, EventArgs e)
        {
            if (currentState != ActionIconState.PROGRESS)
            {
               Transact();
            }
        }

        private void OnProgressIconFinished(object sender,EventArgs e)
        {
            if (currentState == ActionIconState.PROGRESS)
            {
              Transact();
            }
        }
    }
}
