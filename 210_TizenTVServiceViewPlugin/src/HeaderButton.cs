/*
 * Base class for the header's icon buttons. It builds a 9x9 basic icon button and sends a Return
 * key-down or the component's Execute event to one stored callback. It also owns a tooltip whose
 * arrow side follows the UI text direction. Subclasses call CreateTooltip and SetExcuteFunction in
 * their constructors and override UpdateText and SetFocusButton. PlayTTS reads the tooltip label,
 * so CreateTooltip must have run first.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.Tv.App.CoBA.Text.PConScreen;
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.TV.Service.ViewPlugin
{
    public class HeaderButton : ButtonBasicIcon
    {
        public Tooltip tooltip = null;
        ExcuteFuntion ButtonExcuteFuntion = null;
        protected bool isTooltipReverse = false;

        public HeaderButton(string name, string imageUrl, bool isOverlayColor = true)
            : base("C_ButtonBasicIcon_01")
        {
            UnitSize = new UnitSize(9, 9);
            IconResourceURL = imageUrl;
            Name = name;
            UseOverlayColor = isOverlayColor;
            Focusable = false;
            // Both handlers invoke the same callback, and each first records the click device for
            // KPI logging.
            KeyEvent += this.BtnOnKeyEvent;
            Execute += this.BtnExecute;
        }

        public void EnableTouch(Tizen.NUI.EventHandlerWithReturnType<object, Tizen.NUI.BaseComponents.View.TouchEventArgs, bool> OnTouch)
        {
            InputEnabler["Touch"] = true;
            InputEnabler["Tap"] = true;
            // The lambda passes on OnTouch's return value, so OnTouch decides whether the touch is
            // consumed.
            TouchEvent += (object source, Tizen.NUI.BaseComponents.View.TouchEventArgs e) => { return OnTouch(source, e); };
        }
        public void SetExcuteFunction(ExcuteFuntion function)
        {
            ButtonExcuteFuntion = function;
        }

        public void CreateTooltip(string tooltipText, bool autoHorizontalAlignmentEnabled = false)
        {
            tooltip = new Tooltip("C_TooltipMultiLine_02", tooltipText);
            // This subscription lets the tooltip be detached and reattached with the right arrow
            // side when the UI direction changes.
            tooltip.UIDirectionChangedEvent += TooltipUIDirectionChangedEvent;
            tooltip.MultiLineMaxWidth = 95;
            if (autoHorizontalAlignmentEnabled && tooltip.GetElement("Label") is TextBox)
			{
                (tooltip.GetElement("Label") as TextBox).AutoHorizontalAlignmentEnabled = true;
            }

            AttachedTooltip();
        }

        public void AttachedTooltip()
        { // for UIDirection when start screen
            // By default the arrow is Left for RTL and Right for LTR. isTooltipReverse swaps the
            // two, as PreviousButton does before CreateTooltip. Any other direction value attaches
            // nothing.
            if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                AttachTooltip(tooltip, !isTooltipReverse ? Tooltip.ArrowImagePosition.Left : Tooltip.ArrowImagePosition.Right);
            }
            else if (SystemProperty.Instance.UIDirection == UIDirection.LTR)
            {
                AttachTooltip(tooltip, !isTooltipReverse ? Tooltip.ArrowImagePosition.Right : Tooltip.ArrowImagePosition.Left);
            }
        }

        bool BtnOnKeyEvent(object source, KeyEventArgs e)
        {
            if (e.Key != null)
            {
                FSLogger.Info("[jdoe]KeyboardBtnOnKeyEvent, key event : " + e.Key.KeyPressedName);
                PconTvKPIManager.Instance.SetClickDevice(e.Key);
                if (e.Key.State == Tizen.NUI.Key.StateType.Down)
                {
                    switch (e.Key.KeyPressedName)
                    {
                        case "Return":
                            ButtonExcuteFuntion?.Invoke();
                            break;
                    }
                }
            }
            // Returns false even after handling Return, so the key event is not marked as
            // consumed.
            return false;
        }

        void BtnExecute(object sender, Component.ExecuteEventArgs e)
        {
            FSLogger.Info("BtnExecute");
            // Execute is always recorded as a touch click, while the key handler records the
            // actual key.
            PconTvKPIManager.Instance.SetClickDevice(PconTvKPIManager.PCON_KPI_CLICK_DEVICE_CODE.CLICK_TOUCH);
            ButtonExcuteFuntion?.Invoke();
        }

        void TooltipUIDirectionChangedEvent(object sender, FluxView.DirectionChangedEventArgs e)
        {
            if (tooltip != null)
            {
                FSLogger.Debug(string.Format("sender : {0}, UIDirection : {1}", tooltip.Name, SystemProperty.Instance.UIDirection));
                // Detaching and then reattaching recomputes the arrow side for the new direction.
                DettachTooltip(tooltip);
                AttachedTooltip();
            }
        }

        public void UpdateIcon(string imageUrl)
        {
            IconResourceURL = imageUrl;
        }

        public void PlayTTS()
        {
            // Speaks the tooltip label, a space, then the COM_TV_SID_BUTTON string; tooltip must
            // not be null here.
            TTSController.PlayTTS(tooltip.Label + " " + Resources.COM_TV_SID_BUTTON);
        }

        public virtual void UpdateText()
        {
            Update();
        }

        public virtual void SetFocusButton()
        {
            PlayTTS();
        }

        public delegate void ExcuteFuntion();
    }
}
