/*
 * Defines the set of UI parts for one screen zone and the abstract base that every preview layout
 * derives from. A derived class fills SelectedTempleteUIList with one LayoutTypeItemSet per screen
 * position. SetCurrent, SetSelected and SetNotSelected then look up a position, restyle its
 * background chip, number and icon, and refresh its frame. Each of the three state methods sets
 * all three of those, so they can be called in any order and the last call decides a zone's look.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp
{
    /// <summary>
    /// Groups the parts of one zone. All fields start null and must be filled when the zone is
    /// built, since the state methods dereference them without checks.
    /// </summary>
    public class LayoutTypeItemSet
    {
        public ZoneFrameLayout ZoneFrame = null;
        public ZoneBackgroundImage ZoneBackground = null;
        public ZoneImageLayout ZoneImageLayout = null;
        public ZoneNumLayout ZoneNumLayout = null;
        /// <summary>
        /// Set true only by the PIP preview; SetNotSelected reads it to choose the background chip.
        /// </summary>
        public bool IsPIPZone = false;
    }

    public abstract class LayoutTypeBase : Layout
    {
        /// <summary>
        /// Keyed by screen position. It stays null until a derived class builds it, and the state
        /// methods return early while it is null.
        /// </summary>
        protected Dictionary<MVInfo.MVScreenPosition, LayoutTypeItemSet> SelectedTempleteUIList = null;

        protected LayoutTypeBase(LayoutTypes type) : base(type)
        {
        }

        public void SetRootBackgroundImage(string url)
        {
            FSLogger.Error(url ?? "", "SetRootBackgroundImage");
            // Only the exact empty string picks the half-transparent black color (alpha 0.5). Null
            // fails this test and is assigned to BackgroundImage as it is.
            if (url == "")
            {
                this.BackgroundColor = new Tizen.NUI.Color(0f, 0f, 0f, 0.5f);
            }
            else
            {
                this.BackgroundImage = url;
            }
        }

        /// <summary>
        /// With no icon, shows the number in its current style and hides the image; with an icon,
        /// shows the icon in place of the number.
        /// </summary>
        internal void SetCurrent(MVInfo.MVScreenPosition screenNum, string iconUrl = "")
        {
            // An unknown position or an unbuilt dictionary only logs the call and leaves every
            // zone unchanged.
            if (SelectedTempleteUIList == null || (!SelectedTempleteUIList.ContainsKey(screenNum)))
            {
                FSLogger.Error($"Invalid Position {screenNum}", "SetCurrent");
                return;
            }

            FSLogger.Error($"{screenNum} SetCurrent", "SetCurrent");
            SelectedTempleteUIList[screenNum].ZoneBackground.ThemeBackgroundColorChip = "CC_BG240";

            if (string.IsNullOrEmpty(iconUrl))
            {
                SelectedTempleteUIList[screenNum].ZoneNumLayout.SetCurrent();
                SelectedTempleteUIList[screenNum].ZoneImageLayout.Hide();

            }
            else
            {
                SelectedTempleteUIList[screenNum].ZoneNumLayout.Hide();
                SelectedTempleteUIList[screenNum].ZoneImageLayout.Show(iconUrl);
            }
            // Refreshes the zone's frame after its children changed style or visibility.
            SelectedTempleteUIList[screenNum].ZoneFrame.UpdateLayout();
        }

        /// <summary>
        /// Returns a zone to its idle look: number shown in idle style, icon hidden.
        /// </summary>
        internal void SetNotSelected(MVInfo.MVScreenPosition screenNum)
        {
            if (SelectedTempleteUIList == null || (!SelectedTempleteUIList.ContainsKey(screenNum)))
            {
                FSLogger.Error($"Invalid Position {screenNum}", "SetNotSelected");
                return;
            }

            FSLogger.Error($"{screenNum} SetNotSelected", "SetNotSelected");
            // PIP zones get CC_Basic105 here. Every other zone gets CC_BG210, which SetSelected
            // also uses for all zones.
            SelectedTempleteUIList[screenNum].ZoneBackground.ThemeBackgroundColorChip = SelectedTempleteUIList[screenNum].IsPIPZone is true ? "CC_Basic105" : "CC_BG210";
            SelectedTempleteUIList[screenNum].ZoneNumLayout.SetNotSelected();
            SelectedTempleteUIList[screenNum].ZoneImageLayout.Hide();
            SelectedTempleteUIList[screenNum].ZoneFrame.UpdateLayout();
        }

        /// <summary>
        /// Shows the icon in place of the number. iconUrl goes straight to Show, without the empty
        /// test SetCurrent makes.
        /// </summary>
        internal void SetSelected(MVInfo.MVScreenPosition screenNum, string iconUrl)
        {
            if (SelectedTempleteUIList == null || (!SelectedTempleteUIList.ContainsKey(screenNum)))
            {
                FSLogger.Error($"Invalid Position {screenNum}", "SetSelected");
                return;
            }

            FSLogger.Error($"{screenNum} SetSelected", "SetSelected");
            SelectedTempleteUIList[screenNum].ZoneBackground.ThemeBackgroundColorChip = "CC_BG210";
            SelectedTempleteUIList[screenNum].ZoneNumLayout.Hide();
            SelectedTempleteUIList[screenNum].ZoneImageLayout.Show(iconUrl);

            SelectedTempleteUIList[screenNum].ZoneFrame.UpdateLayout();
        }

        /// <summary>
        /// Logs the call and hands every dispose type on to the base Layout.
        /// </summary>
        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            FSLogger.Error("Dispose");

            if (type == Tizen.NUI.DisposeTypes.Explicit)
            {
            }

            base.Dispose(type);
        }
    }
}
