/*
 * Owns one GLViewer, forwards pause, resume and data updates to it, and switches its renderer
 * between landscape and portrait when the window is resized. Init must run first, since it creates
 * the viewer and hooks Window.Resized. The pause and resume forwards use the viewer without a null
 * check, while the Update methods do nothing until the viewer exists.
 */
using System;
using Tizen;

namespace Com.Quavilor.TV.SoundWallApp
{
    class ViewController
    {
        public void Init()
        {
            Logger.Debug();

            // If either step throws, the viewer is disposed and a generic exception replaces the
            // original, whose message is only logged.
            try
            {
                InitGLViewer();
                SetRotateStateCallback();
            }
            catch (Exception e)
            {
                Logger.Error("Exception occurred  [" + e.Message + "]");
                Dispose();
                throw new Exception("ViewController create error");
            }
        }

        public void Dispose()
        {
            Logger.Debug();

            glViewer?.Dispose();
        }

        private void InitGLViewer()
        {
            Logger.Debug();

            glViewer = new GLViewer();
            glViewer.InitGLViewer();
        }

        GLViewer glViewer;

        public void OnPauseView()
        {
            glViewer.OnPauseView();
        }

        public void OnResumeView()
        {
            glViewer.OnResumeView();
        }

        private void SetRotateStateCallback()
        {
            Tizen.NUI.Window.Instance.Resized += WindowResized;
        }

        private void WindowResized(object sender, Tizen.NUI.Window.ResizedEventArgs e)
        {
            Logger.Debug();

            int width = e.WindowSize.Width;
            int height = e.WindowSize.Height;
            Logger.Error("windowResized " + width + "," + height);

            // Only a strictly wider window counts as landscape; a square one, such as 1080 by
            // 1080, gets the portrait renderer.
            if (width > height)
            {
                glViewer.SwapRendererByRotation(RotateInfo.Landscape);
            }
            else
            {
                glViewer.SwapRendererByRotation(RotateInfo.Portrait);
            }
        }

        /// <summary>
        /// The pointer inside bandsInfoPtr is freed once the MsgController callback returns, so the
        /// viewer must not keep it.
        /// </summary>
        public void UpdateBandsInfo(MsgController.BandsInfoPtr bandsInfoPtr)
        {
            glViewer?.UpdateBandsInfo(bandsInfoPtr);
        }

        public void UpdateSound3DInfo(SpeakerInfo speakerInfo)
        {
            glViewer?.UpdateSound3DInfo(speakerInfo);
        }

        public void UpdateSoundClass(SoundClass soundClass)
        {
            glViewer?.UpdateSoundClass(soundClass);
        }

        public void UpdateRotateInfo(RotateInfo rotateInfo)
        {
            glViewer?.UpdateRotateInfo(rotateInfo);
        }

        public void UpdateTrackChange()
        {
            glViewer?.UpdateTrackChange();
        }

        public void UpdateBeatsInfo(MsgController.BeatsInfo beatsInfo)
        {
            glViewer?.UpdateBeatsInfo(beatsInfo);
        }
    }
}
