/*
 * Fades one NUI View in or out by animating its Opacity. The caller sets the view with SetView and
 * can hook finish callbacks with AddMotion. Fade-in lasts 833 ms and fade-out lasts 500 ms. With
 * opacityinit the start opacity is first reset to 0 or 1.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using System;

using Tizen.TV.Service.CoBA.Common;
using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;
namespace Tizen.TV.Service.Wizard.Core
{
    internal sealed class WizardMotionController
    {
        public enum WizardAppMotionType
        {
            MotionFadeIn,
            MotionFadeOut,
        };

        /// <summary>
        /// Both animations are kept and reused for every fade, so handlers added through AddMotion
        /// fire on each run until RemoveMotion detaches them.
        /// </summary>
        Animation fadeInAni = new Animation();
        Animation fadeOutAni = new Animation();

        View view = null;

        public void SetView(View objView)
        {
            FSLogger.Info("view name = " + objView.Name);
            view = objView;
        }

        public void AddMotion(EventHandler endFadeIn, EventHandler endFadeOut)
        {
            FSLogger.Info("AddMotion");

            fadeInAni.Finished += endFadeIn;
            fadeOutAni.Finished += endFadeOut;
        }

        /// <summary>
        /// Detaching works only with the same delegate instances that were passed to AddMotion.
        /// </summary>
        public void RemoveMotion(EventHandler endFadeIn, EventHandler endFadeOut)
        {
            FSLogger.Info("RemoveMotion");

            fadeInAni.Finished -= endFadeIn;
            fadeOutAni.Finished -= endFadeOut;
        }

        public void ProcessFadeIn(Boolean opacityinit = true)
        {
            FSLogger.Info("ProcessFadeIn");
            DoFadeInAnimation(opacityinit);
        }

        public void ProcessFadeOut(Boolean opacityinit = true)
        {
            FSLogger.Info("ProcessFadeOut");
            DoFadeOutAnimation(opacityinit);
        }

        private void DoFadeInAnimation(Boolean opacityinit)
        {
            FSLogger.Info("wizard fade in ani.");

            // Does nothing until SetView has supplied a view.
            if (fadeInAni != null && view != null)
            {
                FSLogger.Info("objView.Name = " + view.Name);

                // Clearing both animations stops any fade-out still in progress, so the two fades
                // do not fight over Opacity.
                fadeInAni.Clear();
                fadeOutAni.Clear();
                if (opacityinit == true)
                {
                    view.Opacity = 0;
                }
                // Animates from the current opacity to 1 over 0–833 ms. If opacityinit is false, a
                // half-faded view resumes from where it is.
                fadeInAni.AnimateTo(view, "Opacity", 1f, 0, 833);
                fadeInAni.Play();
            }
        }

        private void DoFadeOutAnimation(Boolean opacityinit)
        {
            FSLogger.Info("wizard fade out ani.");

            if (fadeOutAni != null && view != null)
            {
                FSLogger.Info("objView.Name = " + view.Name);

                fadeOutAni.Clear();
                if (opacityinit == true)
                {
                    view.Opacity = 1;
                }
                // Fades to 0 over 500 ms. Unlike fade-in, this does not clear a running fade-in.
                fadeOutAni.AnimateTo(view, "Opacity", 0f, 0, 500);
                fadeOutAni.Play();
            }
        }

        void OnFadeInAniFinished(object sender, EventArgs e)
        {
            FSLogger.Info("OnFadeInAniFinished");
        }

        void OnFadeOutAniFinished(object sender, EventArgs e)
        {
            FSLogger.Info("OnFadeOutAniFinished");
        }
    }
}
