using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The TV's radio item: an indicator and a text. Return on a focused, enabled item checks it;
    /// a checked item's indicator shows, an unchecked one's is hidden, a disabled item is dimmed.
    /// In a RadioButtonGroup, checking one item unchecks the others.
    /// </summary>
    public partial class RadioItem : View
    {
        /// <summary>How an item looks: its text and the colour of its indicator.</summary>
        public class Attributes
        {
            public float TextPointSize { get; set; }
            public Color TextColor { get; set; }
            public Color IndicatorColor { get; set; }
        }

        private const float DisabledOpacity = 0.4f;

        private readonly View indicator;
        private readonly TextLabel textLabel;
        private bool checkState;
        private bool stateEnable = true;

        public RadioItem(Attributes attributes)
        {
            Focusable = true;
            indicator = new View
            {
                Name = "Indicator",
                Size2D = new Size2D(20, 20),
                Position2D = new Position2D(0, 10),
                BackgroundColor = attributes?.IndicatorColor,
            };
            indicator.Hide();
            textLabel = new TextLabel
            {
                Name = "Text",
                Position2D = new Position2D(24, 0),
                WidthResizePolicy = ResizePolicyType.SizeFixedOffsetFromParent,
                SizeModeFactor = new Vector3(-24, 0, 0),
                HeightResizePolicy = ResizePolicyType.FillToParent,
                VerticalAlignment = VerticalAlignment.Center,
            };
            if (attributes != null)
            {
                textLabel.PointSize = attributes.TextPointSize;
                if (attributes.TextColor != null)
                {
                    textLabel.TextColor = attributes.TextColor;
                }
            }
            Add(indicator);
            Add(textLabel);
            KeyEvent += OnKey;
        }

        /// <summary>The group the item was added to, if any.</summary>
        internal RadioButtonGroup Group { get; set; }

        public string Text
        {
            get => textLabel.Text;
            set => textLabel.Text = value ?? "";
        }

        public bool CheckState
        {
            get => checkState;
            set
            {
                checkState = value;
                if (value)
                {
                    indicator.Show();
                    Group?.Checked(this);
                }
                else
                {
                    indicator.Hide();
                }
            }
        }

        /// <summary>False dims the item and ignores Return on it.</summary>
        public bool StateEnable
        {
            get => stateEnable;
            set
            {
                stateEnable = value;
                Opacity = value ? 1.0f : DisabledOpacity;
            }
        }

        private bool OnKey(object source, KeyEventArgs e)
        {
            if (e.Key.KeyPressedName != "Return" || !stateEnable)
            {
                return false;
            }
            if (e.Key.State == Key.StateType.Down)
            {
                CheckState = true;
            }
            return true;
        }
    }
}
