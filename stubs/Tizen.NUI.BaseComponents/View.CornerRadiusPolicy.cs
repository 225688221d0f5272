// Stand-in for the UI toolkit's corner radius policy (Tizen.NUI.BaseComponents.View.CornerRadiusPolicy,
// Tizen.NUI.VisualTransformPolicyType): whether the radius is in pixels or relative to the size (kept).
namespace Tizen.NUI
{
    public enum VisualTransformPolicyType
    {
        Relative,
        Absolute,
    }
}

namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
        public VisualTransformPolicyType CornerRadiusPolicy { get; set; } = VisualTransformPolicyType.Absolute;
    }
}
