namespace Tizen.TV.FLUX.Component
{
    public partial class Component
    {
        /// <summary>Someone listens to Execute (Return on a component whose keys the app does not listen to then raises Execute, see OnKey).</summary>
        internal bool HasExecuteListener => Execute != null;
    }
}
