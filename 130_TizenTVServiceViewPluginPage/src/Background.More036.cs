using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    // What the Edenview page plug-in (036, which builds these files too) asks of the page backgrounds.

    internal partial class BaseBackground
    {
        /// <summary>The rows' backgrounds are dimmed (a popup is over the page) or not.</summary>
        public virtual void SetDim(bool isDim)
        {
        }

        /// <summary>The row whose background the view is (-1: none).</summary>
        public virtual int GetCount(View item)
        {
            return -1;
        }

        /// <summary>A row scrolled its content (its index, offset, the scroll type and the progress): the background follows it.</summary>
        public virtual void UpdateBackgroundScrollType(int index, int offset, string scrollType, float progress)
        {
        }

        /// <summary>One background a row, dimmed as the page is.</summary>
        public virtual void UpdateLayerBackground(IReadOnlyList<TileViewModel> layerList, bool isDim)
        {
            UpdateLayerBackground(layerList);
            SetDim(isDim);
        }
    }

    internal partial class OffsetScrollBackground
    {
        public override int GetCount(View item)
        {
            return item is ContentLayerBackgroundLayout layer ? layerBackgroundList.IndexOf(layer) : -1;
        }
    }

    public partial class ContentLayerBackgroundLayout
    {
        /// <summary>The row's layer drawn in this background now (the row moves it in when it shows).</summary>
        public View ChildLayout { get; set; }
    }

    internal partial class BackgroundView
    {
        /// <summary>The page's background resources (its root tile's UI extension).</summary>
        internal class BackgroundExtension : BackgroundUtil.BackgroundExtension
        {
        }

        public BackgroundView(object parentObj, BackgroundExtension extension)
            : this(parentObj, extension?.lighting_url, extension?.lighting_url_portrait, extension?.bg_colorchip, extension?.bg_bottom_colorchip, extension?.bg_gradient_url)
        {
        }

        /// <summary>The page's colours (and lighting) changed.</summary>
        internal void UpdateBackgroundColor(BackgroundExtension extension)
        {
            if (extension == null)
            {
                return;
            }
            if (bgLayout != null && !string.IsNullOrEmpty(extension.bg_colorchip))
            {
                bgLayout.ThemeBackgroundColorChip = extension.bg_colorchip;
            }
            if (bottomBgLayout != null && !string.IsNullOrEmpty(extension.bg_bottom_colorchip))
            {
                bottomBgLayout.ThemeBackgroundColorChip = extension.bg_bottom_colorchip;
            }
            if (bottomGradient != null && !string.IsNullOrEmpty(extension.bg_gradient_url))
            {
                bottomGradient.ResourceUrl = extension.bg_gradient_url;
            }
        }

        /// <summary>The screen turned (onShow: the page is shown).</summary>
        internal void OnAngleChanged(bool onShow)
        {
            OnAngleChanged();
        }
    }

    internal partial class BackgroundUtil
    {
        internal static void GetBackgroundResource(Tile tile, out BackgroundView.BackgroundExtension extension)
        {
            GetBackgroundResource(tile, out string lighting, out string lightingPortrait, out string bgColorChip, out string bottomBgColorChip, out string bgGradient);
            extension = new BackgroundView.BackgroundExtension
            {
                lighting_url = lighting ?? "",
                lighting_url_portrait = lightingPortrait ?? "",
                bg_colorchip = bgColorChip ?? "",
                bg_bottom_colorchip = bottomBgColorChip ?? "",
                bg_gradient_url = bgGradient ?? "",
            };
        }
    }
}
