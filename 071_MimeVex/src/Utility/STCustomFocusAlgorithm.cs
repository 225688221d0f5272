/*
 * Steers remote-control focus through NUI's custom focus hook. When NUI supplies a current view,
 * the FLUX AutoFocusAlgorithm picks the next view. That move is then refused if it would enter the
 * registered KEYHANDLER view in a blocked direction. A focus history stack is fed by the
 * FocusChanged handler subscribed in the constructor. When there is no current view, that stack
 * lets focus fall back to the latest view still on the window.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace MimeVex.Utility
{
    /// <summary>
    /// AutoFocusAlgorithm을 상속받지 않고 AutoFocusAlgorithm.Instance.GetNextFocus 는 호출하여 사용하므로, 각 View마다 FocusableChanged를 구현하지 않아도 된다.
    /// </summary>
    internal class STCustomFocusAlgorithm : IDisposable, Tizen.NUI.FocusManager.ICustomFocusAlgorithm
    {
        private static STCustomFocusAlgorithm instance;
        /// <summary>
        /// A disposed instance is never handed out: the getter builds a fresh one, whose
        /// constructor subscribes to FocusChanged again.
        /// </summary>
        public static STCustomFocusAlgorithm Instance
        {
            get
            {
                if (instance == null || instance.disposedValue)
                {
                    instance = new STCustomFocusAlgorithm();
                }
                return instance;
            }
        }

        readonly Dictionary<ConstViewItem, View> constViewList = new Dictionary<ConstViewItem, View>();

        private Stack<View> focusViewStack;
        private View lastFocusBlock;

        private STCustomFocusAlgorithm()
        {
            // 100 is only the initial capacity; the stack grows past it.
            this.focusViewStack = new Stack<View>(100);
            Tizen.NUI.FocusManager.Instance.FocusChanged += AppFocusChanged;
            this.disposedValue = false;
        }

        public void SetLastFocusView(View view)
        {
            this.lastFocusBlock = view;
        }

        public void AddConstViews(ConstViewItem item, View view)
        {
            // Dictionary.Add throws ArgumentException if the same item is registered twice.
            constViewList.Add(item, view);
        }

        public View GetConstView(ConstViewItem item)
        {
            // Yields null when item was never registered or Dispose has cleared the table.
            constViewList.TryGetValue(item, out View v);
            return v;
        }

        public View GetNextFocusableView(View current = null, View proposed = null, View.FocusDirection direction = View.FocusDirection.Down)
        {
            Logger.Start();

            if (current != null)
            {
                View v = Tizen.TV.FLUX.Component.AutoFocusAlgorithm.Instance.GetNextFocusableView(current, proposed, direction);

                Logger.Info($"current : {current.GetType()} + direction : {direction} = next : {v?.GetType()}");

                return CheckConstFocusRule(current, v, direction);
            }
            else
            {
                Logger.Info("Current is null!");
                // Each pop is permanent: views off the window, or throwing when IsOnWindow is
                // read, are dropped, and the returned view leaves the stack too. If nothing usable
                // remains, lastFocusBlock is returned, which is null until SetLastFocusView is
                // called.
                while (this.focusViewStack.Count > 0)
                {
                    View backView;
                    if (this.focusViewStack.TryPop(out backView))
                    {
                        try
                        {
                            if (backView.IsOnWindow)
                            {
                                return backView;
                            }
                            else
                            {
                                Logger.Info($"No Visibility : name [{backView.Name}] - type [{backView.GetType()}]");
                            }
                        }
                        catch (Exception)
                        {
                            Logger.Error("view is not available.");
                        }
                    }
                }
                return this.lastFocusBlock;
            }
        }

        public void AppFocusChanged(object sender, Tizen.NUI.FocusManager.FocusChangedEventArgs e)
        {
            Logger.Info($"Current [{e.Current?.Name} - {e.Current?.GetType()}] - Previous [{e.Previous?.Name} - {e.Previous?.GetType()}]");
            InsertStack(e.Current);
        }

        private void InsertStack(View view)
        {
            if (view == null)
                return;

            // Pops until the view is gone, which also drops every view focused after it, then
            // pushes it on top. Example: stack A, B, C with C on top and B focused again pops C
            // and B, then pushes B, leaving A, B.
            while (this.focusViewStack.Contains(view))
            {
                this.focusViewStack.TryPop(out _);
            }

            this.focusViewStack.Push(view);

            PrintStack();
        }

        private void PrintStack()
        {
            Logger.Debug("FOCUS VIEW STACK : ");
            this.focusViewStack.ToArray().ForEach(v =>
            {
                Logger.Debug($" - name [{v.Name}] - type [{v.GetType()}]");
            });
        }

        private View CheckConstFocusRule(View current, View next, View.FocusDirection direction)
        {
            // Only a move onto the KEYHANDLER view is checked. Up is always refused, as is Right
            // under a left-to-right culture and Left under a right-to-left one. Refusing returns
            // current, so focus stays; Down is always allowed.
            if (constViewList.TryGetValue(ConstViewItem.KEYHANDLER, out View v)
                && v == next)
            {

                if (direction == View.FocusDirection.Up)
                {
                    Logger.Info("Not allowed moving. ");
                    return current;
                }
                else if (!CultureInfo.CurrentCulture.TextInfo.IsRightToLeft)
                {
                    if (direction == View.FocusDirection.Right)
                    {
                        Logger.Info("Not allowed moving. ");
                        return current;
                    }
                }
                else if (CultureInfo.CurrentCulture.TextInfo.IsRightToLeft && direction == View.FocusDirection.Left)
                {
                    Logger.Info("Not allowed moving. ");
                    return current;
                }
            }

            return next;
        }

        // below codes are for IDispose Pattern
        #region IDispose
        private bool disposedValue;
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Dispose only empties the constant-view table and marks the instance
                    // disposed, which makes Instance create a replacement.
                    constViewList.Clear();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
