namespace MimeVex.Settings.SettingsLayout
{
    /// <summary>
    /// What SettingsViewModel.UXUpdateEvent (087) reports: 0 after device and favorite loads, 1 when
    /// a favorite migration status arrives.
    /// </summary>
    internal enum SettingsUXUpdateEventType
    {
        SettingsUXUpdateEventType_Favorite = 0,
        SettingsUXUpdateEventType_FavoriteLastSyncedTime = 1,
    }

    /// <summary>
    /// The same event as the notification tab reads it: 0 (the device loads) changes the devices
    /// whose notifications it lists.
    /// </summary>
    internal enum SettingsUpdateType
    {
        Notification = 0,
        FavoriteLastSyncedTime = 1,
    }
}
