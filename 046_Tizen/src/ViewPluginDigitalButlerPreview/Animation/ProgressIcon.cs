/*
 * Shows a progress Lottie that fades in, plays once, fades out, and is then destroyed.
 * PlayAnimation creates the FrameImageBox on first use and links the box's Finished event to
 * OnFadeInFinished. When playback ends, that handler starts a fade-out, and the fade-out's
 * Finished event calls OnFadeOutFinished. OnFadeOutFinished removes and disposes the Lottie, then
 * raises this class's Finished event. StopAnimation tears down the same way without raising
 * Finished. The animation field holds whichever fade is currently running.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;

using Tizen.Tv.App.ViewPlugin.DigitalButlerPreview;

namespace ViewPluginDigitalButlerPreview.Animation;

internal class ProgressIcon : Layout
{
    public event EventHandler? Finished;

    private FluxAnimation? animation;
    private FrameImageBox? progressLottie;
    private bool disposedValue;

    public ProgressIcon() : base(LayoutTypes.Absolute)
    {
        // Stopping on both attach and detach means each new window appearance starts with no
        // Lottie, and the next PlayAnimation builds a fresh one.
        RemovedFromWindow += (sender, e) => StopAnimation();

        AddedToWindow += (sender, e) => StopAnimation();
    }

    public void PlayAnimation()
    {
        PreviewLogger.Entry();

        // Any fade left from an earlier call is stopped before a new one replaces it.
        animation?.Stop();
        animation?.Dispose();

        // If a Lottie still exists, it is reused and restarted from frame 0. The Finished handler
        // is attached only when the box is created, so it is never added twice.
        if (progressLottie == null)
        {
            progressLottie = CreateLottie();

            progressLottie.Finished += OnFadeInFinished;

            Add(progressLottie);
            UpdateLayout();
        }

        // Starting from the first frame at zero opacity lets the fade-in begin from fully
        // transparent.
        progressLottie.CurrentFrameIndex = 0;
        progressLottie.Opacity = 0.0f;

        Show();
        RaiseToTop();
        progressLottie.Show();
        progressLottie.RaiseToTop();

        animation = new FluxAnimation(133);
        animation.AnimateTo(progressLottie, nameof(progressLottie.Opacity), 1.0f);
        animation.Play();

        progressLottie.Play();
    }

    public void StopAnimation()
    {
        PreviewLogger.Entry();

        animation?.Stop();
        animation?.Dispose();
        animation = null;

        if (progressLottie != null)
        {
            Remove(progressLottie);
            DestroyLottie(progressLottie);
            progressLottie = null;
        }
    }

    private FrameImageBox CreateLottie()
    {
        PreviewLogger.Debug($"Create new lottie");
        string lottiePath = Globals.GetImageResourcePath("st_card_playbtn_progress_blk.json");

        FrameImageBox lottie = new()
        {
            JsonFilePath = lottiePath,
            LiteAnimationOff = false,
            LoopCount = 1,
        };

        lottie.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
        lottie.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;

        return lottie;
    }

    private void DestroyLottie(FrameImageBox lottie)
    {
        PreviewLogger.Debug($"Destroy lottie");
        lottie?.Stop(FrameImageBox.EndActions.Reset);
        lottie?.Dispose();
    }

    /// <summary>
    /// Runs when the Lottie finishes playing, not when the fade-in ends, and starts the fade back
    /// to transparent.
    /// </summary>
    private void OnFadeInFinished(object? sender, EventArgs? e)
    {
        PreviewLogger.Entry();
        animation?.Stop();
        animation?.Dispose();

        // If StopAnimation has already destroyed the Lottie, there is nothing to fade and the
        // animation is simply cleared.
        if (progressLottie != null)
        {
            animation = new FluxAnimation(133);
            animation.AnimateTo(progressLottie, nameof(progressLottie.Opacity), 0.0f);
            animation.Play();
            animation.Finished += OnFadeOutFinished;
        }
        else
        {
            animation = null;
        }
    }

    private void OnFadeOutFinished(object? sender, EventArgs? e)
    {
        PreviewLogger.Entry();
        animation?.Stop();
        animation?.Dispose();
        animation = null;

        if (progressLottie != null)
        {
            Remove(progressLottie);
            DestroyLottie(progressLottie);
            progressLottie = null;
        }

        // Listeners are told only after a complete play-and-fade cycle. StopAnimation never raises
        // this event.
        Finished?.Invoke(this, new EventArgs());
    }

    protected override void Dispose(DisposeTypes type)
    {
        // The animation is disposed only on explicit disposal, and never more than once.
        if (!disposedValue)
        {
            if (type == DisposeTypes.Explicit)
            {
                animation?.Dispose();
            }
            disposedValue = true;
        }

        base.Dispose(type);
    }
}
