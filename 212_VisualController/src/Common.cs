/*
 * Declares three enums for the virtual screen: the actions that resize, move or switch its mode,
 * its scale steps, and its kinds of show delay.
 */
using Tizen.TV.Application.Utility;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.UIFW;

namespace VisualController
{
    public enum VirtualScreenAction
    {
        SIZE_UP,
        SIZE_DOWN,
        MOVE_UP,
        MOVE_DOWN,
        MOVE_LEFT,
        MOVE_RIGHT,
        MODE_EDIT,
        MODE_DONE,
        MODE_QUICKSETTING
    };

    /// <summary>
    /// Values run implicitly from 0 (Step_1_329 = 0 up to FullScreen = 20), so inserting or
    /// reordering members changes every later integer value.
    /// </summary>
    public enum ScreenScaleType : int
    {
        Step_1_329,
        Step_2_329,
        Step_3_329,
        FullScreen_329,
        Step_1_219,
        Step_2_219,
        Step_3_219,
        FullScreen_219,
        Semi_Step_1_329,
        Semi_FullScreen_329,
        Semi_Step_1_219,
        Semi_FullScreen_219,
        Semi_Step_1,
        Semi_FullScreen,
        Step_1,
        Step_2,
        Step_3,
        Step_4,
        Step_5,
        Step_6,
        FullScreen,
    }

    /// <summary>
    /// Internal, so usable only inside this assembly; NONE is 0 and thus the default value.
    /// </summary>
    internal enum VirtualScreenShowDelayType
    {
        NONE,
        NEW_CLIENT_DATA,
        SHOW_REQUEST_REPLY,
        CLIENT_LIST,
        CONFLICT,
    };
}
