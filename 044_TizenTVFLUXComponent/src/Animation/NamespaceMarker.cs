namespace Tizen.TV.FLUX.Component.Animation
{
    // The component animations' namespace: apps import it; what they call of it is added here.
    internal static class NamespaceMarker
    {
    }
}
