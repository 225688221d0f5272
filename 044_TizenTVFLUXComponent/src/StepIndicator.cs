namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A step indicator: "previous" arrow and label (elements "ArrowL", "TextL"), the steps in the
    /// middle ("ComponentArea", a pagination whose selected dot is the current step), and the
    /// "next" label and arrow ("TextR", "ArrowR"), from a StepIndicatorPresetBase preset. A preset
    /// name without a class of its own gets the dot steps of C_StepIndicator_02.
    /// </summary>
    public partial class StepIndicator : Component
    {
        int totalStep;
        int currentStep;

        public StepIndicator(string preset) : base(preset)
        {
            if (this.preset == null)
            {
                this.preset = new CStepIndicator02();
                this.preset.Attach(this);
                State.MergeFrom(this.preset.ComponentState);
                this.preset.SetComponentProperty(this);
            }
        }

        StepIndicatorPresetBase Steps => preset as StepIndicatorPresetBase;

        public string PreviousText
        {
            get => Steps?.TextL?.Text;
            set
            {
                if (Steps?.TextL != null)
                {
                    Steps.TextL.Text = value;
                }
            }
        }

        public string NextText
        {
            get => Steps?.TextR?.Text;
            set
            {
                if (Steps?.TextR != null)
                {
                    Steps.TextR.Text = value;
                }
            }
        }

        /// <summary>The number of steps (one dot each).</summary>
        public int TotalStep
        {
            get => totalStep;
            set
            {
                totalStep = value < 0 ? 0 : value;
                if (Steps?.pagination != null)
                {
                    Steps.pagination.PageCount = totalStep;
                }
                CurrentStep = currentStep;
            }
        }

        /// <summary>The current step, from 0; kept within the steps there are.</summary>
        public int CurrentStep
        {
            get => currentStep;
            set
            {
                currentStep = totalStep > 0 ? global::System.Math.Clamp(value, 0, totalStep - 1) : 0;
                if (Steps?.pagination != null)
                {
                    Steps.pagination.SelectedIndex = currentStep;
                }
            }
        }

        public void Update() => UpdateLayout();
    }
}
