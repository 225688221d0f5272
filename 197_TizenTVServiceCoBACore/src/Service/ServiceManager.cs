using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>Handles a service command registered with ServiceManager.RegisterCommand.</summary>
    public interface IHandleService
    {
        void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback = null);
    }

    /// <summary>Told when a command it waited for (ServiceManager.RegisterServiceReady) gets registered.</summary>
    public interface IServiceReady
    {
        void OnServiceReady(string command);
    }

    /// <summary>
    /// The process's service commands: a part registers a command with its handler, another part
    /// invokes it by name with string arguments and an optional reply callback. A part that needs
    /// a command not registered yet asks to be told when it is.
    /// </summary>
    public sealed class ServiceManager : Singleton<ServiceManager>
    {
        /// <summary>The handler's answer to an invocation.</summary>
        public delegate void ReplyCallback(object result);

        private class Command
        {
            public string name;
            public string doxygen;
            public IHandleService handler;
        }

        private readonly List<Command> commands = new List<Command>();
        private readonly Dictionary<string, List<IServiceReady>> waiting = new Dictionary<string, List<IServiceReady>>();

        private ServiceManager()
        {
        }

        /// <summary>
        /// Registers handler for command (doxygen describes its arguments); returns the handle to
        /// unregister it with. Those waiting for the command are told.
        /// </summary>
        public object RegisterCommand(string command, string doxygen, IHandleService handler)
        {
            var entry = new Command { name = command, doxygen = doxygen, handler = handler };
            List<IServiceReady> ready;
            lock (commands)
            {
                commands.Add(entry);
                if (waiting.TryGetValue(command, out ready))
                {
                    waiting.Remove(command);
                }
            }
            FSLogger.DebugC("RegisterCommand %s1", command);
            ready?.ForEach(r => r.OnServiceReady(command));
            return entry;
        }

        public void UnregisterCommand(object handle)
        {
            lock (commands)
            {
                commands.Remove(handle as Command);
            }
        }

        public bool IsServiceReady(string command)
        {
            lock (commands)
            {
                return commands.Exists(c => c.name == command);
            }
        }

        /// <summary>
        /// Tells listener once command is registered (at once when it is); returns the handle to
        /// unregister with.
        /// </summary>
        public object RegisterServiceReady(string command, IServiceReady listener)
        {
            lock (commands)
            {
                if (!commands.Exists(c => c.name == command))
                {
                    if (!waiting.TryGetValue(command, out var list))
                    {
                        waiting[command] = list = new List<IServiceReady>();
                    }
                    list.Add(listener);
                    return listener;
                }
            }
            listener.OnServiceReady(command);
            return listener;
        }

        public void UnregisterServiceReady(string command, object handle)
        {
            lock (commands)
            {
                if (waiting.TryGetValue(command, out var list))
                {
                    list.Remove(handle as IServiceReady);
                }
            }
        }

        /// <summary>
        /// Calls the handlers of command with values; false when none is registered.
        /// </summary>
        public bool InvokeService(string command, Dictionary<string, string> values = null, ReplyCallback callback = null)
        {
            List<Command> targets;
            lock (commands)
            {
                targets = commands.FindAll(c => c.name == command);
            }
            if (targets.Count == 0)
            {
                FSLogger.ErrorC("No service: %s1", command);
                return false;
            }
            targets.ForEach(c => c.handler.OnCommand(command, values ?? new Dictionary<string, string>(), callback));
            return true;
        }
    }
}
