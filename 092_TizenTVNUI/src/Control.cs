using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The base of the TV's controls (lists, tiles): a view that can take the focus.
    /// </summary>
    public class Control : View
    {
        public Control()
        {
        }

        /// <summary>The input devices a control tells apart (the numbering of the toolkit's gesture sources).</summary>
        public enum SourceDataType
        {
            None,
            Mouse,
            Touch,
            IR,
            TouchPad,
        }
    }
}
