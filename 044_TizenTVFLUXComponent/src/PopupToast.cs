/*
 * Builds a toast whose centred, multi-line, 28-point message fills it. MessageAreaAlignment maps
 * an alignment onto the text's horizontal alignment, and the appear and disappear methods show and
 * hide the toast.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A FLUX toast: a short message ("Message") shown over the screen; it does not take the focus.</summary>
    public partial class PopupToast : Component
    {
        readonly TextBox message = new TextBox("C_TextBoxMultiLine_01")
        {
            Name = "Message",
            PointSize = Constant.T28,
            MultiLine = true,
            HorizontalAlign = HorizontalAlignment.Center,
            VerticalAlign = VerticalAlignment.Center,
        };

        public PopupToast() : this("P_PopupToast_01")
        {
        }

        public PopupToast(string preset) : base(preset)
        {
            EnablePropagateState = false;
            // Fill is set both through the FLUX LayoutParam and through NUI's resize policy, so
            // the message covers the whole toast.
            message.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            message.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            message.WidthResizePolicy = ResizePolicyType.FillToParent;
            message.HeightResizePolicy = ResizePolicyType.FillToParent;
            Add(message);
            RegisterElement("Message", message);
        }

        public string MessageText
        {
            get => message.Text;
            set => message.Text = value;
        }

        /// <summary>Where the message sits in its area (its horizontal part is the text's alignment).</summary>
        public Aligns MessageAreaAlignment
        {
            get => messageAreaAlignment;
            set
            {
                messageAreaAlignment = value;
                // Only the column of the alignment is used: the three left values give Begin, the
                // three right values give End, and all others give Center. For example,
                // BottomRight gives End. The getter returns the stored value unchanged.
                message.HorizontalAlign = value switch
                {
                    Aligns.TopLeft or Aligns.CenterLeft or Aligns.BottomLeft => HorizontalAlignment.Begin,
                    Aligns.TopRight or Aligns.CenterRight or Aligns.BottomRight => HorizontalAlignment.End,
                    _ => HorizontalAlignment.Center,
                };
            }
        }

        /// <summary>
        /// Center matches the message's initial horizontal alignment.
        /// </summary>
        Aligns messageAreaAlignment = Aligns.Center;

        public void ShowWithAppearAnimation() => Show();

        public void HideWithDisappearAnimation() => Hide();
    }
}
