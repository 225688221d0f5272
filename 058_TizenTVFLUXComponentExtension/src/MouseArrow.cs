using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public enum MouseArrowType
    {
        List,
        Horizontal,
        Vertical,
    }

    public enum MouseArrowItemType
    {
        Prev,
        Next,
    }

    public enum MouseArrowEventType
    {
        None,
        Click,
        Scroll,
        LongPress,
        LongPressEnd,
    }

    public class MouseArrowExecuteEventArgs : EventArgs
    {
        public MouseArrowItemType MouseArrowItemType { get; set; }
        public MouseArrowEventType MouseArrowEventType { get; set; }
    }

    /// <summary>
    /// The one pair of scroll arrows that the pointer shows over a list: it belongs to one list at a
    /// time (PreParent, the view it was put on), which gets its clicks, scrolls and long presses.
    /// </summary>
    public partial class MouseArrow : ComponentBase
    {
        private static MouseArrow instance;

        public static MouseArrow Instance => instance ??= new MouseArrow();

        /// <summary>True when the arrow exists and belongs to the view of this id.</summary>
        public static bool CheckAvailable(uint parentId)
        {
            return instance != null && instance.PreParent != null && instance.PreParent.ID == parentId;
        }

        private EventHandler<MouseArrowExecuteEventArgs> executeHandler;
        private EventHandler cursorHiddenHandler;

        private MouseArrow()
        {
            Name = "MouseArrow";
            UnitSizeWidth = 10;
            UnitSizeHeight = 10;
            Hide();
        }

        /// <summary>The view the arrow was put on.</summary>
        public View PreParent { get; private set; }

        public MouseArrowType ArrowType { get; private set; }

        public float OffsetX { get; private set; }
        public float OffsetY { get; private set; }

        public bool PrevDisabled { get; private set; }
        public bool NextDisabled { get; private set; }

        public bool IsVisible => Visibility;

        /// <summary>Moves the arrow to this view, with its handlers and offset.</summary>
        public void ResetInfo(View parent, EventHandler<MouseArrowExecuteEventArgs> onExecute, EventHandler onCursorHidden, float offsetX, float offsetY, MouseArrowType type)
        {
            CleanInfo();
            PreParent = parent;
            executeHandler = onExecute;
            cursorHiddenHandler = onCursorHidden;
            ArrowType = type;
            UpdateOffset(offsetX, offsetY);
            parent?.Add(this);
        }

        /// <summary>Takes the arrow off its view and forgets the view's handlers.</summary>
        public void CleanInfo()
        {
            Hide();
            Unparent();
            PreParent = null;
            executeHandler = null;
            cursorHiddenHandler = null;
        }

        public void UpdateOffset(float offsetX, float offsetY)
        {
            OffsetX = offsetX;
            OffsetY = offsetY;
        }

        public override void UpdateLayout()
        {
            PositionX = OffsetX;
            PositionY = OffsetY;
            if (PreParent != null)
            {
                SizeWidth = PreParent.SizeWidth;
            }
            base.UpdateLayout();
        }

        public void SetDisabledProperty(bool prevDisabled, bool nextDisabled)
        {
            PrevDisabled = prevDisabled;
            NextDisabled = nextDisabled;
        }

        public void ShowWithAnimation()
        {
            Show();
        }

        public void HideWithAnimation()
        {
            Hide();
        }

        /// <summary>A pointer action on one of the arrows, handed to the list the arrow belongs to.</summary>
        public void Execute(MouseArrowItemType itemType, MouseArrowEventType eventType)
        {
            if (eventType == MouseArrowEventType.Click && (itemType == MouseArrowItemType.Prev ? PrevDisabled : NextDisabled))
            {
                return;
            }
            executeHandler?.Invoke(this, new MouseArrowExecuteEventArgs { MouseArrowItemType = itemType, MouseArrowEventType = eventType });
        }

        /// <summary>The pointer cursor was hidden.</summary>
        public void CursorHidden()
        {
            HideWithAnimation();
            cursorHiddenHandler?.Invoke(this, EventArgs.Empty);
        }
    }
}
