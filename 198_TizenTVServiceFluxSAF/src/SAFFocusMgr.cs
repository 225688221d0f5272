/*
 * Wraps NUI's FocusManager for FLUX views: it sets, reads and clears the current focus, and stores
 * per-direction focus rules in a view's Left, Right, Up and Down focusable-view properties.
 * Private handlers re-raise focus notifications as SAF events and keep curFocusedView in step with
 * focus moves. OnPreFocusChange answers a focus request by looking up the stored rule for the
 * current view and direction. GetInstance returns a shared instance, but the constructor is public
 * and every new instance also subscribes to FocusManager.
 */
using System;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.UIComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.Flux.SAF
{
    /// <summary>
    /// NUI will do default process
    /// APP can change the next focus item
    /// </summary>
    public class SAFFocusMgr
    {
      #region SAF_Add_API    

        /// <summary>
        /// Created when the class is first used, which runs the constructor and its FocusManager
        /// subscriptions once for this shared instance.
        /// </summary>
        private static readonly SAFFocusMgr Instance = new SAFFocusMgr();
        /// <summary>
        /// Static, so every instance of the manager reads and writes the same deactivated view
        /// through DeactiveFocusedView.
        /// </summary>
        private static FluxView deactiveFocus = null;

        /// <summary>
        /// These events use FocusManager's own argument types, so subscribers receive NUI's data
        /// unchanged.
        /// </summary>
        public event SAFEventHandler<FocusManager.FocusChangedEventArgs> FocusChanged;
        public event SAFEventHandler<FocusManager.FocusedViewActivatedEventArgs> FocusedKeyPressed;
        public event SAFEventHandler<FocusManager.FocusGroupChangedEventArgs> FocusGroupChanged;
        public event SAFEventHandler<FocusManager.PreFocusChangeEventArgs> PreFocusChanged;

        /// <summary>
        /// The last view this instance recorded as focused, updated by SetFocus, ClearFocus and the
        /// focus-change handlers. GetFocus does not read it.
        /// </summary>
        private FluxView curFocusedView = null;

        public SAFFocusMgr()
        {
            // Each manager that is constructed attaches its own handlers to the global
            // FocusManager, so every instance adds another subscriber.
            FocusManager.Instance.PreFocusChange += Instance_PreFocusChange;
            FocusManager.Instance.FocusChanged += Instance_FocusChanged;
	         FocusManager.Instance.FocusGroupChanged += Instance_FocusGroupChanged;

        }

        public static SAFFocusMgr GetInstance()
        {
            return Instance;
        }
        /// <summary>
        /// will this API notify coresponding event handler?
        /// No
        /// </summary>
        public FluxView DeactiveFocusedView
        {
            get
            {
                return deactiveFocus;
            }

            set
            {
                deactiveFocus = value;
            }
        }
        /// <summary>
        /// Event dispatch point, focusedGroup changed event
        /// </summary>
        private void OnRaiseFocusGroupChanged(object sender,  FocusManager.FocusGroupChangedEventArgs e)
        {
            // Forwards the event unchanged to subscribers and keeps the original sender. With no
            // subscribers it only logs.
            if (this.FocusGroupChanged != null)
            {
                this.FocusGroupChanged(sender, e);
            }
            else
            {
                SAFLogger.Log("this.FocusGroupChanged is null, Do nothing ");
            }
        }

        /// <summary>
        /// Same forwarding pattern as the group handler, applied to the activated-view event.
        /// </summary>
        private void OnRaiseFocusedViewKeyPressed(object sender,  FocusManager.FocusedViewActivatedEventArgs e)
        {
            if (this.FocusedKeyPressed != null)
            {
                this.FocusedKeyPressed(sender, e);
            }
            else
            {
                SAFLogger.Log("this.FocusedKeyPressed is null, Do nothing ");
            }
        }

        /// <summary>
        /// Event dispatch point, focus changed event
        /// </summary>
        private void OnRaiseFocusChanged(object sender,  FocusManager.FocusChangedEventArgs e)
        {
            SAFLogger.Log("CurrentView:" + e.CurrentView?.Name + " NextView:" + e.NextView?.Name);

            if (e == null)
            {
                return;
            }
            if (e.CurrentView!=null && !string.IsNullOrEmpty(e.CurrentView.Name))
			{
				SAFLogger.Log("this.FocusChanged, source = " + e.CurrentView.Name);
			}
			// change current focus item
			if (e.NextView != null)
			{
                // When focus moves into the single-line text field's inner view, curFocusedView
                // keeps the view that was focused before. Any other next view replaces it, and the
                // value becomes null if that view isn't a FluxView.
                if ("InputField.SinglelineText" != e.NextView.Name)
                {
                    SAFLogger.Log("target = " + e.NextView.Name);
                    curFocusedView = e.NextView as FluxView;
                }
                else
                {
                    SAFLogger.Log("exception : target is InputField.SinglelineText");
                }

            }

            if (this.FocusChanged != null)
            {
                this.FocusChanged(sender, e);
            }
            else
            {
                SAFLogger.Log("this.FocusChanged is null, Do nothing ");
            }
        }

        /// <summary>
        /// Notifies the application before focus changes and
        /// returns the next view set by the customized focus rule
        /// </summary>
        private FluxView OnPreFocusChange(object source,  FocusManager.PreFocusChangeEventArgs e)
        {
            // Returns null for a null source or null arguments, the same result as when no rule
            // exists.
            if (source == null || e == null)
            {
                SAFLogger.Log("source or FocusManager.PreFocusChangeEventArgs is null");
                return null;
            }

            SAFLogger.Log("OnPreFocusChange source=" + e.CurrentView);

            try
            {
                // 1. Notify event to interested SAF control
                if (PreFocusChanged != null)
                {
                    SAFLogger.Log("will invoke application's CB");
                    PreFocusChanged(source, e);
                }

                // 2. Check customized focus logic
                if (null == e.CurrentView)
                {
                    SAFLogger.Log("e.Current view is null, skip");
                    return null;
                }

                // change signature from nui to SAF
                FluxView fromView = e.CurrentView as FluxView;
                if (!string.IsNullOrEmpty(fromView.Name))
                {
                    SAFLogger.Log("e.CurrentView = " + fromView.Name);
                }
                FluxView nextView = null;

                // 2.1 Check customized focus rule
                nextView = getNextItemRule(fromView, e.Direction);

                // 3. Return next focusable view
                if (nextView != null)
                {
                    SAFLogger.Log("nextView name = " + nextView.Name);
                    curFocusedView = nextView;
                    return nextView;
                }
                else
                {
                    SAFLogger.Log("next view is null");
                    return null;
                }
            }
            catch (Exception e1)
            {
                SAFLogger.Log("there is Exception:" + e1.Message);
                return null;
            }
        }

        private void Instance_FocusGroupChanged(object sender, FocusManager.FocusGroupChangedEventArgs e)
        {
        }

        private void Instance_FocusChanged(object sender, FocusManager.FocusChangedEventArgs e)
        {

        }

        private FluxView Instance_PreFocusChange(object source, FocusManager.PreFocusChangeEventArgs e)
        {
            return null;
        }


        /// <summary>
        /// Sets the focus to the given view
        /// </summary>
        /// <param name="view"></param>
        public void SetFocus(FluxView view)
        {
            SAFLogger.Log("Set focus to " + view);
            if (view == null)
            {
                SAFLogger.Log("The target widget is null");
                return;
            }

            // curFocusedView is set before FocusManager.SetCurrentFocusView runs, whatever that
            // call does.
            curFocusedView = view;
            FocusManager.Instance.SetCurrentFocusView(view);

        }
		
	    /// <summary>
        /// Clears the current focus
        /// </summary>
        public void ClearFocus()
        {
            SAFLogger.Log("clear all of focus effect");
            // NUI's focus is cleared first, so if that call throws, curFocusedView keeps its old
            // value.
            FocusManager.Instance.ClearFocus();
            SAFLogger.Log("clear focus 1");
            curFocusedView = null;
            SAFLogger.Log("clear focus end");
        }


        public FluxView GetFocus()
        {
            // Asks FocusManager rather than curFocusedView. When no view has focus, or the focused
            // view isn't a FluxView, the result is null.
            return FocusManager.Instance.GetCurrentFocusView() as FluxView;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="source"></param>
        /// <param name="direction"></param>
        /// <param name="target"></param>
        public void SetNextItemRule(FluxView source, View.FocusDirection direction, FluxView target, bool bSetReverseRule = false)
        {
            SAFLogger.Log("bSetReverseRule = " + bSetReverseRule);
            // Both source and target must be non-null, or nothing is stored.
            if (source == null)
            {
                SAFLogger.Log("source is null");
                return;
            }
            else if (target == null)
            {
                SAFLogger.Log("target is null");
                return;
            }
            // The rule is the source's focusable-view property for that direction, so it replaces
            // any earlier rule for that direction and is stored on the view itself. Any other
            // direction value stores nothing.
            switch (direction)
            {
                case View.FocusDirection.Left:
                    source.LeftFocusableView = target;
                    break;
                case View.FocusDirection.Right:
                    source.RightFocusableView = target;
                    break;
                case View.FocusDirection.Up:
                    source.UpFocusableView = target;
                    break;
                case View.FocusDirection.Down:
                    source.DownFocusableView = target;
                    break;
            }

            // Also adds the link in the opposite direction: SetNextItemRule(a, Right, b, true)
            // sets a.RightFocusableView = b and b.LeftFocusableView = a.
            if (bSetReverseRule)
            {
                SAFLogger.Log("bSetReverseRule=" + bSetReverseRule);
                switch (direction)
                {
                    case View.FocusDirection.Left:
                        target.RightFocusableView = source;
                        break;
                    case View.FocusDirection.Right:
                        target.LeftFocusableView = source;
                        break;
                    case View.FocusDirection.Up:
                        target.DownFocusableView = source;
                        break;
                    case View.FocusDirection.Down:
                        target.UpFocusableView = source;
                        break;
                }
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="source"></param>
        /// <param name="direction"></param>
        public FluxView GetNextItemRule(FluxView source, View.FocusDirection direction)
        {
            SAFLogger.Log("GetNextItemRule, source = " + source);
            if (null == source)
            {
                SAFLogger.Log("Source is null, return ");
                return null;
            }
            SAFLogger.Log("source is not null");
            FluxView nextView = null;
            // Public wrapper over the private lookup, and its null check only adds logging.
            nextView = getNextItemRule(source, direction); 

           return nextView; 
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="source"></param>
        /// <param name="direction"></param>
        private void clearNextItemRule(FluxView source, View.FocusDirection direction)
        {
            if (source == null)
            {
                SAFLogger.Log("source is null, return. Plz check in client. ");
                return;
            }

            SAFLogger.Log("clear Next Item rule :" + direction);

            // Only the given direction is reset to null, and the other three rules on source stay
            // in place.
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
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="source"></param>
        /// <param name="direction"></param>
        public void ClearNextItemRule(FluxView source, View.FocusDirection direction)
        {
            // Delegates to the private method, which ignores a null source.
            clearNextItemRule(source, direction);
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="source"></param>
        public void ClearNextItemRule(FluxView source)
        {
            if (source == null)
            {
                SAFLogger.Log("source is null, return");
                return;
            }
            // Resets all four directions at once. Rules that other views hold toward source, such
            // as a reverse link made by SetNextItemRule, stay in place.
            source.RightFocusableView = null;
            source.LeftFocusableView = null;
            source.DownFocusableView = null;
            source.UpFocusableView = null;
        }
        #endregion

        #region private function

        /// <summary>
        /// 
        /// </summary>
        /// <param name="source"></param>
        /// <param name="direction"></param>
        private FluxView getNextItemRule(FluxView source, View.FocusDirection direction)
        {           
            // Returns null when no rule is set for the direction, when the stored view isn't a
            // FluxView, or for any direction value other than the four arrows.
            FluxView rtnTarget = null;

            if (source == null)
            {
                SAFLogger.Log("source is null, return");
                return null;
            }


            switch (direction)
            {
                case View.FocusDirection.Left:
                    rtnTarget = source.LeftFocusableView as FluxView;
                    break;
                case View.FocusDirection.Right:
                    rtnTarget = source.RightFocusableView as FluxView;
                    break;
                case View.FocusDirection.Up:
                    rtnTarget = source.UpFocusableView as FluxView;
                    break;
                case View.FocusDirection.Down:
                    rtnTarget = source.DownFocusableView as FluxView;
                    break;
            }
            return rtnTarget;
        }

        #endregion
    }
}
