namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX page header: in a row ("MainHeader"), the main icon ("MainIcon", shown while it has
    /// an image; apps may put their own views in it), the title ("MainText") taking the room left,
    /// and the component area ("ComponentArea", sized by the app) for the app's buttons.
    /// </summary>
    public partial class Header : Component
    {
        readonly Layout mainHeader = new Layout(LayoutTypes.Horizontal);
        readonly ImageBox mainIcon = new ImageBox();
        readonly TextBox mainText = new TextBox("C_TextBoxSingleLine_01");
        readonly Layout componentArea = new Layout(LayoutTypes.Horizontal);

        public Header(string themeID) : base(themeID)
        {
            mainHeader.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            mainHeader.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            mainHeader.LayoutParam.Align = Aligns.CenterLeft;
            // One row: the header's parts and the app's buttons do not wrap.
            mainHeader.LayoutParam.Rearrange = RearrangeRules.Off;
            componentArea.LayoutParam.Rearrange = RearrangeRules.Off;

            mainIcon.UnitSize = new UnitSize(10, 10);
            mainIcon.Hide();

            mainText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            mainText.LayoutParam.Weight = 1;
            mainText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            mainText.VerticalAlign = Tizen.NUI.VerticalAlignment.Center;

            Add(mainHeader);
            mainHeader.Add(mainIcon);
            mainHeader.Add(mainText);
            mainHeader.Add(componentArea);
            RegisterElement("MainHeader", mainHeader);
            RegisterElement("MainIcon", mainIcon);
            RegisterElement("MainText", mainText);
            RegisterElement("ComponentArea", componentArea);
        }

        /// <summary>The title.</summary>
        public string Text
        {
            get => mainText.Text;
            set => mainText.Text = value;
        }

        /// <summary>The main icon's image; "" hides the icon (and what the app put in it).</summary>
        public string MainIcon
        {
            get => mainIcon.ResourceUrl;
            set
            {
                mainIcon.ResourceUrl = value ?? "";
                if (string.IsNullOrEmpty(value))
                {
                    mainIcon.Hide();
                }
                else
                {
                    mainIcon.Show();
                }
            }
        }

        /// <summary>The area after the title where the app puts its own components.</summary>
        public Layout ComponentArea => componentArea;

        /// <summary>Whether the header's background runs across the whole UI area (kept).</summary>
        public bool ExpandBgWidthToUIArea { get; set; }
    }
}
