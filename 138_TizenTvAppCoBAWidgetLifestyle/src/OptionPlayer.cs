/*
 * Builds the rows of a sleep-option list and a short-lived toast message. SleepOptionItemCard
 * builds a fixed tree of layouts: a title on the left and a state area on the right that holds
 * both a text box and a switch, each hidden until Update shows the one that fits the option type.
 * SleepOptionBridge feeds a list view: it creates cards, copies each SleepOptionItem's fields into
 * a card on bind and calls Update, then disposes cards on destroy. Its data lives in a static
 * field, so constructing a new bridge replaces the data that every bridge reads. ToastPopupView is
 * a lazily created singleton that shows one toast at a time on its own top layer, reads it aloud
 * through TTS, and tears everything down when its 3000 ms timer ticks.
 */
using System;
using System.Collections.Generic;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Component = Tizen.TV.FLUX.Component.Component;

namespace Tizen.Tv.App.CoBA.Widget.Lifestyle
{
    /// <summary>
    /// One list row. The bridge fills the public fields, then calls Update to push them into the
    /// child controls built by Create.
    /// </summary>
    public class SleepOptionItemCard : Component
    {
        public ItemType itemType;
        public OptionType optionType;
        public string   title;
        /// <summary>
        /// For MULTI_BUTTON this is an index into OptionList. For SWITCH_BUTTON only the value 1
        /// means on.
        /// </summary>
        public int      stateIndex;
        public List<string> OptionList;
        public string description;

        Layout rootLayout;
        UIPlate uiPlate;
        Layout backLayout;
        Layout titleLayout;
        public TextBox titleBox;
        Layout stateLayout;
        Layout textStateLayout;
        public TextBox stateTextBox;
        Layout switchStateLayout;
        Switch stateSwitch;

        /// <summary>
        /// Must run once before Update, OnSelected or any focus event, because those use the child
        /// controls made here. It returns this so it can be chained after new.
        /// </summary>
        public SleepOptionItemCard Create()
        {
            UnitSize = new UnitSize(SleepOptionUIData.LISTV_ITEM_LAYOUT_W, SleepOptionUIData.LISTV_ITEM_LAYOUT_H);
            Focusable = true;

            rootLayout = new Layout(LayoutTypes.LayoutVertical)
            {
                UnitSizeWidth = SleepOptionUIData.LISTV_ITEM_LAYOUT_W,
                UnitSizeHeight = SleepOptionUIData.LISTV_ITEM_LAYOUT_H,
            };
            Add(rootLayout);

            uiPlate = new UIPlate()
            {
                UnitSize = new UnitSize(SleepOptionUIData.LISTV_ITEM_LAYOUT_W, SleepOptionUIData.LISTV_ITEM_LAYOUT_H),
            };
            // The plate ignores touch and tap. Its focused scale is pinned at 1.0, so the row
            // keeps its size when focused.
            uiPlate.InputEnabler["Touch"] = false;
            uiPlate.InputEnabler["Tap"] = false;
            uiPlate.UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1.0f, 1.0f, 1.0f));
            uiPlate.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Plane200";
            rootLayout.Add(uiPlate);

            backLayout = new Layout(LayoutTypes.LayoutLinear)
            {
                UnitSizeWidth = SleepOptionUIData.LISTV_ITEM_LAYOUT_W,
                UnitSizeHeight = SleepOptionUIData.LISTV_ITEM_LAYOUT_H,
            };
            backLayout.LayoutParam.Align = Aligns.CENTER;
            backLayout.LayoutParam.ItemGap = 3;
            rootLayout.Add(backLayout);

            titleLayout = new Layout(LayoutTypes.LayoutLinear)
            {
                UnitSizeWidth = SleepOptionUIData.LISTV_ITEM_TITLE_W,
                UnitSizeHeight = SleepOptionUIData.LISTV_ITEM_TITLE_H,
            };
            titleLayout.LayoutParam.Align = Aligns.LEFT;
            backLayout.Add(titleLayout);

