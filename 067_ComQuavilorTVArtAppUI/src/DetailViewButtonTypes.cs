namespace Com.Quavilor.TV.ArtApp.UI
{
    using Tizen.TV.FLUX.Component;

    /// <summary>
    /// Delegates handle your prototype of event handler method.
    /// A delegate should be a delegate that points to a method returning void.
    /// </summary>
    /// <param name="obj">Tizen.TV.FLUX.Component.ButtonBase obj</param>
    internal delegate void DetailViewButtonClickedHandler(ButtonBase obj, DetailViewButtonTypes buttonType);
#pragma warning restore SA1203 // Constants should appear before fields

    /// <summary>
    /// Types of buttons in detail view.
    /// </summary>
    internal enum DetailViewButtonTypes
    {
        /// <summary>
        /// The values are implicit, from 0 (SignIn) to 8 (Preview). FavoriteOn and FavoriteOff are
        /// separate members rather than one toggle.
        /// </summary>
        SignIn,

        Set,

        AcquireArtwork,

        FavoriteOn,

        FavoriteOff,

        FreeTrial,

        RenewMembership,

        GoToCollection,

        Preview,
        // names the art UI (067) uses
        None,
    }
}
