namespace PanelKeyApp.Core.Infrastructures
{
    /// <summary>What the app asks about the device and its screen.</summary>
    public interface ISystemInfoManager
    {
        /// <summary>The device is a Flip (interactive display): it has no panel keys to grab.</summary>
        bool IsFlip();

        /// <summary>A full-screen UI (the home screen) is on the screen now.</summary>
        bool IsOsdDisplaying();

        /// <summary>The device is a signage (EP) product, whose sources the EP source service switches.</summary>
        bool IsSignage();
    }
}
