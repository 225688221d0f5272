namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// A component that CompSetting's UpdateByShowTimer drives: UpdateByTimer runs on each tick and
    /// its result keeps the timer running (true) or stops it (false), as ITimer.OnTimer does.
    /// </summary>
    public interface IUpdateByTimer
    {
        bool UpdateByTimer();
    }
}
