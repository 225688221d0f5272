/*
 * Wraps NUI's FocusManager for FluxView screens: it moves or clears focus and records directional
 * neighbours in each view's Left, Right, Up and DownFocusableView so navigation follows explicit
 * rules. The constructor hooks FocusManager's PreFocusChange, FocusChanged and FocusGroupChanged
 * with handlers that do nothing, and the pre-focus handler returns null. The private OnRaise
 * methods and OnPreFocusChange forward FocusManager arguments to this class's own events and keep
 * curFocusedView in step with the latest target. GetInstance hands out a shared instance, though
 * the constructor is public and each instance registers its own handlers.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;


namespace Tizen.TV.Service.Flux.SAF
{
    public class SAFFocusMgr
    {
        /// <summary> The singleton of SAFFocusMgr.</summary>
        static readonly SAFFocusMgr Instance = new SAFFocusMgr();
        /// <summary>
        /// The OnRaise methods pass the sender and FocusManager arguments to subscribers unchanged.
        /// When there are no subscribers, the call is logged and skipped.
        /// </summary>
        public event SAFEventHandler<FocusManager.FocusChangedEventArgs> FocusChanged;
        public event SAFEventHandler<FocusManager.FocusedViewActivatedEventArgs> FocusedKeyPressed;
        public event SAFEventHandler<FocusManager.FocusGroupChangedEventArgs> FocusGroupChanged;
        public event SAFEventHandler<FocusManager.PreFocusChangeEventArgs> PreFocusChanged;
        /// <summary>
        /// Holds the last view this instance moved focus to or was told about. GetFocus doesn't
        /// read it and queries FocusManager instead.
        /// </summary>
        private Tizen.TV.FLUX.FluxView curFocusedView = null;
        /// <summary>
        /// Being static, it is shared by every instance, and it is read and written only through
        /// DeactiveFocusedView.
        /// </summary>
        static Tizen.TV.FLUX.FluxView deactiveFocus = null;
        /// <summary>
        /// Contructor
        /// </summary>
        public SAFFocusMgr()
        {
            // Because subscription happens here, the static Instance registers when the type is
            // initialized, and every extra instance created with new registers again.
            FocusManager.Instance.PreFocusChange += Instance_PreFocusChange;
            FocusManager.Instance.FocusChanged += Instance_FocusChanged;
            FocusManager.Instance.FocusGroupChanged += Instance_FocusGroupChanged;
        }

        /// <summary>
        /// Get the singleton of SAFFocusMgr.
        /// </summary>
        /// <returns> The singleton of SAFFocusMgr</returns>
        public static SAFFocusMgr GetInstance()
        {
            return Instance;
        }

        public FluxView DeactiveFocusedView
        {
            get { return deactiveFocus; }
            set { deactiveFocus = value; }
        }

        private void OnRaiseFocusGroupChanged(object sender, FocusManager.FocusGroupChangedEventArgs e)
        {
            if (FocusGroupChanged != null)
            {
                FocusGroupChanged(sender, e);
            }
            else
            {
                SAFLogger.Log("this.FocusGroupChanged is null, Do nothing ");
            }
        }

        private void OnRaiseFocusedViewKeyPressed(object sender, FocusManager.FocusedViewActivatedEventArgs e)
        {
            if (FocusedKeyPressed != null)
            {
                FocusedKeyPressed(sender, e);
            }
            else
            {
                SAFLogger.Log("this.FocusedKeyPressed is null, Do nothing ");
            }
        }

        private void OnRaiseFocusChanged(object sender, FocusManager.FocusChangedEventArgs e)
        {
            SAFLogger.Log("CurrentView:" + e?.CurrentView?.Name + " NextView:" + e?.NextView?.Name);
            if (e == null)
            {
                return;
            }

            //for  test log
            if (e.CurrentView != null && !string.IsNullOrEmpty(e.CurrentView.Name))
            {
                SAFLogger.Log("this.FocusChanged, source = " + e.CurrentView.Name);
            }
            if (e.NextView != null)
            {
                // Focus moving into a view with this name is still forwarded but not recorded, so
                // curFocusedView keeps the previous target.
                if (e.NextView.Name != "InputField.SinglelineText")
                {
                    SAFLogger.Log("target = " + e.NextView.Name);
                    // The as cast stores null when the next view isn't a FluxView.
                    curFocusedView = e.NextView as FluxView;
                }
                else
                {
                    SAFLogger.Log("exception : target is InputField.SinglelineText");
                }

            }



            // Subscribers are notified whether or not curFocusedView was updated above.
            if (FocusChanged != null)
            {
                FocusChanged(sender, e);
            }
            else
            {
                SAFLogger.Log("this.FocusChanged is null, Do nothing ");
            }
        }

        /// <summary>
        /// Returns the explicit neighbour of the current view in e.Direction. It returns null when
        /// there is no neighbour, when either input is null, or when anything throws.
        /// </summary>
        private FluxView OnPreFocusChange(object source, FocusManager.PreFocusChangeEventArgs e)
        {
            if (source == null || e == null)
            {
                SAFLogger.Log("source or FocusManager.PreFocusChangeEventArgs is null");
                return null;
            }
            SAFLogger.Log("OnPreFocusChange source=" + e.CurrentView);
            try
            {
                // The application's handler runs before the rule lookup, so a rule it sets on the
                // current view for this direction applies to this same move.
                if (PreFocusChanged != null)
                {
                    SAFLogger.Log("will invoke application's CB");
                    PreFocusChanged(source, e);
                }

                if (null == e.CurrentView)
                {
                    SAFLogger.Log("e.Current view is null, skip");
                    return null;
                }

                FluxView currentView = e.CurrentView as FluxView;
                if (!string.IsNullOrEmpty(currentView.Name))
                {
                    SAFLogger.Log("e.CurrentView = " + currentView.Name);
                }

                FluxView collectionView = null;
                // Reads the neighbour set by SetNextItemRule, and a neighbour that isn't a
                // FluxView reads as null.
                collectionView = getNextItemRule(currentView, e.Direction);

                if (null != collectionView)
                {
                    SAFLogger.Log("nextView name = " + collectionView.Name);

                    curFocusedView = collectionView;
                }
                else
                {
                    SAFLogger.Log("next view is null");

                }
                return collectionView;
            }
            catch (Exception ex)
            {
                // Exceptions from the application's handler also land here, so a failing handler
                // cancels the explicit rule for this move.
                SAFLogger.Log("there is Exception:" + ex.Message);
                return null;
            }
        }

        //Add for TV FWK auto focus process
        /// <summary>
        /// Sets the default focus.set focus to special view
        /// This cp need to be called after set all focus rule and all views are visible
        /// </summary>
        public void SetFocus(FluxView view)
        {
            SAFLogger.Log("Set focus to " + view);
            // A null view is logged and ignored, leaving both curFocusedView and FocusManager's
            // focus unchanged.
            if (view == null)
            {
                SAFLogger.Log("The target widget is null");
                return;
            }
            curFocusedView = view;
            FocusManager.Instance.SetCurrentFocusView(view);
        }

        /// <summary>
        /// Clears FocusManager's focus before forgetting curFocusedView. DeactiveFocusedView is
        /// left as it is.
        /// </summary>
        public void ClearFocus()
        {
            SAFLogger.Log("clear all of focus effect");
            FocusManager.Instance.ClearFocus();
            SAFLogger.Log("clear focus 1");
            curFocusedView = null;
            SAFLogger.Log("clear focus end");
        }
        public FluxView GetFocus()
        {
            // Asks FocusManager directly and returns null when nothing has focus or the focused
            // view isn't a FluxView.
            return FocusManager.Instance.GetCurrentFocusView() as FluxView;
        }

        /// <summary>
        /// Example: SetNextItemRule(a, Right, b, true) sets a.RightFocusableView = b and
        /// b.LeftFocusableView = a. Without the flag, b keeps whatever left rule it already had.
        /// </summary>
        public void SetNextItemRule(
            FluxView source,
            Tizen.NUI.BaseComponents.View.FocusDirection direction,
            FluxView target,
            bool bSetReverseRule = false)
        {
            SAFLogger.Log("bSetReverseRule = " + bSetReverseRule);

            // 1. Check the input parameters.
            if (null == source)
            {
                // A null source or target returns with no rule changed. To remove a rule, use
                // ClearNextItemRule rather than passing null.
                SAFLogger.Log("source is null");
                return;
            }

            if (null == target)
            {
                SAFLogger.Log("target is null");
                return;
            }

            // 2. Set next item rule with the given orientation.
            switch (direction)
            {
                case Tizen.NUI.BaseComponents.View.FocusDirection.Left:
                    source.LeftFocusableView = target;
                    break;
                case Tizen.NUI.BaseComponents.View.FocusDirection.Right:
                    source.RightFocusableView = target;
                    break;
                case Tizen.NUI.BaseComponents.View.FocusDirection.Up:
                    source.UpFocusableView = target;
                    break;

                case Tizen.NUI.BaseComponents.View.FocusDirection.Down:
                    source.DownFocusableView = target;
                    break;
                // Any direction other than the four arrows sets nothing, and the reverse switch
                // below ignores it too.
                default:
                    break;
            }

            if (bSetReverseRule)
            {
                SAFLogger.Log("bSetReverseRule=" + bSetReverseRule);
                switch (direction)
                {
                    case Tizen.NUI.BaseComponents.View.FocusDirection.Left:
                        target.RightFocusableView = source;
                        break;
                    case Tizen.NUI.BaseComponents.View.FocusDirection.Right:
                        target.LeftFocusableView = source;
                        break;
                    case Tizen.NUI.BaseComponents.View.FocusDirection.Up:
                        target.DownFocusableView = source;
                        break;
                    case Tizen.NUI.BaseComponents.View.FocusDirection.Down:
                        target.UpFocusableView = source;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Public form of getNextItemRule. It returns null when source is null, when no rule is set
        /// in that direction, or when the neighbour isn't a FluxView.
        /// </summary>
        public FluxView GetNextItemRule(FluxView source, View.FocusDirection direction)
        {
            SAFLogger.Log("GetNextItemRule, source = " + source);

            if (null == source)
            {
                SAFLogger.Log("Source is null, return ");
                return null;
            }
            else
            {
                SAFLogger.Log("source is not null");
            }
            FluxView target = null;

            // 2. Get next item rule with the given orientation.
            target = getNextItemRule(source, direction);
            return target;
        }

        private void clearNextItemRule(FluxView source, View.FocusDirection direction)
        {
            if (null == source)
            {
                SAFLogger.Log("source is null, return. Plz check in client. ");
                return;
            }
            SAFLogger.Log("clear Next Item rule :" + direction);
            switch (direction)
            {
                case View.FocusDirection.Left:
                    source.LeftFocusableView = null;
                    break;
                case View.FocusDirection.Right:
                    source.RightFocusableView = null;
                    break;
                case View.FocusDirection.Up:
                    source.UpFocusableView = null;
                    break;
                case View.FocusDirection.Down:
                    source.DownFocusableView = null;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clears only source's own rule; a reverse rule that SetNextItemRule put on the neighbour
        /// remains.
        /// </summary>
        public void ClearNextItemRule(FluxView source, View.FocusDirection direction)
        {
            clearNextItemRule(source, direction);
        }

        public void ClearNextItemRule(FluxView source)
        {
            if (null == source)
            {
                SAFLogger.Log("source is null, return");
                return;
            }

            // All four directions are cleared on source only, and neighbours that point back to it
            // keep their rules.
            source.RightFocusableView = null;
            source.LeftFocusableView = null;
            source.DownFocusableView = null;
            source.UpFocusableView = null;
        }

        /// <summary>
        /// Shared lookup for OnPreFocusChange and GetNextItemRule. The as casts turn any neighbour
        /// that isn't a FluxView into null.
        /// </summary>
        private FluxView getNextItemRule(FluxView source, View.FocusDirection direction)
        {
            FluxView target = null;
            // 1. Check the input parameters.
            if (null == source)
            {
                SAFLogger.Log("source is null, return");
                return null;
            }

            // 2. Get next item rule with the given orientation.
            switch (direction)
            {
                case View.FocusDirection.Left:
                    target = source.LeftFocusableView as FluxView;
                    break;
                case View.FocusDirection.Right:
                    target = source.RightFocusableView as FluxView;
                    break;
                case View.FocusDirection.Up:
                    target = source.UpFocusableView as FluxView;
                    break;
                case View.FocusDirection.Down:
                    target = source.DownFocusableView as FluxView;
                    break;
                default:
                    break;
            }

            return target;
        }


        /// <summary>
        /// Triggered when Focus group changed
        /// </summary>
        /// <param name="sender">Container instance</param>
        /// <param name="e">FocusGroupChildChangedEventArgs</param>
        private void Instance_FocusGroupChanged(object sender, FocusManager.FocusGroupChangedEventArgs e)
        {
        }

        /// <summary>
        /// Triggered when Focus changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Instance_FocusChanged(object sender, FocusManager.FocusChangedEventArgs e)
        {
        }

        private FluxView Instance_PreFocusChange(object source, FocusManager.PreFocusChangeEventArgs e)
        {
            // Return null, the next focus was handle by NUI built-in algorithm.
            return null;
        }
    }
}
