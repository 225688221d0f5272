/*
 * Mirrors NUI views horizontally for right-to-left layouts. ReversableView wraps one view, and
 * while auto-reverse is on and the system direction is RTL, its setters negate X positions and
 * turn ParentOrigin and PivotPoint X into 1 - x. Turning auto-reverse on registers the wrapper
 * with the shared ReverseController. That controller remembers the last direction it saw, and when
 * its Update runs after a change it calls Update on every registered wrapper, which flips the
 * view's current geometry again. Null views are logged through Logger.Exception rather than
 * thrown, and members then fall back to defaults.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Common
{
    public class ReverseController
    {
        /// <summary>
        /// Created lazily on the first read of Instance.
        /// </summary>
        private static ReverseController instance;
        public static ReverseController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ReverseController();
                }
                return instance;
            }
        }

        /// <summary>
        /// Direction seen at construction or at the last Update, compared with the current system
        /// direction to detect a change.
        /// </summary>
        private UIDirection direction = SystemProperty.Instance.UIDirection;
        /// <summary>
        /// Entries come only from EnableAutoReverse switching on, and leave when it switches off or
        /// the wrapper is disposed.
        /// </summary>
        private readonly List<IReversable> viewList = new List<IReversable>();

        private ReverseController()
        {

        }

        /// <summary>
        /// A null view is logged and ignored instead of being added.
        /// </summary>
        public void Add(IReversable view)
        {
            if (view == null)
            {
                Logger.Exception(new Exception("Param view can not be empty!"));
                return;
            }
            viewList.Add(view);
        }

        public void Remove(IReversable view)
        {
            if (view == null)
            {
                Logger.Exception(new Exception("Param view can not be empty!"));
                return;
            }
            // Removing a wrapper that is not in the list does nothing.
            viewList.Remove(view);
        }

        /// <summary>
        /// Flips registered views only when the direction differs from the stored one. For example,
        /// going from LTR to RTL turns a view at PositionX 100 into -100, and a second call with no
        /// further change leaves it alone.
        /// </summary>
        public void Update()
        {
            if (direction != SystemProperty.Instance.UIDirection)
            {
                Logger.Debug($"Direction change from {direction} to {SystemProperty.Instance.UIDirection}, then update all {viewList.Count} reversable views.");
                foreach (IReversable view in viewList)
                {
                    view.Update();
                }
            }
            // Stored after the loop so the next call flips only on a fresh change.
            direction = SystemProperty.Instance.UIDirection;
        }
    }

    /// <summary>
    /// Wraps one view so layout values written through it are mirrored while auto-reverse is on and
    /// the UI is RTL.
    /// </summary>
    public class ReversableView<V> : IReversable where V : View
    {
        private bool autoReverse = false;
        private V value = null;

        /// <summary>
        /// A null view is only logged, so Value stays null and later members log and return
        /// defaults.
        /// </summary>
        public ReversableView(V view)
        {
            if (view == null)
            {
                Logger.Exception(new Exception("Param view can not be empty!"));
                return;
            }
            Value = view;
        }

        public V Value
        {
            get => value;
            private set => this.value = value;
        }

        /// <summary>
        /// Reading still returns the flag when Value is null, after logging.
        /// </summary>
        public bool EnableAutoReverse
        {
            get
            {
                if (Value == null)
                {
                    Logger.Exception(new Exception("Param Value can not be empty!"));
                }
                return autoReverse;
            }
            set
            {
                if (Value == null)
                {
                    Logger.Exception(new Exception("Param Value can not be empty!"));
                }
                else
                {
                    // Registers or deregisters only on a real transition, so the controller never
                    // holds the same wrapper twice through this property.
                    if (value && autoReverse == false)
                    {
                        ReverseController.Instance.Add(this);
                    }
                    else if (!value && autoReverse == true)
                    {
                        ReverseController.Instance.Remove(this);
                    }
                    // Enabling forces pivot-based positioning, and a TopLeft pivot gives the later
                    // 1 - x flip an X of 0 to turn into the right edge.
                    if (value && Value.PositionUsesPivotPoint == false)
                    {
                        Value.PositionUsesPivotPoint = true;
                        Value.PivotPoint = Tizen.NUI.PivotPoint.TopLeft;
                    }
                    // Mirrors the current geometry at once, but only when the flag actually
                    // changes under RTL, so turning it off in RTL flips back. Example: origin X 0,
                    // pivot X 0 and PositionX 20 become origin 1, pivot 1 and PositionX -20,
                    // placing the view 20 in from the parent's right edge.
                    if (value != autoReverse && SystemProperty.Instance.UIDirection == UIDirection.RTL)
                    {
                        Value.ParentOrigin = new Position(1 - Value.ParentOrigin.X, Value.ParentOrigin.Y, Value.ParentOrigin.Z);
                        Value.PivotPoint = new Position(1 - Value.PivotPoint.X, Value.PivotPoint.Y, Value.PivotPoint.Z);
                        Value.PositionX = -Value.PositionX;
                    }
                }
                // The flag is stored even when Value is null.
                autoReverse = value;
            }
        }

        /// <summary>
        /// Gives the X a caller should use when setting Value directly. With auto-reverse on under
        /// RTL, 30 becomes -30; otherwise the input comes back unchanged.
        /// </summary>
        public float GetPositionXWithDirection(float positionX)
        {
            if (Value == null)
            {
                Logger.Exception(new Exception("Param Value can not be empty!"));
            }
            if (autoReverse && SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                return -positionX;
            }
            return positionX;
        }

        public bool PositionUsesPivotPoint
        {
            get
            {
                if (Value == null)
                {
                    Logger.Exception(new Exception("Param Value can not be empty!"));
                    return true;
                }
                return Value.PositionUsesPivotPoint;
            }
            set
            {
                if (Value == null)
                {
                    Logger.Exception(new Exception("Param Value can not be empty!"));
                    return;
                }
                Value.PositionUsesPivotPoint = value;
            }
        }

        /// <summary>
        /// The getter returns the view's raw value, so under RTL with auto-reverse, setting 50 and
        /// then reading gives -50.
        /// </summary>
        public float PositionX
        {
            get
            {
                if (Value == null)
                {
                    Logger.Exception(new Exception("Param Value can not be empty!"));
                    return 0;
                }
                return Value.PositionX;
            }
            set
            {
                if (Value == null)
                {
                    Logger.Exception(new Exception("Param Value can not be empty!"));
                    return;
                }
                if (autoReverse && SystemProperty.Instance.UIDirection == UIDirection.RTL)
                {
                    Value.PositionX = -value;
                }
                else
                {
                    Value.PositionX = value;
                }
            }
        }

        /// <summary>
        /// Only X is negated; for example, (40, 10) is stored as (-40, 10).
        /// </summary>
        public Position2D Position2D
        {
            get
            {
                if (Value == null)
                {
                    Logger.Exception(new Exception("Param Value can not be empty!"));
                    return new Position2D();
                }
                return Value.Position2D;
            }
            set
            {
                if (Value == null)
                {
                    Logger.Exception(new Exception("Param Value can not be empty!"));
                    return;
                }
                if (autoReverse && SystemProperty.Instance.UIDirection == UIDirection.RTL)
                {
                    Value.Position2D = new Position2D(-value.X, value.Y);
                }
                else
                {
                    Value.Position2D = value;
                }
            }
        }

        /// <summary>
        /// Only X is negated; Y and Z pass through unchanged.
        /// </summary>
        public Position Position
        {
            get
            {
                if (Value == null)
                {
                    Logger.Exception(new Exception("Param Value can not be empty!"));
                    return new Position();
                }
                return Value.Position;
            }
            set
            {
                if (Value == null)
                {
                    Logger.Exception(new Exception("Param Value can not be empty!"));
                    return;
                }
                if (autoReverse && SystemProperty.Instance.UIDirection == UIDirection.RTL)
                {
                    Value.Position = new Position(-value.X, value.Y, value.Z);
                }
                else
                {
                    Value.Position = value;
                }
            }
        }

        /// <summary>
        /// Origins are fractions of the parent, so X is mirrored as 1 - x: 0.25 becomes 0.75, and
        /// 0.5 stays centred.
        /// </summary>
        public Position ParentOrigin
        {
            get
            {
                if (Value == null)
                {
                    Logger.Exception(new Exception("Param Value can not be empty!"));
                    return new Position();
                }
                return Value.ParentOrigin;
            }
            set
            {
                if (Value == null)
                {
                    Logger.Exception(new Exception("Param Value can not be empty!"));
                    return;
                }
                if (autoReverse && SystemProperty.Instance.UIDirection == UIDirection.RTL)
                {
                    Value.ParentOrigin = new Position(1 - value.X, value.Y, value.Z);
                }
                else
                {
                    Value.ParentOrigin = value;
                }
            }
        }

        /// <summary>
        /// Mirrored the same way as ParentOrigin, so a pivot X of 0 (left edge) becomes 1 (right
        /// edge).
        /// </summary>
        public Position PivotPoint
        {
            get
            {
                if (Value == null)
                {
                    Logger.Exception(new Exception("Param Value can not be empty!"));
                    return new Position();
                }
                return Value.PivotPoint;
            }
            set
            {
                if (Value == null)
                {
                    Logger.Exception(new Exception("Param Value can not be empty!"));
                    return;
                }
                if (autoReverse && SystemProperty.Instance.UIDirection == UIDirection.RTL)
                {
                    Value.PivotPoint = new Position(1 - value.X, value.Y, value.Z);
                }
                else
                {
                    Value.PivotPoint = value;
                }
            }
        }

        /// <summary>
        /// Checks the field directly and deregisters before hiding, unparenting and disposing the
        /// view. Clearing the field makes a second Dispose do nothing.
        /// </summary>
        public void Dispose()
        {
            if (value != null)
            {
                if (autoReverse)
                {
                    ReverseController.Instance.Remove(this);
                }
                Value.Hide();
                Value.Unparent();
                Value.Dispose();
                value = null;
            }
        }

        /// <summary>
        /// Called by ReverseController on a direction change and applies the same flip as enabling,
        /// without checking direction. Because the flip undoes itself, each change toggles the view
        /// between its LTR and RTL layouts.
        /// </summary>
        public void Update()
        {
            if (Value == null)
            {
                Logger.Exception(new Exception("Param Value can not be empty!"));
                return;
            }
            Value.PositionX = -Value.PositionX;
            Value.ParentOrigin = new Position(1 - Value.ParentOrigin.X, Value.ParentOrigin.Y, Value.ParentOrigin.Z);
            Value.PivotPoint = new Position(1 - Value.PivotPoint.X, Value.PivotPoint.Y, Value.PivotPoint.Z);
        }
    }
}
