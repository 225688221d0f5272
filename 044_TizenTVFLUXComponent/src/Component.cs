using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX component: a layout-aware view made of named elements (from its preset, see
    /// <see cref="PresetBase"/>, or built by the component itself), with a state (Normal, Selected
    /// or Disabled; Focused or not; Checked or not) whose property values apply whenever the state
    /// changes (<see cref="ComponentState"/>), passed on to the child components that follow it.
    /// A key goes to the app's <see cref="KeyEvent"/> handlers first, then, when none of them
    /// took it, to the component's own handling (<see cref="OnKeyEvent"/>, <see cref="OnKey"/>).
    /// A component lays its elements out again when it comes onto the window or its size changes there.
    /// </summary>
    public partial class Component : ComponentBase
    {
        public class ExecuteEventArgs : EventArgs
        {
            public string Type { get; set; } = "Key";
            public Key Key { get; set; }
        }

        static readonly ConcurrentDictionary<string, Type> presetTypes = new ConcurrentDictionary<string, Type>();

        internal PresetBase preset;
        readonly Dictionary<string, ComponentBase> ownElements = new Dictionary<string, ComponentBase>();
        readonly ComponentState state;
        readonly ThemeColor themeColor = new ThemeColor();
        bool focused;
        bool selected;
        bool disabled;
        bool isChecked;
        string appliedState;
        EventHandlerWithReturnType<object, KeyEventArgs, bool> keyEventHandlers;

        public Component() : this(null)
        {
        }

        public Component(string presetName)
        {
            state = new ComponentState(this);
            FocusGained += OnComponentFocusGained;
            FocusLost += OnComponentFocusLost;
            base.KeyEvent += OnComponentKeyEvent;
            UIDirectionChangedEvent += OnComponentDirectionChanged;
            AddedToWindow += OnComponentAddedToWindow;
            Relayout += OnComponentRelayout;
            PresetName = presetName;
            if (!string.IsNullOrEmpty(presetName))
            {
                LoadPreset(presetName);
            }
            InitializeComponent(preset);
        }

        public event EventHandler<ExecuteEventArgs> Execute;

        /// <summary>The app's key handlers: each sees the key before the component's own handling,
        /// which runs only when none of them returns true.</summary>
        public new event EventHandlerWithReturnType<object, KeyEventArgs, bool> KeyEvent
        {
            add => keyEventHandlers += value;
            remove => keyEventHandlers -= value;
        }

        /// <summary>The preset name the component was made with.</summary>
        public string PresetName { get; }

        public ComponentState State => state;

        public ThemeColor ThemeColor => themeColor;

        public string ThemeBackgroundColorChip { get; set; }

        public string ThemeBackgroundColorPreset { get; set; }

        /// <summary>Whether the component follows the state of the component it sits in.</summary>
        public bool EnablePropagateState { get; set; } = true;

        public bool PressedStateEnabled { get; set; }

        public bool Focused => focused;

        public bool Selected
        {
            get => selected;
            set
            {
                selected = value;
                UpdateState();
            }
        }

        public bool Disabled
        {
            get => disabled;
            set
            {
                disabled = value;
                UpdateState();
            }
        }

        public bool Checked
        {
            get => isChecked;
            set
            {
                isChecked = value;
                UpdateState();
            }
        }

        /// <summary>The full name of the state the component is in (see <see cref="StateUtility"/>). Not named
        /// CurrentState: inside components that name would hide the home's CurrentState class (130's tiles call it).</summary>
        public string CurrentStateName => StateUtility.Compose(disabled, selected, focused, isChecked);

        /// <summary>The element of that name, from the preset or built by the component; null when there is none.</summary>
        public ComponentBase GetElement(string name)
        {
            var element = preset?.GetElement(name);
            if (element == null && name != null)
            {
                ownElements.TryGetValue(name, out element);
            }
            return element;
        }

        /// <summary>Names an element the component builds itself.</summary>
        internal void RegisterElement(string name, ComponentBase element)
        {
            if (element == null)
            {
                ownElements.Remove(name);
                return;
            }
            ownElements[name] = element;
            if (string.IsNullOrEmpty(element.Name))
            {
                element.Name = name;
            }
        }

        /// <summary>
        /// Shows the focused look without taking the window's focus (a list's item: the list keeps
        /// the keys); an item that was not focused raises FocusGained.
        /// </summary>
        public void SetFocus()
        {
            bool gained = !focused;
            focused = true;
            UpdateState();
            if (gained)
            {
                EmitFocusGained();
            }
        }

        /// <summary>Drops the focused look; an item that was focused raises FocusLost.</summary>
        public void KillFocus()
        {
            bool lost = focused;
            focused = false;
            UpdateState();
            if (lost)
            {
                EmitFocusLost();
            }
        }

        /// <summary>Takes the window's focus.</summary>
        public bool SetCurrentFocus() => FocusManager.Instance.SetCurrentFocusView(this);

        public virtual void OnFocusGained()
        {
            focused = true;
            UpdateState();
        }

        public virtual void OnFocusLost()
        {
            focused = false;
            UpdateState();
        }

        /// <summary>
        /// A key that no KeyEvent handler took (before the component's parents). By default Return,
        /// on a component with Execute listeners, raises Execute and is consumed; where the app
        /// listens to the component's keys, its handlers take Return themselves and Execute stands
        /// for a pointer's press only.
        /// </summary>
        public virtual bool OnKey(Key key)
        {
            if (key.KeyPressedName == "Return" && Execute != null && keyEventHandlers == null && !disabled)
            {
                if (key.State == Key.StateType.Down)
                {
                    OnExecute(new ExecuteEventArgs { Key = key });
                }
                return true;
            }
            return false;
        }

        protected virtual void OnExecute(ExecuteEventArgs e) => Execute?.Invoke(this, e);

        /// <summary>Raises Execute as a press of the component would.</summary>
        internal void RaiseExecute(string type = "Key") => OnExecute(new ExecuteEventArgs { Type = type });

        public void EnableTouch()
        {
        }

        /// <summary>Applies the values of the current state again.</summary>
        public void UpdateStateProperty() => ApplyStateProperty(CurrentStateName);

        /// <summary>Sets the value <paramref name="attribute"/> takes in <paramref name="state"/>.</summary>
        public void UpdateStateProperty(string state, string attribute, object value) => State.ChangeStatePropertyValue(state, attribute, value);

        internal void UpdateStatePropertyInternal(string state, string attribute, object value) => State.ChangeStatePropertyValueInternal(state, attribute, value);

        /// <summary>Called once the preset is hung under the component (null when it has none).</summary>
        internal virtual void InitializeComponent(PresetBase preset)
        {
        }

        /// <summary>Sets the values that apply in the current state on the component.</summary>
        internal virtual void ApplyStateProperty(string changeState, FluxAnimationPlayer animator = null)
        {
            var info = State.GetCurrentStateProperty();
            if (info.animatable.Count != 0)
            {
                SetPropertyBoost(info.animatable);
            }
            if (info.unanimatable.Count != 0)
            {
                SetProperty(info.unanimatable);
            }
        }

        /// <summary>Sets the named properties (by name, case ignored) that the component has.</summary>
        public void SetProperty(Dictionary<string, object> properties)
        {
            foreach (var pair in properties.ToList())
            {
                SetNamedProperty(pair.Key, pair.Value);
            }
        }

        /// <summary>Sets the named animatable properties at once.</summary>
        internal void SetPropertyBoost(Dictionary<string, object> properties) => SetProperty(properties);

        /// <summary>Whether the component has a property of that name that can be set.</summary>
        public bool CanBeChanged(string propertyName) => FindProperty(propertyName)?.CanWrite == true;

        PropertyInfo FindProperty(string name)
            => GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase) && p.GetIndexParameters().Length == 0)
                .OrderBy(p => p.DeclaringType == GetType() ? 0 : 1).FirstOrDefault();

        void SetNamedProperty(string name, object value)
        {
            var property = FindProperty(name);
            if (property == null || !property.CanWrite)
            {
                return;
            }
            try
            {
                property.SetValue(this, ConvertTo(value, property.PropertyType));
            }
            catch (Exception e) when (e is ArgumentException || e is InvalidCastException || e is FormatException || e is TargetInvocationException)
            {
                FluxLogger.Error("State property " + name + " not set on " + GetType().Name + ": " + e.Message);
            }
        }

        static object ConvertTo(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type.IsEnum && value is string text)
            {
                return Enum.Parse(type, text, true);
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            {
                return global::System.Convert.ChangeType(value, type, global::System.Globalization.CultureInfo.InvariantCulture);
            }
            return value;
        }

        /// <summary>Recomputes the state from the flags; a new state applies its values and passes on to the child components.</summary>
        internal void UpdateState()
        {
            string now = CurrentStateName;
            if (now == appliedState)
            {
                return;
            }
            appliedState = now;
            ApplyStateProperty(now);
            OnStateChanged(now);
            Propagate(this);
        }

        /// <summary>Called when the state changes.</summary>
        internal virtual void OnStateChanged(string newState)
        {
        }

        void Propagate(View view)
        {
            foreach (var child in view.Children.ToList())
            {
                if (child is Component component)
                {
                    if (component.EnablePropagateState && !component.Focusable)
                    {
                        component.focused = focused;
                        component.selected = selected;
                        component.disabled = disabled;
                        component.UpdateState();
                    }
                }
                else
                {
                    Propagate(child);
                }
            }
        }

        /// <summary>Called when the UI direction the component follows changes; a laid-out component lays out again.</summary>
        internal virtual void UIDirectionChanged(object sender, DirectionChangedEventArgs e)
        {
            if (IsLaidOut)
            {
                UpdateLayout();
            }
        }

        void LoadPreset(string presetName)
        {
            var type = PresetManager.GetPreset(presetName) ?? presetTypes.GetOrAdd(presetName.Replace("_", ""), FindPresetType);
            if (type == null)
            {
                FluxLogger.Debug("No preset class for " + presetName + "; " + GetType().Name + " keeps its own look");
                return;
            }
            preset = (PresetBase)Activator.CreateInstance(type, true);
            preset.Attach(this);
            State.MergeFrom(preset.ComponentState);
            preset.SetComponentProperty(this);
            appliedState = null;
            UpdateState();
        }

        static Type FindPresetType(string className)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                var found = types.FirstOrDefault(t => t.Name == className && typeof(PresetBase).IsAssignableFrom(t) && !t.IsAbstract);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        void OnComponentFocusGained(object sender, EventArgs e) => OnFocusGained();

        void OnComponentFocusLost(object sender, EventArgs e) => OnFocusLost();

        bool OnComponentKeyEvent(object sender, KeyEventArgs e)
        {
            bool consumed = false;
            var focused = FocusManager.Instance.GetCurrentFocusView();
            if (keyEventHandlers != null)
            {
                foreach (EventHandlerWithReturnType<object, KeyEventArgs, bool> handler in keyEventHandlers.GetInvocationList())
                {
                    consumed |= handler(sender, e);
                }
            }
            // A handler that took the key, or moved the focus with it, has acted on it: the
            // component's own handling does not act on it again (the key still goes on to the
            // parents when no handler consumed it).
            if (consumed || FocusManager.Instance.GetCurrentFocusView() != focused)
            {
                return consumed;
            }
            return OnKeyEvent(sender, e) || OnKey(e.Key);
        }

        void OnComponentDirectionChanged(object sender, DirectionChangedEventArgs e) => UIDirectionChanged(sender, e);

        /// <summary>
        /// A component (not a layout: those lay out when asked) lays its elements out again when it
        /// comes onto the window or its size changes there.
        /// </summary>
        void OnComponentRelayout(object sender, EventArgs e)
        {
            if (!(this is Layout))
            {
                UpdateLayout();
            }
        }

        void OnComponentAddedToWindow(object sender, EventArgs e)
        {
            appliedState = null;
            UpdateState();
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }
            FocusGained -= OnComponentFocusGained;
            FocusLost -= OnComponentFocusLost;
            base.KeyEvent -= OnComponentKeyEvent;
            UIDirectionChangedEvent -= OnComponentDirectionChanged;
            AddedToWindow -= OnComponentAddedToWindow;
            Relayout -= OnComponentRelayout;
            preset?.Destroy();
            base.Dispose(type);
        }
    }
}