            titleBox = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSizeWidth = SleepOptionUIData.LISTV_ITEM_TITLE_W,
                UnitSizeHeight = SleepOptionUIData.LISTV_ITEM_TITLE_H,
                PointSize = Constant.T28,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                TextWeight = "QuavilorOneUI_600",
            };
            titleBox.ThemeColor["TextColor"].ColorPreset = "CP_Info1100";
            titleLayout.Add(titleBox);

            // Holds the text area and the switch area one above the other. Update shows at most
            // one of them.
            stateLayout = new Layout(LayoutTypes.LayoutVertical)
            {
                UnitSizeWidth = SleepOptionUIData.LISTV_ITEM_STATE_W,
                UnitSizeHeight = SleepOptionUIData.LISTV_ITEM_STATE_H,
            };
            stateLayout.LayoutParam.Align = Aligns.RIGHT;
            backLayout.Add(stateLayout);

            textStateLayout = new Layout(LayoutTypes.LayoutLinear)
            {
                UnitSizeWidth = SleepOptionUIData.LISTV_ITEM_STATE_W,
                UnitSizeHeight = SleepOptionUIData.LISTV_ITEM_STATE_H,
            };
            textStateLayout.LayoutParam.Align = Aligns.RIGHT;
            stateLayout.Add(textStateLayout);

            stateTextBox = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSizeWidth = SleepOptionUIData.LISTV_ITEM_STATE_W,
                UnitSizeHeight = SleepOptionUIData.LISTV_ITEM_STATE_H,
                PointSize = Constant.T28,
                HorizontalAlign = HorizontalAlignment.End,
                VerticalAlign = VerticalAlignment.Center,
                TextWeight = "QuavilorOneUI_400",
            };
            stateTextBox.ThemeColor["TextColor"].ColorPreset = "CP_Info190";
            textStateLayout.Add(stateTextBox);

            switchStateLayout = new Layout(LayoutTypes.LayoutLinear)
            {
                UnitSizeWidth = SleepOptionUIData.LISTV_ITEM_SWITCH,
                UnitSizeHeight = SleepOptionUIData.LISTV_ITEM_SWITCH,
            };
            switchStateLayout.LayoutParam.Align = Aligns.RIGHT;
            stateLayout.Add(switchStateLayout);

            stateSwitch = new Switch("C_Switch_01")
            {
                UnitSizeWidth = SleepOptionUIData.LISTV_ITEM_SWITCH,
                UnitSizeHeight = SleepOptionUIData.LISTV_ITEM_SWITCH,
                Focusable = false,
                Checked = false,
            };
            switchStateLayout.Add(stateSwitch);

            // Both state controls start hidden. For an option type other than MULTI_BUTTON or
            // SWITCH_BUTTON, Update leaves them this way.
            stateTextBox.Hide();
            stateSwitch.Hide();

            backLayout.UpdateLayout();
            UpdateLayout();

            // Handlers are attached on each Create call, so calling Create twice would run them
            // twice per focus change.
            FocusGained += OnFocusGained;
            FocusLost += OnFocusLost;

            return this;
        }

        /// <summary>
        /// Clears any selected look left by OnSelected and resets the plate colour to CC_BG200. It
        /// then passes focus to the plate and both text boxes so they take their focused style.
        /// </summary>
        void OnFocusGained(object sender, EventArgs e)
        {
            ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG200";
            Selected = false;
            titleBox.Selected = false;
            stateTextBox.Selected = false;

            uiPlate.SetFocus();
            titleBox.SetFocus();
            stateTextBox.SetFocus();

            UpdateLayout();
        }

        void OnFocusLost(object sender, EventArgs e)
        {
            uiPlate.KillFocus();
            titleBox.KillFocus();
            stateTextBox.KillFocus();

            UpdateLayout();
        }

        /// <summary>
        /// Only MULTI_BUTTON rows get a selected look: colour CC_BG210 and selected text. It lasts
        /// until the next focus gain resets it.
        /// </summary>
        public void OnSelected()
        {
            if (optionType == OptionType.MULTI_BUTTON)
            {
                ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG210";
                titleBox.Selected = true;
                stateTextBox.Selected = true;
            }
        }

        /// <summary>
        /// For MULTI_BUTTON, stateIndex must be a valid index. For example, OptionList ["Off","On"]
        /// with stateIndex 1 shows "On". An index outside the list throws, and so does a null
        /// OptionList. For other types only the title changes and the state controls keep their
        /// last visibility, which matters when a card is rebound to a new item.
        /// </summary>
        public void Update()
        {
            titleBox.Text = title;
            if (optionType == OptionType.MULTI_BUTTON)
            {
                stateTextBox.Text = OptionList[stateIndex];
                stateSwitch.Hide();
                stateTextBox.Show();
            }
            else if (optionType == OptionType.SWITCH_BUTTON)
            {
                // stateIndex 1 checks the switch. Any other value, such as 0 or 2, leaves it
                // unchecked.
                stateSwitch.Checked = stateIndex == 1 ? true : false;
                stateTextBox.Hide();
                stateSwitch.Show();
            }

            titleBox.UpdateLayout();
            stateTextBox.UpdateLayout();
            backLayout.UpdateLayout();
            UpdateLayout();
        }
    }

    /// <summary>
    /// Adapter between the SleepOptionItem list and the list view. It reports sizes and counts, and
    /// creates, binds and destroys SleepOptionItemCard views.
    /// </summary>
    public class SleepOptionBridge : Bridge
    {
        /// <summary>
        /// Static, so every bridge instance reads whichever list was passed to the most recent
        /// constructor.
        /// </summary>
        public static List<List<SleepOptionItem>> mDatas;

        public SleepOptionBridge(List<SleepOptionItem> datas)
        {
            // Wraps the given list as the only group, so GetGroupCount returns 1. The list is held
            // by reference, not copied.
            mDatas = new List<List<SleepOptionItem>> { datas };
        }

        /// <summary>
        /// Every item gets the same size, whatever its group, index or state.
        /// </summary>
        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            return new UnitSize(SleepOptionUIData.LISTV_ITEM_LAYOUT_W, SleepOptionUIData.LISTV_ITEM_LAYOUT_H);
        }

        public override Component OnCreateItemView(string viewType)
        {
            var tileView = new SleepOptionItemCard().Create();

            return tileView;
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            if (itemView == null)
                return;

            // The lookup runs before the type check, so an index outside the data throws even for
            // a view that is not a card.
            SleepOptionItem data = mDatas[groupIndex][itemIndex];

            var card = itemView as SleepOptionItemCard;
            if (card != null)
            {
                card.Focusable = true;
                card.title = data.Title;
                card.itemType = data.itemtype;
                card.optionType = data.optionType;
                card.stateIndex = data.StateIndex;
                card.OptionList = data.OptionList;
                card.description = data.Description;

                card.Update();
            }
        }
        /// <summary>
        /// Views handed back by the list are disposed, not kept for reuse by this bridge.
        /// </summary>
        public override void OnDestroyItemView(Component tile)
        {
            if (tile != null)
                tile.Dispose();
        }
        public override int GetGroupCount()
        {
            return mDatas.Count;
        }
        /// <summary>
        /// groupIndex must be 0, the only group, or the indexer throws.
        /// </summary>
        public override int GetItemCount(int groupIndex)
        {
            return mDatas[groupIndex].Count;
        }
    }

    /// <summary>
    /// Singleton toast with its own layer, text-to-speech and auto-hide timer.
    /// </summary>
    class ToastPopupView : IDisposable
    {
        private Timer timer;
        private static ToastPopupView instance;
        private Layer layer;

        PopupToast toast;
        Component rect;

        /// <summary>
        /// Creates the instance on first read and returns the same one afterwards.
        /// </summary>
        public static ToastPopupView Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ToastPopupView();
                }
                return instance;
            }
        }

        /// <summary>
        /// A repeat of the current message only restarts the countdown, with no new speech or
        /// layout. A new message tears down the old popup and builds a fresh one.
        /// </summary>
        public void Show(string message, string optionName)
        {

            if (toast != null && toast.MessageText == message)
            {
                FSLogger.ErrorC("Same Message Show request! {%s1}", 9999999, 9999999, 9999999, 9999999, 9999999, message, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);
                // Stopping first makes the countdown start again from the full 3000 ms rather than
                // continuing.
                if (timer.IsRunning())
                {
                    timer.Stop();
                }
                timer.Start();
                return;
            }

            DestroyPopup();

            // DestroyPopup always leaves the layer null, so every new message gets a fresh layer.
            // The Resized subscription added here is balanced by the removal in DestroyPopup.
            if (layer == null)
            {
                layer = new Layer();
                Window.Instance.AddLayer(layer);
                Window.Instance.Resized += AngleChanged;
            }
            layer.RaiseToTop();

            // The measured line count picks the toast style in CreatePopup.
            int lineCount = GetLineCount(message);

            CreatePopup(lineCount);
            toast.MessageText = message;
            toast.UpdateLayout();
            toast.Show();

            // Speech reads the option name, a comma, then the message. For example, "Timer" and
            // "Off" become "Timer,Off".
            TtsWrapper.GetInstance().Play(optionName + "," + message);

            // When the timer ticks, OnToastPopupTimerTick calls DestroyPopup, which hides the
            // toast.
            timer.Start();
        }

        /// <summary>
        /// After a window resize, stretches the host rect back over the whole window from the
        /// origin. The toast, pinned to the rect by its pivot, follows.
        /// </summary>
        void AngleChanged(object sender, Window.ResizedEventArgs e)
        {
            if (rect != null && toast != null)
            {
                rect.UnitPosition = new UnitPosition(0, 0);
                rect.UnitSize = new UnitSize(UICommonUtil.WINDOW_WIDTH, UICommonUtil.WINDOW_HEIGHT);
                rect.UpdateLayout();
            }
        }

        /// <summary>
        /// Measures with a throwaway text box that has the toast text's point size and weight but a
        /// narrow width of 104. The box is disposed once LineCount is read.
        /// </summary>
        int GetLineCount(string message)
        {
            TextBox textMessage = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = new UnitSize(104, 10), //Temporary UnitSize for CalcHeight
                MultiLine = true,
                PointSize = Constant.T28,
                HorizontalAlign = HorizontalAlignment.Begin,
                Text = message,
                TextWeight = "QuavilorOneUI_500",
            };
            int lineCount = textMessage.LineCount;

            textMessage.Dispose();

            return lineCount;
        }

        /// <summary>
        /// Needs the layer created by Show. With center true, the only value Show passes, the rect
        /// covers the whole window and the toast sits in its centre. With false, the rect becomes a
        /// strip beside the folded sidebar (starting at 0 when mirrored), and the toast is pinned
        /// to its bottom centre.
        /// </summary>
        void CreatePopup(int lineCount, bool center = true)
        {
            if (rect == null)
            {
                rect = new Component()
                {
                    UnitPosition = center ? new UnitPosition(0, 0) : new UnitPosition(SystemProperty.Instance.UIDirection == UIDirection.HORIZONTAL_MIRROR ? 0 : UICommonUtil.SIDEBAR_FOLDED_WIDTH, 0),
                    UnitSize = center ? new UnitSize(UICommonUtil.WINDOW_WIDTH, UICommonUtil.WINDOW_HEIGHT) : new UnitSize(UICommonUtil.WINDOW_WIDTH - UICommonUtil.SIDEBAR_FOLDED_WIDTH, CurrentState.PortraitMode ? 31 : 58),
                };
                layer.Add(rect);
            }
            if (toast == null)
            {
                // More than one line uses P_PopupToast_03. One line, or zero for an empty message,
                // uses P_PopupToast_01.
                if (lineCount > 1)
                {
                    toast = new PopupToast("P_PopupToast_03")
                    {
                        Name = "EdenToast",
                        UnitSize = new UnitSize(110, 10), //Temporary UnitSize for CalcHeight
                        Focusable = false,
                        PositionUsesPivotPoint = true,
                        ParentOrigin = center ? Tizen.NUI.ParentOrigin.Center : Tizen.NUI.ParentOrigin.BottomCenter,
                        PivotPoint = center ? Tizen.NUI.PivotPoint.Center : Tizen.NUI.PivotPoint.BottomCenter,
                    };
                }
                else
                {
                    toast = new PopupToast("P_PopupToast_01")
                    {
                        Name = "EdenToast",
                        UnitSize = new UnitSize(110, 10), //Temporary UnitSize for CalcHeight
                        Focusable = false,
                        PositionUsesPivotPoint = true,
                        ParentOrigin = center ? Tizen.NUI.ParentOrigin.Center : Tizen.NUI.ParentOrigin.BottomCenter,
                        PivotPoint = center ? Tizen.NUI.PivotPoint.Center : Tizen.NUI.PivotPoint.BottomCenter,
                    };
                }
                rect.Add(toast);
            }
        }

        /// <summary>
        /// Disposes the toast before its parent rect, then removes and disposes the layer and stops
        /// the timer. The timer itself is kept for the next Show. The layer is set to null, so a
        /// repeated call skips that block.
        /// </summary>
        void DestroyPopup()
        {
            FSLogger.InfoC("destroy", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);

            EraseUtil.DisposeAndEraseComponent(ref toast);
            EraseUtil.DisposeAndEraseComponent(ref rect);

            if (layer != null)
            {
                Window.Instance.Resized -= AngleChanged;
                Window.Instance.RemoveLayer(layer);
                layer.Dispose();
                layer = null;
            }

            timer?.Stop();
        }

        /// <summary>
        /// Unlike DestroyPopup, this also detaches and disposes the timer.
        /// </summary>
        public void Dispose()
        {
            DestroyPopup();

            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= OnToastPopupTimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Private, so instances come only through Instance. The auto-hide timer is created here
        /// with a 3000 ms interval.
        /// </summary>
        private ToastPopupView()
        {
            if (timer == null)
            {
                timer = new Timer(3000);
                timer.Tick += OnToastPopupTimerTick;
            }
        }

        /// <summary>
        /// Returning true would keep the timer repeating, but DestroyPopup has already stopped it,
        /// so each Show gets one tick.
        /// </summary>
        private bool OnToastPopupTimerTick(object o, Timer.TickEventArgs args)
        {
            DestroyPopup();
            return true;
        }
    }
}
