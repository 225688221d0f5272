using System;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX playback slider: a state icon (element "StateIcon"), the played time
    /// ("CurrentTime"), the bar whose fill is CurrentValue between MinValue and MaxValue
    /// ("Progress") and the total time ("TotalTime"), in a row ("RootLayout"). A value set by
    /// touch or pointer raises ValueChangedEvent; keys go to the app's KeyEvent handlers.
    /// </summary>
    public partial class PlaybackSlider : Component
    {
        public class ValueChangedArgs : EventArgs
        {
            public int CurrentValue { get; set; }
            public PanGestureState.DragAndDropMode DragAndDropMode { get; set; }
        }

        readonly Layout row = new Layout(LayoutTypes.Horizontal) { Name = "RootLayout" };
        readonly ImageBox stateIcon = new ImageBox { Name = "StateIcon", UnitSize = new UnitSize(4, 4) };
        readonly TextBox currentTime = new TextBox { Name = "CurrentTime", UnitSize = new UnitSize(12, 4) };
        readonly ProgressBar bar = new ProgressBar { Name = "Progress", UnitSizeHeight = 1 };
        readonly TextBox totalTime = new TextBox { Name = "TotalTime", UnitSize = new UnitSize(12, 4) };

        public PlaybackSlider() : this("C_PlaybackSlider_01")
        {
        }

        public PlaybackSlider(string preset) : base(preset)
        {
            row.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            row.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            row.LayoutParam.Align = Aligns.CenterLeft;
            row.LayoutParam.Rearrange = RearrangeRules.Off;
            bar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            bar.LayoutParam.Weight = 1;
            row.Add(stateIcon);
            row.Add(currentTime);
            row.Add(bar);
            row.Add(totalTime);
            Add(row);
            RegisterElement("RootLayout", row);
            RegisterElement("StateIcon", stateIcon);
            RegisterElement("CurrentTime", currentTime);
            RegisterElement("Progress", bar);
            RegisterElement("TotalTime", totalTime);
        }

        public event EventHandler<ValueChangedArgs> ValueChangedEvent;

        public int MinValue
        {
            get => (int)bar.MinValue;
            set => bar.MinValue = value;
        }

        public int MaxValue
        {
            get => (int)bar.MaxValue;
            set => bar.MaxValue = value;
        }

        public int CurrentValue
        {
            get => (int)bar.CurrentValue;
            set => bar.CurrentValue = value;
        }

        /// <summary>How far one step moves the value (0: the app moves it).</summary>
        public int Step { get; set; }

        public string CurrentTime
        {
            get => currentTime.Text;
            set => currentTime.Text = value;
        }

        public string TotalTime
        {
            get => totalTime.Text;
            set => totalTime.Text = value;
        }

        public string StateIconURL
        {
            get => stateIcon.ResourceUrl;
            set => stateIcon.ResourceUrl = value;
        }

        /// <summary>A value the user set by touch or pointer: takes it and tells the listeners.</summary>
        public void SetValueByUser(int value, PanGestureState.DragAndDropMode mode)
        {
            CurrentValue = value;
            ValueChangedEvent?.Invoke(this, new ValueChangedArgs { CurrentValue = CurrentValue, DragAndDropMode = mode });
        }
    }
}
