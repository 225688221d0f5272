/*
 * Chooses the plate shape and the shadow states for UI plates. The three subclasses only set
 * PlateType, and GetPlate turns that type into a native or vector shape. The Basic state shows
 * only the inner shadow. The Focused state switches to the two outer shadows only when a pointing
 * mode is supported.
 */
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    public class UIPlatePreset : PresetBase
    {
        internal string PlateType { get; set; } = "Rect";
        /// <summary>
        /// When true, Round and RoundRect plates also use the native shape.
        /// </summary>
        internal bool ShaderRoundCorner = false;
        internal string PlaneColorPreset = "CP_Plane220";
        internal string StrokeColorPreset = "CP_Internal_UIPlateStroke";
        internal string Shadow1ColorChip = "CC_Basic230";
        internal string Shadow2ColorChip = "CC_Basic220";

        public UIPlatePreset()
        {
            ComponentState[StateUtility.Basic].SetPropertyValue("Shadow1Visible", false);
            ComponentState[StateUtility.Basic].SetPropertyValue("Shadow2Visible", false);
            ComponentState[StateUtility.Basic].SetPropertyValue("InnerShadowVisible", true);

            if (UIConfig.SupportPointingMode != UIConfig.PointingMode.PointingModeNone)
            {
                ComponentState[StateUtility.Focused].SetPropertyValue("Shadow1Visible", true);
                ComponentState[StateUtility.Focused].SetPropertyValue("Shadow2Visible", true);
                ComponentState[StateUtility.Focused].SetPropertyValue("InnerShadowVisible", false);
            }
        }

        internal PlateShape CreatePlateShape(string plateType, bool nativeShape = false)
        {
            if (nativeShape)
            {
                return new PlateNative(plateType);
            }
            else
                return new PlateVector(plateType);
        }

        /// <summary>
        /// Builds a new shape on every read. Rect or ShaderRoundCorner selects PlateNative, so a
        /// UIPlateRound with ShaderRoundCorner false gets PlateVector("Round").
        /// </summary>
        internal PlateShape GetPlate => CreatePlateShape(PlateType, PlateType == "Rect" || ShaderRoundCorner);
    }

    internal class UIPlateRect : UIPlatePreset
    {
        internal UIPlateRect()
        {
            PlateType = "Rect";
        }
    }

    internal class UIPlateRound : UIPlatePreset
    {
        internal UIPlateRound()
        {
            PlateType = "Round";
        }
    }

    internal class UIPlateRoundRect : UIPlatePreset
    {
        internal UIPlateRoundRect()
        {
            PlateType = "RoundRect";
        }
    }
}
