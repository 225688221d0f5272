using System;
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The names of a component's states. A component is in one of Normal, Selected or Disabled,
    /// each of them Focused or not and Checked or not (e.g. "SelectedFocusedChecked"). Values set
    /// for StateAll or Basic apply in every state; values set for Focused (or Selected, Disabled,
    /// Checked) apply in every state that has that part; values set for a full name apply in that
    /// state only, and last.
    /// </summary>
    public partial class StateUtility
    {
        public const string StateAll = "StateAll";
        public const string Basic = "Basic";
        public const string Normal = "Normal";
        public const string Focused = "Focused";
        public const string Selected = "Selected";
        public const string Disabled = "Disabled";
        public const string Checked = "Checked";
        public const string NormalFocused = "NormalFocused";
        public const string SelectedFocused = "SelectedFocused";
        public const string DisabledFocused = "DisabledFocused";
        public const string NormalChecked = "NormalChecked";
        public const string SelectedChecked = "SelectedChecked";
        public const string DisabledChecked = "DisabledChecked";
        public const string NormalFocusedChecked = "NormalFocusedChecked";
        public const string SelectedFocusedChecked = "SelectedFocusedChecked";
        public const string DisabledFocusedChecked = "DisabledFocusedChecked";

        /// <summary>The full name of the state with these flags.</summary>
        public static string Compose(bool disabled, bool selected, bool focused, bool isChecked)
            => (disabled ? Disabled : selected ? Selected : Normal) + (focused ? Focused : "") + (isChecked ? Checked : "");

        /// <summary>The state names whose values apply in <paramref name="state"/>, first to last.</summary>
        public static IEnumerable<string> AppliedStates(string state)
        {
            yield return StateAll;
            yield return Basic;
            foreach (var part in new[] { Normal, Selected, Disabled, Focused, Checked })
            {
                if (part != state && state.Contains(part, StringComparison.Ordinal))
                {
                    yield return part;
                }
            }
            yield return state;
        }

        /// <summary>The opacity <paramref name="component"/> takes in its disabled states.</summary>
        public void UpdateDisabledOpacityValue(Component component, float opacity)
        {
            if (component == null)
            {
                return;
            }
            component.State.ChangeStatePropertyValueInternal(Disabled, "Opacity", opacity);
        }
    }
}
