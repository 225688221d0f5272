/*
 * Defines the Rvu source element, which only passes true to CompSourceElementBase.
 */
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    internal class CompSourceRvuElement : CompSourceElementBase
    {
        public CompSourceRvuElement(Entity entity)
            : base(entity, true)
        {
        }
    }
}
