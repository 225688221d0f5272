using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension.Internal
{
    /// <summary>Searches of a view tree.</summary>
    internal static class SceneTreeTraverse
    {
        /// <summary>True when the view or one below it has this id.</summary>
        public static bool TraverseToFindID(View root, uint id)
        {
            if (root == null)
            {
                return false;
            }
            if (root.ID == id)
            {
                return true;
            }
            for (uint i = 0; i < root.ChildCount; i++)
            {
                if (TraverseToFindID(root.GetChildAt(i), id))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
