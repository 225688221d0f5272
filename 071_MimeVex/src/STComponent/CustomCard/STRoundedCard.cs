/*
 * Adds Return-key and touch press detection on top of a rounded card, raising ReturnPress for a
 * short press and LongReturnPress for a press held past a 1000 threshold. Both input paths share
 * keyPressStart, where zero means no press is in progress. For keys, Return down records DateTime
 * ticks and starts a one-shot timer. If the timer fires first it raises the long press and clears
 * the start, so the later key up raises nothing. For touch, the handler records the touch time on
 * Started and decides on Up, but only when the pointer is released inside the card.
 */
using System;
using MimeVex.STComponent.DynamicList.Card;
using ZenlaLix.Common;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;


namespace MimeVex.STComponent.CustomCard
{
    /// <summary>
    /// This class enables rounded card have sending 'return' key event.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    internal class STRoundedCard : RoundedCard, IDynamicCardPressEventSendable
    {
        /// <summary>
        /// Used by both paths: it is the timer interval on the key path, the upper bound for a
        /// short key press, and the touch-time difference that counts as a long touch.
        /// </summary>
        private readonly uint longPressMiliseconds = 1000;

        /// <summary>
        /// Non-null only while a Return key is held and the long-press timeout has not yet fired or
        /// been cancelled.
        /// </summary>
        private Timer timerForPress;

        private EventHandler<IDynamicCardPressEventSendable.PressEventArgs> longReturnPress;

        private EventHandler<IDynamicCardPressEventSendable.PressEventArgs> returnPress;

        private bool isShowToolTip = true;
        /// <summary>
        /// Holds DateTime ticks on the key path or the touch time on the touch path; the zero
        /// checks below rely on 0 meaning "no press started".
        /// </summary>
        private long keyPressStart = 0;

        /// <summary>
        /// Explicit accessors keep the delegate in a private field so this class can invoke it
        /// directly in CheckLongReturnPress.
        /// </summary>
        public event EventHandler<IDynamicCardPressEventSendable.PressEventArgs> LongReturnPress
        {
            add
            {
                longReturnPress += value;
            }

            remove
            {
                longReturnPress -= value;
            }
        }

        public event EventHandler<IDynamicCardPressEventSendable.PressEventArgs> ReturnPress
        {
            add
            {
                returnPress += value;
            }

            remove
            {
                returnPress -= value;
            }
        }

        public bool IsShowToolTip
        {
            get
            {
                return this.isShowToolTip;
            }

            set
            {
                this.isShowToolTip = value;
            }
        }

        /// <summary>
        /// Handlers are attached here and detached in Dispose, so each card listens only to its own
        /// key and touch events.
        /// </summary>
        public STRoundedCard(string preset, int unitRadius = 2)
            : base(preset, unitRadius)
        {
            this.KeyEvent += STRoundedCardKeyEvent;
            this.TouchEvent += STRoundedCardTouchEvent;
        }

        protected override void Dispose(DisposeTypes type)
        {
            this.KeyEvent -= STRoundedCardKeyEvent;
            this.TouchEvent -= STRoundedCardTouchEvent;
            base.Dispose(type);
        }

        private bool CheckLocalHit(Vector2 click, UnitSize size)
        {
            return CheckLocalHit((int)click.X, (int)click.Y, size.Width, size.Height);
        }

        /// <summary>
        /// The click must be strictly inside the card, so a point on x = 0, y = 0 or on the far
        /// edges is a miss; the unit size is converted to pixels before comparing with the local
        /// pixel position.
        /// </summary>
        private bool CheckLocalHit(int clickX, int clickY, int width, int height)
        {
            if (clickX > 0 && clickY > 0 && clickX < DisplayMetrics.Instance.UnitToPixel(width)
                && clickY < DisplayMetrics.Instance.UnitToPixel(height))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true on Started and Up so those touch points are consumed; Motion and every
        /// other state fall through and return false.
        /// </summary>
        private bool STRoundedCardTouchEvent(object source, TouchEventArgs e)
        {
            Logger.Start();

            Logger.Info($"TypeName [{e.Touch.GetTypeName()}],  [{e.Touch.GetState(0)}]");
            var state = e.Touch.GetState(0);

            switch (state)
            {
                case PointStateType.Started:
                    // Marks the touch as started on this view, which the Up branch requires before
                    // it raises any press.
                    this.keyPressStart = e.Touch.GetTime();
                    return true;

                // This is not used yet.
                case PointStateType.Motion:
                    break;

                // If the pointer terminated in this view, then go to action.
                // Some other cases such as touch up on other view, happens when pointer is moved to the other component.
                case PointStateType.Up:
                    if (source is Component component)
                    {
                        // A release counts only if the touch also started here (keyPressStart > 0)
                        // and ended inside the card's bounds.
                        if (keyPressStart > 0 && CheckLocalHit(e.Touch.GetLocalPosition(0), component.UnitSize))
                        {
                            Logger.Info($"e.Touch.GetTime() = [{e.Touch.GetTime()}]");
                            // Example: start 5000 and release at 6200 give 1200 > 1000, a long
                            // press; release at 5400 gives 400, a short press.
                            if (e.Touch.GetTime() - this.keyPressStart > this.longPressMiliseconds)
                            {
                                CheckLongReturnPress();
                            }
                            else
                            {
                                CheckReturnPress();
                            }
                        }
                        else
                        {
                            Logger.Info("Mouse event was not started from this view or finished at outside");
                        }
                    }

                    // Reset on every Up, including misses, so a later Up without a new Started
                    // cannot raise an event.
                    this.keyPressStart = 0;
                    return true;

                case PointStateType.Interrupted:
                case PointStateType.Leave:
                case PointStateType.Stationary:
                default:
                    break;
            }

            return false;
        }

        private bool STRoundedCardKeyEvent(object source, KeyEventArgs e)
        {
            Logger.Info($"Key {e.Key.KeyPressedName}, {e.Key.State}");

            // While a routine card is dimmed, every key is consumed here and no press event is
            // raised.
            if (source is STRoutineCard card && card.IsDimmed)
            {
                Logger.Info("Loading bar is running...");
                return true;
            }

            if (e.Key.KeyPressedName == "Return")
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    // Key repeat sends further Down events while the key is held; only the first
                    // one records the start and starts the timer.
                    if (this.keyPressStart == 0)
                    {
                        this.keyPressStart = this.GetTick();
                        this.StartTimerForPress();
                    }

                    return true;
                }
                else if (e.Key.State == Key.StateType.Up)
                {
                    // pressedTime stays 0 when the timer has already fired and cleared
                    // keyPressStart, which blocks the short-press branch below.
                    uint pressedTime = 0;
                    if (this.keyPressStart != 0)
                    {
                        // DateTime ticks are 100 ns units, so dividing by 10000 gives
                        // milliseconds: 3,000,000 ticks for a 300 ms press give 300, which raises
                        // ReturnPress.
                        pressedTime = (uint)(this.GetTick() - this.keyPressStart) / 10000;
                        Logger.Info("E " + pressedTime + "msec");
                        this.keyPressStart = 0;
                        this.StopTimerForPress();
                    }

                    if (0 < pressedTime && pressedTime < this.longPressMiliseconds)
                    {
                        this.StopTimerForPress();
                        this.CheckReturnPress();
                    }

                    return true;
                }
            }

            return false;
        }

