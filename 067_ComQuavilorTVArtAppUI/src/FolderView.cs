/*
 * Shows the subcategories of one category as a grid of folders under a title, and for the
 * all-artists store category adds a vertical A–Z index column to the grid's left.
 * ThrowIfViewInfoIsInvalid fetches the subcategory list, and the constructor's Initialize turns it
 * into grid items, a map from first letter to first grid index, and the letters present. Focusing
 * a grid item moves the index highlight to that name's first letter, speaks it and logs an
 * impression KPI. Pressing a letter jumps grid focus to the first matching name, and pressing a
 * folder opens a grid view for it. Left and Right move focus between the two lists, and the last
 * focused grid index is kept so focus can return there.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Com.Quavilor.TV.ArtApp.DataManagement;
using C_API = Com.Quavilor.TV.ArtApp.DataManagement.DataAPI;
using KPI = Com.Quavilor.TV.ArtApp.DataManagement.KPILog;
using KPIUtil = Com.Quavilor.TV.ArtApp.DataManagement.KPILogUtil;
using ARTAPP_TR = ArtAppTextResources.Resources;
using System.Linq;
using CompLib = Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class FolderView : TemplateViewBase
    {
        /// <summary>
        /// Bucket label for names whose first character is not an ASCII letter; it is also the
        /// first entry of the full index list.
        /// </summary>
        private const string Sharp = "#";
        private Category currentCategory;
        /// <summary>
        /// Subcategory last focused in the grid, first taken from the view info; it drives TTS text
        /// and the index highlight, and it is what a press opens.
        /// </summary>
        private ContentBase currentItem;
        private CompLib.Layout layout_1_3_1;
        private CompLib.Layout alphabetListLayout;
        private CompLib.Layout folderListLayout;
        private CompLib.TextBox title;
        private AlphabetListV alphabetList;
        private FolderGridV folderList;
        /// <summary>
        /// Grid position to focus when the template gains focus. It is updated on every grid item
        /// focus, and it is -1 when the constructor's lookup finds no matching subcategory.
        /// </summary>
        private int initialFocusItemIndex;
        /// <summary>
        /// Maps a letter to the index of the first subcategory whose name starts with it; built by
        /// GetContentList and read when a letter is pressed.
        /// </summary>
        private Dictionary<string, int> artistNameAlphabetIndexDic;
        /// <summary>
        /// Full index entries in display order; a letter's position here is the item index passed
        /// to the alphabet list's UpdateItem.
        /// </summary>
        private List<string> allAlphabetSID;
        private List<Category> categoryList;
        protected override string TemplateType => TemplateTypes.BigImage1;
        protected override bool FlagReturnableView => true;
        /// <summary>
        /// Matches only ASCII letters, so a name starting with a digit, symbol or accented letter
        /// falls into the Sharp bucket.
        /// </summary>
        private string pattern = @"^[A-Za-z]";

        /// <summary>
        /// Set while the next grid item focus should also announce the category name and item
        /// count; reset when the template loses focus.
        /// </summary>
        private bool flagFirstEntranceTTS = true;
        /// <summary>
        /// Set while the next alphabet focus should add the extra label; reset when the alphabet
        /// list loses focus.
        /// </summary>
        private bool flagFirstAlphabetEntranceTTS = true;
        public FolderView(FolderViewInfo info, Window uiWindow) : base(info, uiWindow)
        {
            currentItem = info.ContentInfo;
            // Initialize reads categoryList and currentCategory, which are assigned only in
            // ThrowIfViewInfoIsInvalid, so they must be filled before this line runs. Inside
            // Initialize a local named alphabetList hides the field of the same name.
            Initialize(categoryList);

            if (currentItem is null)
                return;

            var currentSubCategory = currentItem as Category;
            if (currentSubCategory is not null)
                initialFocusItemIndex = categoryList.FindIndex(x => x.CategoryID == currentSubCategory.CategoryID);

            ArtLog.I($"category id : {currentSubCategory?.CategoryID}, initialFocusItemIndex = {initialFocusItemIndex}");
        }

        public override void Dispose()
        {
            if (Disposed == true)
            {
                ArtLog.E("Already disposed");
                return;
            }

            ArtLog.I($"{viewInfo.Type} dispose");

            // Handlers are removed before the children are disposed, and each child is disposed
            // before the layout that holds it.
            RemoveCommonEventHandler();

            if (alphabetList is not null)
                alphabetList.ListEventHandler -= OnAlphabetListEvent;

            UIUtil.DisposeAndErase(ref folderList);
            UIUtil.DisposeAndErase(ref folderListLayout);
            UIUtil.DisposeAndErase(ref alphabetList);
            UIUtil.DisposeAndErase(ref alphabetListLayout);
            UIUtil.DisposeAndErase(ref layout_1_3_1);
            UIUtil.DisposeAndErase(ref title);

            base.Dispose();
        }

        public override bool ShowIfReturnableView()
        {
            base.ShowIfReturnableView();

            Show();
            return true;
        }

        public override void HideIfReturnableView()
        {
            base.HideIfReturnableView();

            Hide();
        }

        protected override void ThrowIfViewInfoIsInvalid(ViewInfo viewInfo)
        {
            base.ThrowIfViewInfoIsInvalid(viewInfo);

            if (viewInfo.CategoryInfo is Category category)
            {
                currentCategory = category;
                // A failed fetch, a null list and an empty list all end in the same exception, so
                // the later code can assume at least one subcategory.
                if (!C_API.GetCategoryList(out categoryList, currentCategory.CategoryID, currentCategory.CategoryType)
                    || categoryList?.Any() != true)
                {
                    throw new Exception("Failed to get subcategory list");
                }
            }
            else
            {
                throw new ArgumentException("CategoryInfo is invalid");
            }
        }

        protected override void TemplateFocusGained(object sender, EventArgs args)
        {
            base.TemplateFocusGained(sender, args);
            // Restores focus to the last focused folder, or to the one from the view info on first
            // entry.
            folderList?.SetFocusTo(0, initialFocusItemIndex);

            if (currentCategory.CategoryType == ContentDefine.CategoryType.StoreArtistAll)
            {
                SendArtistKPI();
                // Passing null as the previous name forces UpdateSelectedItem to redraw the
                // highlight, because a null previous letter never equals the new one.
                if (currentItem is Category category && category is not null)
                    UpdateSelectedItem(null, category.CategoryName);
            }
        }

        protected override void TemplateFocusLost(object sender, EventArgs args)
        {
            base.TemplateFocusLost(sender, args);
            // The next grid item focus will again announce the category name and count.
            flagFirstEntranceTTS = true;
        }

        protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
        {
            appUIStatus = AppUIStatus.BackgroundShown;
            return true;
        }

        /// <summary>
        /// Callers must pass a non-empty name, since indexing [0] throws on an empty string. For
        /// example "Monet" gives "M", while "1900s" and " Monet" give "#".
        /// </summary>
        private string GetFirstCharacterFromArtistName(string artistName)
        {
            var alphabet = artistName[0].ToString();
            if (!System.Text.RegularExpressions.Regex.IsMatch(alphabet, pattern))
                alphabet = Sharp;

            return alphabet;
        }

        private void Initialize(List<Category> subcategoryList)
        {
            CreateLayout_1_2();
            CreateLayout_1_3();

            // Both lists must be built before the children are created. GetContentList also fills
            // artistNameAlphabetIndexDic, which letter presses rely on.
            this.GetContentList(subcategoryList, out var alphabetList, out var contentList);

            // Only the all-artists category gets the letter index; other categories show the grid
            // alone and the alphabet fields stay null.
            if (currentCategory.CategoryType == ContentDefine.CategoryType.StoreArtistAll)
                this.CreateAlphabetList(ref this.layout_1_3_1, alphabetList);

            // Added after the alphabet column so that the grid sits to its right in the horizontal
            // row.
            this.CreateFolderList(ref this.layout_1_3_1, contentList);

            // The template is refreshed once after every child is added, and events are hooked
            // only after that.
            Template.Update();
            AddCommonEventHandler();
        }

        private void CreateLayout_1_2()
        {
            var layout_1_2 = Template.GetAreaLayout(NeckName);
            layout_1_2.LayoutParam.Align = CompLib.Aligns.Center;
            // The neck weight of 12 pairs with the body weight of 58 set in CreateLayout_1_3 and
            // splits the height between title and grid.
            layout_1_2.LayoutParam.Weight = 12;

            layout_1_2.LayoutParam.Padding.Top = 12;
            title = new CompLib.TextBox(ThemeUtil.TextBox.TextBoxSingleLine01)
            {
                Name = "Folder Title",
                Text = currentCategory.CategoryName,
                PointSize = CompLib.Constant.T56,
                TextWeight =  CompLib.TextWeights.QuavilorOneUI700,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                OverflowOption = CompLib.OverflowOptions.Clip,
                UnitSizeHeight = 10,
            };

            title.LayoutParam.WidthResizePolicy = CompLib.ResizePolicyTypes.NoResize;
            title.ThemeColor[ThemeUtil.TextBox.TextColor].ColorChip = ColorChips.CC_Basic1100;
            Template.AddItem(NeckName, title);
        }

        private void GetContentList(List<Category> subcategoryList, out List<string> alphabetList, out List<object> contentList)
        {
            alphabetList = new List<string>();
            contentList = new List<object>();

            // use StringComparer for case-insensitive lookup; pre-seed symbol bucket
            artistNameAlphabetIndexDic = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
            artistNameAlphabetIndexDic.Add(Sharp, 0);

            int index = 0;
            // For example, the names "123 Art", "Abe", "Alma", "Bo" give four grid items, the
            // letters ["#", "A", "B"] and the map {#: 0, A: 1, B: 3}.
            foreach (Category subcategory in subcategoryList)
            {
                FolderGridVItemData data = new FolderGridVItemData(subcategory);
                contentList.Add(data);

                var artistName = subcategory.CategoryName;
                if (!string.IsNullOrEmpty(artistName) && !string.IsNullOrWhiteSpace(artistName))
                {
                    var alphabet = GetFirstCharacterFromArtistName(artistName);
                    if (!alphabetList.Contains(alphabet))
                        alphabetList.Add(alphabet);

                    // Only the first name with a letter is recorded, so a letter maps to the
                    // earliest grid index; "#" keeps its seeded 0.
                    if (alphabet != Sharp && !artistNameAlphabetIndexDic.ContainsKey(alphabet))
                        artistNameAlphabetIndexDic.Add(alphabet, index);
                }

                // Incremented for every subcategory, blank names included, so a stored index
                // always matches the item's position in contentList.
                index++;
            }
        }

        private void CreateLayout_1_3()
        {
            var layout_1_3 = Template.GetAreaLayout(BodyName);
            layout_1_3.LayoutParam.Align = CompLib.Aligns.Begin;
            layout_1_3.LayoutParam.Weight = 58;

            layout_1_3_1 = new CompLib.Layout(CompLib.LayoutTypes.HLinear)
            {
                Name = "1-3-1",
            };
            layout_1_3_1.LayoutParam.Align = CompLib.Aligns.Begin;
            layout_1_3_1.LayoutParam.WidthResizePolicy = CompLib.ResizePolicyTypes.NoResize;
            layout_1_3_1.LayoutParam.HeightResizePolicy = CompLib.ResizePolicyTypes.NoResize;
            layout_1_3_1.LayoutParam.ItemGap = 0;
            layout_1_3_1.LayoutParam.Padding.Right = UnitUtil.Unit4;
            // The horizontal row holds the alphabet column (if any) and the grid; ItemGap 0 puts
            // them edge to edge.
            layout_1_3_1.LayoutParam.Rearrange = CompLib.RearrangeRules.Use;
            Template.AddItem(BodyName, layout_1_3_1);
        }

        private void CreateAlphabetList(ref CompLib.Layout parent, List<string> artistNameAlphabetList)
        {
            alphabetListLayout = new CompLib.Layout(CompLib.LayoutTypes.VLinear)
            {
                Name = "1-3-1-1",
                UnitSizeWidth = UnitUtil.Unit4
            };
            alphabetListLayout.LayoutParam.Align = CompLib.Aligns.Begin;
            alphabetListLayout.LayoutParam.HeightResizePolicy = CompLib.ResizePolicyTypes.NoResize;
            alphabetListLayout.LayoutParam.Padding.Top = UnitUtil.Unit1;
            alphabetListLayout.LayoutParam.Padding.Bottom = UnitUtil.Unit2;

            // Also sets allAlphabetSID, which UpdateSelectedItem needs, so the letter highlight
            // works only after this call.
            GetAllAlphabetList(out var allAlphabetList);

            // Here alphabetList is the field; the list is created and its handler subscribed only
            // once, even if this method runs again.
            if (alphabetList is null)
            {
                // Receives both the letters that occur in the names and the full 27-entry list.
                alphabetList = new AlphabetListV(currentCategory, artistNameAlphabetList, allAlphabetList);
                alphabetList.ListEventHandler += OnAlphabetListEvent;
                alphabetListLayout.Add(alphabetList);
            }

            parent.Add(alphabetListLayout);
        }

        private void CreateFolderList(ref CompLib.Layout parent, List<object> contentList)
        {
            folderListLayout = new CompLib.Layout(CompLib.LayoutTypes.VLinear)
            {
                Name = "1-3-1-2",
                UnitSize = new UnitSize(UnitUtil.Unit211, UnitUtil.Unit135),
                MaximumUnitSize = new UnitSize(UnitUtil.Unit211, UnitUtil.Unit240),
                MinimumUnitSize = new UnitSize(UnitUtil.Unit111, UnitUtil.Unit135),
            };

            folderListLayout.LayoutParam.Align = CompLib.Aligns.Center;
            folderListLayout.LayoutParam.WidthResizePolicy = CompLib.ResizePolicyTypes.NoResize;
            folderListLayout.LayoutParam.HeightResizePolicy = CompLib.ResizePolicyTypes.NoResize;
            folderListLayout.LayoutParam.Padding.Top = UnitUtil.Unit4;
            folderListLayout.LayoutParam.Padding.Left = UnitUtil.Unit4;
            folderListLayout.LayoutParam.Padding.Right = UnitUtil.Unit4;

            folderList = new FolderGridV();

            // Items keep the order of the fetched subcategory list, which is the order the letter
            // map indexes were counted in.
            folderList.SetData(contentList);
            folderList.CardGridEventHandler += OnFolderGridEvent;
            folderListLayout.Add(folderList);

            parent.Add(folderListLayout);
        }

        public void GetAllAlphabetList(out List<object> allAlphabetList)
        {
            // Sharp followed by 26 text resources; UpdateSelectedItem matches these entries
            // case-insensitively against the single first character of a name.
            allAlphabetSID = new List<string>()
                {
                    Sharp, /* # */
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_A,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_B,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_C,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_D,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_E,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_F,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_G,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_H,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_I,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_J,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_K,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_L,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_M,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_N,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_O,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_P,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_Q,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_R,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_S,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_T,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_U,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_V,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_W,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_X,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_Y,
                    ARTAPP_TR.TV_SID_FRAME_CAJUL_Z,
            };

            allAlphabetList = new List<object>();
            var index = 0;
            foreach (var alphabet in allAlphabetSID)
            {
                // Each item gets its position in allAlphabetSID as its index, and only the Sharp
                // entry gets true for the flag.
                allAlphabetList.Add(new AlphabetListVItemData(alphabet, index == 0, index));
                index++;
            }
        }

        protected override bool TemplateKeyEventHandler(object source, View.KeyEventArgs e)
        {
            // Only key-down is handled, so each press acts once and not again on release.
            if (e.Key.State != Key.StateType.Down)
                return false;

            // Keys are passed on unhandled while the view is hidden.
            if (GetRootLayout()?.Visibility == false)
            {
                return false;
            }

            ArtLog.I($"[{viewInfo.Type}] key pressed : {e.Key.KeyPressedName}");

            if (e.Key.KeyPressedName == KeyCode.Left)
            {
                if (folderList?.HasFocusIncludeChild() == true && alphabetList is not null)
                {
                    // Focus goes to the letter currently highlighted, which tracks the focused
                    // folder, not to the top of the index.
                    alphabetList.GetCurrentSelectedIndex(out var index);
                    alphabetList.SetFocusTo(0, index);

                    return true;
                }
            }
            else if (e.Key.KeyPressedName == KeyCode.Right)
            {
                if (alphabetList?.HasFocusIncludeChild() == true && folderList is not null)
                {
                    // Grid focus is handed to FocusControl, which puts it back on the grid's own
                    // focused item. Returning true stops the base handler from also moving focus.
                    FocusControl.Instance.SetCurrentFocusView(folderList);
                    return true;
                }
            }

            return base.TemplateKeyEventHandler(source, e);
        }

        private void OnFolderGridEvent(object sender, ComponentEventArgs args)
        {
            ArtLog.E($"{"List event. " + args.EventType.ToString()}");
            switch (args.EventType)
            {
                case CompEventType.ItemFocused:
                    if (args.ItemData is FolderGridVItemData data)
                    {
                        // The previous name is kept before currentItem changes, so
                        // UpdateSelectedItem can skip work when both names share a first letter.
                        var previousItem = currentItem as Category;
                        currentItem = data.SubcategoryInfo;
                        var subcategory = data.SubcategoryInfo;

                        if (currentCategory.CategoryType == ContentDefine.CategoryType.StoreArtistAll)
                            UpdateSelectedItem(previousItem?.CategoryName, subcategory.CategoryName);

                        // Saved so that TemplateFocusGained returns focus to this item.
                        initialFocusItemIndex = args.CurrentItemIndex;

                        PlayTTS();

                        // The English name is preferred for KPI logging; the display name is used
                        // only when the English name is null or empty.
                        var imgName = string.IsNullOrEmpty(subcategory.EnglishName) ? subcategory.CategoryName : subcategory.EnglishName;
                        SendEntityImpressionKPI(imgName);
                    }
                    break;

                case CompEventType.ItemPressed:
                    ArtLog.E($"index : {args.CurrentItemIndex}");
                    if (args.ItemData is FolderGridVItemData itemData)
                    {
                        Category subcategory = itemData.SubcategoryInfo;
                        ArtLog.E("focused item : " + subcategory.CategoryID + " name : " + subcategory.CategoryName);

                        // Storing the item in the view info lets a FolderView built from this info
                        // focus the same subcategory again.
                        viewInfo.ContentInfo = currentItem;
                        // Opens the subcategory stored by the last ItemFocused event.
                        RequestCreateView(new GridViewInfo(ViewTypes.Grid, currentItem, null, null));

                        var imgN = string.IsNullOrEmpty(subcategory.EnglishName) ? subcategory.CategoryName : subcategory.EnglishName;
                        SendEntityClickKPI(imgN, KPIUtil.ContentType.Grid);
                    }
                    break;

                case CompEventType.CompFocusGained:
                    if (args.ItemData is FolderGridVItemData contentItemData)
                    {
                        Category subcategory = contentItemData.SubcategoryInfo;
                        // When the grid gains focus, the highlight is forced onto the focused
                        // name's letter, with no previous letter to compare.
                        if (currentCategory.CategoryType == ContentDefine.CategoryType.StoreArtistAll)
                            UpdateSelectedItem(null, subcategory.CategoryName);
                    }
                    break;
            }
        }

        public void UpdateSelectedItem(string previousArtistName, string artistName)
        {
            if (string.IsNullOrWhiteSpace(artistName))
            {
                ArtLog.E($"invalid data. artistName = {artistName}");
                return;
            }

            // A missing previous name gives a null letter, and a null letter always triggers the
            // update below.
            var previousAlphabet = string.IsNullOrWhiteSpace(previousArtistName) ? null : GetFirstCharacterFromArtistName(previousArtistName);
            var alphabet = GetFirstCharacterFromArtistName(artistName);

            ArtLog.I("previousArtistName :" + previousArtistName + ",artistName: " + artistName + " // previousAlphabet :" + previousAlphabet + ", alphabet: " + alphabet);

            // Both "Abe"→"Alma" give "A" and nothing changes. "Alma"→"Bo" clears the old highlight
            // and sets the entry matching "B". The list used here exists only for the all-artists
            // category.
            if (previousAlphabet?.Equals(alphabet, StringComparison.InvariantCultureIgnoreCase) != true)
            {
                alphabetList.GetCurrentSelectedIndex(out var oldIndex);
                alphabetList.UpdateItem(oldIndex, false);

                // find index of the matching alphabet in allAlphabetSID using case-insensitive comparison
                var updateIndex = allAlphabetSID.FindIndex(x => x.Equals(alphabet, StringComparison.InvariantCultureIgnoreCase));

                ArtLog.I($"oldIndex :{oldIndex}, updateIndex: {updateIndex}");
                alphabetList.UpdateItem(updateIndex, true);
            }
        }

        private void OnAlphabetListEvent(object sender, ComponentEventArgs args)
        {
            ArtLog.E($"{"OnAlphabetListEvent " + args.EventType.ToString()}");

            switch (args.EventType)
            {
                case CompEventType.ItemPressed:
                    if (args.ItemData is AlphabetListVItemData selectedItem)
                    {
                        var alphabet = selectedItem.Alphabet;
                        ArtLog.I($"Alphabet :" + alphabet);

                        // A letter with no matching artist is not in the map, so pressing it
                        // changes neither the highlight nor the grid focus.
                        if (artistNameAlphabetIndexDic.TryGetValue(alphabet, out var selectedFolderListIndex) == true)
                        {
                            alphabetList.GetCurrentSelectedIndex(out var oldIndex);
                            ArtLog.I($"oldIndex :{oldIndex}, item.Index: {selectedItem.Index}");

                            alphabetList.UpdateItem(oldIndex, false);
                            alphabetList.UpdateItem(selectedItem.Index, true);

                            // Moves grid focus to the first artist under the letter; the grid's
                            // ItemFocused event then updates currentItem, TTS and KPI.
                            folderList?.SetFocusTo(0, selectedFolderListIndex);
                            SendEntityClickKPI(alphabet, KPIUtil.ContentType.FrameArtist);
                        }
                    }
                    else
                    {
                        ArtLog.E($"item is null");
                    }
                    break;

                case CompEventType.ItemFocused:
                    // Moving within the index speaks the letter and logs an impression, but it
                    // does not move the grid or the highlight.
                    PlayAlphabetFocusMovedTTS(args);

                    var itemData =  args.ItemData as AlphabetListVItemData;
                    if (itemData is not null)
                        SendEntityImpressionKPI(itemData.Alphabet);

                    break;

                case CompEventType.CompFocusLost:
                    // The next alphabet focus will again add the extra label after the letter.
                    flagFirstAlphabetEntranceTTS = true;
                    break;
            }
        }

        private void PlayTTS()
        {
            if (currentCategory is null)
            {
                ArtLog.E($"CurrentCategory is null.");
                return;
            }

            string ttsStr = string.Empty;

            // Only the first focus after entering or regaining the template gets the prefix. For
            // example, with 5 items: "<category>, 5, <plural word>, " followed by the item text.
            if (flagFirstEntranceTTS == true)
            {
                flagFirstEntranceTTS = false;
                ttsStr += $"{currentCategory.CategoryName}, ";

                // The count is a nullable int; when the grid is missing it is null, "null > 1" is
                // false, and the singular word is chosen.
                var itemCount = folderList?.GetBridge()?.GetTotalCount();
                ttsStr += $"{itemCount}, " + (itemCount > 1 ? ARTAPP_TR.COM_TV_SID_THEWALL_COLLECTIONS : ARTAPP_TR.TV_SID_FRAME_COLLECTION) + ", ";
            }

            // When GetFocusedItemTTSStr returns null, concatenation adds nothing and only the
            // prefix is spoken.
            ttsStr += GetFocusedItemTTSStr();

            TTSControl.Instance.Play(ttsStr);
        }

        private string GetFocusedItemTTSStr()
        {
            // Counts above 1 use the formatted plural with the number; 0 and 1 both use the
            // single-piece text.
            if (currentItem is Category category)
                return $"{category.CategoryName}, " + (category.NumOfContent > 1 ? string.Format(ARTAPP_TR.TV_SID_FRAMETV20_MIX_PIECES, category.NumOfContent) : ARTAPP_TR.TV_SID_SEARCH_CBJUL_1_PIECE);
            else
                ArtLog.E($"currentItem{currentItem} is not ArtCategory.");

            return null;
        }

        private void PlayAlphabetFocusMovedTTS(ComponentEventArgs args)
        {
            if (args.ItemData is not AlphabetListVItemData itemData)
            {
                ArtLog.E($"fail to get current item.");
                return;
            }

            var ttsStr = string.Empty;

            // The first alphabet focus speaks the letter plus a label; later moves speak the
            // letter and a period.
            ttsStr += itemData.Alphabet;

            if (flagFirstAlphabetEntranceTTS == true)
            {
                flagFirstAlphabetEntranceTTS = false;
                ttsStr += $", { ARTAPP_TR.COM_IDS_CATEGORY_CALENDAR_BUTTON}";
            }
            else
            {
                ttsStr += ".";
            }

            TTSControl.Instance.Play(ttsStr);
        }

        private void SendArtistKPI()
        {
            // PreviousPage is set on the shared event object right before sending, since the
            // object keeps values between calls.
            KPI.Instance.PG003_ARTIST_PAGE.PreviousPage = viewInfo.PreviousPage;
            KPI.Instance.PG003_ARTIST_PAGE.SendKPILog(KPIServiceType.Primary);
        }

        private void SendEntityImpressionKPI(string focusedItemTitle)
        {
            // The group fields always describe the parent category; only EntityTitle varies with
            // the focused item.
            var title = string.IsNullOrEmpty(currentCategory.EnglishName) ? currentCategory.CategoryName : currentCategory.EnglishName;
            KPI.Instance.EV905_ENTITY_IMPRESSION.PreviousPage = viewInfo.PreviousPage;
            KPI.Instance.EV905_ENTITY_IMPRESSION.GroupTag = title;
            KPI.Instance.EV905_ENTITY_IMPRESSION.GroupTitle = title;
            KPI.Instance.EV905_ENTITY_IMPRESSION.EntityTitle = focusedItemTitle;
            KPI.Instance.EV905_ENTITY_IMPRESSION.SendKPILog(KPIServiceType.Primary);
        }

        private void SendEntityClickKPI(string clickedItemTitle, KPIUtil.ContentType contentType)
        {
            var title = string.IsNullOrEmpty(currentCategory.EnglishName) ? currentCategory.CategoryName : currentCategory.EnglishName;
            var actionType = string.Empty;
            // Grid clicks log ViewTypes.Grid and letter clicks log ViewTypes.Folder; any other
            // content type leaves the action empty.
            if (contentType == KPIUtil.ContentType.Grid)
                actionType = ViewTypes.Grid.ToString();
            if (contentType == KPIUtil.ContentType.FrameArtist)
                actionType = ViewTypes.Folder.ToString();

            KPI.Instance.EV906_ENTITY_CLICK.PreviousPage = viewInfo.PreviousPage;
            KPI.Instance.EV906_ENTITY_CLICK.GroupTag = title;
            KPI.Instance.EV906_ENTITY_CLICK.GroupTitle = title;
            KPI.Instance.EV906_ENTITY_CLICK.ActionInfo = actionType;
            KPI.Instance.EV906_ENTITY_CLICK.EntityTitle = clickedItemTitle;
            KPI.Instance.EV906_ENTITY_CLICK.ContentType = contentType;
            KPI.Instance.EV906_ENTITY_CLICK.SendKPILog(KPIServiceType.Primary);
        }
    }
}
