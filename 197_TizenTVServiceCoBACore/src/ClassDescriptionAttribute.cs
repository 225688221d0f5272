using System;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Describes what a component (or element) class stands for, e.g.
    /// [ClassDescription("LifestyleHome Frame Component is associated with instanceId")].
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ClassDescriptionAttribute : Attribute
    {
        public ClassDescriptionAttribute(string description)
        {
            Description = description;
        }

        /// <summary>The description given to the class.</summary>
        public string Description { get; }
    }
}
