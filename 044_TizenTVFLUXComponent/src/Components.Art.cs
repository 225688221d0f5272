using System;
using System.ComponentModel;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class ComponentBase
    {
        /// <summary>The background picture loads before the component shows (kept).</summary>
        public bool BackgroundImageSynchronousLoading { get; set; }
    }

    public partial class ImageTileBasic
    {
        /// <summary>Send the Return key on (to KeyEvent listeners) instead of raising Execute.</summary>
        public bool SendKeyInsteadExecute { get; set; }

        public override bool OnKey(Tizen.NUI.Key key)
        {
            if (SendKeyInsteadExecute)
            {
                return false;
            }
            return base.OnKey(key);
        }
    }

    public partial class ImageTileBottom
    {
        /// <summary>Send the Return key on (to KeyEvent listeners) instead of raising Execute.</summary>
        public bool SendKeyInsteadExecute { get; set; }

        public override bool OnKey(Tizen.NUI.Key key)
        {
            if (SendKeyInsteadExecute)
            {
                return false;
            }
            return base.OnKey(key);
        }
    }

    public partial class Card
    {
        /// <summary>Send the Return key on (to KeyEvent listeners) instead of raising Execute.</summary>
        public bool SendKeyInsteadExecute { get; set; }

        public override bool OnKey(Tizen.NUI.Key key)
        {
            if (SendKeyInsteadExecute)
            {
                return false;
            }
            return base.OnKey(key);
        }
    }

    public partial class ImageTileOverlay
    {
        /// <summary>The main info (title, artist) shows only while the tile has the focus (kept).</summary>
        public bool VisibleMainInfoOnFocusedStateOnly { get; set; }
    }

    public partial class ImageTileBottom
    {
        /// <summary>The main info shows only while the tile has the focus (kept).</summary>
        public bool VisibleMainInfoOnFocusedStateOnly { get; set; }

        /// <summary>The tile pages through its texts in the pagination state (kept).</summary>
        public bool StatePaginatioEnabled { get; set; } = true;
    }

    public partial class ScrollView
    {
        public bool ScrollBarEnabled { get; set; }

        public bool ScrollShadowEnabled { get; set; }
    }

    public partial class Template
    {
        public string ThemeBackgroundColorChip { get; set; }
    }

    public partial class Loading
    {
        TextLabel text2;

        /// <summary>The second text under the indicator.</summary>
        public string Text2
        {
            get => text2?.Text ?? "";
            set
            {
                if (text2 == null)
                {
                    text2 = new TextLabel { Name = "Text2" };
                    Add(text2);
                }
                text2.Text = value ?? "";
            }
        }

        public string MainTextThemeTextColorChip { get; set; }

        public string SubTextThemeTextColorChip { get; set; }
    }

    public partial class ButtonBasicText
    {
        ImageBox icon;

        /// <summary>An icon beside the label (element "Icon"), made on first use.</summary>
        public string IconResourceURL
        {
            get => icon?.ResourceUrl ?? "";
            set
            {
                if (icon == null)
                {
                    icon = new ImageBox { Name = "Icon" };
                    Add(icon);
                    RegisterElement("Icon", icon);
                }
                icon.ResourceUrl = value;
            }
        }
    }

    public partial class ButtonBasicIcon : INotifyPropertyChanged
    {
        /// <summary>Raised through OnPropertyChanged when a property of the button changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    public partial class TextArea
    {
        /// <summary>The "more" button's icon of the text area (kept).</summary>
        public string ButtonIconResourceUrl { get; set; }

        /// <summary>Keys that reach the text area's button.</summary>
        public event EventHandler<View.KeyEventArgs> ButtonKeyEvent;

        internal bool RaiseButtonKeyEvent(View.KeyEventArgs e)
        {
            if (ButtonKeyEvent == null)
            {
                return false;
            }
            ButtonKeyEvent(this, e);
            return true;
        }
    }
}
