/*
 * A routine tile with a routine extension created on construction.
 */
namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    public class UIJsonRoutine : UIJsonTile
    {
        public UIJsonRoutineExtension extension { get; set; } = new UIJsonRoutineExtension();
    }
}
