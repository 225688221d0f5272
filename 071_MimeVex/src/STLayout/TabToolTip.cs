using System;
using System.Collections.Generic;
using System.Linq;
using MimeVex.STComponent.CustomCard;
using MimeVex.STComponent.DynamicList.Card;
using MimeVex.STComponent.ViewModels.Items;
using ZenlaLix.Common;
using SmartThingsAppResources.TextResources;
using TextResources = SmartThingsAppResources.TextResources;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MimeVex.STLayout
{
    /// <summary>
    /// Shows a press-and-hold hint above focused cloud device cards. One hint is allowed per tab
    /// selection and five in all, and a hint lives until its timer fires or focus leaves the card.
    /// </summary>
    public class TabToolTip
    {
        /// <summary>
        /// Hints still allowed in the current tab selection. It is refilled from tabTooltipCount on
        /// selection and decremented on each shown hint.
        /// </summary>
        private int countToolTip;
        private bool isSelected;
        private Tooltip tooltip;
        private Timer timer;
        /// <summary>
        /// Lifetime budget across all selections. Once it reaches 0, selecting the tab no longer
        /// refills countToolTip, so no more hints appear.
        /// </summary>
        private int totalTabCountToolTip = 5;

        /// <summary>
        /// Ten seconds expressed in milliseconds for the Timer.
        /// </summary>
        private readonly uint tooltipTimeout = 10 * 1000;

        // Number of tooltips allowed each time the tab is selected
        private readonly int tabTooltipCount = 1;
        /// <summary>
        /// Card holding the current hint. A card equal to this one does not get a second hint on
        /// refocus until it is cleared.
        /// </summary>
        private ComponentBase selectedCard;

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                this.isSelected = value;

                // Reset tooltip count when tab is selected
                if (this.isSelected == true && this.totalTabCountToolTip > 0)
                {
                    countToolTip = tabTooltipCount;
                }
                else
                {
                    selectedCard = null;
                }
            }
        }

        /// <summary>
        /// The event handler for card create and remove events
        /// </summary>
        /// <param name="sender">The object sended event</param>
        /// <param name="e">The EventArgs that included in the event</param>
        public void OnToolTipCardEvent(object sender, CardEventArgs e)
        {
            // A null card is ignored for both create and remove.
            ComponentBase cardComponentBase = e.Card;
            if (cardComponentBase != null)
            {
                // Binding events on rootLayout (component)
                if (e.EventType == CardEventTypes.Create)
                {
                    cardComponentBase.FocusGained += this.OnDeviceCardFocusGained;
                    cardComponentBase.FocusLost += this.OnDeviceCardFocusLost;
                }

                // Un-binding events on rootLayout (component)
                else if (e.EventType == CardEventTypes.Remove)
                {
                    // Removal must detach both handlers so removed cards stop reaching this
                    // object.
                    cardComponentBase.FocusGained -= this.OnDeviceCardFocusGained;
                    cardComponentBase.FocusLost -= this.OnDeviceCardFocusLost;
                }
            }
        }

        /// <summary>
        /// The event handler to Gained focus to Tooltip
        /// </summary>
        /// <param name="sender">The object sended event</param>
        /// <param name="e">The EventArgs that included in the event</param>
        private void OnDeviceCardFocusGained(object sender, EventArgs e)
        {
            // These card kinds never show the hint, and focusing them also clears selectedCard.
            if (sender is STRecommendedCard || sender is STNoItemCard || sender is STRoutineCard)
            {
                Logger.Info(" No need to show tooltip.");
                this.selectedCard = null;
                return;
            }

            STRoundedCard card = sender as STRoundedCard;

            // Refocusing the card that already holds the hint does not add another tooltip.
            if (card != null && card != selectedCard)
            {
                // Check With the device is cloud
                if (sender is STDeviceCard deviceCard)
                {
                    // Device cards with a common view model and data that are not cloud view
                    // models are skipped. A device card without such data still gets the hint.
                    if (deviceCard.DataContext is CommonDeviceViewModel commonVM && commonVM.Data != null && !(commonVM is CloudDeviceCardViewModel))
                    {
                        Logger.Info("Focus card is D2D device. No need to show tooptip.");
                        return;
                    }
                }

                // Both limits must pass: the per-selection count and the card's own flag, which is
                // cleared after its first hint.
                if (this.countToolTip > 0 && card.IsShowToolTip)
                {
                    this.tooltip = new Tooltip("C_TooltipMultiLine_01", TextResources.Resources.TV_SID_ST_MIX_CCJUL_PRESS_HOLD_BTN_SHOW_OPTIONS?.Replace("{0}", TextResources.Resources.COM_SID_SELECT + "\n"));

                    // Set default position of tooltip to bottom.
                    this.SelectToolTip();

                    // If tooltip exceed from top of the screen
                    if (card.UnitPositionY - tooltip.UnitSizeHeight <= 0)
                    {
                        // If tooltip is out of right side of the Window
                        if (card.UnitPositionX + card.UnitSizeWidth + tooltip.UnitSizeWidth >= TVWindow.GetWindowUnitSize(Window.Instance).Width)
                        {
                            this.SelectToolTip(Tooltip.ArrowImagePosition.Right);
                        }
                        else
                        {
                            this.SelectToolTip(Tooltip.ArrowImagePosition.Left);
                        }
                    }

                    card.Add(tooltip);
                    this.selectedCard = card;
                    // Any earlier timer is disposed first, so only one hide timer runs.
                    this.StartHideTimer(this.tooltipTimeout);

                    this.countToolTip--;
                    this.totalTabCountToolTip--;

                    // Don't show tooltip each time focusgained
                    card.IsShowToolTip = false;
                }
            }
        }

        /// <summary>
        /// The arrow points at the card, so the tooltip sits on the opposite side. Pivot and origin
        /// are paired so that 1 or -1 unit nudges it away from the card's edge.
        /// </summary>
        private void SelectToolTip(Tooltip.ArrowImagePosition arrowPosition = Tooltip.ArrowImagePosition.Bottom)
        {
            if (this.tooltip != null)
            {
                this.tooltip.ArrowPosition = arrowPosition;

                switch (arrowPosition)
                {
                    case Tooltip.ArrowImagePosition.Bottom:
                        {
                            this.tooltip.ParentOrigin = ParentOrigin.TopCenter;
                            this.tooltip.PivotPoint = PivotPoint.BottomCenter;
                            this.tooltip.PositionUsesPivotPoint = true;
                            this.tooltip.UnitPositionX = 0;
                            this.tooltip.UnitPositionY = -1;
                            break;
                        }

                    case Tooltip.ArrowImagePosition.Left:
                        {
                            this.tooltip.ParentOrigin = ParentOrigin.CenterRight;
                            this.tooltip.PivotPoint = PivotPoint.CenterLeft;
                            this.tooltip.PositionUsesPivotPoint = true;
                            this.tooltip.UnitPositionX = 1;
                            this.tooltip.UnitPositionY = 0;
                            break;
                        }

                    case Tooltip.ArrowImagePosition.Right:
                        {
                            this.tooltip.ParentOrigin = ParentOrigin.CenterLeft;
                            this.tooltip.PivotPoint = PivotPoint.CenterRight;
                            this.tooltip.PositionUsesPivotPoint = true;
                            this.tooltip.UnitPositionX = -1;
                            this.tooltip.UnitPositionY = 0;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// The event handler to Lost focus to Tooltip
        /// </summary>
        /// <param name="sender">The object sended event</param>
        /// <param name="e">The EventArgs that included in the event</param>
        private void OnDeviceCardFocusLost(object sender, EventArgs e)
        {
            // When focus moves to a tab, selectedCard is cleared so returning to the same card can
            // show a hint again.
            if (FocusManager.Instance.GetCurrentFocusView() is Tab)
            {
                this.selectedCard = null;
            }

            ComponentBase cardComponentBase = sender as ComponentBase;
            // Removing the tooltip from the sender assumes the sender is the card it was added to.
            if (cardComponentBase != null && tooltip != null)
            {
                cardComponentBase.Remove(tooltip);
                tooltip.Dispose();
                tooltip = null;
                this.DisposeTimer();
            }
        }

        /// <summary>
        /// Start timer to hide tooltip
        /// </summary>
        /// <param name="millisecond">Millisecond count to start Timer</param>
        private void StartHideTimer(uint millisecond = 2000)
        {
            // Restarting never leaves an earlier timer ticking with its handler attached.
            this.DisposeTimer();

            this.timer = new Timer(millisecond);
            this.timer.Tick += this.TimerTick;
            this.timer.Start();
        }

        /// <summary> Dispose the timer </summary>
        private void DisposeTimer()
        {
            if (this.timer != null)
            {
                this.timer.Stop();
                this.timer.Tick -= this.TimerTick;
                this.timer.Dispose();
                this.timer = null;
            }
        }

        /// <summary> Timer handler </summary>
        /// <param name="source">The timer that ticked</param>
        /// <param name="e">e would be EventArgs</param>
        /// <returns>true is reset event</returns>
        private bool TimerTick(object source, EventArgs e)
        {
            Logger.Start();

            // Teardown happens here rather than through DisposeTimer, and returning false also
            // stops further ticks.
            this.timer.Stop();
            this.timer.Tick -= this.TimerTick;
            this.timer.Dispose();
            this.timer = null;

            // Focus loss may have already removed and nulled the tooltip, so both fields are
            // checked.
            if (this.selectedCard != null && this.tooltip != null)
            {
                this.selectedCard.Remove(this.tooltip);
                this.tooltip.Dispose();
                this.tooltip = null;
            }
            return false;
        }
    }
}
