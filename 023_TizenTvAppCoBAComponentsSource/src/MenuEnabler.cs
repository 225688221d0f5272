using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>What a source tile is asked before its options menu offers an item.</summary>
    public enum MenuEnablerType
    {
        MbrAbility,
        NotDuplicated,
        Editable,
        OriginalComponent,
        AnynetPlus,
        Usb,
        SetUpTVAvailable,
    }

    /// <summary>A source tile answers whether a menu item applies to it (CompSourceBase).</summary>
    public interface IMenuEnabler
    {
        bool CheckMenuEnabler(MenuEnablerType type);
    }

    /// <summary>A source tile does what its menu items ask (CompSourceBase).</summary>
    public interface IMenuDelegator
    {
        void DelegateAddToHome();

        void DelegateGetDetailInformation(out ResourceSource.UsbDetailInfo viewInfo);

        void DelegateGetPayloadForEditMenu(out Dictionary<string, string> payload);

        void DelegateGetPayloadForSetUpTVMenu(out Dictionary<string, string> payload);
    }
}
