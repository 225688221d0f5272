// Replacement for Ninject's kernel (not served): a kernel holds the bindings its modules make and
// builds what is asked of it: Get<T>() and Get<T>(name) find the one binding of T (with that name),
// make its instance (its method, else the implementation's constructor with the most parameters,
// each parameter resolved from the kernel, [Named] parameters by their binding's name) and keep it
// for its scope (singleton: one for the binding, also when it serves several types; thread: one a
// thread; else a new one each time). A concrete class without a binding is bound to itself, new
// each time; IKernel resolves to the kernel itself. No or several matching bindings, or a type that
// cannot be built, throw ActivationException.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Ninject.Activation;
using Ninject.Modules;

namespace Ninject
{
    public class ActivationException : Exception
    {
        public ActivationException(string message) : base(message)
        {
        }
    }

    /// <summary>Resolves the parameter (or member) from the binding of that name.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field)]
    public class NamedAttribute : Attribute
    {
        public NamedAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public interface IKernel
    {
        T Get<T>();
        T Get<T>(string name);
    }

    public class StandardKernel : IKernel, IContext
    {
        private readonly List<Binding> bindings = new List<Binding>();

        public StandardKernel(params NinjectModule[] modules)
        {
            foreach (var module in modules)
            {
                module.Kernel = this;
                module.Load();
            }
        }

        public IKernel Kernel => this;

        public T Get<T>() => (T)Resolve(typeof(T), null, false, new List<Type>());

        public T Get<T>(string name) => (T)Resolve(typeof(T), name, true, new List<Type>());

        internal void Add(Binding binding)
        {
            lock (bindings)
            {
                bindings.Add(binding);
            }
        }

        private object Resolve(Type service, string name, bool named, List<Type> building)
        {
            if (service == typeof(IKernel) && !named)
            {
                return this;
            }
            List<Binding> matches;
            lock (bindings)
            {
                matches = bindings.Where(b => b.Services.Contains(service) && (!named || b.Name == name)).ToList();
            }
            if (matches.Count == 0 && !named && service.IsClass && !service.IsAbstract && !service.ContainsGenericParameters)
            {
                matches.Add(new Binding(new[] { service }) { Implementation = service });
            }
            if (matches.Count != 1)
            {
                throw new ActivationException(string.Format("Error activating {0}{1}: {2} matching bindings",
                    service.FullName, named ? " named " + name : "", matches.Count == 0 ? "no" : "more than one"));
            }
            return matches[0].Instance(() => Create(matches[0], service, building));
        }

        private object Create(Binding binding, Type service, List<Type> building)
        {
            if (binding.Method != null)
            {
                return binding.Method(this);
            }
            Type type = binding.Implementation;
            if (building.Contains(type))
            {
                throw new ActivationException("Error activating " + type.FullName + ": cyclical dependency");
            }
            var constructor = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            if (constructor == null)
            {
                throw new ActivationException("Error activating " + type.FullName + ": no public constructor");
            }
            building.Add(type);
            try
            {
                var arguments = constructor.GetParameters().Select(p =>
                {
                    var named = p.GetCustomAttribute<NamedAttribute>();
                    return Resolve(p.ParameterType, named?.Name, named != null, building);
                }).ToArray();
                try
                {
                    return constructor.Invoke(arguments);
                }
                catch (TargetInvocationException e)
                {
                    throw new ActivationException("Error activating " + type.FullName + ": " + e.InnerException?.Message);
                }
            }
            finally
            {
                building.Remove(type);
            }
        }
    }

    internal enum Scope
    {
        Transient,
        Singleton,
        Thread,
    }

    /// <summary>One binding: the types it serves, how its instance is made, its scope and name.</summary>
    internal class Binding
    {
        private readonly object gate = new object();
        private bool made;
        private object single;
        private readonly Dictionary<int, object> perThread = new Dictionary<int, object>();

        public Binding(Type[] services)
        {
            Services = services;
        }

        public Type[] Services { get; }
        public Type Implementation { get; set; }
        public Func<IContext, object> Method { get; set; }
        public Scope Scope { get; set; }
        public string Name { get; set; }

        public object Instance(Func<object> create)
        {
            switch (Scope)
            {
                case Scope.Singleton:
                    lock (gate)
                    {
                        if (!made)
                        {
                            single = create();
                            made = true;
                        }
                        return single;
                    }
                case Scope.Thread:
                    int id = Thread.CurrentThread.ManagedThreadId;
                    lock (gate)
                    {
                        if (!perThread.TryGetValue(id, out var instance))
                        {
                            perThread[id] = instance = create();
                        }
                        return instance;
                    }
                default:
                    return create();
            }
        }
    }
}
