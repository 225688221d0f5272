using System;
using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX text button that steps through a list of texts: each press (Return released on it)
    /// shows the next text (after the last, the first) and raises IndexChangedEvent with its index.
    /// </summary>
    public partial class ButtonToggleText : ButtonBasicText
    {
        List<string> textStringList;
        int currentIndex;

        public ButtonToggleText(string preset) : base(preset)
        {
        }

        public event EventHandler<IndexChangedArgs> IndexChangedEvent;

        /// <summary>The texts in order; setting them shows the first.</summary>
        public List<string> TextStringList
        {
            get => textStringList;
            set
            {
                textStringList = value;
                currentIndex = 0;
                Text = (value != null && value.Count > 0) ? value[0] : "";
            }
        }

        public int CurrentIndex => currentIndex;

        bool togglePressed;

        public override bool OnKey(Key key)
        {
            if (key.KeyPressedName == "Return" && !Disabled && textStringList != null && textStringList.Count > 0)
            {
                if (key.State == Key.StateType.Down)
                {
                    togglePressed = true;
                }
                else if (key.State == Key.StateType.Up && togglePressed)
                {
                    togglePressed = false;
                    currentIndex = (currentIndex + 1) % textStringList.Count;
                    Text = textStringList[currentIndex];
                    IndexChangedEvent?.Invoke(this, new IndexChangedArgs { Index = currentIndex });
                }
            }
            return base.OnKey(key);
        }
    }
}
