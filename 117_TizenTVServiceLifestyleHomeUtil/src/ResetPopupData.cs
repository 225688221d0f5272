/*
 * Defines the string keys and values for events from a reset popup, and a plain data holder for
 * that popup's texts. The popup has a LightWarp area with reset and delete-each buttons, a My
 * Album area with a reset button, and a cancel button. Each area button has a matching enable
 * flag.
 */
namespace Tizen.TV.Service.LifestyleHome.Util
{
    public class ResetPopupEventParam
    {
        public class Key
        {
            public const string EventType = "event_type";
            public const string ButtonName = "button_name";
            public const string ButtonEnable = "button_enable";
        }

        public class Value
        {
            public const string ButtonClick = "button_click";

            public class ButtonName
            {
                public const string LightWarpReset = "lightwarp_reset";
                public const string LightWarpDeleteEach = "lightwarp_delete_each";
                public const string MyAlbumReset = "my_album_reset";
            }

            /// <summary>
            /// Text forms of the button_enable value. ResetPopupData itself stores each button's
            /// state as a bool.
            /// </summary>
            public class ButtonEnable
            {
                public const string True = "true";
                public const string False = "false";
            }
        }
    }

    public class ResetPopupData
    {
        public string PopupTitle { get; set; }
        public string LightWarpAreaTitle { get; set; }
        public string LightWarpAreaDescription { get; set; }
        public string LightWarpAreaButtonReset { get; set; }
        public bool LightWarpAreaButtonResetEnable { get; set; }
        public string LightWarpAreaButtonDeleteEach { get; set; }
        public bool LightWarpAreaButtonDeleteEachEnable { get; set; }
        public string MyAlbumAreaTitle { get; set; }
        public string MyAlbumAreaDescription { get; set; }
        public string MyAlbumAreaButtonReset { get; set; }
        public bool MyAlbumAreaButtonResetEnable { get; set; }
        public string PopupButtonCancel { get; set; }
    }
}
