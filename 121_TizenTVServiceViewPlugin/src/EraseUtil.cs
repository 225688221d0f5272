using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.ViewPlugin
{
    class EraseUtil
    {
        /// <summary>
        /// Hides, detaches and disposes the view, then clears the caller's reference so it is not
        /// used again.
        /// </summary>
        public static void DisposeAndErase<T> (ref T view)
                where T : View
        {
            if (view != null) {
                view.Hide ();
                // Parent의 Unparent는 호출하지 않아도, 아래의 Dipose시에 View가 RemoveChild()를 호출하여 unparent됨
                // 그런데, 이로인해 Child Destroy 및 OnDestroyEnd Callback을 Parent로 호출하게 되어 OnChildDestyroyed()에 대한
                // Implement 필요함.
                view.Unparent ();  // 명시적으로 unparent 함.
                // The handle is cleared by Dispose, but the object lives on until the reference is
                // nulled.
                view.Dispose ();   // dispose 이후 native handle = 0이 되지만, 반환된 object는 variable이 nullify 되기 전까지 그대로 있음.
                view = null;
            }
        }
        public static void DisposeAndErase<T> (ref ReversableView<T> view)
                where T : View
        {
            if (view != null) {
                view.Dispose ();
                view = null;
            }
        }
        public static void DisposeAndEraseAni (ref FrameAnimation animation)
        {
            if (animation != null) {
                // Cancel stops the animation without applying its end state; Detach then releases
                // it from its target.
                animation.Stop (Tizen.NUI.Animation.EndActions.Cancel);
                animation.Detach ();
                animation = null;
            }
        }

    }
}
