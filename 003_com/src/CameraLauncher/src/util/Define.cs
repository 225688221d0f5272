/*
 * Declares RotateCallback, a delegate that takes no arguments and returns nothing.
 */
namespace CameraLauncher.src.util
{
    internal delegate void RotateCallback();
}
