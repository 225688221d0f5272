// Stand-in for the UI toolkit's size scale policy: how an image fills the size a view is given.
namespace Tizen.NUI
{
    public enum SizeScalePolicyType
    {
        UseSizeSet,
        FitWithAspectRatio,
        FillWithAspectRatio,
    }
}
