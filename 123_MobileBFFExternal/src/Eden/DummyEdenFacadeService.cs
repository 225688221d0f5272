/*
 * Declares an empty class whose constructor does nothing and which holds no state.
 */
namespace MobileBFF.External.Eden
{
    public class DummyEdenFacadeService
    {
        public DummyEdenFacadeService() {
        }
    }
}
