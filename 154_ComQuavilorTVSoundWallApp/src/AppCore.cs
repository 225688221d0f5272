/*
 * Creates the view and message controllers and routes the message controller's update callbacks
 * (bands, 3D sound, sound class, track change, beats) to the view controller. Init watches the
 * first-screen vconf key, creates the view controller before the message controller, then connects
 * them and deactivates the sound-wall screen saver. Changes of the watched key pause or resume the
 * view, and Dispose releases both controllers and turns the screen saver back on.
 */
using System;
using Tizen.NUI;
using Tizen.TV.System;

namespace Com.Quavilor.TV.SoundWallApp
{
    /// <summary>
    /// Creates the view and message controllers and connects them
    /// </summary>
    internal class AppCore
    {
        public ViewController viewController;
        public MsgController msgController;

        public void Init()
        {
            Logger.Debug("");
            try
            {
                SetVconfNotify();

                InitViewController();
                InitMsgController();

                // Set callbacks for updating sound information to viewController 
                if (viewController != null)
                {
                    // Each delegate sends one kind of update from the message controller to the
                    // matching view controller method.
                    msgController.RegisterCbUpdateBandsPtr(new MsgController.UpdateBandsPtr(viewController.UpdateBandsInfo));
                    msgController.RegisterCbUpdateSound3D(new MsgController.UpdateSound3D(viewController.UpdateSound3DInfo));
                    msgController.RegisterCbUpdateSoundClass(new MsgController.UpdateSoundClass(viewController.UpdateSoundClass));
                    msgController.RegisterCbUpdateTrackChange(new MsgController.UpdateTrackChange(viewController.UpdateTrackChange));
                    msgController.RegisterCbUpdateBeatsInfo(new MsgController.UpdateBeatsInfo(viewController.UpdateBeatsInfo));
                }
                else
                    throw new Exception("ViewController create error");
                // Deactivate SoundwallScreenSaverControl
                SoundwallScreenSaverControl.Instance.Deactivate();
            }
            catch (Exception e)
            {
                Logger.Error("Exception occurred  [" + e.Message + "]");
                // A failure in any step above, including the throw for a missing view controller,
                // releases what was created and reactivates the screen saver; Init does not
                // rethrow, so callers see no exception.
                Dispose();
            }
            // Attached whether or not setup succeeded; OnKeyEvent is empty, so key presses are
            // ignored.
            Window.Instance.KeyEvent += OnKeyEvent;
        }

        public void Dispose()
        {
            Logger.Fatal("");
            // The null-conditional calls let Dispose run after a partial Init, such as when only
            // the view controller exists.
            msgController?.Dispose();
            viewController?.Dispose();
            SoundwallScreenSaverControl.Instance.Activate();
        }

        private void InitViewController()
        {
            Logger.Fatal("");

            viewController = new ViewController();
            viewController.Init();
        }

        private void InitMsgController()
        {
            Logger.Fatal("");

            msgController = new MsgController();
            msgController.Init();
        }

        public void OnKeyEvent(object sender, Window.KeyEventArgs e)
        {

        }

        private void SetVconfNotify()
        {
            Vconf.VconfCallBack od = EdenStateChangedCallback;
            Vconf.NotifyKeyChanged("memory/volt/firstscreen_state", od, System.IntPtr.Zero);
        }

        public void OnPauseView()
        {
            Logger.Fatal("");         
            viewController.OnPauseView();
        }

        public void OnResumeView()
        {
            Logger.Fatal("");
            viewController.OnResumeView();
        }

        // Vconf callback for getting eden state
        private void EdenStateChangedCallback(IntPtr node, IntPtr userData)
        {
            // The native node is copied into a managed VconfKeyNode, and its strValue field is
            // read as an integer and cast to EdenUIState. Show pauses the view, Hide resumes it,
            // and any other value is only logged.
            VconfKeyNode nodePtr = System.Runtime.InteropServices.Marshal.PtrToStructure<VconfKeyNode>(node);
            EdenUIState isEdenState = (EdenUIState)nodePtr.strValue.ToInt32();
            Logger.Debug(isEdenState.ToString());
            if (isEdenState == EdenUIState.Show)
            {
                OnPauseView();
            }
            else if (isEdenState == EdenUIState.Hide)
            {
                OnResumeView();
            }
        }
    }
}
