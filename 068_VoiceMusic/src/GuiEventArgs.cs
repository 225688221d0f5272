/*
 * Carries one GUI notification: which screen raised it, which button or navigation action it
 * stands for, whether it counts as user activity, and the mouse cursor state. The parameterless
 * constructor sets every field to a neutral default, so a sender sets only what applies. ToString
 * renders all four fields on one line for logging.
 */
using System;

namespace VoiceMusic
{
    internal class GuiEventArgs : EventArgs
    {
        /// <summary>
        /// Other is the default for screens that are neither the full nor the mini sound wall.
        /// </summary>
        public enum GuiTypeEnum
        {
            Other,
            SoundWallFull,
            SoundWallMini,
        }

        /// <summary>
        /// Besides physical buttons, this also encodes screen changes (ToSoundWall, ToAmbient,
        /// ToMiniByFullHomeMenu) and a popup-hide event, so handlers switch on one enum for both.
        /// </summary>
        public enum ButtonEnum
        {
            None,
            Previous,
            Play,
            Pause,
            Next,
            SoundWallMini,
            SoundWallFull,
            PictureOff,
            Exit,
            Back,
            Ambient,
            PowerOff,
            Home,

            EventHideExitPopup,

            ToSoundWall,
            ToAmbient,
            ToMiniByFullHomeMenu,
        }

        /// <summary>
        /// Unknown is the default, for senders that do not report the cursor.
        /// </summary>
        public enum MouseCursorStateE
        {
            Unknown,
            Invisible,
            Visible
        }


        /// <summary>
        /// Defaults mean "nothing specific": an untouched instance reports no button, no user
        /// activity and an unknown cursor.
        /// </summary>
        public GuiEventArgs()
        {
            GuiType = GuiTypeEnum.Other;
            Button = ButtonEnum.None;
            UserActivity = false;
            MouseCursorState = MouseCursorStateE.Unknown;
        }

        public GuiTypeEnum GuiType { get; set; }

        public ButtonEnum Button { get; set; }

        public bool UserActivity { get; set; }

        public MouseCursorStateE MouseCursorState { get; set; }

        /// <summary>
        /// For a default instance this gives "GuiType:Other  Button:None  UserActivity:False
        /// MouseCursorState:Unknown", with two spaces between fields.
        /// </summary>
        public override string ToString()
        {
            return "GuiType:" + GuiType.ToString() +
                "  Button:" + Button.ToString() +
                "  UserActivity:" + UserActivity.ToString() +
                "  MouseCursorState:" + MouseCursorState.ToString();
        }
    }
}
