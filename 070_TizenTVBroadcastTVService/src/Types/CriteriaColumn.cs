namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// Columns of the channel list under the names the channel-list apps use (the numbers are those
    /// of CriteriaHelper.Column / ServiceData.Tag): the id, the type, the logical channel number
    /// (major), the minor number, the place in the list, the programme source and whether the
    /// number can be keyed in.
    /// </summary>
    public enum CriteriaColumn
    {
        eCHANNEL_TYPE = 1,
        eID = 12,
        eLCN = 13,
        eMINOR = 14,
        eLOCKED = 34,
        ePROGRAMME_SOURCE_ID = 63,
        eSERVICE_INDEX = 86,
        eNUMBER_SELECTABLE = 88,
    }

    /// <summary>How a channel is locked.</summary>
    public enum LockedMode
    {
        UNLOCKED = 0,
        LOCKED = 1,
        PARENTAL = 2,
        // The names the live-TV PIG tiles (035) use; LockBlocked: locked and its unlock blocked.
        Unlocked = UNLOCKED,
        Locked = LOCKED,
        LockBlocked = 3,
    }
}
