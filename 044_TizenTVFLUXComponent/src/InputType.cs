namespace Tizen.TV.FLUX.Component
{
    /// <summary>The kinds of input a component takes: their names are the keys of Component.InputEnabler.</summary>
    public enum InputType
    {
        Touch,
        Tap,
    }
}
