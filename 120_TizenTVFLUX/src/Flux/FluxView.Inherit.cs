namespace Tizen.TV.FLUX
{
    public partial class FluxView
    {
        bool inheritUIDirection = true;

        /// <summary>
        /// Whether the view follows the UI direction around it (true, the default); false keeps the
        /// direction it has now as its own, so a later change of the system direction leaves it be.
        /// </summary>
        public bool InheritUIDirection
        {
            get => inheritUIDirection;
            set
            {
                inheritUIDirection = value;
                if (!value && ownDirection == null)
                {
                    ownDirection = UIDirection;
                }
            }
        }
    }
}
