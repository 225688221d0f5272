/*
 * A text box whose text colour changes while it has focus. The colour chip set through
 * ThemeTextColorChip is cached, so OnFocusLost can restore it after OnFocusGained has applied the
 * focus chip. PointSize and ThemeTextColorChip hide the base members, keeping a copy and also
 * writing the value to the base.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;


namespace NudgeService.Common.Widget
{
    public class NudgeTextBox : TextBox
    {
        private bool enlarge;
        private string themeColorChip;

        private int pointSize;
        public int PointSize
        {
            get
            {
                return pointSize;
            }
            set
            {
                pointSize = value;
                base.PointSize = pointSize;
            }
        }

        /// <summary>
        /// The cached value is the resting colour that OnFocusLost restores. If it was never set,
        /// losing focus passes null to the base.
        /// </summary>
        public string ThemeTextColorChip
        {
            get
            {
                return themeColorChip;
            }
            set
            {
                themeColorChip = value;
                base.ThemeTextColorChip = themeColorChip;
            }
        }



        public NudgeTextBox(string preset = "C_TextBoxSingleLine_01", bool enlarge = false) : base(preset)
        {
            this.enlarge = enlarge;
            MinimumUnitSize = new UnitSize(1, 1);
        }

        protected override void Dispose(DisposeTypes type)
        {
            Logger.Info();
            // Returns early if the base has already marked the box as disposed.
            if (disposed)
                return;

            base.Dispose(type);
        }

        public void OnFocusGained(string focusChip = "CC_Basic2100")
        {
            // Sets only the base chip, so the cached resting colour is kept.
            base.ThemeTextColorChip = focusChip;
            base.OnFocusGained();
        }

        public override void OnFocusLost()
        {
            base.ThemeTextColorChip = themeColorChip;
            base.OnFocusLost();
        }




        public void OnHighContrastChanged(object obj)
        {
            Logger.Info();
        }

        public void OnEnlargeChanged(object obj)
        {
            Logger.Info();
        }
        public void OnLanguageChanged(object obj)
        {
            Logger.Info();
        }
        
    }
}
