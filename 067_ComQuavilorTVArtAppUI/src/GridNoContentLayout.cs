/*
 * Builds the empty-state view that a grid shows when a category has no items. The view holds an
 * image, a title, a description and, for the photos category, one import button. The constructor
 * picks a GridNoContent subclass by category type, and that subclass supplies the image path and
 * localized texts. The button is shown or hidden according to whether a USB source appears in the
 * TV source list, checked at creation and again in UpdateOption. Focus and speech are linked:
 * focusing the layout either forwards focus to the visible button or speaks the empty-state text,
 * and the first button focus speaks that text once, followed by the button name.
 */
using System;
using System.Collections.Generic;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.TV.Service.SourceList;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class GridNoContentLayout : Layout
    {
        /// <summary>
        /// Raised when the import button is selected. The sender is the one passed in by the Option
        /// callback, not this layout, and the button index is dropped.
        /// </summary>
        public EventHandler<OptionButton> ButtonSelectedHandler;
        /// <summary>
        /// Raised at the end of every UpdateOption call, whatever the category, with this layout as
        /// sender and null event args.
        /// </summary>
        public EventHandler ButtonUpdatedHandler;

        /// <summary>
        /// Keys are Category.CategoryType values. Each mapped type must have a constructor taking a
        /// single Category, because Activator.CreateInstance passes the category as its only
        /// argument.
        /// </summary>
        private readonly Dictionary<string, Type> categoryTypeToGridNoContent = new Dictionary<string, Type>
        {
            ["C_PURCHASED"] = typeof(GridNoPurchasedContent),
            ["C_FAVORITE"] = typeof(GridNoFavoritesContent),
            ["C_MYPHOTOS"] = typeof(GridNoPhotosContent),
        };

        /// <summary>
        /// Set once in the constructor and read by the layout builders and the TTS text, so it
        /// supplies every displayed string and the image path.
        /// </summary>
        private GridNoContent noContentData;
        private ImageBox image;
        private TextBox title;
        private TextBox description;
        private GridViewTTS tts;
        private Layout layout_1_3;
        private Layout layout_1_3_1;
        private Layout layout_1_3_2;
        /// <summary>
        /// Created only for the C_MYPHOTOS category and null otherwise, which is why each use of it
        /// checks for null.
        /// </summary>
        private Option option;
        /// <summary>
        /// True until the first focus on the option button, so the full empty-state text is spoken
        /// only on that first focus.
        /// </summary>
        private bool flagFirstEntranceTTS = true;

        /// <summary>
        /// The tts argument is passed by ref, but only its current value is stored, so a later
        /// reassignment of the caller's variable is not seen here.
        /// </summary>
        public GridNoContentLayout(Category category, ref GridViewTTS tts)
            : base(LayoutTypes.LinearLayout)
        {
            // A null category is logged and the constructor returns, leaving a bare layout with no
            // children and no focus handler.
            if (category == null)
            {
                ArtLog.Exception.Invoke(new Exception("category is null"));
                return;
            }

            try
            {
                if (categoryTypeToGridNoContent.TryGetValue(category.CategoryType, out var type))
                {
                    // The as cast yields null when the created object is not a GridNoContent; that
                    // case is caught by the check below.
                    noContentData = Activator.CreateInstance(type, category) as GridNoContent;
                }
                else
                {
                    throw new ArgumentException($"Not supported category type. [{category.CategoryType}]");
                }

                if (noContentData == null)
                {
                    throw new Exception($"Failed to create [{category.CategoryType}] GridNoContent instance.");
                }
            }
            catch (Exception e)
            {
                // Any failure, including an unmapped type or an exception from the subclass
                // constructor, is logged here and construction stops before any child views are
                // built.
                ArtLog.E.Invoke(e.ToString());
                return;
            }

            this.tts = tts;
            Name = "NoContentLayout";
            LayoutParam.Align = Aligns.CenterHorizontal;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.ExactFillParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.ExactFillParent;

            // The layout itself must be focusable so it can receive focus and pass it on in
            // OnFocusGained.
            Focusable = true;

            // The children must exist before UpdateLayout runs so that it measures the full tree.
            CreateLayout_1_3_Element();
            UpdateLayout();
            FocusGained += OnFocusGained;
        }

        protected override void Dispose(DisposeTypes type)
        {
            // On explicit disposal, leaf views are released before their containers, and
            // layout_1_3 is released last. A second explicit call logs and returns without
            // reaching base.Dispose.
            if (type == DisposeTypes.Explicit)
            {
                if (Disposed)
                {
                    ArtLog.E.Invoke("Already disposed");
                    return;
                }

                FocusGained -= OnFocusGained;

                UIUtil.DisposeAndErase(ref image);
                UIUtil.DisposeAndErase(ref title);
                UIUtil.DisposeAndErase(ref description);
                UIUtil.DisposeAndErase(ref layout_1_3_1);
                UIUtil.DisposeAndErase(ref option);
                UIUtil.DisposeAndErase(ref layout_1_3_2);
                UIUtil.DisposeAndErase(ref layout_1_3);
            }
            base.Dispose(type);
        }

        internal void UpdateOption()
        {
            // The USB check runs only for category ID "MY-C0002" and only when the button exists.
            // For example, if a USB source appears while the view is showing, the button is shown
            // and given focus.
            if (noContentData.Category.CategoryID == "MY-C0002" && option != null)
            {
                if (IsUSBConnected())
                {
                    option.Show();
                    FocusControl.Instance.SetCurrentFocusView(option);
                }
                else
                {
                    option.Hide();
                }
            }

            UpdateLayout();
            ButtonUpdatedHandler?.Invoke(this, null);
        }

        private void OnFocusGained(object sender, EventArgs args)
        {
            ArtLog.E.Invoke("No content view FocusGained");

            // If the button is visible, focus goes to it and its own handler composes the speech.
            // A missing button counts as hidden, so the full empty-state text is spoken directly.
            if (option?.Visibility ?? false)
            {
                FocusControl.Instance.SetCurrentFocusView(option);
            }
            else
            {
                tts.PlayNoContentViewTTS(GetNoContentViewTts());
            }
        }

        #region Create Layout

        /// <summary>
        /// Builds the single child container with a fixed unit size of 109 by 75. The content area
        /// is added first, then the button area, which is added only for C_MYPHOTOS.
        /// </summary>
        private void CreateLayout_1_3_Element() // parent : none
        {
            layout_1_3 = new Layout(LayoutTypes.LinearLayout)
            {
                Name = "1-3",
                UnitSize = new UnitSize(109, 75)
            };
            layout_1_3.LayoutParam.Align = Aligns.CenterHorizontal;
            layout_1_3.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            layout_1_3.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            layout_1_3.LayoutParam.ItemGap = 0;
            Add(layout_1_3);

            CreateLayout_1_3_1_Element(ref layout_1_3);
            if (noContentData.Category.CategoryType == "C_MYPHOTOS") // item view - [my photos]
            {
                CreateLayout_1_3_2_Element(ref layout_1_3); // Button Area

                // The button is created unconditionally for photos and then hidden straight away
                // when no USB source is present.
                if (!IsUSBConnected())
                {
                    option?.Hide();
                }
            }
        }

        private void CreateLayout_1_3_1_Element(ref Layout parent) // parent : 1-3
        {
            layout_1_3_1 = new Layout(LayoutTypes.LinearLayout)
            {
                Name = "1-3-1"
            };
            layout_1_3_1.LayoutParam.Align = Aligns.CenterHorizontal;
            layout_1_3_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ExactFillParent;
            layout_1_3_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WeightedLinear;
            // The weights 66 and 9 split the 75 height units of layout_1_3, giving 66 to the
            // content area and 9 to the button area.
            layout_1_3_1.LayoutParam.Weight = 66;
            layout_1_3_1.LayoutParam.ItemGap = 2;
            parent.Add(layout_1_3_1);

            image = new ImageBox(noContentData.ImageUrl)
            {
                Name = "NoContent_Image",
                UnitSize = new UnitSize(55, 34),
                ScaleType = ImageBox.ScaleTypes.CenterInside
            };
            layout_1_3_1.Add(image);

            title = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "NoContent_Title",
                UnitSizeHeight = 7,
                PointSize = Constant.T32,
                TextWeight = "QuavilorOneUI_700",
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                OverflowOption = 1,
                Text = noContentData.Title
            };
            title.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            title.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ExactFillParent;
            title.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            layout_1_3_1.Add(title);

            description = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "NoContent_Description",
                UnitSizeHeight = noContentData.DescriptionHeight,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Top,
                OverflowOption = 1,
                Text = noContentData.Description
            };
            description.ThemeColor["TextColor"].ColorChip = "CC_Basic180";
            description.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ExactFillParent;
            description.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            layout_1_3_1.Add(description);
        }

        private void CreateLayout_1_3_2_Element(ref Layout parent) // parent : 1-3
        {
            layout_1_3_2 = new Layout(LayoutTypes.LinearLayout)
            {
                Name = "1-3-2"
            };
            layout_1_3_2.LayoutParam.Align = Aligns.CenterHorizontal;
            layout_1_3_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ExactFillParent;
            layout_1_3_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WeightedLinear;
            layout_1_3_2.LayoutParam.Weight = 9;
            parent.Add(layout_1_3_2);

            List<OptionButton> buttons = new List<OptionButton>
            {
                new OptionButton(null, null, null)
                {
                    DisplayName = TextResourceHelper.GetText(TextTypes.ImportFromStorageDevice),
                    Action = OptionAction.GridImportFromUSB,
                    KPIName = "ImportFromStorageDevice",
                    SelectHandler = OnGridButtonSelected,
                    FocusGainedHandler = OnOptionButtonFocusGained,
                    AutoPlayTTS = false
                },
            };
            option = new Option(buttons, new OptionButtonInfo(OptionButtonType.Text1)
            {
                LayoutH = 9,
                ButtonH = 9,
                ButtonMaxW = 57,
                ButtonMinW = 57
            }, 0);

            Layout optionButtonLayout = option.GetButtonLayout();
            // The alignment is applied only when Option exposes a button layout.
            if (optionButtonLayout != null)
            {
                optionButtonLayout.LayoutParam.Align = Aligns.CenterVertical;
            }
            layout_1_3_2.Add(option);
        }
        #endregion

        private void OnGridButtonSelected(object sender, OptionButton button, int index)
        {
            ButtonSelectedHandler?.Invoke(sender, button);
        }

        private bool IsUSBConnected()
        {
            // The source list is queried afresh on each call. A null list counts as no USB, and
            // the integer sourceType is compared against the USB enum value.
            SourceList.GetSourceList(out List<SourceItem> sources);
            if (sources != null)
            {
                if (sources.Exists(item => item.sourceType == (int)Tizen.TV.Service.CoBA.Common.SourceType.USB))
                {
                    ArtLog.E.Invoke("USB inserted");
                    return true;
                }
            }
            ArtLog.E.Invoke("USB removed");
            return false;
        }

        private void OnOptionButtonFocusGained(object sender, OptionButton button, int index)
        {
            ArtLog.I.Invoke(nameof(OnOptionButtonFocusGained));
            string ttsText = string.Empty;
            // Example: the first focus speaks "Name, Title, Description, Import…, Button". Later
            // focuses start from an empty string and so speak ", Import…, Button".
            if (flagFirstEntranceTTS)
            {
                flagFirstEntranceTTS = false;
                ttsText = GetNoContentViewTts();
            }
            if (option?.Visibility ?? false)
            {
                // FocusButtonIndex is bounds-checked against ListButtons before the button name is
                // read.
                if ((option.FocusButtonIndex >= 0) && (option.FocusButtonIndex < option.ListButtons.Count))
                {
                    ttsText += $", {option.ListButtons[option.FocusButtonIndex].DisplayName}, {TextResourceHelper.GetText(TextTypes.Button)}";
                }
            }
            tts.PlayNoContentViewTTS(ttsText);
        }

        private string GetNoContentViewTts()
        {
            // Joins the category name, title and description with commas for the screen reader.
            return $"{noContentData.Category.CategoryName}, " +
                $"{noContentData.Title}, " +
                $"{noContentData.Description}";
        }
    }


    /// <summary>
    /// Holds the data for one empty state. Subclasses fill ImageUrl, Title and Description in their
    /// constructors through the protected setters, and Category stays as passed in.
    /// </summary>
    class GridNoContent
    {
        public Category Category { get; }
        public string ImageUrl { get; protected set; }
        public string Title { get; protected set; }
        public string Description { get; protected set; }
        /// <summary>
        /// Get or set the height of description text
        /// if the description length exceeds 1 line.
        /// </summary>
        public virtual int DescriptionHeight => 30;

        public GridNoContent(Category category)
        {
            Category = category;
        }
    }

    class GridNoFavoritesContent : GridNoContent
    {
        public GridNoFavoritesContent(Category category) : base(category)
        {
            ImageUrl = UIUtil.GetResourcePath("gridview/lifestyle_gridview_img_no_favorites.svg");
            Title = TextResourceHelper.GetText(TextTypes.NoFavoritesYet);
            // The heart character is substituted into the placeholder of the localized favorites
            // text.
            Description = string.Format(TextResourceHelper.GetText(TextTypes.FavoriteArtworksPhotoThem), "♥");
        }
    }

    class GridNoPurchasedContent : GridNoContent
    {
        public GridNoPurchasedContent(Category category) : base(category)
        {
            ImageUrl = UIUtil.GetResourcePath("gridview/lifestyle_gridview_img_no_purchased.svg");
            Title = TextResourceHelper.GetText(TextTypes.NoPurchasedYet);
            Description = TextResourceHelper.GetText(TextTypes.PurchaseArtworksSeeThemHere);
        }
    }

    class GridNoPhotosContent : GridNoContent
    {
        /// <summary>
        /// Uses a description height of 20 units instead of the base value of 30.
        /// </summary>
        public override int DescriptionHeight => 20;

        public GridNoPhotosContent(Category category) : base(category)
        {
            ImageUrl = UIUtil.GetResourcePath("gridview/lifestyle_gridview_img_no_photo.svg");
            Title = TextResourceHelper.GetText(TextTypes.NoPhotosYet);
            Description = GetDescription();
        }

        /// <summary>
        /// Chooses among four texts based on the China-service flag and the MLED check. The MLED
        /// variants fill two placeholders with the same brand text.
        /// </summary>
        private string GetDescription()
        {
            if (SystemInfoUtil.IsSupportedArtAppChinaService)
            {
                return SystemInfoUtil.IsMLED()
                    ? string.Format(TextResourceHelper.GetText(TextTypes.MLEDAddPhotosSmartThingsChina), TextResourceHelper.GetText(TextTypes.MLEDQuavilorConnect), TextResourceHelper.GetText(TextTypes.MLEDQuavilorConnect))
                    : TextResourceHelper.GetText(TextTypes.AddPhotosSmartThingsChina);
            }
            else
            {
                return SystemInfoUtil.IsMLED()
                    ? string.Format(TextResourceHelper.GetText(TextTypes.MLEDAddPhotosSmartThings), TextResourceHelper.GetText(TextTypes.MLEDSmartThings), TextResourceHelper.GetText(TextTypes.MLEDSmartThings))
                    : TextResourceHelper.GetText(TextTypes.AddPhotosSmartThings);
            }
        }
    }
}
