/*
 * Plain data holder for an action's ID, type, location ID and result flag, with no behaviour.
 */
namespace Tizen.TV.SmartThingsPreview.FrwkInterface
{
    using System;

    public class MainAction
    {
        public string Id { get; set; }
        public Tizen.TV.GarvaVel.DataType Type { get; set; }
        public string LocationId { get; set; }
        public bool Result { get; set; }
    }
}
