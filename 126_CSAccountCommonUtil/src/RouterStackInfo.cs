/*
 * Pairs a navigation request with the view instance made for it; the constructor leaves viewID and
 * stackLevel at their defaults, eNone-free zero values, until set.
 */
namespace CSAccount.Common_Util
{
    public class RouterStackInfo
    {
        public readonly NavigateInfo navigateInfo;
        public ModulePages viewID;
        public int stackLevel;
        public IBaseView viewInstance;

        public RouterStackInfo(NavigateInfo info, IBaseView view)
        {
            navigateInfo = info;
            viewInstance = view;
        }
    }
}
