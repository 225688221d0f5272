namespace Tizen.TV.FLUX.Component
{
    /// <summary>Takes a view out of its parent, disposes it and clears the reference.</summary>
    internal static partial class DestroyUtility
    {
        internal static void DestroyView<T>(ref T view) where T : Tizen.NUI.BaseComponents.View
        {
            if (view == null)
            {
                return;
            }
            view.Unparent();
            view.Dispose();
            view = null;
        }
    }
}
