using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System;

namespace CSAccount.Common_Util.Widget
{
    /// <summary>
    /// custom pin widget for SSO which consists of pin box and two textboxes
    /// </summary>
    public class SSOPin2Line : Pin2Line, IWidget
    {
        public event EventHandler<int> SSOPinInputEvent;
        public ActionHandler.FocusHandler FocusAction { get; set; } = null;

        public ActionHandler.ClickHandler ClickAction { get; set; } = null;

        /// <summary>
        ///  define SSO Pin Line
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="EnterMessage"></param>
        /// <param name="ConfirmMessage"></param>
        /// <param name="focusable"></param>
        /// <param name="pinBoxCount"></param>
        public SSOPin2Line(SSOResizePolicy width, SSOResizePolicy height, string EnterMessage, string ConfirmMessage, bool focusable = true, uint pinBoxCount = 4) : base(pinBoxCount)
        {
            this.LayoutParam.WidthResizePolicy = (ResizePolicyTypes)width;
            this.LayoutParam.HeightResizePolicy = (ResizePolicyTypes)height;
            this.EnterMessageText = EnterMessage;
            this.ConfirmMessageText = ConfirmMessage;
            this.Focusable = focusable;
            // The base input event is forwarded as SSOPinInputEvent with this widget as sender.
            // The popup subscribes to SSOPinInputEvent.
            PinInputEvent += SetPinInputEvent;
            FocusGained += OnFocusGained;
        }

        /// <summary>
        /// set pinInputEvent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="index"></param>
        private void SetPinInputEvent(object sender, int index)
        {
            SSOLogger.Start();

            SSOPinInputEvent?.Invoke(this, index);
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            SSOLogger.Start();

            // FocusAction runs only when the focus sender is this widget type.
            if (sender is SSOPin2Line)
            {
                FocusAction?.Invoke(this);
            }
        }

        /// <summary>
        /// get valid numbers of Pins
        /// </summary>
        /// <param name="res">inputted pins</param>
        /// <returns></returns>
        public int GetVaildNumber(int[] res)
        {
            int i = 0;
            // An empty box is stored as -1. {3,-1,-1,-1} gives 1 and an all -1 array gives 0. A
            // null array throws.
            foreach (int pin in res)
            {
                if (pin != -1)
                    i++;
            }
            return i;
        }

        /// <summary>
        /// get pin numbers that was inputted
        /// </summary>
        /// <returns></returns>
        public int[] GetPinsList()
        {
            // Returns one entry per pin box, with -1 for boxes not filled yet.
            return GetInputtedPins();
        }

        /// <summary>
        /// get TextBox item by name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public TextBox GetTextBoxByName(string name)
        {
            return GetElement(name) as TextBox;
        }

        /// <summary>
        /// set attribute of given message Text
        /// </summary>
        /// <param name="t"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <param name="OverflowOption"></param>
        public void SetAttributeOfEnterMessage(TextBox t, WidgetSize w, HorizontalAlignment h, int OverflowOption = TextBox.OverflowOptions.Ellipsis)
        {
            SSOLogger.Info("Change EnterMessage size");
            // The size comes from w, but alignment is always centered regardless of h.
            t.MaximumUnitSize = new UnitSize(w.Width, w.Height);
            t.HorizontalAlign = HorizontalAlignment.Center;
            t.OverflowOption = OverflowOption;
        }

        /// <summary>
        /// Unifying the actions of when return keyword or clicking event of mouse is triggered
        /// </summary>
        /// <returns></returns>
        public bool ActionByReturnKeyOrMouseClick()
        {
            SSOLogger.Start();

            // ClickAction may be unset; the method returns true either way, so the key or click is
            // always reported as handled.
            ClickAction?.Invoke(this);

            return true;
        }
    }
}
