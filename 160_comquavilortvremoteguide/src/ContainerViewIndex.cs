/*
 * Builds an index screen of four category columns, each with a header text box and up to five page
 * buttons, filled from PageManager's category page lists. CreateSkin builds the layouts and calls
 * CreateButtonPage. That method creates the columns, fills the buttons through UpdateButtons
 * (which reloads page data) and subscribes PageManager.Instance.JumpToPage to ButtonPressEvent.
 * The focused position lives in the static mCurrentCol/mCurrentRow and maps to a button index
 * through GetFocusPos (column*5 + row). Left/Right on the column container move between columns,
 * or step through visible buttons for wheel input. Focus gains speak TTS and play an effect, and
 * Return/Execute raise ButtonPressEvent with the page's Pos.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.remoteguide
{
    /// <summary>
    /// 기본 view class를 확장하여 LNB/Index 전용 view class를 구성함
    /// </summary>
    public class ContainerViewIndex : ContainerView
    {
        // Layout
        Layout mLayout_1_3_2_H; // <Area "SKIN" <Layout "1_3_2_H">> 최상위 root layout
        Layout mLayout_1_3_2_2; // <Area "SKIN" <Layout "1_3_2_H" <Layout "1_3_2_2">>> Col 별 최상위 layout
        Layout mLayout_1_3_2_2_1; // <Area "SKIN"<Layout "1_3_2_H" <Layout "1_3_2_2" <Layout "1_3_2_2_1">>>
        Layout mLayout_1_3_2_2_2; // <Area "SKIN" <Layout "1_3_2_H" <Layout "1_3_2_2" <Layout "1_3_2_2_2">>>
        Layout mLayout_1_3_2_2_3; // <Area "SKIN" <Layout "1_3_2_H" <Layout "1_3_2_2" <Layout "1_3_2_2_3">>>
        Layout mLayout_1_3_2_2_4; // <Area "SKIN" <Layout "1_3_2_H" <Layout "1_3_2_2" <Layout "1_3_2_2_4">>>
        /// <summary>
        /// The *_1 layouts hold each column's category header and the *_2 layouts hold its page
        /// buttons; CreateSkinColumn assigns them through ref parameters.
        /// </summary>
        Layout mLayout_1_3_2_2_1_1;
        Layout mLayout_1_3_2_2_2_1;
        Layout mLayout_1_3_2_2_3_1;
        Layout mLayout_1_3_2_2_4_1;
        Layout mLayout_1_3_2_2_1_2;
        Layout mLayout_1_3_2_2_2_2;
        Layout mLayout_1_3_2_2_3_2;
        Layout mLayout_1_3_2_2_4_2;

        // Components
        ButtonBasicText[] mPageArray;
        /// <summary>
        /// Four category headers indexed by column; the button array beside it has 20 entries, and
        /// column c owns indices 5c to 5c+4.
        /// </summary>
        TextBox[] mCategoryArray;
        /// <summary>
        /// Backing delegate for ButtonPressEvent; ExecuteButton invokes it directly with the chosen
        /// page's Pos.
        /// </summary>
        private EventHandler<int> buttonPressEvent;

        public event EventHandler<int> ButtonPressEvent
        {
            add
            {
                buttonPressEvent += value;
            }
            remove
            {
                buttonPressEvent -= value;
            }
        }

        // Page
        private Dictionary<string, PageInfo> mPageIdDict = new Dictionary<string, PageInfo>();
        /// <summary>
        /// mPageIdDict maps a page Id string to its PageInfo; because UpdateButtons renames each
        /// button to its page Id, a button's Name is the key used to find its page.
        /// </summary>
        private List<PageInfo> mPages;
        /// <summary>
        /// Outer index is the column (category), inner index is the row within that column.
        /// </summary>
        private List<List<PageInfo>> mCategoryPageLists;

        /// <summary>
        /// Effects keyed by page id, fetched from PageManager once when the object is constructed.
        /// </summary>
        private Dictionary<string, Animation> mPageIdEffectDict = PageManager.Instance.GetEffectDict();

        /// <summary>
        /// Starts false so the first focus gain after creation is silent; OnButtonFocusGained sets
        /// it to true on that first gain.
        /// </summary>
        private bool mEnablePageButtonTTS = false;
        /// <summary>
        /// Static, so the focus position and the saved column/row are shared by every instance and
        /// survive disposal and re-creation of the view.
        /// </summary>
        private static int mCurrentFocusPos = 0;
        public static int mCurrentCol { get; private set; } = 0;
        public static int mCurrentRow { get; private set; } = 0;

        public ContainerViewIndex(Template parent) : base(parent)
        {
        }

        public override void Create()
        {
            base.Create();
        }

        public override string GetTtsString()
        {
            // Recomputes the index from the saved column/row, clamped by GetFocusPos, so the
            // spoken text matches a button that exists.
            mCurrentFocusPos = GetFocusPos(mCurrentCol, mCurrentRow);
            string name = mPageArray[mCurrentFocusPos].Text;
            return TextResources.CATEGORY_TITLE[mCurrentCol] + "," + name;
        }

        public override void Show()
        {
            base.Show();
            // Restores focus to the saved column/row; CreateSkin must have run, since SetFocus
            // reads mPageArray and mCategoryPageLists.
            SetFocus(mCurrentCol, mCurrentRow);
        }

        public override void ShowInitialFrame(InitialFrame initialFrameConfig)
        {
            // The base initial-frame behaviour is replaced by a log line only.
            Logger.Info("No initial frame for ContainerViewIndex. Return.");
        }

        /**
         * <summary>
         * <Area "BODY" <Layout "1_3_1" <RC frame>>>
         * </summary>
         */
        protected override void CreateBody()
        {
            Logger.Info("CreateBody");

            // <Area "BODY" <Layout "1_3_1">>
            mLayout_1_3_1 = mParent.GetAreaLayout("BODY");
            // Width is fixed to the index body size by equal unit, maximum and minimum sizes,
            // while height follows the parent.
            mLayout_1_3_1.UnitSize = GUIDefine.INDEX_BODY_LAYOUT_SIZE;
            mLayout_1_3_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FixedAlways;
            mLayout_1_3_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            mLayout_1_3_1.MaximumUnitSize = GUIDefine.INDEX_BODY_LAYOUT_SIZE;
            mLayout_1_3_1.MinimumUnitSize = GUIDefine.INDEX_BODY_LAYOUT_SIZE;
            // Landscape padding; UpdateWeight sets it to 0 in portrait and back to 1 in landscape.
            mLayout_1_3_1.LayoutParam.Padding.Bottom = 1;
            mLayout_1_3_1.LayoutParam.Align = Aligns.TopLeft;

            // RC frame
            // <Area "BODY" <Layout "1_3_1" <Image "R_RC_Frame">>>
            CreateRCFrame();

            // Effect
            CreateEffect();

            mLayout_1_3_1.UpdateLayout();
        }

        /**
         * <summary>
         * <Area "SKIN" <Layout "1_3_2" <Layout "1_3_2_H">>>
         * </summary>
         */

         // 프로그램 버튼 동적 생성
        protected override void CreateSkin()
        {
            Logger.Info("CreateSkin");

            // <Area "SKIN" <Layout "1_3_2">>
            mLayout_1_3_2 = mParent.GetAreaLayout("SKIN");
            mLayout_1_3_2.LayoutParam.Align = Aligns.Center;
            mLayout_1_3_2.LayoutParam.Rearrange = RearrangeRules.Vertical;
            mLayout_1_3_2.UnitSize = GUIDefine.INDEX_SKIN_LAYOUT_SIZE_MAX;
            mLayout_1_3_2.MaximumUnitSize = GUIDefine.INDEX_SKIN_LAYOUT_SIZE_MAX;
            mLayout_1_3_2.MinimumUnitSize = GUIDefine.INDEX_SKIN_LAYOUT_SIZE_MIN;
            mLayout_1_3_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FixedAlways;
            mLayout_1_3_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;

            // <Area "SKIN" <Layout "1_3_2" <Layout "1_3_2_H">>>
            mLayout_1_3_2_H = new Layout(LayoutTypes.Horizontal)
            {
                Name = "1_3_2_H",
                BackgroundColor = Color.Transparent,
                Focusable = false,
            };
            mLayout_1_3_2_H.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            mLayout_1_3_2_H.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            mLayout_1_3_2_H.LayoutParam.Align = Aligns.Center;
            // The horizontal root is added to the SKIN area through the template, not directly to
            // mLayout_1_3_2.
            mParent.AddItem("SKIN", mLayout_1_3_2_H);
            mLayout_1_3_2.Update();

            // <Area "SKIN" <Layout "1_3_2" <Layout "1_3_2_H" <Layout "1_3_2_2">>>
            mLayout_1_3_2_2 = new Layout(LayoutTypes.Horizontal)
            {
                Name = "1_3_2_2",
                BackgroundColor = Color.Transparent,
            };
            // Landscape button-area size; UpdateWeight switches between the MIN and MAX sizes by
            // orientation.
            mLayout_1_3_2_2.UnitSize = GUIDefine.INDEX_SKIN_BUTTON_AREA_MAX_SIZE;
            mLayout_1_3_2_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            mLayout_1_3_2_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            mLayout_1_3_2_2.LayoutParam.ItemGap = 3;
            mLayout_1_3_2_H.Add(mLayout_1_3_2_2);

            // Must run before the four Add calls below, because it assigns the column layout
            // fields through ref parameters; before that they are null.
            CreateButtonPage();

            mLayout_1_3_2_2.Add(mLayout_1_3_2_2_1);
            mLayout_1_3_2_2.Add(mLayout_1_3_2_2_2);
            mLayout_1_3_2_2.Add(mLayout_1_3_2_2_3);
            mLayout_1_3_2_2.Add(mLayout_1_3_2_2_4);

            // Key presses that OnButtonKeyEvent does not consume (it only consumes Return) are
            // handled here for column and wheel navigation.
            mLayout_1_3_2_2.KeyEvent += OnLayoutKeyEvent;

            mLayout_1_3_2.UpdateLayout();
        }

        public override void Dispose()
        {
            Logger.Info("Dispose ContainerIndex");

            mLayout_1_3_2_2.KeyEvent -= OnLayoutKeyEvent;

            // Dispose button press event
            ButtonPressEvent -= PageManager.Instance.JumpToPage;

            // Assumes all 20 buttons exist, that is, CreateSkin ran before Dispose.
            for (int i = 0; i < 20; ++i)
            {
                mPageArray[i].KeyEvent -= OnButtonKeyEvent;
                mPageArray[i].FocusGained -= OnButtonFocusGained;
            }
            mPageArray = null;

            // Disposes the horizontal root together with the column layouts, headers and buttons
            // under it.
            EraseUtil.DisposeAndEraseRecursively(ref mLayout_1_3_2_H);

            base.Dispose();
        }

        private void CreateButtonPage()
        {
            Logger.Info("CreateButtonPage");

            // 20 buttons = 4 columns × 5 rows; GetFocusPos and the wheel handlers rely on this
            // fixed layout.
            mPageArray = new ButtonBasicText[20];
            mCategoryArray = new TextBox[4];

            // Each call fills the column layout, header layout and button layout fields for one
            // column index.
            CreateSkinColumn(ref mLayout_1_3_2_2_1, ref mLayout_1_3_2_2_1_1, ref mLayout_1_3_2_2_1_2, 0);
            CreateSkinColumn(ref mLayout_1_3_2_2_2, ref mLayout_1_3_2_2_2_1, ref mLayout_1_3_2_2_2_2, 1);
            CreateSkinColumn(ref mLayout_1_3_2_2_3, ref mLayout_1_3_2_2_3_1, ref mLayout_1_3_2_2_3_2, 2);
            CreateSkinColumn(ref mLayout_1_3_2_2_4, ref mLayout_1_3_2_2_4_1, ref mLayout_1_3_2_2_4_2, 3);

            // Update menu items
            UpdateButtons();

            // Register button press event
            Logger.Info("Add button press event");
            // JumpToPage is subscribed only after the buttons are filled; Dispose removes this
            // same subscription.
            ButtonPressEvent += PageManager.Instance.JumpToPage;
        }

        private void CreateSkinColumn(ref Layout columnLayoutRef, ref Layout categoryCol, ref Layout buttonCol, int column)
        {
            // Names derive from column+1, e.g. column 2 gives "1_3_2_2_3", with children
            // "1_3_2_2_3_1" (header) and "1_3_2_2_3_2" (buttons).
            columnLayoutRef = new Layout(LayoutTypes.Vertical)
            {
                Name = "1_3_2_2_" + (column + 1).ToString(),
                BackgroundColor = Color.Transparent,
            };
            columnLayoutRef.UnitSize = GUIDefine.INDEX_SKIN_COL_LAYOUT_MAX_SIZE;
            columnLayoutRef.MaximumUnitSize = GUIDefine.INDEX_SKIN_COL_LAYOUT_MAX_SIZE;
            columnLayoutRef.MinimumUnitSize = GUIDefine.INDEX_SKIN_COL_LAYOUT_MIN_SIZE;
            columnLayoutRef.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            columnLayoutRef.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            columnLayoutRef.LayoutParam.Align = Aligns.VerticalCenterLeft;


            categoryCol = new Layout(LayoutTypes.Vertical)
            {
                Name = "1_3_2_2_" + (column + 1).ToString() + "_1",
                UnitSize = GUIDefine.INDEX_SKIN_COL_CAT_LAYOUT_MAX_SIZE,
                BackgroundColor = Color.Transparent,
            };

            categoryCol.LayoutParam.Align = Aligns.TopCenter;
            categoryCol.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            // The header is placed inside categoryCol before categoryCol is added to the column,
            // keeping header above buttons in the vertical layout.
            CreateCategory(ref categoryCol, column);
            columnLayoutRef.Add(categoryCol);

            buttonCol = new Layout(LayoutTypes.Vertical)
            {
                Name = "1_3_2_2_" + (column + 1).ToString() + "_2",
                UnitSize = GUIDefine.INDEX_SKIN_COL_BUT_LAYOUT_MAX_SIZE,
                BackgroundColor = Color.Transparent,
            };

            buttonCol.LayoutParam.Align = Aligns.VerticalCenterLeft;
            buttonCol.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            buttonCol.LayoutParam.Padding.Top = 1;
            buttonCol.LayoutParam.ItemGap = 2; //81 - 158 = 77 예제 UI에서는 옆 열버튼과 1px 차이난다.
            CreateButtons(ref buttonCol, column);
            columnLayoutRef.Add(buttonCol);
        }

        private void CreateCategory(ref Layout categoryColLayoutRef, int column)
        {
            // Text is left empty here; UpdateButtons assigns the category title and shows or hides
            // the header.
            mCategoryArray[column] = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "category_" + (column + 1).ToString(),
                UnitSize = GUIDefine.INDEX_SKIN_COL_CAT_LAYOUT_MAX_SIZE,
                PointSize = Constant.T24,
                ThemeTextColorPreset = "CP_Info3100",
                TextWeight = GUIDefine.TEXT_FONTFAMILY_ONE700,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Bottom,
                OverflowOption = TextOverflow.Ellipsis,
                BackgroundColor = Color.Transparent,
            };
            mCategoryArray[column].LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;

            categoryColLayoutRef.Add(mCategoryArray[column]);
        }

        private void CreateButtons(ref Layout buttonColLayoutRef, int column)
        {
            // Column c creates buttons 5c to 5c+4, e.g. column 2 creates indices 10 to 14.
            for (int i = 5 * column; i < 5 * column + 5; ++i)
            {
                // The "button_i" name is temporary; UpdateButtons replaces it with the page Id
                // that lookups depend on.
                mPageArray[i] = new ButtonBasicText("C_ButtonBasicText_01")
                {
                        Name = "button_" + i.ToString(),
                        UnitSizeHeight = 9,
                };
                mPageArray[i].LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;

                // Return goes through OnButtonKeyEvent and activation through OnButtonExecute,
                // both ending in ExecuteButton; focus gains drive TTS and effects.
                mPageArray[i].KeyEvent += OnButtonKeyEvent;
                mPageArray[i].Execute += OnButtonExecute;
                mPageArray[i].FocusGained += OnButtonFocusGained;
                buttonColLayoutRef.Add(mPageArray[i]);
            }
        }

        private void UpdatePageData()
        {
            Logger.Info("UpdatePageData");
            // Both lists come from PageManager on every call, so the view reflects its current
            // page data.
            PageManager.Instance.GetCategoryPageList(out List<List<PageInfo>> categoryPageLists);
            PageManager.Instance.GetKeyPageList(out List<PageInfo> pages);

            mPages = pages;
            mCategoryPageLists = categoryPageLists;

            // Clearing first drops ids that are no longer in the page list.
            mPageIdDict.Clear();
            foreach (PageInfo pageInfo in mPages)
            {
                // TryAdd keeps the first PageInfo when two pages share an Id.
                mPageIdDict.TryAdd(pageInfo.Id, pageInfo);
            }
        }

        // Update page buttons to current page
        private void UpdateButtons()
        {
            Logger.Info("UpdateButtons");
            UpdatePageData();

            // pageStart advances exactly five per filled column (shown or hidden), keeping button
            // index = column*5 + row.
            int categoryStart = 0;
            int pageStart = 0;
            int column = 0;

            // At most four categories are shown; column counts how many were filled, for hiding
            // the rest below.
            for (int i = categoryStart; i < categoryStart + 4 && i < mCategoryPageLists.Count; i++, column++)
            {
                mCategoryArray[column].Text = TextResources.CATEGORY_TITLE[column + categoryStart];
                mCategoryArray[column].Show();

                // Pages beyond the fifth in a category get no button.
                for (int j = 0; j < mCategoryPageLists[i].Count && j < 5; j++)
                {
                    ButtonBasicText button = mPageArray[pageStart++];
                    button.Name = mCategoryPageLists[i][j].Id.ToString();
                    button.Text = mCategoryPageLists[i][j].Name;
                    button.Show();
                    // pageStart was already incremented, so the logged button number is one higher
                    // than the array index.
                    Logger.Info(string.Format("BUTTON {0} links to [PAGE ID] {1} [Page Name] {2}", pageStart, button.Name, button.Text));
                }

                // Hides the unused rows of this column; with three pages, buttons 3 and 4 of the
                // column are hidden and pageStart ends at 5. With five or more pages nothing is
                // hidden here.
                for (int j = mCategoryPageLists[i].Count; j < 5; j++)
                {
                    mPageArray[pageStart++].Hide();
                    Logger.Info(string.Format("BUTTON {0} is Hidden.", pageStart));
                }
            }

            // Hides headers of columns without a category, e.g. two categories hide headers 2 and
            // 3.
            for (int i = column; i < 4; ++i)
            {
                mCategoryArray[i].Hide();
            }

            // Hides every button after the last filled column, e.g. two categories hide buttons 10
            // to 19.
            for (int i = pageStart; i < 20; ++i)
            {
                mPageArray[i].Hide();
            }

            // update all columns
            mLayout_1_3_2_2.UpdateLayout();
        }

        private void OnButtonFocusGained(object sender, EventArgs e)
        {
            Logger.Info("OnButtonFocusGained");

            // The sender must be a page button; its Name is the page Id used for all lookups
            // below.
            ButtonBasicText button = sender as ButtonBasicText;
            if (button == null)
            {
                Logger.Error("button is null !!!");
                return;
            }

            // save curret index
            Logger.Info(string.Format("Save Col & Row, Current Col {0} -> {1}, Row {2} -> {3}",
                mCurrentCol, mPageIdDict[button.Name].Col, mCurrentRow, mPageIdDict[button.Name].Row));

            string str = "";
            // The saved column/row and the speech change only once TTS is armed; the first focus
            // gain just arms it.
            if (mEnablePageButtonTTS == true)
            {
                // The category title is spoken only when focus moves to another column; moving
                // within a column speaks only the button text and the button suffix.
                if (mCurrentCol != mPageIdDict[button.Name].Col)
                {
                    mCurrentCol = mPageIdDict[button.Name].Col;
                    str += TextResources.CATEGORY_TITLE[mCurrentCol] + ",";
                }
                mCurrentRow = mPageIdDict[button.Name].Row;
                mCurrentFocusPos = GetFocusPos(mCurrentCol, mCurrentRow);
                str += mPageArray[mCurrentFocusPos].Text + "," + TextResources.TTS_BUTTON;
                TtsWrapper.Instance.Play(str);
            }
            else
            {
                mEnablePageButtonTTS = true;
            }

            Logger.Info(string.Format("Button Name {0}, Text {1}, Col {2}, Row {3}", button.Name, button.Text, mCurrentCol, mCurrentRow));

            // The button Name is the page Id, which keys the effect dictionary.
            PlayEffect(button.Name);
        }

        private void PlayEffect(string pageId)
        {
            // A page without an effect stops effect playback instead of keeping the previous one.
            if (!mPageIdEffectDict.TryGetValue(pageId, out Animation animation))
            {
                Logger.Error("Get effect for " + pageId + " failed. Play no effect.");
                ControlEffectPlay(false, "", "");
                return;
            }

            ControlEffectPlay(true, animation.StartTimestamp, animation.EndTimestamp);
        }

        public override void SetFocus(int col, int row)
        {
            // Clamps through GetFocusPos; the saved column/row are updated later by
            // OnButtonFocusGained, not here.
            mCurrentFocusPos = GetFocusPos(col, row);
            Logger.Info(string.Format("set focus on button {0}", mCurrentFocusPos));
            FocusManager.Instance.SetCurrentFocusView(mPageArray[mCurrentFocusPos]);
        }

        public int GetFocusPos(int col, int row)
        {
            // Needs mCategoryPageLists loaded and non-empty. The column is clamped to [0,
            // Count-1], and the row to [0, min(pages-1, 4)]. E.g. (1, 3) with two pages in column
            // 1 gives row 1.
            col = Math.Min(Math.Max(col, 0), mCategoryPageLists.Count - 1);
            row = Math.Min(Math.Max(row, 0), Math.Min(mCategoryPageLists[col].Count - 1, 4));
            // Index = column*5 + row, e.g. column 1 row 1 gives 6; the %4 keeps the column within
            // the four built columns.
            return col % 4 * 5 + row;
        }

         // 상단 프로그램 버튼 keyEvent
        private bool OnButtonKeyEvent(object source, View.KeyEventArgs e)
        {
            // Only a Return key-down is consumed; other keys return false and stay unhandled here.
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Return":
                        ExecuteButton(source);
                        return true;
                }
            }
            return false;
        }

        private void OnButtonExecute(object sender, Component.ExecuteEventArgs e)
        {
            ExecuteButton(sender);
        }

        private void ExecuteButton(object sender)
        {
            // The button Name is the page Id; an id not in the dictionary is logged and ignored.
            string id = (sender as View)?.Name;
            if (!mPageIdDict.TryGetValue(id, out PageInfo pageInfo))
            {
                Logger.Error("PageInfo for " + id + " parse error.");
                return;
            }

            // Passes the page's Pos to subscribers, including PageManager.JumpToPage.
            buttonPressEvent(this, pageInfo.Pos);
        }

         // 프로그램 buttons<- layout keyevent
        private bool OnLayoutKeyEvent(object source, View.KeyEventArgs e)
        {
            Logger.Info("OnLayoutFocusGained, Enable Custom Focus");

            // Only a Layout source is handled; anything else is left unhandled.
            Layout focusedLayout = source as Layout;
            if (null == focusedLayout)
            {
                Logger.Info("layout null, return");
                return false;
            }
            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Left" || e.Key.KeyPressedName == "Right")
                {
                    Logger.Info("AutoFocus OFF");
                    FocusManager.Instance.SetCustomAlgorithm(null); // Restrict transferring focus by custom algorithm using agument "null"
                    // In right-to-left UI the key name is swapped on the event itself, so Left
                    // moves to the next column and any later handler sees the swapped name.
                    if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
                    {
                        e.Key.KeyPressedName = e.Key.KeyPressedName == "Left" ? "Right" : "Left";
                    }

                     // 1) Key pressed event
                    if (!Utils.IsWheelEvent(e))
                    {
                        // Column moves keep the current row; SetFocus clamps it to the target
                        // column's length.
                        if (e.Key.KeyPressedName == "Left")
                        {
                            ColumnFocusPrev();
                        }
                        else
                        {
                            ColumnFocusNext();
                        }
                    }
                    // 프로그램 버튼 wheel event
                    else
                    {
                        // Wheel input steps through visible buttons in index order, crossing
                        // column boundaries.
                        if (e.Key.KeyPressedName == "Left")
                        {
                            WheelFocusPrev();
                        }
                        else
                        {
                            WheelFocusNext();
                        }
                    }
                }
                else if (e.Key.KeyPressedName == "Up" || e.Key.KeyPressedName == "Down") // with arrow key
                {
                    Logger.Info("AutoFocus ON");
                    ///Enable custom focus algorithm.
                    ///After than, whenever user key input is coming, our algorithm calculate next focus target.
                    FocusManager.Instance.SetCustomAlgorithm(AutoFocusAlgorithm.Instance);
                    // Down on the last page of a column, or on row 4, stops the effect because
                    // focus has no button below.
                    if (e.Key.KeyPressedName == "Down")
                    {
                        if (mCurrentRow == mCategoryPageLists[mCurrentCol].Count - 1 || mCurrentRow == 4)
                        {
                            ControlEffectPlay(false, "", "");
                        }
                    }
                }
            }
            // Returns false in every case, so the key stays unhandled after this method.
            return false;
        }

        private bool ColumnFocusNext()
        {
            // Moves only when a next category exists. E.g. from column 0 row 4 into a column with
            // two pages, focus lands on index 6 (column 1 row 1).
            int nextCol = mCurrentCol + 1;
            if (nextCol >= 0 && nextCol < mCategoryPageLists.Count)
            {
                Logger.Info(string.Format("OnLayoutKeyEvent, set focus on col {0}", nextCol));
                SetFocus(nextCol, mCurrentRow);
            }

            return true;
        }

        private bool ColumnFocusPrev()
        {
            // Moves only when a previous column exists; at column 0 nothing changes.
            int prevCol = mCurrentCol - 1;
            if (prevCol >= 0 && prevCol < mCategoryPageLists.Count)
            {
                Logger.Info(string.Format("OnLayoutKeyEvent, set focus on col {0}", prevCol));
                SetFocus(prevCol, mCurrentRow);
            }

            return true;
        }

        private bool WheelFocusNext()
        {
            // Starts from the last computed focus index and skips hidden buttons. E.g. from 2 with
            // buttons 3 and 4 hidden, focus jumps to 5; past 19 focus stays.
            int i = mCurrentFocusPos;
            do
            {
                i++;
                if (i >= 20)
                {
                    return true;
                }
            } while (mPageArray[i].Visibility == false);
            Logger.Info(string.Format("set focus on button {0}", i));
            FocusManager.Instance.SetCurrentFocusView(mPageArray[i]);
            return true;
        }

        private bool WheelFocusPrev()
        {
            // Mirror of WheelFocusNext: skips hidden buttons backwards and leaves focus unchanged
            // past index 0.
            int i = mCurrentFocusPos;
            do
            {
                i--;
                if (i < 0)
                {
                    return true;
                }
            } while (mPageArray[i].Visibility == false);
            Logger.Info(string.Format("set focus on button {0}", i));
            FocusManager.Instance.SetCurrentFocusView(mPageArray[i]);
            return true;
        }

        public override void UpdateWeight()
        {
            Logger.Info("Update Layout weight");

            // Portrait and landscape use different weights for the body/skin area, the body and
            // the skin, and different button-area sizes.
            bool portrait = Utils.IsPortrait();

            mParent.GetAreaLayout("BodySkinArea").LayoutParam.Weight = portrait ? 137 : 73;
            mParent.GetAreaLayout("BodySkinArea").LayoutParam.RearrangeGap = 0;
            mLayout_1_3_1.LayoutParam.Weight = portrait ? GUIDefine.INDEX_BODY_LAYOUT_SIZE_PORTRAIT.Height : GUIDefine.INDEX_BODY_LAYOUT_SIZE.Width;
            mLayout_1_3_1.LayoutParam.Padding.Bottom = portrait ? 0 : 1;
            mLayout_1_3_1.LayoutParam.Align = portrait ? Aligns.TopCenter : Aligns.TopLeft;

            mLayout_1_3_2.LayoutParam.Weight = portrait ? 73 : GUIDefine.INDEX_SKIN_LAYOUT_SIZE_MAX.Width;
            // Portrait uses the smaller button area; CreateSkin starts with the landscape maximum.
            mLayout_1_3_2_2.UnitSize = portrait ? GUIDefine.INDEX_SKIN_BUTTON_AREA_MIN_SIZE : GUIDefine.INDEX_SKIN_BUTTON_AREA_MAX_SIZE;

            // Both layouts are updated so the new weights and sizes take effect.
            mLayout_1_3_1.Update();
            mLayout_1_3_2.Update();
        }

        public void UpdatePagePos(int targetCol, int targetRow)
        {
            // The short-circuit order avoids indexing mCategoryPageLists with an invalid column. A
            // row past the page count is clamped; a row from 5 up to the last page passes as is
            // and is capped at 4 later by GetFocusPos.
            if (targetCol < 0 || targetCol >= mCategoryPageLists.Count || targetRow < 0 || targetRow >= mCategoryPageLists[targetCol].Count)
            {
                Logger.Info(string.Format("Invalid target pos ({0}, {1}). Map to closest valid position.", targetCol, targetRow));
                targetCol = Math.Min(Math.Max(targetCol, 0), mCategoryPageLists.Count - 1);
                targetRow = Math.Min(Math.Max(targetRow, 0), Math.Min(mCategoryPageLists[targetCol].Count - 1, 4));
            }
            Logger.Info(string.Format("Set Col {0} -> {1}, Row {2} -> {3}", mCurrentCol, targetCol, mCurrentRow, targetRow));
            // Only stores the position; focus moves when Show or SetFocus next uses it.
            mCurrentCol = targetCol;
            mCurrentRow = targetRow;
        }
    }
}
