/*
 * Builds and drives a remote-control guide made of two areas: a body area holding a looping remote
 * frame animation, a tooltip attached to it and an effect animation, and a skin area holding a
 * screen animation. Create builds the body, then the skin, then sets the layout weights. Show
 * starts the frame animation, and ShowInitialFrame then positions or plays the screen animation
 * according to a config type. Practice playback and intro-then-loop playback are chained through
 * the screen box's Finished event. A practice finish is posted to the synchronization context
 * captured at construction before an event is raised through EventMediator.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using static Tizen.TV.FLUX.Component.FrameImageBox;
using System.Threading;

namespace com.quavilor.tv.remoteguide
{
    public class ContainerView : BaseView
    {
        // Consts
        public enum FinishEventE
        {
            Finish = 0,
            Loop,
            Disabled
        }

        /// <summary>
        /// ShowInitialFrame casts the config's EnableType to this enum; Keep has no case there and,
        /// like any value outside this list, falls to the default branch that leaves the frame
        /// unchanged.
        /// </summary>
        public enum InitialFrameTypeE
        {
            Default = 0,
            Manual,
            Keep,
            Intro,
            IntroWithLoop,
            None,
        }

        // View members
        protected Layout mLayout_1_3_1;    // RC Frame Area in ViewArr
        protected Layout mLayout_1_3_2;    // RC Screen Area in ViewArr
        protected Layout mLayout_1_3_1_f;  // Layout in RCFrame
        protected Tooltip mTooltip;        // Tooltip in RCFrame
        protected FrameImageBox mRemoteGuideB;    // RC Frame
        protected FrameImageBox mRemoteGuideBEffect;    // Effect
        protected FrameImageBox mRemoteGuideBScreen;    // RC Screen

        // Internal use
        private static SynchronizationContext uiSynchronizationContext; 
        /// <summary>
        /// Static, so one slot is shared by every ContainerView instance; each IntroWithLoop call
        /// overwrites it.
        /// </summary>
        static EventHandler<FrameImageBox.FinishedEventArgs> eventHandler;
        /// <summary>
        /// True from ControlScreenPlay(true) until the practice run finishes or is stopped; it is
        /// what keeps the practice handler from being attached twice.
        /// </summary>
        private bool mIsScreenPlay = false;
        public bool IsScreenPlay { get => mIsScreenPlay; }

        /// <summary>
        /// The context is stored in a static field, so the most recently constructed instance
        /// decides where every instance posts its practice-finished event; construction must happen
        /// on a thread whose SynchronizationContext.Current is set, or the later Post has no
        /// target.
        /// </summary>
        public ContainerView(Template parent) : base(parent)
        {
            //capture the UI synchronization context
            uiSynchronizationContext = SynchronizationContext.Current;
        }

        /// <summary>
        /// Order matters: CreateBody and CreateSkin assign the two area layouts that UpdateWeight
        /// writes weights into.
        /// </summary>
        public override void Create()
        {
            base.Create();
            CreateBody();
            CreateSkin();
            UpdateWeight();
            mIsScreenPlay = false;
        }

        /// <summary>
        /// ClearEvents runs before the screen box is disposed and erased, since it needs that box
        /// to detach handlers; the two area layouts come from mParent.GetAreaLayout and are not
        /// disposed here.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            ClearEvents();
            mIsScreenPlay = false;
            EraseUtil.DisposeAndErase(ref mLayout_1_3_1_f);
            EraseUtil.DisposeAndErase(ref mTooltip);
            EraseUtil.DisposeAndErase(ref mRemoteGuideB);
            EraseUtil.DisposeAndErase(ref mRemoteGuideBEffect);
            EraseUtil.DisposeAndErase(ref mRemoteGuideBScreen);
        }

        /// <summary>
        /// Detaches the practice handler and whichever IntroWithLoop handler was stored last, which
        /// may have been created by another instance.
        /// </summary>
        public virtual void ClearEvents()
        {
            if (null != mRemoteGuideBScreen)
            {
                mRemoteGuideBScreen.Finished -= mBScreenPracticeFinished;
                mRemoteGuideBScreen.Finished -= eventHandler;
            }
        }

        /// <summary>
        /// Newlines in a multi-line tooltip become spaces so the label is spoken as one line; a
        /// null label yields null, and only a missing tooltip falls back to the base text.
        /// </summary>
        public override string GetTtsString()
        {
            if (null != mTooltip)
            {
                Logger.Info("get tooltip tts, text=" + mTooltip.Label);
                return mTooltip.Label?.Replace("\n", " ");
            }
            return base.GetTtsString();
        }

        public override void Show()
        {
            base.Show();
            mRemoteGuideB?.Play();
        }

        /// <summary>
        /// Show runs first, so the frame animation is already playing before the screen's starting
        /// frame is chosen.
        /// </summary>
        public virtual void ShowInitialFrame(InitialFrame initialFrameConfig)
        {
            Show();
            if (mRemoteGuideBScreen != null)
            {
                // A null config and a null EnableType both land on case null and start at frame 0.
                switch ((InitialFrameTypeE?)initialFrameConfig?.EnableType)
                {
                    case null:
                    case InitialFrameTypeE.Default:
                        SetControlScreenTimeStamp(0);
                        break;

                    case InitialFrameTypeE.Manual:
                        // Manual only moves to the configured frame; nothing is played.
                        SetControlScreenTimeStamp(initialFrameConfig.TimeStamp);
                        break;

                    case InitialFrameTypeE.Intro:
                        // The starting frame is set first, then the intro marker range plays once;
                        // a missing Intro passes null markers through.
                        SetControlScreenTimeStamp(initialFrameConfig.TimeStamp);
                        ControlScreenIntro(initialFrameConfig.Intro?.StartTimestamp, initialFrameConfig.Intro?.EndTimestamp, 1);
                        break;

                    case InitialFrameTypeE.IntroWithLoop:
                        // Declared as null first so the lambda can refer to itself when it
                        // detaches.
                        EventHandler<FrameImageBox.FinishedEventArgs> handler = null;
                        handler = (sender, e) =>
                        {
                            // Detach before looping so the intro's finish starts the loop once.
                            // The handler is also kept in a static field, so only the most recent
                            // IntroWithLoop handler can be detached in ClearEvents.
                            mRemoteGuideBScreen.Finished -= handler;
                            mBScreenIntroFinished(sender, e, initialFrameConfig.Loop?.StartTimestamp, initialFrameConfig.Loop?.EndTimestamp);
                        };
                        eventHandler = handler;
                        // Attached before the intro starts playing so that its Finished event is
                        // caught.
                        mRemoteGuideBScreen.Finished += handler;
                        SetControlScreenTimeStamp(initialFrameConfig.TimeStamp);
                        ControlScreenIntro(initialFrameConfig.Intro?.StartTimestamp, initialFrameConfig.Intro?.EndTimestamp, 1);
                        break;

                    case InitialFrameTypeE.None:
                        // No marker range is set here, so playback loops over whatever range the
                        // box already has.
                        mRemoteGuideBScreen.LoopCount = -1;
                        mRemoteGuideBScreen.Play();
                        break;

                    default:    // from InitialFrameTypeE.Keep
                        Logger.Info("Config InitialFrameTypeE.Keep, keep frame, make no change");
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the raw label with its newlines, and an empty string rather than a base value
        /// when no tooltip exists.
        /// </summary>
        public string GetTooltipText()
        {
            if (null != mTooltip)
            {
                Logger.Info("get tooltip, text=" + mTooltip.Label);
                return mTooltip.Label;
            }
            return "";
        }

        /// <summary>
        /// keyGroup must be non-empty even when hiding, or the call returns before Hide.
        /// </summary>
        public void ShowControlTooltip(bool show, string keyGroup, string text="")
        {
            if (null == mTooltip || string.IsNullOrEmpty(keyGroup))
            {
                Logger.Error("ToolTip does not exist or keyGroup is empty. Return.");
                return;
            }
            GUIDefine.MapKeyToPos(keyGroup, out int posX, out int posY);
            Logger.Info($"show={show}, posX={posX}, posY={posY}, text={text}");
            if (show)
            {
                // The key's pixel position becomes a fraction of the frame size for ParentOrigin;
                // for example posX 300 in a frame 600 wide gives pivotX 0.5, the horizontal
                // middle.
                float pivotX = posX * 1.0f / GUIDefine.BODY_FRAME_SIZE.Width;
                float pivotY = posY * 1.0f / GUIDefine.BODY_FRAME_SIZE.Height;
                Logger.Info($"pivotX={pivotX}, pivotY={pivotY}");
                mTooltip.Label = text;
                // With PivotPoint CenterLeft set at creation, the tooltip's left-middle point,
                // where its arrow is, lands on the key.
                mTooltip.ParentOrigin = new Position(pivotX, pivotY, 0f);
                mTooltip.Show();
                // The tooltip is a child of mRemoteGuideB, so the frame box is the one relaid out.
                mRemoteGuideB?.UpdateLayout();
            }
            else
            {
                mTooltip.Hide();
            }
            
        }

        /// <summary>
        /// Plays the effect endlessly between two named markers; both markers are required, and
        /// stopping pauses then hides it.
        /// </summary>
        public void ControlEffectPlay(bool play, string start="", string end="")
        {
            if (mRemoteGuideBEffect == null)
            {
                Logger.Info("BEffect null, return.");
                return;
            }
            if (play)
            {
                if (string.IsNullOrEmpty(start) || string.IsNullOrEmpty(end))
                {
                    Logger.Info("Empty timestamp, return.");
                    return;
                }
                mRemoteGuideBEffect.Show();
                mRemoteGuideBEffect.SetMinandMaxFrameByMarker(start, end);
                mRemoteGuideBEffect.LoopCount = -1;
                mRemoteGuideBEffect.Play();
            }
            else
            {
                mRemoteGuideBEffect.Stop(EndActions.Pause);
                mRemoteGuideBEffect.Hide();
            }
        }

        /// <summary>
        /// Shared by the intro (loopcount 1) and by the follow-up loop (loopcount -1 from
        /// mBScreenIntroFinished).
        /// </summary>
        public virtual void ControlScreenIntro(string start="", string end="", int loopcount = 1)
        {
            Logger.Info( $"Control BScreen Intro, start={start}, end={end}, loopcount = {loopcount}.");
            if (null == mRemoteGuideBScreen)
            {
                Logger.Info("BScreen does not exist. Return.");
                return;
            }

            mRemoteGuideBScreen.SetMinandMaxFrameByMarker(start, end);
            mRemoteGuideBScreen.LoopCount = loopcount;
            mRemoteGuideBScreen.Play();
        }

        /// <summary>
        /// Plays a marker range once as a practice run whose end raises
        /// EVENT_B_SCREEN_PRACTICE_FINISHED; stopping pauses and jumps to endFrame, 0 by default.
        /// </summary>
        public virtual void ControlScreenPlay(bool play, string start = "", string end = "", int endFrame = 0)
        {
            Logger.Info($"Control BScreen play={play}, start={start}, end={end}, endFrame={endFrame}.");
            if (null == mRemoteGuideBScreen)
            {
                Logger.Info("BScreen does not exist. Return.");
                return;
            }
            if (play)
            {
                // Attaches only on the change from not playing to playing, so repeated play calls
                // add no duplicate handlers.
                if (!mIsScreenPlay)
                {
                    mRemoteGuideBScreen.Finished += mBScreenPracticeFinished;
                }
                mIsScreenPlay = true;
                // The tooltip is hidden while a practice run plays.
                mTooltip.Hide();
                mRemoteGuideBScreen.SetMinandMaxFrameByMarker(start, end);
                mRemoteGuideBScreen.LoopCount = 1;
                mRemoteGuideBScreen.Play();
            }
            else
            {
                mIsScreenPlay = false;
                // Detached together with clearing the flag, so a later play call attaches the
                // handler again exactly once.
                mRemoteGuideBScreen.Finished -= mBScreenPracticeFinished;
                mRemoteGuideBScreen.Stop(EndActions.Pause);
                mRemoteGuideBScreen.CurrentFrameIndex = endFrame;
            }
        }

        public void SetControlScreenTimeStamp(int frameIndex)
        {
            if (null == mRemoteGuideBScreen)
            {
                Logger.Info("BScreen does not exist. Return.");
                return;
            }
            mRemoteGuideBScreen.CurrentFrameIndex = frameIndex;
        }

        // internal method
        protected void mBScreenPracticeFinished(object sender, FinishedEventArgs e)
        {
            Logger.Info("mBScreen Practice Finished");
            mIsScreenPlay = false;
            // Detaching here makes each practice run raise its event once; the cleared flag lets
            // the next ControlScreenPlay(true) reattach.
            mRemoteGuideBScreen.Finished -= mBScreenPracticeFinished;
            // Post runs the trigger on the captured UI context rather than on the thread that
            // raised Finished, and returns without waiting for it.
            uiSynchronizationContext.Post(new SendOrPostCallback(state =>
            {
                EventMediator.Trigger("EVENT_B_SCREEN_PRACTICE_FINISHED", null);
            }), null);
        }

        /// <summary>
        /// Called once the intro range ends and starts the loop range with LoopCount -1; if either
        /// loop marker is missing, no loop starts.
        /// </summary>
        protected void mBScreenIntroFinished(object sender, FinishedEventArgs e, string start="", string end="")
        {
            if (string.IsNullOrEmpty(start) || string.IsNullOrEmpty(end))
            {
                Logger.Error("Empty timestamp. Return.");
                return;
            }

            Logger.Info("mBScreen Intro Finished. Triggering loop.");
            ControlScreenIntro(start, end, -1);
        }

        // internal use
        protected virtual void CreateBody()
        {
            //## RC(Remote control) Frame : center
            Logger.Info("CreateBody");
            // The BODY area layout is owned by the parent template and only configured here; its
            // width follows the weight set in UpdateWeight.
            mLayout_1_3_1 = mParent.GetAreaLayout("BODY");
            mLayout_1_3_1.UnitSize = GUIDefine.BODY_LAYOUT_SIZE;
            mLayout_1_3_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseWeight;
            mLayout_1_3_1.LayoutParam.ItemGap = 0;
            mLayout_1_3_1.LayoutParam.Align = Aligns.MiddleCenter;

            //for frame
            this.CreateRCFrame();
            // The tooltip must come after CreateRCFrame because it is added to mRemoteGuideB, and
            // CreateEffect needs mLayout_1_3_1_f from it.
            this.CreateTooltip();
            this.CreateEffect();

            // Update layout
            mLayout_1_3_1.UpdateLayout();
        }

        protected virtual void CreateRCFrame()
        {
            //mRemoteGuideB
            mLayout_1_3_1_f = new Layout(LayoutTypes.LinearHorizontal)
            {
                UnitSize = GUIDefine.BODY_FRAME_SIZE,
                BackgroundColor = Color.Transparent,
            };

            mLayout_1_3_1_f.LayoutParam.ItemGap = 0;
            mLayout_1_3_1_f.LayoutParam.Align = Aligns.MiddleCenter;
            // Added to the BODY area before the frame box exists; the body layout is refreshed
            // right away.
            mParent.AddItem("BODY", mLayout_1_3_1_f);
            mLayout_1_3_1.Update();

            // LoopCount -1 keeps the frame animation repeating once Show calls Play.
            mRemoteGuideB = new FrameImageBox()
            {
                Name = "RemoteGuideB",
                UnitSize = GUIDefine.BODY_FRAME_SIZE,
                LoopCount = -1,
                LiteAnimationOff = false,
            };

            mRemoteGuideB.JsonFilePath = ImageResources.GetRemoteControllerResource();
            
            mLayout_1_3_1_f.Add(mRemoteGuideB);
        }

        protected virtual void CreateTooltip()
        {
            // Placeholder label; ShowControlTooltip replaces it before the tooltip is shown.
            string tooltipText = "Press & hold: Game Bar.";
            mTooltip = new Tooltip("C_TooltipMultiLine_02", tooltipText)
            {
                Name = "tooltip",
                PointSize = Constant.T24,
                ArrowPosition = Tooltip.ArrowImagePosition.Left

            };
            mTooltip.MultiLineMaxWidth = 42;
            mTooltip.PositionUsesPivotPoint = true;
            mTooltip.PivotPoint = PivotPoint.CenterLeft;
            // Starts at the frame's top-left corner until ShowControlTooltip moves ParentOrigin to
            // a key's position.
            mTooltip.ParentOrigin = PivotPoint.TopLeft;
            this.mRemoteGuideB.Add(mTooltip);
        }

        /// <summary>
        /// No LoopCount or marker range is set here; ControlEffectPlay sets both each time it
        /// plays.
        /// </summary>
        protected virtual void CreateEffect()
        {
            // Effect: create and add 
            mRemoteGuideBEffect = new FrameImageBox()
            {
                Name = "RemoteGuideB_Effect",
                UnitSize = GUIDefine.BODY_FRAME_SIZE,
                JsonFilePath = ImageResources.GetRemoteEffectResource(),
                LiteAnimationOff = false,
            };

            mLayout_1_3_1_f.Add(mRemoteGuideBEffect);
            mLayout_1_3_1_f.UpdateLayout();
        }

        protected virtual void CreateSkin()
        {
            Logger.Info("CreateSkin");
            mLayout_1_3_2 = mParent.GetAreaLayout("SKIN");
            mLayout_1_3_2.UnitSize = GUIDefine.SKIN_LAYOUT_SIZE;
            mLayout_1_3_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseWeight;
            mLayout_1_3_2.LayoutParam.ItemGap = 0;
            mLayout_1_3_2.LayoutParam.Align = Aligns.MiddleCenter;

            //for B_Screen
            mRemoteGuideBScreen = new FrameImageBox()
            {
                Name = "RemoteGuideB_Screen",
                UnitSize = GUIDefine.SKIN_FRAME_SIZE,
                JsonFilePath = ImageResources.GetRemoteScreenResource(),
                LiteAnimationOff = false,
            };

            mParent.AddItem("SKIN", mRemoteGuideBScreen);
            mLayout_1_3_2.UpdateLayout();
        }

        /// <summary>
        /// Only logs; subclasses override it to move focus.
        /// </summary>
        public virtual void SetFocus(int col, int row)
        {
            Logger.Info("SetFocus");
        }

        /// <summary>
        /// Must run after CreateBody and CreateSkin, which assign mLayout_1_3_1 and mLayout_1_3_2.
        /// </summary>
        public virtual void UpdateWeight()
        {
            Logger.Info("Update Layout weight");
            mParent.GetAreaLayout("BodySkinArea").LayoutParam.Weight = Utils.IsPortrait() ? 133: GUIDefine.CONTAINER_WEIGHT;
            mParent.GetAreaLayout("BodySkinArea").LayoutParam.RearrangeGap = 0;
            // Weights follow the main axis: heights in portrait, widths otherwise, so body and
            // skin split the area in proportion to their sizes; for example widths of 600 and 400
            // give a 60/40 split.
            mLayout_1_3_1.LayoutParam.Weight = Utils.IsPortrait() ? GUIDefine.BODY_LAYOUT_SIZE.Height: GUIDefine.BODY_LAYOUT_SIZE.Width;
            mLayout_1_3_2.LayoutParam.Weight = Utils.IsPortrait() ? GUIDefine.SKIN_LAYOUT_SIZE.Height: GUIDefine.SKIN_LAYOUT_SIZE.Width;
        }
    }
}
