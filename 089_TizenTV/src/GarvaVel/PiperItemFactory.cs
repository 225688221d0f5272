/*
 * Picks the PiperItem subclass for a PiperParam by its Action, so each action gets its own
 * metadata layout. An action missing from the switch gives null, and callers must check for that
 * before CountUp or SendAsync.
 */
namespace Tizen.TV.GarvaVel
{
    internal class PiperItemFactory
    {
        public static PiperItem Create(PiperParam param)
        {
            switch (param.Action)
            {
                case PiperAction.GeneralLaunch: return new LaunchItem(param);
                case PiperAction.DeviceControl: return new DeviceControlItem(param);
                case PiperAction.Recommendation: return new RecommendationItem(param);
                case PiperAction.Preset: return new PresetItem(param);
                case PiperAction.OnboardingDone: return new OnboardingDoneItem(param);
                case PiperAction.DeviceView: return new DeviceViewItem(param);
                case PiperAction.Notification: return new NotificationItem(param);
            }
            // Reached for any action not listed above.
            return null;
        }
    }
};
