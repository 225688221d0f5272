/*
 * Shows a settings list item as a conversation-mode tile built from three centred children: a
 * background image, a larger focused image that starts hidden, and a single-line text box kept on
 * top. The constructor builds all three children, and OnBindItemView only sets the text and makes
 * the tile focusable. Gaining or losing focus swaps the visible image, the scale, and the text
 * color preset and weight, and focuses or unfocuses the text box. OnDestroyItemView disposes the
 * children and the cached scale vectors before disposing the view.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Conversation Mode View tyep = ConversationTile.
    /// </summary>
    internal class ConversationTileView : Component, ISettingListHItemView
    {
        private ImageBox normalImage;
        private ImageBox focusedImage;
        private TextBox textBox;

        /// <summary>
        /// Focus enlarges the tile by 8%, less than the 20% used by the other tile views.
        /// </summary>
        private Vector3 focusedScale = new Vector3(1.08f, 1.08f, 1f);
        private Vector3 normalScale = new Vector3(1f, 1f, 1f);

        public ConversationTileView() : base()
        {
            UnitSize = SettingViewDefines.ListHItemViewTypeToUnitSize[SettingListHItemViewTypes.ConversationTile];

            normalImage = new ImageBox
            {
                UnitSize = new UnitSize(25, 7),
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                ResourceUrl = UIUtil.GetResourcePath("ambient/style/lifestyle_style_vibe_nor.svg"),
            };

            // Only the normal image is tinted through the OverlayColor theme slot; the focused
            // image gets no tint here.
            normalImage.ThemeColor["OverlayColor"].ColorChip = DesignColors.CC_Lifestyle_Vibe;

            Add(normalImage);

            // At 26x9 units against the normal image's 25x7, the focused frame is slightly larger
            // and takes its place while focused.
            focusedImage = new ImageBox
            {
                UnitSize = new UnitSize(26, 9),
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                ResourceUrl = UIUtil.GetResourcePath("ambient/style/lifestyle_style_vibe_focused.svg"),
            };
            focusedImage.Hide();

            Add(focusedImage);

            // At 19 units wide against the 25-unit image, the text stays inside the frame; longer
            // names scroll sideways.
            textBox = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(19, 7),
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                PointSize = Constant.T24,
                TextWeight = QuavilorOneWeight.QuavilorOneUI_400,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                OverflowOption = (int)OverFlow.ScrollHorizontal
            };
            textBox.ThemeColor["TextColor"].ColorPreset = DesignColors.CP_Info170;

            Add(textBox);
            // Keeps the text drawn above both images.
            textBox.RaiseToTop();
        }

        public void OnBindItemView(SettingListHItem item)
        {
            textBox.Text = item.Name;
            // The tile becomes focusable only once an item is bound.
            Focusable = true;

            UpdateLayout();
        }

        public void OnDestroyItemView()
        {
            // The three children are released before the tile itself is disposed.
            UIUtil.DisposeAndErase(ref textBox);
            UIUtil.DisposeAndErase(ref focusedImage);
            UIUtil.DisposeAndErase(ref normalImage);

            focusedScale?.Dispose();
            focusedScale = null;

            normalScale?.Dispose();
            normalScale = null;

            Dispose();
        }

        public override void OnFocusGained()
        {
            Scale = focusedScale;
            focusedImage.Show();
            normalImage.Hide();
            // The focused state uses a different color preset and a heavier weight (600 instead of
            // 400).
            textBox.ThemeColor["TextColor"].ColorPreset = DesignColors.CP_Info2100;
            textBox.TextWeight = QuavilorOneWeight.QuavilorOneUI_600;
            textBox.SetFocus();
        }

        public override void OnFocusLost()
        {
            Scale = normalScale;
            normalImage.Show();
            focusedImage.Hide();
            // These restore exactly the values set in the constructor, so the unfocused look
            // matches the initial state.
            textBox.ThemeColor["TextColor"].ColorPreset = DesignColors.CP_Info170;
            textBox.TextWeight = QuavilorOneWeight.QuavilorOneUI_400;
            textBox.KillFocus();
        }
    }
}
