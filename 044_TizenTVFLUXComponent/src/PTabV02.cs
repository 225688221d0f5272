/*
 * Defines a vertical tab list at 1-2 and keeps every other setting from the base, including item
 * creation and item size.
 */
namespace Tizen.TV.FLUX.Component
{
    public class PTabV02 : TabPresetBase
    {
        public PTabV02()
            : base()
        {
            Initialize();
        }

        private void Initialize()
        {
            CreateTabList("1-2", "Vertical");
        }
    }
}
