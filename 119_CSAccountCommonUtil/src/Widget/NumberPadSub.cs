/*
 * Closes the on-screen keypad of an SSOInputFieldS when the primary button is pressed outside that
 * field. RegisterInterceptTouchEvent stores the field in static state and subscribes
 * OnWindowInterceptTouchEvent to its window's touch intercept. UnregisterInterceptTouchEvent
 * detaches the handler again. The handler tests each press with IsTouchedInside and calls
 * DestroyImeView on a miss.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace CSAccount.Common_Util.Widget
{
    public class NumberPadSub
    {
        /// <summary>
        /// Static, so only one field is tracked at a time; registering another field replaces it.
        /// </summary>
        private static Tizen.NUI.BaseComponents.View parentView = null;
        private static Tizen.NUI.Window currentWindow = null;
        public static void RegisterInterceptTouchEvent(View vParent)
        {
            if (null == vParent)
            {
                SSOLogger.Info("input vParent is null");
                return;
            }
            parentView = vParent;
            // Detaching from the previous window first keeps the handler from being subscribed
            // twice.
            if (currentWindow != null)
            {
                currentWindow.InterceptTouchEvent -= OnWindowInterceptTouchEvent;
            }
            currentWindow = Window.Get(parentView);
            if (currentWindow != null)
            {
                currentWindow.InterceptTouchEvent += OnWindowInterceptTouchEvent;
            }
        }

        /// <summary>
        /// parentView is left set, but with the handler detached nothing acts on it.
        /// </summary>
        public static void UnregisterInterceptTouchEvent()
        {
            if (currentWindow != null)
            {
                currentWindow.InterceptTouchEvent -= OnWindowInterceptTouchEvent;
                currentWindow = null;
            }
        }

        /// <summary>
        /// Every path returns false, so the touch is never consumed and still reaches its normal
        /// target; the handler only observes it.
        /// </summary>
        public static bool OnWindowInterceptTouchEvent(object source, Window.TouchEventArgs e)
        {
            SSOLogger.Start();
            if ((e is null))
            {
				return false;
            }
            if (parentView is null)
            {
                SSOLogger.Info("Static parentView is null");
				return false;
            }

            SSOLogger.Info(string.Format("GetMouseButton: {0}, GetState: {1}", e.Touch?.GetMouseButton(0), e.Touch?.GetState(0)));
            // Only a primary-button press-down counts. Moves, releases and other buttons are
            // ignored.
            if (e.Touch?.GetMouseButton(0) != MouseButton.Primary || e.Touch?.GetState(0) != PointStateType.Down)
            {
                SSOLogger.Info("Not Primary & Down");
                return false;
            }
            // A registered view that is not an SSOInputFieldS is tracked but never closed.
            SSOInputFieldS parentEntry = parentView as SSOInputFieldS;
            if (!(parentEntry is null))
            {
                Vector2 posVect = e.Touch?.GetScreenPosition(0);

                if ((!(posVect is null)) && IsTouchedInside(posVect, parentEntry))
                {
                    SSOLogger.Info("touch on " + parentEntry.Name);

                    return false;
                }
                if (!(parentEntry is null))
                {
                    parentEntry.DestroyImeView();
                }
            }
            SSOLogger.End();
            return false;
        }

        /// <summary>
        /// The hit box is the entry's screen rectangle widened 10 pixels to the left only: x starts
        /// 10 earlier and the width grows by the same 10, so the right edge stays put. Edges count
        /// as outside. For an entry at x 100 that is 200 pixels wide, x from 91 to 299 is inside.
        /// </summary>
        public static bool IsTouchedInside(Vector2 touch, SSOInputFieldS parentEntry)
        {
            SSOLogger.Start();
            bool isInside = false;
            int touch_x = (int)Math.Round(touch.X);
            int touch_y = (int)Math.Round(touch.Y);
            Vector2 pos = parentEntry.ScreenPosition;
            int entry_pos_x = (int)Math.Round(pos.X) - 10;
            int entry_pos_y = (int)Math.Round(pos.Y);
            int entry_width = parentEntry.UnitSize.Width * Common_Data.PIXPERUNIT + 10;
            int entry_height = parentEntry.UnitSize.Height * Common_Data.PIXPERUNIT;
            SSOLogger.Info(string.Format("touch: {0}, {1}", touch_x, touch_y));
            SSOLogger.Info(string.Format("entry: {0}, {1}, {2}, {3}", entry_pos_x, entry_pos_y, entry_width, entry_height));
            if (touch_x > entry_pos_x && touch_y > entry_pos_y &&
                touch_x < entry_pos_x + entry_width && touch_y < entry_pos_y + entry_height)
            {
                isInside = true;
            }
            SSOLogger.End("isInside: " + isInside);
            return isInside;
        }
    }
}
