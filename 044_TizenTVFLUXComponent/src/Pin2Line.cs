using System.Linq;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX PIN entry in two rows: the PIN, then the PIN again to confirm it. The digits fill the
    /// first row, then the second; GetInputtedPins holds both rows.
    /// </summary>
    public partial class Pin2Line : Pin1Line
    {
        readonly TextBox confirm = new TextBox("C_TextBoxSingleLine_01") { Name = "ConfirmMessage" };

        public Pin2Line(uint pinBoxCount) : base(pinBoxCount, 2)
        {
            Add(confirm);
            RegisterElement("ConfirmMessage", confirm);
        }

        public string EnterMessageText
        {
            get => MessageText;
            set => MessageText = value;
        }

        public string ConfirmMessageText
        {
            get => confirm.Text;
            set => confirm.Text = value;
        }
    }
}
