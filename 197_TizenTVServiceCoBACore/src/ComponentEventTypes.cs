namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// An event of a component that ComponentObserver hands to its listeners; the value is the
    /// listener slot, the bit of Mask.EventType (Begin is the focus).
    /// </summary>
    public enum CompEventType
    {
        Begin = 1,
        Unfocused = 2,
        Selected = 3,
        MenuSet = 5,
        AddItem = 6,
        UpdateItem = 7,
        InsertItem = 8,
        Show = 9,
        Hide = 10,
        // The names the hotel components (013) use.
        GENERAL_SELECTED = Selected,
        MENU_SET = MenuSet,
        // The names the source layer (023) uses.
        EVENT_TYPE_FOCUS = Begin,
        EVENT_TYPE_UNFOCUS = Unfocused,
        // The names the contents browser's observer (055) uses; the language change has a slot of
        // its own that no part notifies yet.
        SELECTED = Selected,
        SHOW = Show,
        FOCUSED = Begin,
        LanguageChanged = 17,
        // The names the lifestyle components (053) use: a focus, a press, and the launch of a
        // child, which is the selection of the current element.
        COMP_EVENT_COMP_GOT_FOCUS = Begin,
        COMP_EVENT_COMP_PRESSED = Selected,
        EV_LAUNCH_CHILD = Selected,
    }

    /// <summary>
    /// A notification of ComponentObserver; the value is the slot of Mask.NotifyType (a component
    /// added to the tree shares the slot of Mask.EventType.Run).
    /// </summary>
    public enum CompNotifyType
    {
        ComponentAdd = 4,
        Run = 11,
        Exit = 12,
        MenuSelected = 13,
        Create = 14,
        ComponentRemove = 15,
        // A component's show condition changed (the hotel observer, 013, listens for it); no part
        // notifies it.
        CONDITION_CHANGE = 16,
    }

    /// <summary>How a list of the launcher changed.</summary>
    public enum ChangeType
    {
        Init,
        Add,
        Insert,
        Remove,
        Move,
        Rename,
        // The media launcher names them the older way: a whole list loaded or synced is an Init,
        // an id replaced by another (old id, new id) a Rename.
        CHANGETYPE_LOADED = Init,
        CHANGETYPE_SYNC = Init,
        CHANGETYPE_INSERT = Insert,
        CHANGETYPE_UPDATE = Rename,
    }
}
