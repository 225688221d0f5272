/*
 * Holds the texts and image URL for a turn-off art effect popup, plus the event keys and values it
 * reports. The event_type and button_click strings are the same as those in the reset popup's
 * event params.
 */
namespace Tizen.TV.Service.LifestyleHome.Util
{
    public class TurnOffArtEffectPopupData
    {
        public string PopupTitle { get; set; }
        public string PopupSubtitle { get; set; }
        public string PopupDescription { get; set; }
        public string PopupImageUrl { get; set; }
        public string TurnOffButton { get; set; }
        public string CancelButton { get; set; }
    }

    public class TurnOffArtEffectPopupEventParam
    {
        public class Key
        {
            public const string EventType = "event_type";
            public const string ButtonName = "button_name";
        }

        public class Value
        {
            public const string ButtonClick = "button_click";

            public class ButtonName
            {
                public const string TurnOffButton = "turn_off";
                public const string CancelButton = "cancel";
            }
        }

    }
}
