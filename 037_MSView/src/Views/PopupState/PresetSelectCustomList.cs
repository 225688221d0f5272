/*
 * Sets up a list view on the P_ListV_01 style with a 69 by 49 unit size, press feedback on,
 * bounce-back off, and padding of 3, 3, 2 and 0.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Views.PopupState
{
    internal class PresetSelectCustomList : ListV
    {
        public PresetSelectCustomList() : base("P_ListV_01")
        {
            Initialize();
        }

        private void Initialize()
        {
            Name = "PresetSelectCustomList";
            UnitSize = new UnitSize(69, 49);
            PressFeedbackEnabled = true;
            BounceBackEnabled = false;

            // The Extents object is disposed when the using block ends, after it has been assigned
            // to Padding.
            using (Extents padding = new Extents(3, 3, 2, 0))
            {
                Padding = padding;
            }
        }
    }
}
