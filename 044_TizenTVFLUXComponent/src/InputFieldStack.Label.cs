/*
 * Adds an optional label to the input field stack. The label is created with the field but joins
 * the view tree only when LabelText is first set.
 */
namespace Tizen.TV.FLUX.Component
{
    public partial class InputFieldStack
    {
        readonly TextBox label = new TextBox("C_TextBoxSingleLine_01") { Name = "Label" };
        bool labelAdded;

        /// <summary>The label over the field (element "Label").</summary>
        public string LabelText
        {
            get => label.Text;
            set
            {
                // labelAdded keeps the label from being added and registered twice.
                if (!labelAdded)
                {
                    labelAdded = true;
                    Add(label);
                    RegisterElement("Label", label);
                }
                label.Text = value;
            }
        }

        /// <summary>Whether the label is shown.</summary>
        public bool StateLabelEnabled
        {
            get => label.Visibility;
            set
            {
                // Only shows or hides the label; it does not add it, so before LabelText is set
                // nothing appears.
                if (value)
                {
                    label.Show();
                }
                else
                {
                    label.Hide();
                }
            }
        }
    }
}
