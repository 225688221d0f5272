namespace Tizen.TV.FLUX.Component
{
    public partial class FluxLayoutParam
    {
        public FluxLayoutParam()
        {
        }

        /// <summary>The parameters of a layout of that type (<see cref="type"/>), as the markup gives them (x:Arguments).</summary>
        public FluxLayoutParam(LayoutTypes type)
        {
            this.type = type;
        }
    }
}
