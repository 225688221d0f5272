/*
 * Declares an empty text box preset and two subclasses of it; the multi-line subclass sets its
 * MultiLine state property to true for all states.
 */
namespace Tizen.TV.FLUX.Component
{
    public class TextBoxPreset : PresetBase
    {
        public TextBoxPreset() : base()
        {
        }
    }

    public class CTextBoxSingleLine01 : TextBoxPreset
    {
        public CTextBoxSingleLine01()
        {
        }
    }

    public class CTextBoxMultiLine01 : TextBoxPreset
    {
        public CTextBoxMultiLine01() : base()
        {
            ComponentState.ChangeStatePropertyValue(StateUtility.StateAll, "MultiLine", true);
        }
    }
}
