using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The base of FLUX text tiles (<see cref="TextTilePreset"/> presets): a focusable tile whose
    /// main text (element "MainText") and selection control (check box, radio, switch: element
    /// "CheckBox") come from its preset. Without a preset class it builds a main text of its own.
    /// </summary>
    public partial class TextTileBase : Component
    {
        public enum SelectionTypes
        {
            None,
            CheckBox,
            Radio,
            Switch,
        }

        readonly TextBox ownMainText;

        public TextTileBase(string preset, bool enableUIPlate = true, SelectionTypes selectionType = SelectionTypes.None) : base(preset)
        {
            // A tile is an item the user moves onto and selects, as buttons are.
            Focusable = true;
            EnableUIPlate = enableUIPlate;
            SelectionType = selectionType;
            var tilePreset = this.preset as TextTilePreset;
            if (tilePreset == null && GetElement("MainText") == null)
            {
                ownMainText = new TextBox("C_TextBoxSingleLine_01") { PointSize = Constant.T28, VerticalAlign = VerticalAlignment.Center };
                ownMainText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                ownMainText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                ownMainText.WidthResizePolicy = ResizePolicyType.FillToParent;
                ownMainText.HeightResizePolicy = ResizePolicyType.FillToParent;
                Add(ownMainText);
                RegisterElement("MainText", ownMainText);
            }
            if (tilePreset != null)
            {
                switch (selectionType)
                {
                    case SelectionTypes.CheckBox: _ = tilePreset.CheckBox; break;
                    case SelectionTypes.Radio: _ = tilePreset.Radio; break;
                    case SelectionTypes.Switch: _ = tilePreset.Switch; break;
                }
            }
        }

        public bool EnableUIPlate { get; }

        public SelectionTypes SelectionType { get; }

        /// <summary>Whether the selection control shows.</summary>
        public bool CheckBoxVisibility
        {
            get => GetElement("CheckBox")?.Visibility ?? false;
            set
            {
                var control = GetElement("CheckBox");
                if (control == null)
                {
                    return;
                }
                if (value)
                {
                    control.Show();
                }
                else
                {
                    control.Hide();
                }
            }
        }

        /// <summary>The main text, wherever the tile keeps it.</summary>
        internal string MainTextBase
        {
            get => (GetElement("MainText") as TextBox)?.Text ?? "";
            set
            {
                if (GetElement("MainText") is TextBox text)
                {
                    text.Text = value ?? "";
                }
            }
        }

        /// <summary>Lets the main info area take the width the selection control and image leave.</summary>
        internal void UpdateUIForMainInfoAreaWidthReserved()
        {
            if (preset is TextTilePreset tilePreset && tilePreset.MainInfoArea != null)
            {
                tilePreset.MainInfoArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            }
        }

        /// <summary>Lays the tile out again at its current size.</summary>
        internal void UpdateLayoutWithoutSize()
        {
            if (IsLaidOut)
            {
                UpdateLayout();
            }
        }

        internal virtual void ChangeTextColorPreset(string mainTextColorPreset, string subTextColorPreset)
        {
            if (GetElement("MainText") is TextBox text)
            {
                text.ThemeTextColorPreset = mainTextColorPreset;
            }
            if (GetElement("SubText1") is TextBox sub)
            {
                sub.ThemeTextColorPreset = subTextColorPreset;
            }
        }

        /// <summary>Stops the text's marquee motion.</summary>
        internal void StopPlayingMotion()
        {
            if (GetElement("MainText") is TextBox text)
            {
                text.EnableAutoScroll = false;
            }
        }

        internal override void PreUpdateLayout()
        {
            (preset as TextTilePreset)?.UpdateTextAlign(UIDirection);
        }
    }
}
