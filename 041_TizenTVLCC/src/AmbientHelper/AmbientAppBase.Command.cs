namespace Tizen.TV.LCC.AmbientHelper
{
    public partial class AmbientAppBase
    {
        /// <summary>
        /// Hands the player what it may ask of the app: exit, pause and resume, starting a
        /// synchronized update of the GL view, and the GL view's position, orientation and size.
        /// </summary>
        private void registerCommand()
        {
            player?.RegisterExitCommand(onExit);
            player?.RegisterPauseCommand(OnPause);
            player?.RegisterResumeCommand(OnResume);
            player?.RegisterStartSyncUpdateCommand(OnStartSyncUpdate);
            player?.RegisterGLViewInfo(setGLViewPosition, setGLViewOrientation);
            player?.RegisterGetGLViewSize(getGLViewSize);
        }
    }
}
