using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Prism.Source
{
    /// <summary>
    /// The detected-sources area of the connected-source screen: a loading title above a row of
    /// source cards (SourceLayout.baseLayout), added in the order the sources are found.
    /// </summary>
    public partial class Component_L_FlexV_61FF674E : Layout
    {
        private readonly TextBox loadingTitle;
        private readonly Layout sourceRow;

        public Component_L_FlexV_61FF674E(LayoutTypes param1 = LayoutTypes.Vertical) : base(param1)
        {
            Name = "Component_L_FlexV_61FF674E";
            LayoutParam.Align = Aligns.TopCenter;
            LayoutParam.ItemGap = 3;
            // The area spans the screen's source area it is put in, so its row of cards is centred there.
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            loadingTitle = new TextBox("C_TextBoxSingleLine_01") { Name = "LoadingTitle", Text = "" };
            sourceRow = new Layout(LayoutTypes.Horizontal) { Name = "SourceList" };
            sourceRow.LayoutParam.ItemGap = 9;
            sourceRow.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            sourceRow.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            Add(loadingTitle);
            Add(sourceRow);
        }

        public void SetLoadingTitle(string text)
        {
            loadingTitle.Text = text;
            UpdateLayout();
        }

        public void AddSourceItem(Component_L_FlexV_66676ED0 item)
        {
            if (item == null)
            {
                return;
            }
            sourceRow.Add(item);
            sourceRow.UpdateLayout();
            UpdateLayout();
        }
    }
}
