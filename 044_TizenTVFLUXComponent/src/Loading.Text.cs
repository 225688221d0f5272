/*
 * Adds a text label to the loading indicator. It is created and added only when Text1 is first
 * set, and a null value is stored as an empty string.
 */
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class Loading
    {
        TextLabel text1;

        /// <summary>The text under the indicator.</summary>
        public string Text1
        {
            get => text1?.Text ?? "";
            set
            {
                if (text1 == null)
                {
                    text1 = new TextLabel { Name = "Text1" };
                    Add(text1);
                }
                text1.Text = value ?? "";
            }
        }
    }
}
