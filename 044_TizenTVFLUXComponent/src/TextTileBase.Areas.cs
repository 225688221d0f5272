using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class TextTileBase
    {
        /// <summary>Whether the main image ("MainImage") shows (kept when the preset has none).</summary>
        public bool ImageBoxVisibility
        {
            get => imageBoxVisibility;
            set => ShowElement("MainImage", imageBoxVisibility = value);
        }

        bool imageBoxVisibility = true;

        /// <summary>Whether the progress bar ("ProgressBar") shows.</summary>
        public bool ProgressBarVisibility
        {
            get => progressBarVisibility;
            set => ShowElement("ProgressBar", progressBarVisibility = value);
        }

        bool progressBarVisibility = true;

        /// <summary>Whether the sub text ("SubText1") shows.</summary>
        public bool SubText1Visibility
        {
            get => subText1Visibility;
            set
            {
                subText1Visibility = value;
                ShowElement("SubText1", value);
                ShowElement("SubText1R", value);
            }
        }

        bool subText1Visibility = true;

        /// <summary>How the info area ("InfoArea") places its items.</summary>
        public Aligns InfoAreaAlignment
        {
            get => InfoAreaParam()?.Align ?? infoAreaAlignment;
            set
            {
                infoAreaAlignment = value;
                if (InfoAreaParam() is FluxLayoutParam param)
                {
                    param.Align = value;
                }
            }
        }

        Aligns infoAreaAlignment = Aligns.TopLeft;

        /// <summary>The gap between the info area's items, in units.</summary>
        public int InfoAreaItemGap
        {
            get => InfoAreaParam()?.ItemGap ?? infoAreaItemGap;
            set
            {
                infoAreaItemGap = value;
                if (InfoAreaParam() is FluxLayoutParam param)
                {
                    param.ItemGap = value;
                }
            }
        }

        int infoAreaItemGap;

        /// <summary>The info area's padding, in units.</summary>
        public Padding InfoAreaPadding
        {
            get => InfoAreaParam()?.Padding ?? infoAreaPadding;
            set
            {
                infoAreaPadding = value;
                if (InfoAreaParam() is FluxLayoutParam param && value != null)
                {
                    param.Padding = value;
                }
            }
        }

        Padding infoAreaPadding = new Padding();

        /// <summary>The horizontal alignment of the main text.</summary>
        public HorizontalAlignment MainTextHorizontalAlignment
        {
            get => (GetElement("MainText") as TextBox)?.HorizontalAlign ?? HorizontalAlignment.Begin;
            set
            {
                if (GetElement("MainText") is TextBox text)
                {
                    text.HorizontalAlign = value;
                }
            }
        }

        /// <summary>Properties set on the main text by name (Component.SetProperty).</summary>
        public Dictionary<string, object> MainTextPropertyMap
        {
            get => mainTextPropertyMap;
            set
            {
                mainTextPropertyMap = value;
                if (value != null && GetElement("MainText") is Component text)
                {
                    text.SetProperty(value);
                }
            }
        }

        Dictionary<string, object> mainTextPropertyMap;

        /// <summary>Properties set on the main image by name (Component.SetProperty).</summary>
        public Dictionary<string, object> MainImagePropertyMap
        {
            get => mainImagePropertyMap;
            set
            {
                mainImagePropertyMap = value;
                if (value != null && GetElement("MainImage") is Component image)
                {
                    image.SetProperty(value);
                }
            }
        }

        Dictionary<string, object> mainImagePropertyMap;

        /// <summary>
        /// The app's view in the component area: it replaces what the area held (the area is made,
        /// as for ComponentAreaUnitSize, at the view's own unit size when it has none yet).
        /// </summary>
        public View ComponentAreaContent
        {
            get => componentAreaContent;
            set
            {
                var area = GetElement("ComponentArea");
                if (area == null)
                {
                    ComponentAreaUnitSize = (value as ComponentBase)?.UnitSize ?? new UnitSize(1, 1);
                    area = GetElement("ComponentArea");
                }
                if (componentAreaContent != null && componentAreaContent.GetParent() == area)
                {
                    area.Remove(componentAreaContent);
                }
                componentAreaContent = value;
                if (area != null && value != null)
                {
                    area.Add(value);
                }
            }
        }

        View componentAreaContent;

        FluxLayoutParam InfoAreaParam() => GetElement("InfoArea")?.LayoutParam;

        void ShowElement(string name, bool shown)
        {
            var element = GetElement(name);
            if (element == null)
            {
                return;
            }
            if (shown)
            {
                element.Show();
            }
            else
            {
                element.Hide();
            }
        }
    }
}
