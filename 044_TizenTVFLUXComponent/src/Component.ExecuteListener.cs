namespace Tizen.TV.FLUX.Component
{
    public partial class Component
    {
        /// <summary>Someone listens to Execute (Return then raises Execute and is consumed, see OnKey).</summary>
        internal bool HasExecuteListener => Execute != null;
    }
}
