/*
 * Event data carrying one flag, IsIMEShow, that tells whether the input panel is shown or hidden.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace CSAccount.Common_Util.Widget
{
    public class InputPanelShowStateArgs : EventArgs
    {
        public bool IsIMEShow
        {
            get;
            set;
        }
        public InputPanelShowStateArgs(bool isShow)
        {
            IsIMEShow = isShow;
        }
    }
}