        private long GetTick()
        {
            return DateTime.Now.Ticks;
        }

        /// <summary>
        /// Does nothing if a timer already exists, so only one long-press timeout runs at a time.
        /// </summary>
        private void StartTimerForPress()
        {
            if (this.timerForPress != null)
            {
                return;
            }

            var milliseconds = this.longPressMiliseconds;
            this.timerForPress = new Timer(milliseconds);
            this.timerForPress.Tick += this.OnTimerForPress;
            this.timerForPress.Start();
        }

        /// <summary>
        /// Detaches, disposes and nulls the timer so StartTimerForPress can create a fresh one on
        /// the next press.
        /// </summary>
        private void StopTimerForPress()
        {
            if (this.timerForPress == null)
            {
                return;
            }

            Logger.Info("StopTimerForPress()");
            this.timerForPress.Stop();
            this.timerForPress.Tick -= this.OnTimerForPress;
            this.timerForPress.Dispose();
            this.timerForPress = null;
        }

        /// <summary>
        /// Fires once the key has been held for the full threshold; clearing keyPressStart makes
        /// the coming key up skip ReturnPress, and returning false tells the timer not to tick
        /// again.
        /// </summary>
        private bool OnTimerForPress(object source, Timer.TickEventArgs e)
        {
            this.CheckLongReturnPress();
            this.keyPressStart = 0;
            this.StopTimerForPress();
            return false;
        }

        private void CheckLongReturnPress()
        {
            this.longReturnPress?.Invoke(this, new IDynamicCardPressEventSendable.PressEventArgs());
        }

        private void CheckReturnPress()
        {
            this.returnPress?.Invoke(this, new IDynamicCardPressEventSendable.PressEventArgs());
        }

        /// <summary>
        /// Raises the card and then each ancestor that is a Layout, stopping at the first parent
        /// that is not, so the card is drawn above its siblings at every nested level.
        /// </summary>
        public void RaiseComponentLayoutToTop()
        {
            this.RaiseToTop();
            var parent = this.GetParent();

            while (parent is Layout parentLayout)
            {
                parentLayout.RaiseToTop();
                parent = parentLayout.GetParent();
            }
        }
    }
}
