/*
 * Provides the card base classes. CustomTile adds static helpers that tear down a view or timer
 * and null the caller's reference. CustomCardBaseTitle adds shared scale and feedback animations,
 * focus and loaded flags, and a static count of live cards. Its focus handlers forward to the
 * component, record the state and refresh the layout; the data and click hooks are empty virtuals.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System;

namespace Tizen.Tv.App.ViewPlugin.DigitalButlerPreview
{
    public abstract class CustomTile : Component
    {
        public CustomTile(string presetName) : base(presetName)
        {
        }

        /// <summary>
        /// Hides the view, detaches it from its parent if it has one, disposes it and nulls the
        /// caller's variable through ref; a null view is a no-op.
        /// </summary>
        protected static void DisposeAndErase<T>(ref T view) where T : View
        {
            if (view == null)
            {
                return;
            }

            view.Hide();
            view.GetParent()?.Remove(view);
            view.Dispose();
            view = null;
        }

        /// <summary>
        /// Stops and disposes the timer, then nulls the caller's field so a second call returns at
        /// once.
        /// </summary>
        protected static void ClearTimer<T>(ref T timer) where T : Timer
        {
            if (timer == null)
            {
                return;
            }

            timer.Stop();
            timer.Dispose();
            timer = null;
        }
    }

    public class CustomCardBaseTitle : CustomTile
    {
        protected FluxAnimation scaleAnimation = new FluxAnimation(Globals.SCALE_ANIMATION_DURATION);
        protected FluxAnimation feedbackAnimation = new FluxAnimation(Globals.FEEDBACK_ANIMATION_DURATION);
        protected bool focusFlag;
        protected bool loadedFlag;

        /// <summary>
        /// Raised in each constructor and lowered in each Dispose, so it counts cards not yet
        /// disposed across all instances.
        /// </summary>
        private static int deviceCardCounts;
        protected bool eventSubscribeFlag;

        public CustomCardBaseTitle(string presetName) : base(presetName)
        {
            focusFlag = false;
            loadedFlag = true;
            ++deviceCardCounts;
        }

        public virtual void OnItemFocusGained(object sender, EventArgs e)
        {
            base.OnFocusGained();
            focusFlag = true;
            UpdateLayout();
        }
        public virtual void OnItemFocusLost(object sender, EventArgs e)
        {
            base.OnFocusLost();
            focusFlag = false;
            UpdateLayout();
        }

        protected override void Dispose(DisposeTypes type)
        {
            --deviceCardCounts;
            loadedFlag = false;

            base.Dispose(type);
        }

        public virtual void BindItemData(object data)
        {
        }

        public virtual void LoadItemData(object data)
        {
        }

        public virtual void UpdateItemData(object data)
        {
        }

        public virtual void OnSelected()
        {
            feedbackAnimation.Clear();
            // Two-step press feedback: from time 0 to FEEDBACK_ANIMATION_DURATION_PRESS the card
            // grows to 1.1, then until FEEDBACK_ANIMATION_DURATION it settles at 1.2, the focused
            // scale.
            feedbackAnimation.AnimateTo(this, "Scale", new Vector3(1.1f, 1.1f, 1f), 0, Globals.FEEDBACK_ANIMATION_DURATION_PRESS, new AlphaFunction(Constant.CURVE_ELASTIC_V1, Constant.CURVE_ELASTIC_V2));
            feedbackAnimation.AnimateTo(this, "Scale", new Vector3(1.2f, 1.2f, 1f), Globals.FEEDBACK_ANIMATION_DURATION_PRESS, Globals.FEEDBACK_ANIMATION_DURATION, new AlphaFunction(Constant.CURVE_ELASTIC_V1, Constant.CURVE_ELASTIC_V2));
            feedbackAnimation.Play();
        }

        public virtual void OnFocused()
        {
        }

        public virtual void OnUnfocused()
        {
        }

        /// <summary>
        /// Returns the card itself so calls can be chained.
        /// </summary>
        public virtual CustomCardBaseTitle BindData(object data)
        {
            return this;
        }

        public virtual void OnClicked(bool hidePlaceIcon = false)
        {
        }
    }
}
