namespace ZenlaLix.Common
{
    /// <summary>
    /// A popup of the apps: shown on Activate (taking the focus), hidden on Deactivate (giving the
    /// focus back).
    /// </summary>
    public interface IPopup
    {
        void Activate();

        void Deactivate();
    }
}
