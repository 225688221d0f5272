/*
 * Singleton that owns the wizard's root view and drives page transitions and the step indicator.
 * ChangeContentView only records the outgoing and incoming page layouts. The real swap happens
 * when the fade-out animation ends, where OnViewFadeOutAniFinished removes the old layout, adds
 * the new one and starts the fade-in. Initialize must run first, because it creates the motion
 * controller that every motion call uses. A list of per-step flags lets forward jumps update the
 * steps that were visited earlier.
 */
using System;
using System.Runtime.CompilerServices;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using System.Collections.Generic;

namespace Tizen.TV.Service.Wizard.Core
{
    internal class WizardViewManager : Singleton<WizardViewManager>
    {
        private WizardView view = new WizardView();
        /// <summary>
        /// This is null until Initialize runs, so motion methods called before then would throw.
        /// </summary>
        private WizardMotionController motionControl = null;
        /// <summary>
        /// This guard keeps the handlers from being added twice or removed when they were never
        /// added.
        /// </summary>
        private bool registerMotionEvent = false;
        private Layout preView = null;
        private Layout currentView = null;
        /// <summary>
        /// The list is indexed directly by step number; SetTotalStepCount fills it with entries 0
        /// through the step count.
        /// </summary>
        private List<bool> checkedStep = new List<bool>();

        public Layer ContentLayer
        {
            get { return view.Contentlayer; }
        }

        public Layout RootView
        {
            get { return view.Rootlayout; }
        }

        public void Initialize()
        {
            FSLogger.Info(string.Empty);
            motionControl = new WizardMotionController();
            view.Rootlayout.TouchEvent += OnTouchEvent;
            view.Rootlayout.LayoutDirectionChanged += OnLayoutDirectionChanged;
            FSLogger.Info(string.Empty);
        }

        public void UpdateLayout()
        {
            view.Rootlayout.UpdateLayout();
        }

        /// <summary>
        /// Only the fade-out is started here. If AddMotionEvent has registered the handlers, its
        /// end triggers the view swap and the fade-in.
        /// </summary>
        public void StartPageMotion(bool opacityinit = true)
        {
            motionControl.ProcessFadeOut(opacityinit:true);
        }

        /// <summary>
        /// The caller's handlers are attached first and this class's own handlers after them, so
        /// the swap on fade-out end is always wired in together with the caller's.
        /// </summary>
        public void AddMotionEvent(EventHandler endFadeIn, EventHandler endFadeOut)
        {
            FSLogger.Info(string.Format("registerMotionEvent:{0}", registerMotionEvent));
            if (registerMotionEvent)
            {
                return;
            }

            FSLogger.Info("AddMotion start");
            motionControl.AddMotion(endFadeIn, endFadeOut);
            motionControl.AddMotion((EventHandler)OnViewFadeInAniFinished, (EventHandler)OnViewFadeOutAniFinished);
            registerMotionEvent = true;
        }

        public void InitMotionEvent(EventHandler endFadeIn, EventHandler endFadeOut)
        {
            FSLogger.Info(string.Format("registerMotionEvent:{0}", registerMotionEvent));
            if (!registerMotionEvent)
            {
                return;
            }

            FSLogger.Info("RemoveMotion start");
            motionControl.RemoveMotion(endFadeIn, endFadeOut);
            motionControl.RemoveMotion((EventHandler)OnViewFadeInAniFinished, (EventHandler)OnViewFadeOutAniFinished);
            registerMotionEvent = false;
        }

        /// <summary>
        /// No layer change happens here, because SwitchTopContentView applies these two layouts
        /// after the fade-out finishes.
        /// </summary>
        public void ChangeContentView(Layout from, Layout to)
        {
            FSLogger.Info(string.Format("Exchanged page layout. from:{0}, to:{1}", from, to));
            preView = from;
            currentView = to;
        }

        /// <summary>
        /// The first page starts fully transparent so the first fade-in can reveal it. The motion
        /// target is the top content layout rather than the page itself. A null layout is ignored.
        /// </summary>
        public void InitContentView(Layout current)
        {
            FSLogger.Info(string.Format("set current page layout.{0}", current));
            if (current != null)
            {
                currentView = current;
                current.Opacity = 0.0f;
                motionControl.SetView(view.ContentToplayout);
            }
        }

