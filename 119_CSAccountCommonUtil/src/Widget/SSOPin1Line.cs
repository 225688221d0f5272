/*
 * Wraps a Pin1Line PIN entry row so account screens can size it with SSOResizePolicy values and
 * react to it through plain callbacks. The constructor casts both policies straight to
 * ResizePolicyTypes and hooks the base events. Each pin input is re-raised as SSOPinInputEvent
 * with this instance as sender, focus gain calls FocusAction, and a return key or click calls
 * ClickAction.
 */
using System;
using CSAccount.Common_Util;
using Tizen.Multimedia;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.NUI;

namespace CSAccount.Common_Util.Widget
{
	public class SSOPin1Line : Pin1Line, IWidget
	{
		public ActionHandler.ClickHandler ClickAction
		{
			get;
			set;
		}
		public ActionHandler.FocusHandler FocusAction
		{
			get;
			set;
		}
        public event EventHandler<int> SSOPinInputEvent;
		public SSOPin1Line(SSOResizePolicy width, SSOResizePolicy height, string Message,bool focusable = true,uint pinBoxCount = 4u) : base(pinBoxCount)
		{
			base.LayoutParam.WidthResizePolicy = (ResizePolicyTypes)width;
			base.LayoutParam.HeightResizePolicy = (ResizePolicyTypes)height;
			base.MessageText = Message;
			base.Focusable = focusable;
			base.PinInputEvent += SetPinInputEvent;
            base.FocusGained += OnFocusGained;

        }

		private void SetPinInputEvent(object sender, int index)
		{
			SSOLogger.Start();
			SSOPinInputEvent?.Invoke(this, index);
        }
        private void OnFocusGained(object sender, EventArgs e)
        {
            SSOLogger.Start();
            if (sender is SSOPin1Line)
            {
                FocusAction?.Invoke( this);
            }
        }

        /// <summary>
        /// Counts the entries that are not -1. For example, {3, -1, 7, -1} gives 2. Any other
        /// negative value still counts.
        /// </summary>
        public int GetVaildNumber(int[] res)
		{
			int ct = 0;
			foreach (int tmp in res)
			{
				if (tmp != -1)
				{
					ct++;
				}
			}
			return ct;
		}

		public int[] GetPinsList()
		{
			return base.GetInputtedPins();
		}

		public bool ActionByReturnKeyOrMouseClick()
		{
			SSOLogger.Start();
			ClickAction?.Invoke(this);
			return true;
		}
	}
}
