using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The property values a component takes in each of its states (see <see cref="StateUtility"/>).
    /// A change to the values of the state the component is in applies at once.
    /// </summary>
    public partial class ComponentState
    {
        readonly Dictionary<string, StateProperty> states = new Dictionary<string, StateProperty>();

        internal ComponentState(Component owner)
        {
            Owner = owner;
        }

        internal Component Owner { get; set; }

        /// <summary>
        /// The full name of the state the component is in. Setting it shows the values of the
        /// state given (the look only: the component's flags stay as they are).
        /// </summary>
        public string CurrentState
        {
            get => Owner?.CurrentStateName ?? StateUtility.Normal;
            set => Owner?.ApplyStateProperty(value ?? StateUtility.Normal);
        }

        /// <summary>The values of one state (made on first use).</summary>
        public StateProperty this[string state]
        {
            get
            {
                if (!states.TryGetValue(state, out var property))
                {
                    property = new StateProperty();
                    states[state] = property;
                }
                return property;
            }
        }

        public void ChangeStatePropertyValue(string state, string attribute, object value)
        {
            this[state].SetPropertyValue(attribute, value);
            Owner?.ApplyStateProperty(CurrentState);
        }

        internal void ChangeStatePropertyValueInternal(string state, string attribute, object value)
            => ChangeStatePropertyValue(state, attribute, value);

        /// <summary>All the values that apply in the current state, later states overriding earlier ones.</summary>
        public StateProperty GetCurrentStateProperty() => GetStateProperty(CurrentState);

        public StateProperty GetStateProperty(string state)
        {
            var merged = new StateProperty();
            foreach (var name in StateUtility.AppliedStates(state))
            {
                if (states.TryGetValue(name, out var property))
                {
                    merged.MergeFrom(property);
                }
            }
            return merged;
        }

        /// <summary>Copies the values set on <paramref name="other"/> (a preset's) into this table.</summary>
        internal void MergeFrom(ComponentState other)
        {
            foreach (var pair in other.states)
            {
                this[pair.Key].MergeFrom(pair.Value);
            }
        }
    }
}
