/*
 * The same progress Lottie as ProgressIcon, but as a FrameImageBox subclass that stays alive
 * between plays. PlayAnimation resets to frame 0 and fades opacity to 1 while the Lottie plays
 * once. OnFinished then fades it back to 0. StopAnimation stops the fade and resets frame and
 * opacity.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.Tv.App.ViewPlugin.DigitalButlerPreview;

namespace ViewPluginDigitalButlerPreview.Animation;

internal class ProgressIconAnimation : FrameImageBox
{
    private FluxAnimation? animation;

    public ProgressIconAnimation()
    {
        string lottiePath = Globals.GetImageResourcePath("st_card_playbtn_progress_blk.json");

        JsonFilePath = lottiePath;
        LiteAnimationOff = true;
        LoopCount = 1;

        Finished += OnFinished;
    }

    public void PlayAnimation()
    {
        animation?.Stop();
        animation?.Dispose();

        CurrentFrameIndex = 0;
        Opacity = 0.0f;

        Show();
        RaiseToTop();

        animation = new FluxAnimation(200);
        animation.AnimateTo(this, nameof(Opacity), 1.0f);
        animation.Play();
        Play();
    }

    public void StopAnimation()
    {
        animation?.Stop();
        CurrentFrameIndex = 0;
        Opacity = 0.0f;
    }

    private void OnFinished(object? sender, FinishedEventArgs e)
    {
        PreviewLogger.Entry();
        animation?.Stop();
        animation?.Dispose();

        // No event is raised after this fade-out; the control just stays transparent and remains
        // in place.
        animation = new FluxAnimation(200);
        animation.AnimateTo(this, nameof(Opacity), 0.0f);
        animation.Play();
    }

    protected override void Dispose(bool disposing)
    {
        // The fade animation is disposed only on explicit disposal.
        if (disposing)
        {
            animation?.Dispose();
        }

        base.Dispose(disposing);
    }
}
