/*
 * Builds the buttons shown on an art detail view: a fixed-label button, and a toggle button that
 * steps through several labels, each reporting a DetailViewButtonTypes value to a handler supplied
 * by the caller. The basic button calls its handler when Enter is pressed down, after the base
 * class has handled the key. The toggle button calls its handler whenever its index changes, using
 * the index to pick a type from a list built alongside its labels. Both raise themselves above
 * their siblings when focused and remove their event subscriptions in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using ArtAppTextResources;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

using View = Tizen.NUI.BaseComponents.View;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class DetailViewBasicButton : ButtonBasicText
    {
        /// <summary>
        /// Gives each button type a lowercase string key; None has no entry, so reading an unlisted
        /// type through the indexer throws KeyNotFoundException.
        /// </summary>
        internal static Dictionary<DetailViewButtonTypes, string> DicButtonKPIStr = new Dictionary<DetailViewButtonTypes, string>()
        {
            { DetailViewButtonTypes.SignIn, "signin" }, // Login button
            { DetailViewButtonTypes.Set, "set" }, // Set button

            { DetailViewButtonTypes.AcquireArtwork, "acqcuireartwork" }, // Acquire button

            { DetailViewButtonTypes.FavoriteOn, "favoriteon" }, // Favorite On button
            { DetailViewButtonTypes.FavoriteOff, "favoriteoff" }, // Favorite Off button

            { DetailViewButtonTypes.FreeTrial, "freetrial" }, // Free trial button
            { DetailViewButtonTypes.RenewMembership, "renew" }, // Renew button

            { DetailViewButtonTypes.GoToCollection, "gotocollection" }, // Go To Collection button
            { DetailViewButtonTypes.Preview, "preview" }, // Preview button
        };


        private readonly DetailViewButtonClickedHandler clickedHandler = null;
        private readonly DetailViewButtonTypes buttonType = DetailViewButtonTypes.None;

        /// <summary>
        /// Size and maximum size are both 59x9 units, so the button keeps that size. The handler is
        /// called only from OnKeyEvent, on an Enter key-down.
        /// </summary>
        public DetailViewBasicButton(string title, DetailViewButtonTypes buttonType, DetailViewButtonClickedHandler clickedHandler) : base("C_ButtonBasicText_01")
        {
            this.Name = "ArtDetailViewBasicButton_" + title;
            this.UnitSize = new UnitSize(59, 9);
            this.MaximumUnitSize = new UnitSize(59, 9);
            this.Text = title;
            this.SendKeyInsteadExecute = true;
            this.buttonType = buttonType;
            this.clickedHandler = clickedHandler;

            this.FocusGained += OnFocusGained;
        }

        /// <summary>
        /// Produces the label followed by the Button text resource, e.g. "Set, " plus that text,
        /// and logs it each time it is called.
        /// </summary>
        public override string ToString()
        {
            string message = Text + ", " + TextResourceHelper.GetText(TextTypes.Button);
            ArtLog.D(message);
            return message;
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Unsubscribed before the base dispose, so a focus event cannot reach a disposed
            // button.
            this.FocusGained -= OnFocusGained;

            base.Dispose(type);
        }

        protected override bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            ArtLog.I($"Key state : {e.Key.State} , name : {e.Key.KeyPressedName}");

            // Ignoring everything but key-down means one press calls the handler once, not again
            // on key-up.
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }

            if (e.Key.KeyPressedName == "Return") // Key Enter
            {
                // The base class handles the key first, then the handler gets this button and its
                // type. Returning true consumes Enter, while other keys return false and pass on.
                base.OnKeyEvent(source, e);

                this.clickedHandler?.Invoke(this, this.buttonType);

                return true;
            }

            return false;
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            // Moves the focused button to the top of its siblings' draw order.
            this.RaiseToTop();
        }
    }

    internal class DetailViewToggleButton : ButtonToggleText
    {
        /// <summary>
        /// Matches TextStringList by position. Both lists come from the Keys and Values of one
        /// unchanged Dictionary, whose orders correspond. For {"A": FavoriteOn, "B": FavoriteOff},
        /// index 1 shows "B" and reports FavoriteOff.
        /// </summary>
        private List<DetailViewButtonTypes> buttonTypes = null;
        private readonly DetailViewButtonClickedHandler clickedHandler = null;
        /// <summary>
        /// Stays -1 until the first IndexChanged event, so until then ToString returns an empty
        /// string.
        /// </summary>
        private int index = -1;

        public DetailViewToggleButton(Dictionary<string, DetailViewButtonTypes> buttonDatas, DetailViewButtonClickedHandler clickedHandler) : base("C_ButtonToggleText_01")
        {
            this.Name = "ArtDetailViewToggleButton_";
            this.UnitSize = new UnitSize(59, 9);
            this.MaximumUnitSize = new UnitSize(59, 9);

            var keys = buttonDatas.Keys.ToList();
            // ToList never returns null. With an empty dictionary the name keeps only its prefix,
            // and neither labels nor types are set.
            if (keys != null && keys.Count > 0)
            {
                this.Name += keys[0];
                this.TextStringList = keys;
            }

            var values = buttonDatas.Values.ToList();
            if (values != null && values.Count > 0)
            {
                this.buttonTypes = values;
            }

            this.SendKeyInsteadExecute = true;
            this.clickedHandler = clickedHandler;

            this.IndexChangedEvent += OnIndexChanged;
            this.FocusGained += OnFocusGained;
        }

        public override string ToString()
        {
            if (this.TextStringList == null)
            {
                return string.Empty;
            }

            // Rejects the -1 start value and any index past the last label.
            if (this.index < 0 || this.TextStringList.Count <= this.index)
            {
                return string.Empty;
            }

            string message = TextStringList[index] + ", " + TextResourceHelper.GetText(TextTypes.Button);

            ArtLog.D(message);

            return message;
        }

        protected override void Dispose(DisposeTypes type)
        {
            this.IndexChangedEvent -= this.OnIndexChanged;
            this.FocusGained -= OnFocusGained;

            base.Dispose(type);
        }

        private void OnIndexChanged(object sender, IndexChangedArgs e)
        {
            ArtLog.I($"OnIndexChanged. Index : {e.Index}");

            // The index is stored before the type lookup, so ToString describes the label just
            // chosen.
            this.index = e.Index;

            this.clickedHandler?.Invoke(this, buttonTypes[this.index]);
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            this.RaiseToTop();
        }
    }
}
