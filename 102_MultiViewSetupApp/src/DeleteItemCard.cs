/*
 * Card for one deletable item, built from the DeleteItemCardPreset element tree. It fetches the
 * named check box, image and two text boxes, then exposes setters for their content and the check
 * state.
 */
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.UIFW.UIConfig;

namespace MultiViewSetupApp
{
    class DeleteItemCard : Card
    {
        private const int VERTICAL_PADDING =2;

        private CheckBox checkBox = null;
        private ImageBox mainImage = null;
        private TextBox mainText = null;
        private TextBox subText = null;

        public DeleteItemCard(string preset = "C_DeleteItemCard") : base(preset)
        {
            CreateUI();
        }

        private void CreateUI()
        {
            UnitSize = new UnitSize(94, 18);
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToParent;


            // These names match the ones registered in DeleteItemCardPreset. If an element is
            // missing or of another type, the field stays null and the matching setter would
            // throw.
            checkBox = GetElement("checkBox") as CheckBox;
            mainImage = GetElement("mainImage") as ImageBox;
            mainText = GetElement("mainText") as TextBox;
            subText = GetElement("subText") as TextBox;
        }

        public void SetChecked(bool isChecked)
        {
            FSLogger.Error(string.Format("{0} SetChecked {1}", mainText.Text, isChecked));
            // Sets the card's own Checked state, not checkBox directly.
            Checked = isChecked;
        }

        public bool IsChecked()
        {
            FSLogger.Error(string.Format("{0} IsChecked {1}", mainText.Text, checkBox.Checked));
            return Checked;
        }

        public void SetMainImage(string url)
        {
            mainImage.ResourceUrl = url;
        }

        public void SetMainText(string text)
        {
            mainText.Text = text;
        }

        public void SetSubText(string text)
        {
            subText.Text = text;
        }

        /// <summary>
        /// Height is the padding above and below plus both text heights. With the preset's text
        /// heights of 6 and 8 this gives 2*2+6+8 = 18, the preset's row height.
        /// </summary>
        public void UpdateHeight()
        {
            UnitSizeHeight = VERTICAL_PADDING * 2 + mainText.UnitSizeHeight + subText.UnitSizeHeight;
        }
    }
}
