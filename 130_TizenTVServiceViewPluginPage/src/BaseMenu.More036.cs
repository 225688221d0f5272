using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    // The Edenview page plug-in (036, which builds this file too) hangs its menus on a list or an
    // item view rather than on a tile view.
    internal partial class BaseMenu
    {
        /// <summary>The view the menu hangs on when it has no parent tile view.</summary>
        protected Component anchor = null;

        /// <summary>The focus place of the menu (set by the layer that shows it).</summary>
        public FocusType CurrentType
        {
            get => currentType;
            set => currentType = value;
        }

        /// <summary>A menu on a view (a list or an item view) whose focused item is scaled by selectedScale.</summary>
        protected BaseMenu(List<MenuItemData> datas, Component anchor, float selectedScale)
        {
            if (anchor == null || datas == null)
            {
                return;
            }
            this.anchor = anchor;
            dataList = datas;
            normalSize.Height = ButtonItemHeight * dataList.Count + ((TopPadding + 1) * 2);
            float scale = selectedScale > 0 ? selectedScale : 1f;
            showMenuScaleFactor = new Vector3(1 / scale, 1 / scale, 1);
            hideMenuScaleFactor = new Vector3(showMenuScaleFactor.X / 0.95f, showMenuScaleFactor.X / 0.95f, 1);
        }
    }
}
