// Replacement for Ninject's modules and binding syntax (not served): a module's Load makes its
// bindings with Bind<T>() (or Bind<T1, T2, T3, T4>() for one binding serving four types), then
// To<TImplementation>(), ToSelf() or ToMethod(...), and InSingletonScope(), InThreadScope() or
// Named(name) in any order.
using System;
using Ninject.Activation;
using Ninject.Syntax;

namespace Ninject.Modules
{
    public abstract class NinjectModule
    {
        internal StandardKernel Kernel { get; set; }

        public abstract void Load();

        protected BindingToSyntax<T> Bind<T>()
        {
            var binding = new Binding(new[] { typeof(T) });
            Kernel.Add(binding);
            return new BindingToSyntax<T>(binding);
        }

        protected BindingToSyntax<T1, T2, T3, T4> Bind<T1, T2, T3, T4>()
        {
            var binding = new Binding(new[] { typeof(T1), typeof(T2), typeof(T3), typeof(T4) });
            Kernel.Add(binding);
            return new BindingToSyntax<T1, T2, T3, T4>(binding);
        }
    }
}

namespace Ninject.Activation
{
    /// <summary>What a binding's method is given when it makes the instance.</summary>
    public interface IContext
    {
        IKernel Kernel { get; }
    }
}

namespace Ninject.Syntax
{
    public class BindingToSyntax<T>
    {
        private readonly Binding binding;

        internal BindingToSyntax(Binding binding)
        {
            this.binding = binding;
        }

        public BindingConfigurationSyntax To<TImplementation>() where TImplementation : T
        {
            binding.Implementation = typeof(TImplementation);
            return new BindingConfigurationSyntax(binding);
        }

        public BindingConfigurationSyntax ToSelf()
        {
            binding.Implementation = typeof(T);
            return new BindingConfigurationSyntax(binding);
        }

        public BindingConfigurationSyntax ToMethod(Func<IContext, T> method)
        {
            binding.Method = context => method(context);
            return new BindingConfigurationSyntax(binding);
        }
    }

    public class BindingToSyntax<T1, T2, T3, T4>
    {
        private readonly Binding binding;

        internal BindingToSyntax(Binding binding)
        {
            this.binding = binding;
        }

        public BindingConfigurationSyntax To<TImplementation>() where TImplementation : T1, T2, T3, T4
        {
            binding.Implementation = typeof(TImplementation);
            return new BindingConfigurationSyntax(binding);
        }
    }

    public class BindingConfigurationSyntax
    {
        private readonly Binding binding;

        internal BindingConfigurationSyntax(Binding binding)
        {
            this.binding = binding;
        }

        public BindingConfigurationSyntax InSingletonScope()
        {
            binding.Scope = Scope.Singleton;
            return this;
        }

        public BindingConfigurationSyntax InThreadScope()
        {
            binding.Scope = Scope.Thread;
            return this;
        }

        public BindingConfigurationSyntax Named(string name)
        {
            binding.Name = name;
            return this;
        }
    }
}
