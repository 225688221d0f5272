/*
 * Holds one EnterHowToType value, which is set after the empty constructor runs.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    public class HowToInfo
    {
        public EnterHowToType EnterType { get; set; }

        public HowToInfo()
        {
        }
    }
}
