/*
 * Holds one state's property values by name in two maps, split by whether the name is in a fixed
 * set of animatable names. A name lives in only one map at a time, and setting it again replaces
 * its value. Merging copies another state's values over this one.
 */
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The property values of one state of a component, by property name; those an animation can
    /// run on (opacity, scale, position, size, colour) apart from the rest.
    /// </summary>
    public partial class StateProperty
    {
        /// <summary>
        /// Membership ignores case, but the two value maps compare names exactly, so "opacity" and
        /// "Opacity" are kept as separate entries.
        /// </summary>
        static readonly HashSet<string> AnimatableNames = new HashSet<string>(global::System.StringComparer.OrdinalIgnoreCase)
        {
            "Opacity", "Scale", "ScaleX", "ScaleY", "Position", "PositionX", "PositionY", "UnitPositionX", "UnitPositionY",
            "Size", "SizeWidth", "SizeHeight", "UnitSizeWidth", "UnitSizeHeight", "BackgroundColor", "Color", "TextColor",
        };

        internal readonly Dictionary<string, object> animatable = new Dictionary<string, object>();
        internal readonly Dictionary<string, object> unanimatable = new Dictionary<string, object>();

        public void SetPropertyValue(string name, object value)
        {
            // Removing from both maps first keeps each name in at most one of them.
            animatable.Remove(name);
            unanimatable.Remove(name);
            (AnimatableNames.Contains(name) ? animatable : unanimatable)[name] = value;
        }

        /// <summary>
        /// Looks in the animatable map first, then in the other.
        /// </summary>
        public bool TryGetPropertyValue(string name, out object value)
            => animatable.TryGetValue(name, out value) || unanimatable.TryGetValue(name, out value);

        /// <summary>
        /// Values from other overwrite same-named ones here, and names found only here are kept.
        /// Each goes through SetPropertyValue, so it lands in the right map.
        /// </summary>
        internal void MergeFrom(StateProperty other)
        {
            foreach (var pair in other.animatable)
            {
                SetPropertyValue(pair.Key, pair.Value);
            }
            foreach (var pair in other.unanimatable)
            {
                SetPropertyValue(pair.Key, pair.Value);
            }
        }
    }
}
