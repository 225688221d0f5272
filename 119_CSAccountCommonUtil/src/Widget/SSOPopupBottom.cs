/*
 * Extends PopupBottom with helpers shared by the account popups. It provides size setters that
 * convert a WidgetSize into a UnitSize, lookup and enabling of buttons by PopupButtonType, and
 * focus helpers. Its text-to-speech readers cut off whatever is being spoken.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Animation;
using static Tizen.TV.FLUX.Component.PopupBase;
using static Tizen.TV.FLUX.Component.PopupToastBase;
using MyAccountTextResources.MyAccountTextResources;

namespace CSAccount.Common_Util.Widget
{
    public class SSOPopupBottom : PopupBottom
    {
        public WidgetSize WidgetSize
        {
            set
            {
                UnitSize = new Tizen.TV.FLUX.UnitSize(value.Width, value.Height);
            }
        }

        public WidgetSize MinWidgetSize
        {
            set
            {
                MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(value.Width, value.Height);
            }
        }

        public WidgetSize MaxWidgetSize
        {
            set
            {
                MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(value.Width, value.Height);
            }
        }

        public SSOPopupBottom(string pre) : base(pre)
        {
        }

        /// <summary>
        /// Pointing a view's UpFocusableView at the view itself keeps focus on it when Up is
        /// pressed.
        /// </summary>
        public void SetUpFocusableViewToSelf(View v)
        {
            if (v != null)
            {
                v.UpFocusableView = v;
            }
        }

        public void SetCurrentFocusView(View o)
        {
            FocusManager.Instance.SetCurrentFocusView(o);
        }

        /// <summary>
        /// state is assigned to Disabled, so true disables the button and false enables it. A
        /// missing button is ignored.
        /// </summary>
        public void SetStateOfButtonByName(PopupButtonType index, bool state)
        {
            if (GetButtonByName(index) != null)
            {
                GetButtonByName(index).Disabled = state;
            }
        }

        public ButtonBasicText GetButtonByName(PopupButtonType index)
        {
            // Element names are the enum member names, for example Button1.
            return GetElement($"{index}") as ButtonBasicText;
        }

        /// <summary>
        /// Reads the label, then btnStr, then the disabled text when isDisabled is true. For
        /// example, a disabled OK button reads "OK, ", then btnStr, then ", ", then the disabled
        /// text.
        /// </summary>
        public static void ButtonTtsReader(string btnText, bool isDisabled)
        {
            string btnStr = Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON;
            string disabledBttn = Resources.TV_SID_DISABLED;
            string readChar = string.Empty;

            readChar = readChar + btnText + ", ";
            if (isDisabled == true)
            {
                readChar = readChar + btnStr + ", " + disabledBttn;
            }
            else
            {
                readChar = readChar + btnStr;
            }
            SSOPopupBottom.TtsReader(readChar);
        }

        public static void TtsReader(string content)
        {
            SSOLogger.Info("TtsReader: " + content);
            // Stops the current speech before playing, so each call replaces the previous
            // announcement.
            TtsWrapper.GetInstance().Stop();
            TtsWrapper.GetInstance().Play(content, false, false);
        }
    }

}
