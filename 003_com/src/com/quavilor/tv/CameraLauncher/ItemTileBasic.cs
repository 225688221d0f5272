/*
 * Base tile component built from a named preset; it keeps an IsSelected flag that OnSelected sets.
 * The focus overrides and Dispose pass straight to the base, and Dispose writes a log line first.
 */
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CameraLauncher
{
    public class ItemTileBasic : Component
    {

        public bool IsSelected { get; set; }

        /// <summary>
        /// The preset name goes to the base constructor together with a null second argument.
        /// </summary>
        public ItemTileBasic(string preset) : base(preset, null)
        {
            IsSelected = false;
        }

        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            Tizen.Log.Error("CameraLauncher", "Dispose");

            base.Dispose(type);
        }

        public override void OnFocusGained()
        {
            base.OnFocusGained();
        }

        public override void OnFocusLost()
        {
            base.OnFocusLost();
        }

        public virtual void OnSelected(bool select = true)
        {
            IsSelected = select;
        }
    }
}
