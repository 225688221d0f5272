/*
 * Holds three UI-wide settings in a single lazily created instance and raises the matching typed
 * event only when a setter actually changes the stored value.
 */
using System;

namespace Tizen.TV.FLUX
{
    /// <summary>
    /// The UI-wide settings FLUX views follow: the UI direction (mirrored for right-to-left
    /// languages), high contrast and enlarged text. A change raises its event once.
    /// </summary>
    public partial class SystemProperty
    {
        static SystemProperty instance;
        /// <summary>
        /// Starts left-to-right; highContrast and enlarge start false.
        /// </summary>
        UIDirection uiDirection = UIDirection.LTR;
        bool highContrast;
        bool enlarge;

        SystemProperty()
        {
        }

        /// <summary>
        /// Created on the first read of Instance; the constructor is private, so no other instance
        /// can be made from outside the class.
        /// </summary>
        public static SystemProperty Instance => instance ??= new SystemProperty();

        public event EventHandler<UIDirection> UIDirectionChanged;
        public event EventHandler<bool> HighContrastChanged;
        public event EventHandler<bool> EnlargeChanged;

        public UIDirection UIDirection
        {
            get => uiDirection;
            set
            {
                if (uiDirection == value)
                {
                    return;
                }
                uiDirection = value;
                // The field is stored before the event fires, so a handler that reads UIDirection
                // sees the new value; the other two setters keep the same order.
                UIDirectionChanged?.Invoke(this, value);
            }
        }

        public bool HighContrast
        {
            get => highContrast;
            set
            {
                if (highContrast == value)
                {
                    return;
                }
                highContrast = value;
                HighContrastChanged?.Invoke(this, value);
            }
        }

        public bool Enlarge
        {
            get => enlarge;
            set
            {
                if (enlarge == value)
                {
                    return;
                }
                enlarge = value;
                EnlargeChanged?.Invoke(this, value);
            }
        }
    }
}
