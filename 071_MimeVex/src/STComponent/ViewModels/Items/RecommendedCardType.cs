namespace MimeVex.STComponent.ViewModels.Items
{
    /// <summary>What a recommended card of the Favorites tab suggests.</summary>
    public enum RecommendedCardType
    {
        SmartThingsHubWithMatter,
        MapView,
        BixbyVoiceControlHint,
        IoTSensorFunctionality,
        MovieScene,
        GameScene,
    }
}