        /// <summary>
        /// custom is used only by the text-set and color-set controls; any control not listed here
        /// does nothing.
        /// </summary>
        public void ControlObject(Components obj, ComponentControls control, string custom = "")
        {
            FSLogger.Info("control object");
            if (control == ComponentControls.Show)
            {
                view.Show(obj);
            }
            else if (control == ComponentControls.Hide)
            {
                view.Hide(obj);
            }
            else if (control == ComponentControls.CustomTextSet)
            {
                view.SetIndicatorCustomText(obj, custom);
            }
            else if (control == ComponentControls.CustomTextUnset)
            {
                view.UnSetIndicatorCustomText(obj);
            }
            else if (control == ComponentControls.CustomColorSet)
            {
                view.SetCustomColorPreset(obj, custom);
            }
            else if (control == ComponentControls.CustomColorUnset)
            {
                view.UnsetCustomColorPreset(obj);
            }
        }

        /// <summary>
        /// The loop adds count + 1 false entries, so step numbers 0 through cnt can be used as
        /// indexes.
        /// </summary>
        public void SetTotalStepCount(int cnt)
        {
            FSLogger.Info(string.Format("step count : {0}", cnt));
            view.SetTotalStepCount(cnt);

            for (int i = 0; i <= cnt; i++)
            {
                checkedStep.Add(false);
            }
        }

        /// <summary>
        /// A step of -1 means a page outside the numbered steps and is mapped to one past the last
        /// step. When moving forward by Jump or Start, skipped steps already flagged are advanced
        /// one by one. Otherwise the departed step is flagged and the skipped ones are cleared. For
        /// example, going Next from 2 to 5 flags 2, clears 3 and 4, and shows 5. Moving back only
        /// shows the target step, and equal step numbers change nothing.
        /// </summary>
        public void UpdateStepIndicator(int beforeStepNum, string beforePageName, int curStepNum, string curPageName)
        {
            FSLogger.Info(string.Format("beforeStepNum : {0}, beforePageName : {1}, curStepNum : {2}, curPageName : {3}", beforeStepNum, beforePageName, curStepNum, curPageName));
            if (beforeStepNum != curStepNum)
            {
                if (curStepNum == -1)
                {
                    curStepNum = Singleton<WizardContext>.GetInstance().TotalStepCount + 1;
                }
                else if (beforeStepNum == -1)
                {
                    beforeStepNum = Singleton<WizardContext>.GetInstance().TotalStepCount + 1;
                }

                if (curStepNum - beforeStepNum > 0)
                {
                    if (Singleton<WizardContext>.GetInstance().LastDirection == PageMovingDirections.Jump
                        || Singleton<WizardContext>.GetInstance().LastDirection == PageMovingDirections.Start)
                    {
                        for (int i = 1; i < curStepNum - beforeStepNum; i++)
                        {
                            if (checkedStep[beforeStepNum + i])
                            {
                                view.UpdateStepNumber(WizardView.StepMovingTypes.StepGoNext, beforeStepNum + i);
                            }
                        }
                    }
                    else
                    {
                        checkedStep[beforeStepNum] = true;
                        for (int i = 1; i < curStepNum - beforeStepNum; i++)
                        {
                            checkedStep[beforeStepNum + i] = false;
                        }
                    }
                    view.UpdateStepNumber(WizardView.StepMovingTypes.StepGoNext, curStepNum);
                }
                else if (curStepNum - beforeStepNum < 0)
                {
                    view.UpdateStepNumber(WizardView.StepMovingTypes.StepGoPrevious, curStepNum);
                }
            }
        }

        /// <summary>
        /// This removes the outgoing layout, adds the incoming one and moves the motion target to
        /// it, so the following fade-in acts on the new page.
        /// </summary>
        public void SwitchTopContentView()
        {
            if(preView != null)
            {
                ContentLayer.Remove(preView);
            }

            if (currentView != null)
            {
                FSLogger.Info(string.Format("currentView :{0}", currentView));
                ContentLayer.Add(currentView);
                motionControl.SetView(currentView);
            }
        }

        private void OnLayoutDirectionChanged(object source, Tizen.NUI.BaseComponents.View.LayoutDirectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Returning true marks every touch on the root layout as consumed.
        /// </summary>
        private bool OnTouchEvent(object source, Tizen.NUI.BaseComponents.View.TouchEventArgs e)
        {
            if (e.Touch.GetState(0) == Tizen.NUI.PointStateType.Up)
            {
            }
            return true;
        }

        private void OnViewFadeInAniFinished(object sender, EventArgs e)
        {
            FSLogger.Info("OnFadeInEnd");
        }

        /// <summary>
        /// This links the two animations: the content swap waits until the old page has faded out,
        /// and only then does the new page fade in.
        /// </summary>
        private void OnViewFadeOutAniFinished(object sender, EventArgs e)
        {
            FSLogger.Info("OnFadeOutEnd");
            SwitchTopContentView();
            motionControl.ProcessFadeIn(opacityinit:true);
        }
    }
}
