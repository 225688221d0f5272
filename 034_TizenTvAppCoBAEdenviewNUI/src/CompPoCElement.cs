using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Class for element of CompCSFS Component
    /// </summary>
    public class CompPoCElement : Element
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">Parent of this element</param>
        /// <param name="json">Json string</param>
        public CompPoCElement(Entity parent, string json = null)
            : base(parent, json)
        {
        }
        /// <summary>
        /// Intentionally empty, so updating this element changes nothing beyond the UIJson and Menu
        /// that CompCSFS assigns.
        /// </summary>
        public override void Update()
        {
        }
    }
}
