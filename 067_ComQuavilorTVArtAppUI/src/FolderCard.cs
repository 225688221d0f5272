/*
 * Folder tile with an image, a multi-line title, a "new" badge and an item count, all built by
 * FolderCardPreset and found by name in the constructor. Focus scales the card up and overlays a
 * stroke-line image, which is created on focus gain and disposed on focus loss or Dispose.
 * ShowStrokeLine clears any existing overlay first, so at most one exists at a time. The badge is
 * built fully transparent and becomes visible only when CheckNewText finds it has text, so callers
 * set NewText before calling CheckNewText.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class FolderCard : Card
    {
        private ImageBox mainImage;
        private TextBox title;
        private TextBox newText;
        private TextBox itemCount;
        private ImageBox strokeLine;

        public FolderCard() : base(typeof(FolderCardPreset).Name)
        {
            UnitSize = GUIDefines.FolderCardItemSize;
            ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Lifestyle_Plane105";
            // Focus enlarges the card to 1.1 times in width and height.
            UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1.1f, 1.1f, 1f));
            mainImage = GetElement("ArtFolderImage") as ImageBox;
            title = GetElement("ArtFolderTitle") as TextBox;
            newText = GetElement("ArtFolderNew") as TextBox;
            itemCount = GetElement("ArtFolderItemCount") as TextBox;
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }
            // Removes the focus overlay before the base dispose tears down the card.
            HideStrokeLine();
            mainImage = null;
            title = null;
            newText = null;
            itemCount = null;
            base.Dispose(type);
        }

        public override void OnFocusGained()
        {
            base.OnFocusGained();
            ShowStrokeLine();
        }

        public override void OnFocusLost()
        {
            base.OnFocusLost();
            HideStrokeLine();
        }

        public void CheckNewText()
        {
            // Empty or null badge text leaves the opacity at the preset's 0.
            if (newText != null && string.IsNullOrEmpty(newText.Text) == false)
            {
                newText.Opacity = 1;
            }
        }

        public string TitleText
        {
            get
            {
                if (title == null)
                {
                    return null;
                }
                return title.Text;
            }
            set
            {
                title.Text = value;
            }
        }

        public string NewText
        {
            get
            {
                if (newText == null)
                {
                    return null;
                }
                return newText.Text;
            }
            set
            {
                newText.Text = value;
            }
        }

        public string ItemCountText
        {
            get
            {
                if (itemCount == null)
                {
                    return null;
                }
                return itemCount.Text;
            }
            set
            {
                itemCount.Text = value;
            }
        }

        public string ImageUrl
        {
            get
            {
                // Unlike the text properties, ImageUrl tolerates a missing image element both
                // ways: get yields null and set does nothing.
                return mainImage?.ResourceUrl;
            }
            set
            {
                if (mainImage != null)
                {
                    mainImage.ResourceUrl = value;
                }
            }
        }

        private void ShowStrokeLine()
        {
            // Clearing first keeps repeated focus gains from stacking overlays.
            HideStrokeLine();

            // The stroke image has the card's own unit size and is centered on it; the .9 in the
            // file name marks a nine-patch image that stretches to that size.
            strokeLine = new ImageBox
            {
                Name = "Stroke_Line",
                UnitSize = GUIDefines.FolderCardItemSize,
                ResourceUrl = UIUtil.GetResourcePath("lifestyle_home_img_focus_stroke_content.9.webp"),
                ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                PivotPoint = Tizen.NUI.PivotPoint.Center,
                PositionUsesPivotPoint = true
            };
            Add(strokeLine);
            // Raised to the top so the stroke draws over the image and text elements.
            strokeLine.RaiseToTop();
        }

        private void HideStrokeLine()
        {
            // Takes the field by ref, so the helper can clear strokeLine as well as the view.
            UIUtil.DisposeAndErase(ref strokeLine);
        }
    }

    /// <summary>
    /// Element tree for FolderCard: a linear root holding an info column (title, badge, count) and
    /// the folder image; the names given here are the keys FolderCard looks up.
    /// </summary>
    class FolderCardPreset : CardPresetBase
    {
        public FolderCardPreset()
        {
            Layout root = new Layout(LayoutTypes.Linear)
            {
                UnitSize = GUIDefines.FolderCardItemSize
            };
            root.LayoutParam.ItemGap = 0;
            root.LayoutParam.Align = Aligns.Left;
            AddToElementTree("1-2", root);

            Layout infoLayout = new Layout(LayoutTypes.Linear)
            {
                UnitSize = new UnitSize(42,37)
            };
            infoLayout.LayoutParam.Padding.Left = 4;
            infoLayout.LayoutParam.Padding.Right = 4;
            infoLayout.LayoutParam.Padding.Top = 4;
            infoLayout.LayoutParam.ItemGap = 1;
            AddToElementTree("1-2-2", infoLayout);

            // The title box is 34 by 21 units inside the 42 by 37 info column, and focus bolds it
            // from 400 to 700.
            TextBox textBox1 = CreateTextBox("C_TextBoxMultiLine_01", "CP_Info190", Constant.T40, "QuavilorOneUI_400", Tizen.NUI.VerticalAlignment.Top, Tizen.NUI.HorizontalAlignment.Begin);
            textBox1.UnitSize = new UnitSize(34, 21);
            textBox1.OverflowOption = 1;
            textBox1.UpdateStateProperty(StateUtility.Basic, "TextWeight", "QuavilorOneUI_400");
            textBox1.UpdateStateProperty(StateUtility.Focused, "TextWeight", "QuavilorOneUI_700");
            AddToElementTree("1-2-2-1", textBox1, "ArtFolderTitle");

            // Built without CreateTextBox, which sets no plane color or padding; this badge needs
            // both.
            TextBox textBox2 = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(8, 4),
                UnitPadding = new Tizen.NUI.Extents(1, 1, 0, 0),
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                PointSize = Constant.T20,
                TextWeight = "QuavilorOneUI_600",
                OverflowOption = 1
            };
            textBox2.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            textBox2.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Lifestyle_Blue";
            AddToElementTree("1-2-2-2", textBox2, "ArtFolderNew");
            // Hidden from the start; FolderCard.CheckNewText reveals it once the badge has text.
            textBox2.Opacity = 0;

            TextBox textBox3 = CreateTextBox("C_TextBoxSingleLine_01", "CP_Info160", Constant.T20, "QuavilorOneUI_400", Tizen.NUI.VerticalAlignment.Center, Tizen.NUI.HorizontalAlignment.Begin);
            textBox3.UnitSize = new UnitSize(34, 4);
            textBox3.OverflowOption = 1;
            textBox3.UpdateStateProperty(StateUtility.Basic, "TextWeight", "QuavilorOneUI_400");
            textBox3.UpdateStateProperty(StateUtility.Focused, "TextWeight", "QuavilorOneUI_600");
            AddToElementTree("1-2-2-3", textBox3, "ArtFolderItemCount");

            // FitCenterCrop fills the 42 by 23 image area and crops the overflow around the
            // center.
            ImageBox element1 = new ImageBox
            {
                UnitSize = new UnitSize(42, 23),
                ScaleType = ImageBox.ScaleTypes.FitCenterCrop
            };
            AddToElementTree("1-2-3", element1, "ArtFolderImage");
        }
    }
}
