/*
 * Shows a centred popup for picking either a year alone or a full date, and reports the outcome
 * through DatePickerPopupClose. The one-argument constructor builds a year spinner whose index
 * counts back from the current year. The two-argument constructor builds a DatePicker seeded from
 * a parsed string. ShowDatePickerPopup must then be called to size the plate, mount the picker and
 * give it focus. The Back and Return handlers all end in HideAndReturnDate, which hides everything
 * and raises the event with either the original text or the newly picked value.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using CSAccount.Common_Util;
using Tizen.TV.FLUX;
using static Tizen.TV.FLUX.Component.PopupBase;

namespace CSAccount.Common_Util.Widget
{
    public class SSODatePickerPopup : UIPlate
    {
        /// <summary>
        /// True for the year-only spinner; it selects the plate width and how the result is read
        /// back.
        /// </summary>
        private readonly bool isOnlyYear;
        public event EventHandler<string> DatePickerPopupClose;
        /// <summary>
        /// Text given at construction; it is what listeners receive when the popup is dismissed
        /// without confirming.
        /// </summary>
        private readonly string inputText = string.Empty;
        /// <summary>
        /// Holds either a SpinControlV or a DatePicker depending on the constructor, so most uses
        /// cast it and check the result for null.
        /// </summary>
        private readonly Component datePicker;
        private SSOLayout spinControlLayout;
        private readonly DateTime oldDate;
        /// <summary>
        /// text must be a year number; Convert.ToInt32 throws on empty or non-numeric text.
        /// </summary>
        public SSODatePickerPopup(string text)
        {
            List<string> yearList = new List<string>();
            // The list runs from the current year down to 1900, so a year's index equals the
            // current year minus that year.
            for (int i = DateTime.Now.Year; i >= 1900; i--)
            {
                yearList.Add(i.ToString());
            }
            this.datePicker = new SpinControlV("C_SpinControlV_01")
            {
                TextStringList = yearList,
                CurrentValue = DateTime.Now.Year - Convert.ToInt32(text),
                UnitSize = new UnitSize(20, 9),
            };
            (this.datePicker as SpinControlV).UpdateLayout();
            this.inputText = text;
            this.isOnlyYear = true;
            (this.datePicker as View).Focusable = true;
            (this.datePicker as View).KeyEvent += OnKeyEvent;
            // Left and right focus targets point back at the picker, so horizontal navigation
            // stays on it inside the popup.
            datePicker.LeftFocusableView = datePicker;
            datePicker.RightFocusableView = datePicker;
        }

        public SSODatePickerPopup(string text, string format)
        {
            SSOLogger.Info(text + ", " + format);
            // Throws FormatException if text does not match format exactly under the invariant
            // culture.
            this.oldDate = DateTime.ParseExact(text, format, System.Globalization.CultureInfo.InvariantCulture);
            this.inputText = text;
            this.isOnlyYear = false;
            // The picker starts at the parsed date and is bounded between the start of 1900 and
            // now; Return is not hooked here, because OnSpinControlEvent attaches it later.
            this.datePicker = new DatePicker("P_DatePicker_01")
            {
                Type = DatePicker.Types.DateOnly,
                Year = this.oldDate.Year,
                Month = this.oldDate.Month,
                Day = this.oldDate.Day,
                MaxDate = DateTime.Now,
                MinDate = new DateTime(1900, 1, 1)
            };
            (this.datePicker as View).Focusable = true;
            DatePicker DefaultPicker = this.datePicker as DatePicker;
            SSOLogger.Info(string.Format("{0}, {1}, {2}", DefaultPicker.MaxDate.Year, DefaultPicker.MaxDate.Month, DefaultPicker.MaxDate.Day));
            (this.datePicker as View).KeyEvent += OnKeyEventBack;
            (this.datePicker as DatePicker).SpinControlEvent += OnSpinControlEvent;
            (this.datePicker as DatePicker).UpdateLayout();
            datePicker.LeftFocusableView = datePicker;
            datePicker.RightFocusableView = datePicker;
        }

        /// <summary>
        /// Width is 72 units for a full date and 26 for the year spinner, both 15 high, placed at
        /// unit offset (0, 3) from the centre.
        /// </summary>
        private void RenderUIPlate() {
            ParentOrigin = Tizen.NUI.ParentOrigin.Center;
            PivotPoint = Tizen.NUI.PivotPoint.Center;
            PositionUsesPivotPoint = true;
            Name = "UIPlate";
            UnitPosition = new UnitPosition(0, 3);
            Focusable = false;
            // Default
            UnitSize = new UnitSize(72, 15);
            if (this.isOnlyYear)
            {
                UnitSize = new UnitSize(26, 15);
            }
            PlateType = "Rect";
            ColorSet.SetPlaneThemeColorChip(this, "CC_BG4100");
            Shadow1Visible = true;
            Shadow2Visible = true;
            UIPlateColorSet.SetShadow1ThemeColorChip(this, "CC_Basic230");
            UIPlateColorSet.SetShadow2ThemeColorChip(this, "CC_Basic220");
        }

        /// <summary>
        /// Show popup, datepicker
        /// </summary>
        public void ShowDatePickerPopup() {
            SSOLogger.Start("");
            this.RenderUIPlate();
            // The layout is created here rather than in the constructor, so HideAndReturnDate and
            // Dispose treat it as possibly null.
            this.spinControlLayout = new SSOLayout(LayoutTypes.Linear)
            {
                Name = "spinControlLayout",
                UnitSize = new UnitSize(66, 9),
                ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                PivotPoint = Tizen.NUI.PivotPoint.Center,
                PositionUsesPivotPoint = true,
                LayoutParam =
                 {
                      ItemGap = 0,
                      Align = Aligns.Center
                 }
            };
            this.spinControlLayout.Add(this.datePicker);
            this.spinControlLayout.UpdateLayout();
            this.Add(this.spinControlLayout);
            this.UpdateLayout();
            // Raises the plate above its siblings, then gives key focus to the picker so its
            // handlers receive Back and Return.
            RaiseToTop();
            FocusManager.Instance.SetCurrentFocusView(this.datePicker as View);
            SSOLogger.End("");
        }

        /// <summary>
        /// Puts focus back on the picker after another view has taken it; does nothing when the
        /// picker is null.
        /// </summary>
        public void ResumeFocus()
        {
            SSOLogger.Start("");
            if (this.datePicker != null)
            {
                this.datePicker.SetFocus();
                FocusManager.Instance.SetCurrentFocusView(this.datePicker as View);
            }
        }
        /// <summary>
        /// Used only for the full-date picker: each focus change attaches OnKeyEventReturn when the
        /// column at index 2 gains focus and detaches it otherwise, so Return confirms only from
        /// that column.
        /// </summary>
        private void OnSpinControlEvent(object sender, SpinControlEventArgs e)
        {
            SSOLogger.Info("EventType is " + e.EventType.ToString() + ", SpinControlIndex is " + e.SpinControlIndex.ToString()
                 + ", Current datetime is " + e.CurrentDateTime.ToString());
            DatePicker tempPicker = sender as DatePicker;
            if (null != tempPicker)
            {
                if (e.EventType == EventTypes.FocusChanged)
                {
                    if (e.SpinControlIndex == 2)
                    {
                        SSOLogger.Info("Focus is set to DAY and check Return key");
                        (tempPicker as View).KeyEvent += OnKeyEventReturn;
                    }
                    else
                    {
                        (tempPicker as View).KeyEvent -= OnKeyEventReturn;
                    }
                }
            }
        }

        private bool OnKeyEventBack(object source, View.KeyEventArgs e)
        {
            SSOLogger.Info(string.Format("OnKeyPressed: {0}  {1}", e.Key.KeyPressedName, e.Key.State));
            // Acts on key-down only and closes without a result, so listeners receive the original
            // text.
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName.Equals("XF86Back"))
            {
                HideAndReturnDate(false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unsubscribes itself before closing, so a later Return on the hidden picker does nothing.
        /// </summary>
        private bool OnKeyEventReturn(object source, View.KeyEventArgs e)
        {
            SSOLogger.Info(string.Format("OnKeyPressed: {0}", e.Key.KeyPressedName));
            DatePicker tempPicker = source as DatePicker;
            if (null != tempPicker)
            {
                if (e.Key.State == Key.StateType.Down && ActionHandler.IsClickReturn(e.Key.KeyPressedName))
                {
                    (tempPicker as View).KeyEvent -= OnKeyEventReturn;
                    HideAndReturnDate(true);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Handler for the year spinner, which handles both Back (cancel) and Return-type keys
        /// (confirm) directly.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            SSOLogger.Info("OnKeyPressed: " + e.Key.KeyPressedName);
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    HideAndReturnDate(false);
                    return true;
                }
                // XF86Ok, XF86Enter, Return keys are assigned for Return key
                else if (ActionHandler.IsClickReturn(e.Key.KeyPressedName))
                {
                    HideAndReturnDate(true);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Hides the picker, its layout and the plate, then raises DatePickerPopupClose once; when
        /// needReturn is false or the cast fails, the payload is inputText unchanged.
        /// </summary>
        private void HideAndReturnDate(bool needReturn)
        {
            SSOLogger.Start("");
            this.datePicker.Hide();
            this.spinControlLayout?.Hide();
            Hide();
            string date = this.inputText;
            if (needReturn)
            {
                if (!this.isOnlyYear)
                {
                    DatePicker tempPicker = this.datePicker as DatePicker;
                    if (null != tempPicker)
                    {
                        // Each of the tokens yyyy, MM and dd in the display pattern is replaced
                        // with the plain number without zero padding, so month 3 becomes 3 rather
                        // than 03.
                        date = SSOUtil.DATE_FORMATE_SHOW.Replace("yyyy", string.Format("{0}", tempPicker.Year))
                            .Replace("MM", string.Format("{0}", tempPicker.Month))
                            .Replace("dd", string.Format("{0}", tempPicker.Day));
                    }
                }
                else
                {
                    SpinControlV tempSpinV = this.datePicker as SpinControlV;
                    if (null != tempSpinV)
                    {
                        // Turns the spinner index back into a year; index 5 with current year Y
                        // gives Y-5.
                        date = (DateTime.Now.Year - tempSpinV.CurrentValue).ToString();
                    }
                }
                SSOLogger.Info("update date " + date);
            }
            this.DatePickerPopupClose?.Invoke(this, date);
            SSOLogger.End("");
        }

        /// <summary>
        /// Only explicit disposal releases the handlers, the picker and the layout; the base class
        /// is disposed in every case.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            SSOLogger.Start("");
            if (type == DisposeTypes.Explicit)
            {
                // Release your own managed resources here.
                this.DatePickerPopupClose = null;
                // The country code decides which handlers are detached: any code other than RU
                // detaches the DatePicker handlers (the cast yields null for a year spinner), and
                // RU detaches the spinner's OnKeyEvent.
                if (DeviceInfo.CountryCode != "RU")
                {
                    DatePicker tempPicker = this.datePicker as DatePicker;
                    if (null != tempPicker)
                    {
                        tempPicker.SpinControlEvent -= OnSpinControlEvent;
                        (tempPicker as View).KeyEvent -= OnKeyEventBack;
                    }
                }
                else
                {
                    this.datePicker.KeyEvent -= OnKeyEvent;
                }
                // The picker is detached from the layout before it is disposed, then the layout is
                // removed from the plate and disposed.
                this.spinControlLayout?.Remove(this.datePicker);
                this.datePicker.Dispose();
                Remove(this.spinControlLayout);
                this.spinControlLayout?.Dispose();
                this.spinControlLayout = null;
                SSOLogger.Start("");
            }
            base.Dispose(type);
            SSOLogger.End("");
        }
    }

    /// <summary>
    /// Full-window dim overlay: ShowDim adds its layer to the window, and DestroyDim removes and
    /// disposes it, after which the instance cannot be shown again.
    /// </summary>
    public class DimView
    {
        private readonly Tizen.NUI.Layer layer;
        private readonly RootLayout dimLayout;
        public DimView()
        {
            this.layer = new Tizen.NUI.Layer();
            // Calls Layer.SetTouchConsumed(true) through reflection so the dim layer consumes
            // touches instead of passing them to layers below.
            SSOUtil.ReflectMethodInvoke("Tizen.NUI", "Tizen.NUI.Layer", "SetTouchConsumed", this.layer, new object[] { true });
            // A root layout on the layer paints it with the dim colour.
            this.dimLayout = new RootLayout(this.layer)
            {
                BackgroundColor = Common_Util.Views.OSDDefines.DimColor,
            };
        }

        public void ShowDim()
        {
            SSOLogger.Info("");
            Tizen.NUI.Window.Instance.AddLayer(this.layer);
        }

        public void DestroyDim()
        {
            SSOLogger.Info("");
            Tizen.NUI.Window.Instance.RemoveLayer(this.layer);
            this.layer.Remove(dimLayout);
            this.dimLayout.Dispose();
            this.layer.Dispose();
        }
    }
}
