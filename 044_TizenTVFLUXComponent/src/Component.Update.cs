namespace Tizen.TV.FLUX.Component
{
    public partial class Component
    {
        /// <summary>Lays the component's elements out again after the caller changed them (the PC-on-screen plug-in, 210).</summary>
        public void Update() => UpdateLayout();
    }
}
