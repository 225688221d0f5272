using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>Told by TVPlusSupportedExternalLayerHandler what changed and its new value.</summary>
    public delegate void DelegateExternalLayerStateChanged(TVPlusSupportedExternalLayerHandler.ChangedType type, int changedValue);

    /// <summary>Fills the detail information of a source (the view-information menu item asks its tile).</summary>
    public delegate void DelegateGetDetailInformation(out ResourceSource.UsbDetailInfo viewInfo);

    /// <summary>Fills the list with the ids of the source layer's visible tiles, in order.</summary>
    public delegate void DelegateGetSortedVisibleChildList(ref List<string> sortedChildList);
}
