using System.Runtime.CompilerServices;

namespace MSView.Controls.Effector
{
    /// <summary>
    /// Effect Type
    /// </summary>
    public enum EffectType
    {
        // Set NO animation
        NoAnimation,

        // Change the screen with full screen animation.
        FullScreenAnimation,

        // Change the screen with full screen animation and wind.
        FullScreenAnimation_Wind,

        // Change the screen with rotation animation and wind.
        RotationAnimation_Wind,
        // Further values MSView's files use, each its own.
        RotationAnimation_Horizontal_Wind,
    }

    /// <summary>
    /// Plays the show and hide animations in whatever effect mode was set last.
    /// </summary>
    public interface IEffectorManager
    {
        /// <summary>
        /// sets effector mode to play show and hide animation.
        /// </summary>
        /// <param name="type">type of effector mode</param>
        void SetEffectMode(EffectType type);

        /// <summary>
        /// shows animation to appear
        /// </summary>
        void ShowAnimation([CallerMemberName] string caller = "");

        /// <summary>
        /// hides animation to appear
        /// </summary>
        void HideAnimation([CallerMemberName] string caller = "");
    }
}
