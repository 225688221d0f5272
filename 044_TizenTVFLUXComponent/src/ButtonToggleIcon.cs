using System;
using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX icon button that steps through a list of icons: each press (Return released on it)
    /// shows the next icon (after the last, the first) and raises IndexChangedEvent with its index.
    /// </summary>
    public partial class ButtonToggleIcon : ButtonBasicIcon
    {
        public new class IndexChangedArgs : Tizen.TV.FLUX.Component.IndexChangedArgs
        {
        }

        List<string> resourceURLList;
        int currentIndex;

        public ButtonToggleIcon(string preset, string name) : base(preset, name)
        {
        }

        public event EventHandler<IndexChangedArgs> IndexChangedEvent;

        /// <summary>The icons in order; setting them shows the first.</summary>
        public List<string> ResourceURLList
        {
            get => resourceURLList;
            set
            {
                resourceURLList = value;
                currentIndex = 0;
                IconResourceURL = (value != null && value.Count > 0) ? value[0] : "";
            }
        }

        public int CurrentIndex => currentIndex;

        bool togglePressed;

        public override bool OnKey(Key key)
        {
            if (key.KeyPressedName == "Return" && !Disabled && resourceURLList != null && resourceURLList.Count > 0)
            {
                if (key.State == Key.StateType.Down)
                {
                    togglePressed = true;
                }
                else if (key.State == Key.StateType.Up && togglePressed)
                {
                    togglePressed = false;
                    currentIndex = (currentIndex + 1) % resourceURLList.Count;
                    IconResourceURL = resourceURLList[currentIndex];
                    IndexChangedEvent?.Invoke(this, new IndexChangedArgs { Index = currentIndex });
                }
            }
            return base.OnKey(key);
        }
    }
}
