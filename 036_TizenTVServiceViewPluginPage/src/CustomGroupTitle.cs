using System;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The title of a group in a layer's list: the group's title (and, for "layerwithsub", its
    /// subtitle) in the layer's title style. With showAttribute "focused" it is shown only while
    /// the layer has the focus (asked through hasFocus when the text is set).
    /// </summary>
    internal class CustomGroupTitle : Layout
    {
        private readonly Func<bool> hasFocus;
        private readonly bool withSubtitle;
        private readonly string showAttribute;
        private TextBox titleText;
        private TextBox subtitleText;

        public CustomGroupTitle(Func<bool> hasFocus, bool withSubtitle, string showAttribute) : base(LayoutTypes.Vertical)
        {
            this.hasFocus = hasFocus;
            this.withSubtitle = withSubtitle;
            this.showAttribute = showAttribute;
            Name = "CustomGroupTitle";
            titleText = new TextBox { Name = "GroupTitle" };
            Add(titleText);
            if (withSubtitle)
            {
                subtitleText = new TextBox { Name = "GroupSubtitle" };
                Add(subtitleText);
            }
        }

        public void UpdateText(string title, string subtitle, LayerViewStyleData style)
        {
            if (titleText == null)
            {
                return;
            }
            titleText.Text = title ?? "";
            if (style?.TitleData != null)
            {
                titleText.UnitSizeHeight = style.TitleData.Height;
                titleText.PointSize = style.TitleData.PointSize;
                titleText.ThemeTextColorChip = style.TitleData.ColorChip;
            }
            if (subtitleText != null)
            {
                subtitleText.Text = subtitle ?? "";
            }
            if (showAttribute == "focused" && !(hasFocus?.Invoke() ?? false))
            {
                Hide();
            }
            else
            {
                Show();
            }
            UpdateLayout();
        }

        public void OnDestroy()
        {
            titleText?.Unparent();
            titleText?.Dispose();
            titleText = null;
            subtitleText?.Unparent();
            subtitleText?.Dispose();
            subtitleText = null;
        }
    }
}
