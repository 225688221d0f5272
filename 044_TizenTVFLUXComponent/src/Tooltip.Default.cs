namespace Tizen.TV.FLUX.Component
{
    public partial class Tooltip
    {
        /// <summary>A tooltip of the default look with no label yet.</summary>
        public Tooltip() : this("C_Tooltip_01", "")
        {
        }
    }
}
