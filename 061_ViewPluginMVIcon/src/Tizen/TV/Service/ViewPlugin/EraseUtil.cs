/*
 * Stops and detaches a frame animation, then nulls the caller's reference so repeated calls do
 * nothing.
 */
using Tizen.NUI;

using Tizen.TV.NUI;

namespace Tizen.TV.Service.ViewPlugin
{
    class EraseUtil
    {
        public static void DisposeAndEraseAni(ref FrameAnimation animation)
        {
            if (animation != null)
            {
                animation.Stop();
                animation.Detach();
                animation = null;
            }
        }
    }
}
