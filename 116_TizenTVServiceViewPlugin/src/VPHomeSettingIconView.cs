/*
 * Shows a settings tile whose icon either plays a frame range of a JSON vector animation in a
 * FrameImageBox or shows a plain focused or unfocused image, with a pagination indicator and a
 * spoken TTS summary. Create and Update both go through UpdateView to BindFocusAnimationData,
 * which reads the current element's UIJson "extension", resolves icon paths, and works out the
 * frame range, loop count and leftover frames that focus changes then play or reset. Selecting the
 * tile runs a hide bounce (shrink and fade), then after bounceAnimationTimer fires, a show bounce
 * that restores scale and opacity. An update that arrives while the hide bounce plays is parked in
 * updateEntity and needToUpdate and applied when the hide animation finishes or the timer ticks.
 * The flags preSelectedAnimation, postSelectedAnimation and isUpdated carry the selection state
 * between these steps.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.Tv.App.CoBA.Edenview.ResourceGUI;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPHomeSettingIconView : VPHomeImageTileBottom06
    {
        /// <summary>
        /// Identifier passed to the base constructor by Alloc and written into its log line.
        /// </summary>
        public static readonly string CLASS_ID = "SettingPreview";

        /// <summary>
        /// Text returned by Doxygen(); it lists the UIJson keys this view reads, including the
        /// extension fields parsed into SettingExtension.
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is used to display settingIcon in EdenView. SettingPreview is the Subclass of IconPreview.\n"
            + "@Required Item : focused_icon, unfocused_icon, title, subtitle\n"
            + "@Extension : dim, animation_support, focused_icon_animation_count, focused_icon_animation_start_index, focused_icon_animation_end_index, unfocused_icon_index\n"
            + "@UpdateAttribute : title_bindstyle, subtitle_bindstyle";

        public VPHomeSettingIconView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC();
        }

        /// <summary>
        /// Shape of the "extension" object in an element's UIJson, filled by Newtonsoft.Json in
        /// BindFocusAnimationData; property names must match the JSON keys exactly.
        /// </summary>
        public class SettingExtension
        {
            public bool animation_support { get; set; }
            /// <summary>
            /// Total number of frames to play on focus; may be larger than the start..end range, in
            /// which case the range is looped and any remainder is played once more.
            /// </summary>
            public int focused_icon_animation_count { get; set; }
            public int focused_icon_animation_start_index { get; set; }
            public int focused_icon_animation_end_index { get; set; }
            /// <summary>
            /// Frame shown while the tile is unfocused.
            /// </summary>
            public int unfocused_icon_index { get; set; }
        }

        /// <summary>
        /// Runs for 325 ms after a selection; while it runs, OnSelected returns early, so rapid
        /// repeated selects are ignored.
        /// </summary>
        private Timer blockSelectTimer;
        private FluxAnimation hideBounceAni = null;
        private FluxAnimation showBounceAni = null;
        /// <summary>
        /// Target scales: the hide bounce shrinks the icon area to 0.3 and the title to 0.2, and
        /// the show bounce returns both to 1.
        /// </summary>
        private static readonly Vector3 ScaleRate_02 = new Vector3(0.2f, 0.2f, 1.0f);
        private static readonly Vector3 ScaleRate_03 = new Vector3(0.3f, 0.3f, 1.0f);
        private static readonly Vector3 ScaleRate_1 = new Vector3(1.0f, 1.0f, 1.0f);
        private string startAniImagePath = null;
        private string unfocusedstartAniImagePath = null;
        /// <summary>
        /// Frame index shown by UnFocusedVectorAnimationPlay.
        /// </summary>
        private int unfocusedCurrentFrame = 0;
        private int frameCounts = 0;
        private int endPlayIndex = 0;
        private int startPlayIndex = 0;
        /// <summary>
        /// Number of full start..end loops for the focused animation; 0 means the requested frame
        /// count is shorter than one range.
        /// </summary>
        private int repeatCount = 0;
        /// <summary>
        /// Frames still to play after the full loops, played once by FrameImageBoxFinished starting
        /// again from startPlayIndex.
        /// </summary>
        private int remainFrame = 0;
        /// <summary>
        /// Set after the entity is bound; PreSelected clears it so that PostSelected can tell
        /// whether binding happened after selection.
        /// </summary>
        private bool isUpdated = false;
        /// <summary>
        /// True only when the focused icon path is a .json file; focus changes drive settingIcon
        /// only in that case.
        /// </summary>
        private bool supportJsonAnimation = false;
        private FrameImageBox settingIcon = null;
        /// <summary>
        /// True from the start of the hide bounce until the show bounce begins; it decides whether
        /// updates are deferred and whether the show bounce still has to run.
        /// </summary>
        private bool preSelectedAnimation = false;
        private bool postSelectedAnimation = false;
        private Timer bounceAnimationTimer = null;
        /// <summary>
        /// Together with updateEntity, holds an update received while the hide bounce was playing.
        /// </summary>
        private bool needToUpdate = false;
        private Entity updateEntity = null;
        private bool supportFocusAnimation = false;

        /// <summary>
        /// Zero-based position of the current element and the element count, used for pagination
        /// and TTS.
        /// </summary>
        public Tuple<int, int> IndexInAllElements { get; set; }

        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);
            // The delay before the show bounce is 2000 ms on Tizen Lite devices and 1000 ms
            // otherwise.
            uint bounceInterval = (uint)(FSSystemProperty.IsTizenLite ? 2000 : 1000);
            bounceAnimationTimer = new Timer(bounceInterval);
            // Returning false from the tick handler ends the timer after one tick, so each Start
            // gives a single delayed step: apply any deferred update, then restore the tile if the
            // hide bounce is still pending.
            bounceAnimationTimer.Tick += (source, e) =>
            {
                FSLogger.DebugC();
                UpdateViewAfterHideAni();
                if (preSelectedAnimation) { ShowBounceAnimation(); }
                return false;
            };

            // create child item(s) which play(s) an animations.
            settingIcon = new FrameImageBox()
            {
                Name = "Indicator",
                UnitSize = iconSize,
                PositionUsesPivotPoint = true,
                ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                PivotPoint = Tizen.NUI.PivotPoint.Center,
                Focusable = false
            };
            // The icon only displays frames; touch and tap input stay with the tile.
            settingIcon.InputEnabler["Touch"] = false;
            settingIcon.InputEnabler["Tap"] = false;

            blockSelectTimer = new Timer(325);
            // The handler does nothing but end the timer; only IsRunning() is used, as a select
            // lock.
            blockSelectTimer.Tick += (sender, args) => { return false; };
            hideBounceAni = new FluxAnimation(200)
            {
                EndAction = Tizen.NUI.Animation.EndActions.StopFinal,
            };
            // When the 200 ms hide bounce completes, a deferred update is applied at once instead
            // of waiting for bounceAnimationTimer.
            hideBounceAni.Finished += HideBounceAniFinished;
            showBounceAni = new FluxAnimation(300)
            {
                EndAction = Tizen.NUI.Animation.EndActions.StopFinal
            };
            (imageTile.GetElement("AdditionalInfo2") as ImageTileBasic)?.Add(settingIcon);
            // Binds the initial entity; at this point preSelectedAnimation is false, so the
            // binding is immediate.
            UpdateView(entity);
        }

        private void HideBounceAniFinished(object sender, EventArgs e)
        {
            UpdateViewAfterHideAni();
        }

        /// <summary>
        /// Reached from both the hide-animation Finished event and the bounce timer; clearing
        /// updateEntity and needToUpdate makes sure the deferred entity is bound only once.
        /// </summary>
        private void UpdateViewAfterHideAni()
        {
            if (preSelectedAnimation && needToUpdate && updateEntity != null)
            {
                BindFocusAnimationData(updateEntity);
                updateEntity = null;
                needToUpdate = false;
                isUpdated = true;
            }
        }

        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : {0} {1}", instanceId, CLASS_ID);
            return new VPHomeSettingIconView(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// SetIndexInAllElements if Entity.CurrentElement in list (Entity.Elements)
        /// </summary>
        ///
        private void SetIndexInAllElements(Element element, IReadOnlyList<Element> entityElements)
        {
            if (entityElements == null || entityElements.Count == 0)
            {
                FSLogger.ErrorC("The entity has no elements, but has current element! element UIJson is {0}", element?.UIJson);
            }
            else
            {
                int size = entityElements.Count;
                int i;
                for (i = 0; i < size; i++)
                {
                    if (element == entityElements[i])
                    {
                        IndexInAllElements = Tuple.Create(i, size);
                        break;
                    }
                }
                // The loop leaves i equal to size only when the break never ran, that is, when no
                // element matched.
                if (i == size)
                {
                    FSLogger.ErrorC("CurrentElement of Entity is not in Elements!");
                }
            }
            if (IndexInAllElements == null)
            {
                IndexInAllElements = Tuple.Create(1, 1);
            }
        }

        /// <see cref="ViewPluginBase.OnFocused(bool)"/>
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC("OnFocused {0} - {1}", ClassID, InstanceID);
            if (supportJsonAnimation)
            {
                // Plays the focused frame range, or shows the start frame when frame animation is
                // off.
                VectorAnimationPlay();
            }
            base.OnFocused(notifyEvent);
        }
        /// <see cref="ViewPluginBase.OnUnfocused(bool, bool)"/>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC("OnUnfocused {0} - {1}", ClassID, InstanceID);
            if (supportJsonAnimation)
            {
                // Stops playback and shows the unfocused frame.
                UnFocusedVectorAnimationPlay();
            }
            base.OnUnfocused(selected, notifyEvent);
        }

        /// <see cref="ViewPluginBase.Destroy"/>
        public override void Destroy()
        {
            FSLogger.DebugC("Destroy {0} - {1}", ClassID, InstanceID);
            // The teardown of timers, the icon and both animations is passed as a callback to
            // FSEventManager.Send; Finished handlers are detached before each object is disposed
            // so no callback reaches a disposed object.
            FSEventManager.Send(o => {
                using (new CheckTime("Dispose:VPSettingIconView"))
                {
                    blockSelectTimer.Stop();
                    blockSelectTimer.Dispose();
                    blockSelectTimer = null;
                    if (settingIcon != null)
                    {
                        settingIcon.Finished -= FrameImageBoxFinished;
                    }
                    EraseUtil.DisposeAndErase(ref settingIcon);
                    if (hideBounceAni != null)
                    {
                        hideBounceAni.Finished -= HideBounceAniFinished;
                    }
                    EraseUtil.DisposeAndEraseAni(ref hideBounceAni);
                    EraseUtil.DisposeAndEraseAni(ref showBounceAni);
                    EraseUtil.DisposeAndEraseTimer(ref bounceAnimationTimer);
                }
            });
            base.Destroy();
        }

        private void UpdateView(Entity entity)
        {
            // While the hide bounce of a selection is still playing, the new entity is only
            // stored, so the icon does not change mid-shrink; UpdateViewAfterHideAni binds it
            // later.
            if (preSelectedAnimation && hideBounceAni.State == Animation.States.Playing)
            {
                updateEntity = entity;
                needToUpdate = true;
            }
            else
            {
                updateEntity = null;
                needToUpdate = false;
                BindFocusAnimationData(entity);
                isUpdated = true;
            }
            FSLogger.DebugC();
        }

        public override void SetPagination(Entity entity)
        {
            base.SetPagination(entity);
            // With a null entity, only the base pagination handling runs.
            if (entity == null) { }
            else
            {
                var elementPos = entity.CurrentElement;
                IReadOnlyList<Element> elements = entity.Elements;
                SetIndexInAllElements(elementPos, elements);
                int dotCount = this.IndexInAllElements.Item2;
                int dotIdx = this.IndexInAllElements.Item1;
                using (new CheckTime($"Dot count = {dotCount} dot index = {dotIdx}"))
                {
                    // A single element hides pagination entirely; for example, one element gives
                    // the fallback or found tuple (0 or 1, 1), and the method returns here.
                    if (dotCount == 1)
                    {
                        if (imageTile != null)
                        {
                            imageTile.StatePaginatioEnabled = false;
                        }
                        return;
                    }
                    Pagination pagination = (imageTile?.GetElement("AdditionalInfo3") as Pagination);
                    if (pagination != null)
                    {
                        // The step count is reset only when it differs, and the current step is
                        // written only when it changed, to avoid redundant layout work before
                        // UpdateLayout.
                        if (pagination.TotalStep != dotCount)
                        {
                            pagination.TotalStep = dotCount;
                            pagination.CurrentStep = dotIdx;
                        }
                        else if (pagination.CurrentStep != dotIdx)
                        {
                            pagination.CurrentStep = dotIdx;
                        }
                        pagination.UpdateLayout();

                        // On first enabling, the pagination is also given a Y unit position of 1.
                        if (!imageTile.StatePaginatioEnabled)
                        {
                            imageTile.StatePaginatioEnabled = true;
                            pagination.UnitPositionY = 1;
                        }
                    }
                }
            }
        }

        /// <see cref="ViewPluginBase.Update(Entity)"/>
        public override void Update(Entity entity)
        {
            FSLogger.DebugC("Update {0} - {1}", ClassID, InstanceID);
            base.Update(entity);
            UpdateView(entity);
        }

        /// <summary>
        /// First half of the selection bounce; clearing isUpdated lets PostSelected detect whether
        /// new data arrived in between.
        /// </summary>
        private void PreSelected()
        {
            isUpdated = false;
            HideBounceAnimation();
        }

        private void HideBounceAnimation()
        {
            FSLogger.DebugC("Start");
            // Without animation support, only postSelectedAnimation is reset and no hide bounce
            // runs.
            if (FSSystemProperty.IsAnimationSupport)
            {
                // The timer and both animations are stopped and the hide animation cleared first,
                // so a repeated selection restarts the bounce from a clean state instead of
                // stacking animators.
                bounceAnimationTimer.Stop();
                showBounceAni.Stop();
                hideBounceAni.Stop();
                hideBounceAni.Clear();
                if (imageTile.GetElement("AdditionalInfo2") is ImageTileBasic additionalInfo2)
                {
                    hideBounceAni.AnimateTo(additionalInfo2, "Scale", ScaleRate_03, 0, 200, VPGUIDef.ALPHAFUNCTION_FLUX_BASIC);
                    hideBounceAni.AnimateTo(additionalInfo2, "Opacity", 0.2f, 0, 200, VPGUIDef.ALPHAFUNCTION_FLUX_BASIC);
                    // When frames are animated, the icon is faded; otherwise the element's
                    // MainImage is faded.
                    if (supportFocusAnimation)
                    {
                        hideBounceAni.AnimateTo(settingIcon, "Opacity", 0.2f, 0, 200, VPGUIDef.ALPHAFUNCTION_FLUX_BASIC);
                    }
                    else
                    {
                        hideBounceAni.AnimateTo(additionalInfo2.GetElement("MainImage"), "Opacity", 0.2f, 0, 200, VPGUIDef.ALPHAFUNCTION_FLUX_BASIC);
                    }
                }
                if ((imageTile.GetElement("TextTile") as TextTileBase)?.GetElement("MainText") is TextBox mainText)
                {
                    hideBounceAni.AnimateTo(mainText, "Scale", ScaleRate_02, 0, 200, VPGUIDef.ALPHAFUNCTION_FLUX_BASIC);
                }
                hideBounceAni.Play();
                preSelectedAnimation = true;
                // After the interval, the tick handler calls ShowBounceAnimation even if no update
                // arrives.
                bounceAnimationTimer.Start();
            }
            postSelectedAnimation = false;
        }

        private void ShowBounceAnimation()
        {
            FSLogger.DebugC("Start");
            // Runs only once per hide bounce, because preSelectedAnimation is cleared here; a
            // second call from the timer or from binding then skips the animation.
            if (FSSystemProperty.IsAnimationSupport && preSelectedAnimation)
            {
                preSelectedAnimation = false;
                hideBounceAni.Stop();
                showBounceAni.Stop();
                showBounceAni.Clear();
                if (imageTile.GetElement("AdditionalInfo2") is ImageTileBasic additionalInfo2)
                {
                    showBounceAni.AnimateTo(additionalInfo2, "Scale", ScaleRate_1, 0, 300, VPGUIDef.ALPHAFUNCTION_FLUX_APPEAR_02);
                    // Opacity returns in 217 ms, faster than the 300 ms scale recovery.
                    showBounceAni.AnimateTo(additionalInfo2, "Opacity", 1.0f, 0, 217, VPGUIDef.ALPHAFUNCTION_FLUX_BASIC);
                    if (supportFocusAnimation)
                    {
                        showBounceAni.AnimateTo(settingIcon, "Opacity", 1, 0, 217, VPGUIDef.ALPHAFUNCTION_FLUX_BASIC);
                    }
                    else
                    {
                        showBounceAni.AnimateTo(additionalInfo2.GetElement("MainImage"), "Opacity", 1, 0, 217, VPGUIDef.ALPHAFUNCTION_FLUX_BASIC);
                    }
                }
                if ((imageTile.GetElement("TextTile") as TextTileBase)?.GetElement("MainText") is TextBox mainText)
                {
                    showBounceAni.AnimateTo(mainText, "Scale", ScaleRate_1, 0, 300, VPGUIDef.ALPHAFUNCTION_FLUX_APPEAR_02);
                }
                showBounceAni.Play();
            }
            // Marks the bounce as finished, which BindFocusAnimationData checks before speaking
            // TTS.
            postSelectedAnimation = true;
        }

        private void PostSelected()
        {
            if (!FSSystemProperty.IsAnimationSupport) { return; }
            if (!isUpdated)
            {
                // When no new entity was bound since selection, the icon is put back to its start
                // frame.
                SyncUIData();
            }
            return;
        }
        private void SyncUIData()
        {
            if (supportFocusAnimation)
            {
                settingIcon.CurrentFrameIndex = startPlayIndex;
            }
        }

        /// <summary>
        /// Runs once after the looped range ends; it unsubscribes itself and then plays the
        /// remaining frames once. Example: start 10 with remainFrame 5 plays frames 10 to 14.
        /// </summary>
        private void FrameImageBoxFinished(object sender, EventArgs args)
        {
            FrameImageBox o = (FrameImageBox)sender;
            o.Finished -= FrameImageBoxFinished;
            if (remainFrame > 0)
            {
                FSLogger.DebugC("Finished callback(remainFrame : {0})", remainFrame);
                o.SetMinandMaxFrame(startPlayIndex, startPlayIndex + remainFrame - 1, false);
                o.LoopCount = 1;
                o.Play();
            }
        }

        /// <see cref="ViewPluginBase.OnSelected"/>
        public override void OnSelected()
        {
            FSLogger.DebugC("OnSelected {0} - {1}", ClassID, InstanceID);
            // A select within 325 ms of the previous one is dropped without calling the base
            // handler.
            if (blockSelectTimer.IsRunning())
            {
                return;
            }
            if (supportFocusAnimation)
            {
                if (settingIcon != null)
                {
                    // Any running frame animation and its pending remainder playback are cancelled
                    // before the bounce.
                    settingIcon.Finished -= FrameImageBoxFinished;
                    settingIcon.Stop(FrameImageBox.EndActions.Clear);
                }
            }
            blockSelectTimer.Start();
            PreSelected();
            base.OnSelected();
        }

        private void BindFocusAnimationData(Entity entity)
        {
            using (new CheckTime("BindFocusAnimationData"))
            {
                // Only logs the state flags.
                FSLogger.InfoC("preSelected: {0}, postSelected: {1} , isTitleUpdated: {2}", preSelectedAnimation ? "T" : "F", postSelectedAnimation ? "T" : "F", isTitleUpdated ? "T" : "F");
                // A new binding cancels a pending delayed show bounce; the show bounce is
                // triggered below instead when a selection is still in progress.
                bounceAnimationTimer.Stop();
                var jsonObject = JObject.Parse(entity?.CurrentElement?.UIJson);
                SettingExtension settingExtension = jsonObject["extension"]?.ToObject<SettingExtension>();
                // Without an "extension" object, paths, frame ranges and the icon state keep their
                // previous values.
                if (settingExtension == null)
                {
                    FSLogger.DebugC("setting extension is null");
                    return;
                }
                FSLogger.InfoC("settingExtension.animation_support: {0}", settingExtension.animation_support ? "T" : "F");
                FSLogger.InfoC("settingExtension.focused_icon_animation_count: {0}", settingExtension.focused_icon_animation_count);
                // Resolves the focused and unfocused icon URLs to local files through rmInstance.
                rmInstance.GetLocalPath(entity, jsonObject["focused_icon"]?.ToString(), jsonObject["unfocused_icon"]?.ToString(), out startAniImagePath, out unfocusedstartAniImagePath);
                FSLogger.InfoC("startAniImagePath : {0}", startAniImagePath);
                supportFocusAnimation = settingExtension.animation_support;
                frameCounts = settingExtension.focused_icon_animation_count;
                // A .json focused icon selects frame animation in settingIcon; any other path
                // hides the icon and shows the static image instead.
                if (startAniImagePath.Contains(".json"))
                {
                    settingIcon.Show();
                    supportJsonAnimation = true;
                    startPlayIndex = settingExtension.focused_icon_animation_start_index;
                    unfocusedCurrentFrame = settingExtension.unfocused_icon_index;
                    if (settingIcon.JsonFilePath != startAniImagePath)
                    {
                        settingIcon.JsonFilePath = startAniImagePath;
                    }

                    int endIndex = settingExtension.focused_icon_animation_end_index;
                    // The frame count is split into whole passes over start..end plus leftover
                    // frames. Example: frameCounts 25, start 10, end 19 gives a range of 10,
                    // repeatCount 2, remainFrame 5 and endPlayIndex 19.
                    repeatCount = frameCounts / (endIndex - startPlayIndex + 1);
                    if (repeatCount > 0)
                    {
                        endPlayIndex = endIndex;
                        remainFrame = frameCounts % (endPlayIndex - startPlayIndex + 1);
                    }
                    else
                    {
                        // Fewer frames than one range means one shortened pass. Example:
                        // frameCounts 4 with start 10 gives endPlayIndex 13 and no remainder.
                        endPlayIndex = startPlayIndex + frameCounts - 1;
                        remainFrame = 0;
                    }

                    // Without focus animation, a single still frame is shown. Example: start 10
                    // with remainFrame 5 gives endPlayIndex 14, and startPlayIndex becomes 14 as
                    // well, so both focus states use that frame.
                    if (!supportFocusAnimation)
                    {
                        if (remainFrame > 0)
                        {
                            endPlayIndex = startPlayIndex + remainFrame - 1;
                        }
                        startPlayIndex = endPlayIndex;
                        remainFrame = 0;
                        repeatCount = 0;
                    }
                    FSLogger.InfoC("startIndex[{0}] endPlayIndex[{1}] frameCounts[{2}] unfocusedCurrentFrame[{3}] Focused[{4}]", startPlayIndex, endPlayIndex, frameCounts, unfocusedCurrentFrame, (Focused ? "T" : "F"));
                    // Applies the new data right away in the current focus state.
                    if (Focused)
                    {
                        FSLogger.DebugC("Play FocusedVectorAnimation in BindData");
                        VectorAnimationPlay();
                    }
                    else
                    {
                        FSLogger.DebugC("Play UnfocusedVectorAnimation in BindData ");
                        UnFocusedVectorAnimationPlay();
                    }
                }
                else
                {
                    settingIcon.Hide();
                    supportJsonAnimation = false;
                    SetMainImageResourceURL();
                }
                // If a selection bounce was waiting, binding finishes it now, ahead of
                // bounceAnimationTimer.
                if (preSelectedAnimation)
                {
                    ShowBounceAnimation();
                }
                // TTS is spoken only after the bounce has completed, while focused, when the title
                // was updated, and never on signage devices.
                if ((postSelectedAnimation && isTitleUpdated && Focused && !FSSystemProperty.IsSignage))
                {
                    PlayTTS();
                }
            }
        }

        private void SetMainImageResourceURL()
        {
            if (imageTile.GetElement("AdditionalInfo2") is ImageTileBasic imageElement)
            {
                // Picks the focused or unfocused image path according to the current focus, and
                // assigns it only when it changed.
                string localPath = Focused ? startAniImagePath : unfocusedstartAniImagePath;
                if (imageElement.MainImageResourceURL != localPath)
                {
                    imageElement.MainImageResourceURL = localPath;
                }
            }
        }
        private void VectorAnimationPlay()
        {
            if (settingIcon == null){}
            else
            {
                if (supportFocusAnimation)
                {
                    // Limits playback to start..end, loops it repeatCount times or once, and hooks
                    // the remainder playback only when frames are left over.
                    settingIcon.SetMinandMaxFrame(startPlayIndex, endPlayIndex);
                    if (repeatCount > 0)
                    {
                        settingIcon.LoopCount = repeatCount;
                    }
                    else
                    {
                        settingIcon.LoopCount = 1;
                    }
                    if (remainFrame > 0)
                    {
                        // Removing before adding keeps exactly one subscription across repeated
                        // focus events.
                        settingIcon.Finished -= FrameImageBoxFinished;
                        settingIcon.Finished += FrameImageBoxFinished;
                    }
                    // A running animation is not restarted when focus arrives again.
                    if (settingIcon.AnimationState != FrameImageBox.AnimationStates.Playing)
                    {
                        FSLogger.InfoC("startPlayIndex {0} endPlayIndex {1} repeatCount {2}", startPlayIndex, endPlayIndex, repeatCount);
                        settingIcon.Play();
                    }
                }
                else
                {
                    settingIcon.CurrentFrameIndex = startPlayIndex;
                }
            }
        }

        private void UnFocusedVectorAnimationPlay()
        {
            FSLogger.DebugC("{0} {1}", startPlayIndex, endPlayIndex);
            if (settingIcon == null){}
            else
            {
                if (supportJsonAnimation)
                {
                    // The animation is stopped with Clear before the fixed unfocused frame is set.
                    settingIcon.Stop(FrameImageBox.EndActions.Clear);
                    settingIcon.CurrentFrameIndex = unfocusedCurrentFrame;
                }
            }
        }

        protected override void UpdateTitle(string titleText, string subtitleText, bool supportMarker)
        {
            // With markers enabled, markup parsing is switched on for the title and first subtitle
            // before the base method sets the texts.
            if (supportMarker)
            {
                TextTileBase textTile = (imageTile?.GetElement("TextTile") as TextTileBase);
                if (textTile != null)
                {
                    if (textTile.GetElement("MainText") is TextBox mainText)
                    {
                        mainText.EnableMarkup = true;
                    }
                    if (textTile.GetElement("SubText1") is TextBox subText1)
                    {
                        subText1.EnableMarkup = true;
                    }
                }
            }
            base.UpdateTitle(subtitleText, titleText, supportMarker);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        private void PlayTTS()
        {
            //For TTS
            if (((!isDim) && !string.IsNullOrEmpty(imageTile.SubText1)) && IndexInAllElements != null)
            {
                string ttsString = "";
                int dotCount = this.IndexInAllElements.Item2;
                // Converts the zero-based index into a one-based position for speech, so the first
                // of three items is read as 1 of 3.
                int dotIdx = this.IndexInAllElements.Item1 + 1;

                // Only multi-item tiles build the title, button and slide-position text.
                if (dotCount > 1)
                {
                    ttsString += imageTile.MainText;
                    ttsString += ", " + ResourceTts.Text(ResourceTts.TextType.ButtonTts);
                    ttsString += " " + string.Format(ResourceTts.Text(ResourceTts.TextType.SlideBarTts), dotIdx.ToString(), dotCount.ToString());
                }
                TtsPlayer.Play(ttsString, TtsPlayer.ContentPosition.Focus);
            }
        }
    }
}
