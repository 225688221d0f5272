// Stand-in for the TV's CPU boost service's generic request (Tizen.TV.System.Boost): what a boost
// request by process id carries: the framework, the event, the group and scheduling level, the time.
namespace Tizen.TV.System.Boost
{
    public enum BoostGenericEvent
    {
        AppLaunch,
        AppResume,
    }

    public enum BoostCgorup
    {
        Top,
        System,
    }

    public enum BoostSchedLevel
    {
        Normal,
    }

    public class BoostGenericInfo
    {
        public BoostInfo parent = new BoostInfo();
        public BoostGenericEvent genericEvent;
        public BoostCgorup group;
        public BoostSchedLevel sched;
        public int boostingTimeMs;
    }
}
