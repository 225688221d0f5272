using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>What a voice command does to its component.</summary>
    public enum VCAction
    {
        CompSelect,
        FOCUS,
        TARGET_MENU_SELECT,
        // The setting root's (011) commands: those said while it shows, and the toast's target.
        ON_SHOW,
        TOAST,
    }

    /// <summary>
    /// The voice commands of the components on screen: a component registers its name (VoiceName)
    /// with the action it takes; a spoken command that matches calls the component's
    /// OnVoiceCommand.
    /// </summary>
    public sealed class VoiceManager : Singleton<VoiceManager>
    {
        private class Command
        {
            public string name;
            public VCAction action;
            public Component component;
            /// <summary>The id of the target the command goes to when it has no component (the setting root's toast).</summary>
            public string target;
        }

        private readonly List<Command> commands = new List<Command>();

        private VoiceManager()
        {
        }

        /// <summary>Registers name for comp; update: the name replaces one the component had for action.</summary>
        public void RegisterVoiceCommand(string name, VCAction action, Component comp, bool update)
        {
            if (string.IsNullOrEmpty(name) || comp == null)
            {
                return;
            }
            lock (commands)
            {
                if (update)
                {
                    commands.RemoveAll(c => c.component == comp && c.action == action);
                }
                commands.Add(new Command { name = name, action = action, component = comp });
            }
        }

        /// <summary>Registers name for the target id; update: the name replaces one the target had for action.</summary>
        public void RegisterVoiceCommand(string name, VCAction action, string targetId, bool update)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(targetId))
            {
                return;
            }
            lock (commands)
            {
                commands.RemoveAll(c => c.target == targetId && c.action == action && (update || c.name == name));
                commands.Add(new Command { name = name, action = action, target = targetId });
            }
        }

        public void UnregisterVoiceCommand(string name, VCAction action, string targetId, bool update)
        {
            lock (commands)
            {
                commands.RemoveAll(c => c.target == targetId && c.action == action && (name == null || c.name == name));
            }
        }

        public void RegisterVoiceCommandList(List<Component> comps, VCAction action, bool update)
        {
            if (comps == null)
            {
                return;
            }
            foreach (var comp in comps)
            {
                RegisterVoiceCommand(comp.VoiceName(), action, comp, update);
            }
        }

        public void UnregisterVoiceCommand(string name, VCAction action, Component comp, bool update)
        {
            lock (commands)
            {
                commands.RemoveAll(c => c.component == comp && c.action == action && (name == null || c.name == name));
            }
        }

        public void UnregisterVoiceCommandList(List<Component> comps, VCAction action, bool update)
        {
            if (comps == null)
            {
                return;
            }
            lock (commands)
            {
                commands.RemoveAll(c => comps.Contains(c.component) && c.action == action);
            }
        }

        public void Finish()
        {
            lock (commands)
            {
                commands.Clear();
            }
        }
    }

    /// <summary>How many levels of children Component.Run loads at once, by what runs.</summary>
    internal static class ComponentType
    {
        /// <summary>The system layer is up: the app layer runs by itself, its children load later.</summary>
        public const int SYSTEMLAYER = 0;
    }
}
