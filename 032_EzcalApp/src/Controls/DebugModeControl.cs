/*
 * Unlocks a hidden debug mode when a fixed key sequence is pressed on the window, then handles two
 * debug keys. Every key-down press is fed to CheckMagicKey first. CheckMagicKey walks
 * magicKeyIndex through magicKeyList and sets IsDebugMode once the whole list has been matched.
 * From then on, Yellow toggles the ViewControl debug layout and Blue takes a camera picture. Once
 * set, IsDebugMode stays true, because nothing shown here clears it.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI;

using static EzcalApp.Controls.PictureQulityControl;
using Tizen.TV.Service.Settings;

namespace EzcalApp.Controls
{

    class DebugModeControl : Singleton<DebugModeControl>
    {
        /// <summary>
        /// Key names that must be pressed in this exact order to switch on debug mode.
        /// </summary>
        string[] magicKeyList = { "XF86AudioMute", "3", "1", "3", "3", "2", "9" };
        /// <summary>
        /// Position of the next expected key in magicKeyList, from 0 to Length; it goes back to 0
        /// on a mismatch or when the sequence completes.
        /// </summary>
        int magicKeyIndex = 0;
        public bool IsDebugMode = false;

        public DebugModeControl()
        {
            // The key handler is subscribed when the singleton is constructed; Initialize only
            // logs and adds no subscription.
            Window.Instance.KeyEvent += OnKeyEvent;
        }

        public void Initialize()
        {
            FSLogger.Error("Initialize DebugModeControl");
        }

        void OnKeyEvent(object sender, Window.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down)
            {
                return;
            }

            // The sequence is checked before the IsDebugMode test, so the last key of the sequence
            // switches the mode on during this same event. That key then reaches the switch, where
            // no case matches it.
            CheckMagicKey(sender, e);

            if (!IsDebugMode)
            {
                return;
            }

            switch (e.Key.KeyPressedName)
            {
                case "XF86Yellow":
                    if (Singleton<ViewControl>.GetInstance().debugLayout.IsVisible())
                    {
                        Singleton<ViewControl>.GetInstance().HideDebugLayout();
                    }
                    else
                    {
                        Singleton<ViewControl>.GetInstance().UpdateDebugMsg("DEBUG MODE");
                        Singleton<ViewControl>.GetInstance().ShowDebugLayout();
                    }
                    break;
                case "XF86Blue":
                    // TakePicture runs on a parallel task so the key handler returns at once. A
                    // null result means nothing is shown.
                    FSParallelThread.Task(obj =>
                    {
                        var takeRet = Singleton<MobileCameraControl>.GetInstance().TakePicture();
                        if (takeRet != null)
                        {
                            // The view update is passed to FSEventManager as a posted event
                            // instead of calling ViewControl from the worker task.
                            FSEventManager.Send(state =>
                            {
                                Singleton<ViewControl>.GetInstance().UpdateCameraDebugMsg(takeRet.xyY, takeRet.rgb, takeRet.cct);
                            }, new FSEventManager.Object(this), FSEventManager.Priority.SLIDE_IN);
                        }
                        return null;
                    });
                    break;
            }
        }

        private void CheckMagicKey(object sender, Window.KeyEventArgs e)
        {
            // After debug mode is on, the sequence is no longer tracked and the index is held at
            // 0.
            if (magicKeyList == null || IsDebugMode)
            {
                magicKeyIndex = 0;
                return;
            }

            if (magicKeyIndex >= magicKeyList?.Length)
            {
                magicKeyIndex = 0;
                return;
            }

            // Pressing the first key always restarts the sequence. For example, after matching the
            // first three keys, pressing the first key again resets the index to 0, and the check
            // below then matches it, leaving the index at 1.
            if (e.Key.KeyPressedName == magicKeyList[0])
            {
                magicKeyIndex = 0;
            }

            if (magicKeyList[magicKeyIndex] == e.Key.KeyPressedName)
            {
                FSLogger.Error($"MagicKey!!!! index: {magicKeyIndex}, KYE: {magicKeyList[magicKeyIndex]}");
                magicKeyIndex++;
                if (magicKeyIndex >= magicKeyList?.Length)
                {
                    FSLogger.Error($"BINGO!!! FIND MagicKey!!!!");                    
                    magicKeyIndex = 0;
                    IsDebugMode = true;
                    Singleton<ViewControl>.GetInstance().ShowDebugLayout();
                    Singleton<ViewControl>.GetInstance().UpdateDebugMsg("DEBUG MODE");
                }
            }
            else
            {
                // A wrong key resets the progress. The wrong key is not checked again against the
                // first entry, unless the restart test above already handled it.
                magicKeyIndex = 0;
            }
        }
    }
}
