/*
 * Handles a voice request to move the PIP window to one of four corners. The left/right and
 * top/bottom parameters are read separately, and a missing one is taken from the current layout's
 * PIP corner, so only one axis needs to be named. The pair is mapped to a layout change action and
 * passed to the state-change facade. The reply is failure, a SAME_POSITION code when the window is
 * already there, or success.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.Bixby;
using Tizen.TV.Service.CoBA.Common;
using MSView.Common;
using MSView.Controls.Layout;
using MSView.Controls.MVLayout;
using MSView.Controls.StateChange;
using MSView.Models.MVLayout;
using MSView.Models.Layout;
using MSView.Controls.VirtualScreen;
using MSView.Controls.ContextualMenu;

namespace MSView.Controls.Bixby
{
    class BixbyPIPScreenPositionCommand : BixbyCommandBase
    {
        /// <summary>
        /// Derives the horizontal half from the current PIP corner: TopLeft and BottomLeft give
        /// left, and every other value gives right.
        /// </summary>
        private string GetCurrentLRPosition()
        {
            PIPPositionType pipPos = MVLayoutFactory.LayoutDataManager.CurrentLayout.PIPPosition;
            if ((pipPos == PIPPositionType.BottomLeft) || (pipPos == PIPPositionType.TopLeft))
                return BIXBY_VALUE_LEFT;
            return BIXBY_VALUE_RIGHT;
        }

        /// <summary>
        /// Derives the vertical half from the current PIP corner: TopLeft and TopRight give top,
        /// and anything else gives bottom.
        /// </summary>
        private string GetCurrentTBPosition()
        {
            PIPPositionType pipPos = MVLayoutFactory.LayoutDataManager.CurrentLayout.PIPPosition;
            if ((pipPos == PIPPositionType.TopLeft) || (pipPos == PIPPositionType.TopRight))
                return BIXBY_VALUE_TOP;
            return BIXBY_VALUE_BOTTOM;
        }

        /// <summary>
        /// Combines the two halves into a corner action, e.g. right plus bottom gives BottomRight.
        /// Any value that matches neither constant of its axis gives Invalid.
        /// </summary>
        private LayoutChangeAction GetNextPosition(string screenLRPosition, string screenTBPosition)
        {

            if (screenLRPosition == BIXBY_VALUE_LEFT)
            {
                if (screenTBPosition == BIXBY_VALUE_TOP)
                {
                    return LayoutChangeAction.TopLeft;
                }
                else if (screenTBPosition == BIXBY_VALUE_BOTTOM)
                {
                    return LayoutChangeAction.BottomLeft;
                }
            }
            else if (screenLRPosition == BIXBY_VALUE_RIGHT)
            {
                if (screenTBPosition == BIXBY_VALUE_TOP)
                {
                    return LayoutChangeAction.TopRight;
                }
                else if (screenTBPosition == BIXBY_VALUE_BOTTOM)
                {
                    return LayoutChangeAction.BottomRight;
                }
            }
            return LayoutChangeAction.Invalid;

        }

        public override string Execute(ActionRequestEventArgs e)
        {
            string screenLRPosition = string.Empty;
            string screenTBPosition = string.Empty;

            e.Parameters?.TryGetItem(BIXBY_PARAM_PIPSCREENPOSITIONLEFTRIGHT, out screenLRPosition);
            e.Parameters?.TryGetItem(BIXBY_PARAM_PIPSCREENPOSITIONTOPBOTTOM, out screenTBPosition);

            FSLogger.Error("BixbyPIPScreenPositionCommand screenLRPosition: " + screenLRPosition +
                ",  screenTBPosition: " + screenTBPosition);

            // A null value falls back to that half of the current corner. For example, naming only
            // top while the window sits at BottomRight keeps right and yields TopRight.
            if (screenLRPosition == null)
            {
                screenLRPosition = GetCurrentLRPosition();
            }
            if (screenTBPosition == null)
            {
                screenTBPosition = GetCurrentTBPosition();
            }

            LayoutChangeAction changeAction = GetNextPosition(screenLRPosition, screenTBPosition);
            // Starts as Fail, so an Invalid action skips the facade and ends in the failure reply.
            ChangeLayoutResult changeResult = ChangeLayoutResult.Fail;
            if (changeAction != LayoutChangeAction.Invalid)
            {
                changeResult = Singleton<StateChangeFacade>.GetInstance().ChangePIPPosition(changeAction);
            }
            // Only Fail and SameLayout get their own replies; every other result, not only
            // Success, falls through to success JSON.
            switch (changeResult)
            {
                case ChangeLayoutResult.Fail:
                {
                    return MakeFailureJson();
                }
                case ChangeLayoutResult.SameLayout:
                {
                    JObject result = new JObject();
                    result.Add("result_code", "SAME_POSITION");
                    return result.ToString();
                }

            }
            return MakeSuccessJson();
        }
    }
}
