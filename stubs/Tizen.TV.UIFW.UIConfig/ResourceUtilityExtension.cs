// Stand-in for the UI resource lookup called on an image name ("i_icon_arrow_xs".GetCommonResourcePath(),
// the page plug-in 130): the same path as ResourceUtility.GetCommonResourcePath.
namespace Tizen.TV.UIFW.UIConfig
{
    public static class ResourceUtilityExtension
    {
        public static string GetCommonResourcePath(this string relativePath, ResourceUtility.ResourceSizes size = ResourceUtility.ResourceSizes.Small)
        {
            return ResourceUtility.GetCommonResourcePath(relativePath, size);
        }
    }
}
