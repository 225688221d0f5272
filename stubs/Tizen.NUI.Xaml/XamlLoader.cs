// Stand-in for the UI toolkit's XAML loading (Tizen.NUI.Xaml.Extensions.LoadFromXaml): no NUI XAML
// compiler is served, so the .xaml that a class's assembly embeds (resource "<Class>.xaml") is read
// at run time and its tree built by reflection: elements (clr-namespace types, x:Arguments for the
// constructor), attributes and property elements set the properties (text converted to the
// property's type: numbers, enums, "w, h" pairs for types with such a constructor, {Extension
// Key=Value} markup extensions), child views are added to their parent, and x:Name names go to the
// root's NameScope (FindByName). What a file names that no type has is reported on stderr and skipped.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Tizen.NUI.Binding.Internals;

namespace Tizen.NUI.Xaml
{
    public static class Extensions
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";

        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            Assembly assembly = callingType.Assembly;
            string resource = assembly.GetManifestResourceNames().FirstOrDefault(n => n == callingType.Name + ".xaml" || n.EndsWith("." + callingType.Name + ".xaml"));
            if (resource == null)
            {
                throw new InvalidOperationException("No embedded XAML for " + callingType.FullName);
            }
            XElement root;
            using (Stream stream = assembly.GetManifestResourceStream(resource))
            {
                root = XDocument.Load(stream, LoadOptions.SetLineInfo).Root;
            }
            var scope = new NameScope();
            NameScope.SetNameScope(view, scope);
            new Builder { Scope = scope, Assembly = assembly }.Build(root, view);
            return view;
        }

        private class Builder
        {
            public NameScope Scope;
            public Assembly Assembly;

            public object Build(XElement element, object target)
            {
                object obj = target ?? Create(element);
                foreach (XAttribute attribute in element.Attributes())
                {
                    if (attribute.IsNamespaceDeclaration)
                    {
                        continue;
                    }
                    // Among x: attributes only x:Name is acted on; others such as x:Key are
                    // dropped here, while the real loader uses x:Key to name resource dictionary
                    // entries.
                    if (attribute.Name.Namespace == X)
                    {
                        if (attribute.Name.LocalName == "Name")
                        {
                            Scope.RegisterName(attribute.Value, obj);
                        }
                        continue;
                    }
                    SetProperty(obj, attribute.Name.LocalName, attribute.Value, element);
                }
                foreach (XElement child in element.Elements())
                {
                    if (child.Name.Namespace == X)
                    {
                        continue;
                    }
                    string name = child.Name.LocalName;
                    if (name.Contains('.'))
                    {
                        XElement valueElement = child.Elements().FirstOrDefault();
                        object value = valueElement != null ? Build(valueElement, null) : child.Value;
                        SetValue(obj, name.Substring(name.LastIndexOf('.') + 1), value);
                    }
                    else
                    {
                        AddChild(obj, Build(child, null));
                    }
                }
                return obj;
            }

            private object Create(XElement element)
            {
                Type type = Resolve(element.Name, element);
                // Only x:Arguments is read; x:FactoryMethod, which the real loader supports, is
                // ignored, so objects made by a factory method cannot be created here.
                object[] args = (element.Element(X + "Arguments")?.Elements() ?? Enumerable.Empty<XElement>())
                    .Select(a => a.Name == X + "String" ? a.Value : Convert(a.Value, Resolve(a.Name, a), a)).ToArray();
                foreach (ConstructorInfo ctor in type.GetConstructors())
                {
                    ParameterInfo[] parameters = ctor.GetParameters();
                    if (parameters.Length < args.Length || parameters.Skip(args.Length).Any(p => !p.IsOptional)
                        || args.Where((a, i) => a != null && !parameters[i].ParameterType.IsInstanceOfType(a)).Any())
                    {
                        continue;
                    }
                    object[] full = args.Concat(parameters.Skip(args.Length).Select(p => p.DefaultValue)).ToArray();
                    return ctor.Invoke(full);
                }
                throw new InvalidOperationException("XAML: no constructor of " + type.FullName + " takes " + args.Length + " argument(s)");
            }

            private Type Resolve(XName name, XElement at)
            {
                string ns = name.NamespaceName;
                string clrNamespace = ns.StartsWith("clr-namespace:") ? ns.Substring("clr-namespace:".Length).Split(';')[0] : null;
                var candidates = clrNamespace != null ? new[] { clrNamespace + "." + name.LocalName }
                    : new[] { "Tizen.NUI." + name.LocalName, "Tizen.NUI.BaseComponents." + name.LocalName };
                foreach (string fullName in candidates)
                {
                    Type type = Assembly.GetType(fullName) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
                    if (type != null)
                    {
                        return type;
                    }
                }
                throw new InvalidOperationException("XAML: no type " + name + " (line " + Line(at) + ")");
            }

            private void SetProperty(object obj, string name, string text, XElement at)
            {
                PropertyInfo property = Find(obj.GetType(), name);
                if (property == null)
                {
                    Console.Error.WriteLine("xaml: " + obj.GetType().Name + " has no property " + name + " (line " + Line(at) + "), skipped");
                    return;
                }
                // Any value beginning with a brace is taken as a markup extension, with no "{}"
                // escape for literal text as the real loader has.
                object value = text.StartsWith("{") ? Extension(text, at) : Convert(text, property.PropertyType, at);
                if (value != null || !property.PropertyType.IsValueType)
                {
                    property.SetValue(obj, value);
                }
            }

            private void SetValue(object obj, string name, object value)
            {
                PropertyInfo property = Find(obj.GetType(), name);
                if (property == null)
                {
                    Console.Error.WriteLine("xaml: " + obj.GetType().Name + " has no property " + name + ", skipped");
                    return;
                }
                if (value is string text && property.PropertyType != typeof(string))
                {
                    value = Convert(text, property.PropertyType, null);
                }
                else if (value != null && !property.PropertyType.IsInstanceOfType(value) && property.PropertyType.IsSubclassOf(value.GetType()))
                {
                    // A base-type value (e.g. a LayoutItemParam where the property holds its
                    // derived FluxLayoutParam) is copied into a new object of the property's type.
                    object derived = Activator.CreateInstance(property.PropertyType);
                    foreach (PropertyInfo p in value.GetType().GetProperties().Where(p => p.CanRead && p.CanWrite))
                    {
                        p.SetValue(derived, p.GetValue(value));
                    }
                    value = derived;
                }
                property.SetValue(obj, value);
            }

            /// <summary>The most derived writable public property of that name.</summary>
            private static PropertyInfo Find(Type type, string name)
            {
                for (Type t = type; t != null; t = t.BaseType)
                {
                    PropertyInfo property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                    if (property != null && property.CanWrite)
                    {
                        return property;
                    }
                }
                return null;
            }

            private static void AddChild(object parent, object child)
            {
                MethodInfo add = null;
                for (Type t = parent.GetType(); t != null && add == null; t = t.BaseType)
                {
                    add = t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(child));
                }
                if (add == null)
                {
                    throw new InvalidOperationException("XAML: " + parent.GetType().Name + " cannot hold a " + child.GetType().Name);
                }
                add.Invoke(parent, new[] { child });
            }

            /// <summary>{prefix:Type Key=Value, Key=Value}: the extension's ProvideValue.</summary>
            private object Extension(string text, XElement at)
            {
                string body = text.Trim().TrimStart('{').TrimEnd('}').Trim();
                int space = body.IndexOf(' ');
                string typeName = space < 0 ? body : body.Substring(0, space);
                string prefix = typeName.Contains(':') ? typeName.Substring(0, typeName.IndexOf(':')) : "";
                XNamespace ns = at.GetNamespaceOfPrefix(prefix) ?? at.GetDefaultNamespace();
                string local = typeName.Substring(typeName.IndexOf(':') + 1);
                Type type;
                try
                {
                    type = Resolve(ns + local, at);
                }
                catch (InvalidOperationException)
                {
                    type = Resolve(ns + (local + "Extension"), at);
                }
                object extension = Activator.CreateInstance(type);
                if (space >= 0)
                {
                    // Pairs are split on every comma and the first equals sign, with no quoting or
                    // nested extensions, both of which the real markup parser handles.
                    foreach (string pair in body.Substring(space + 1).Split(','))
                    {
                        string[] kv = pair.Split('=', 2);
                        SetProperty(extension, kv[0].Trim(), kv.Length > 1 ? kv[1].Trim() : "", at);
                    }
                }
                // ProvideValue gets a null service provider here, so extensions that ask it for
                // the target object or for resources cannot work, while the real loader passes a
                // service provider.
                return ((IMarkupExtension)extension).ProvideValue(null);
            }

            private static object Convert(string text, Type type, XElement at)
            {
                type = Nullable.GetUnderlyingType(type) ?? type;
                text = text.Trim();
                if (type == typeof(string) || type == typeof(object))
                {
                    return text;
                }
                if (type.IsEnum)
                {
                    if (Enum.TryParse(type, text, false, out object value) || Enum.TryParse(type, text, true, out value))
                    {
                        return value;
                    }
                    Console.Error.WriteLine("xaml: " + type.Name + " has no value " + text + " (line " + Line(at) + "), skipped");
                    return null;
                }
                if (type.IsPrimitive || type == typeof(decimal))
                {
                    return global::System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                }
                // Other types are built only from a constructor whose parameters are all primitive
                // and whose count matches the comma-separated parts, so "10, 20" fits a two-int
                // constructor. TypeConverter attributes are never consulted, while the real loader
                // uses them for text such as colour names.
                string[] parts = text.Split(',').Select(p => p.Trim()).ToArray();
                foreach (ConstructorInfo ctor in type.GetConstructors())
                {
                    ParameterInfo[] parameters = ctor.GetParameters();
                    if (parameters.Length == parts.Length && parameters.All(p => p.ParameterType.IsPrimitive))
                    {
                        return ctor.Invoke(parts.Select((p, i) => global::System.Convert.ChangeType(p, parameters[i].ParameterType, CultureInfo.InvariantCulture)).ToArray());
                    }
                }
                Console.Error.WriteLine("xaml: no conversion of \"" + text + "\" to " + type.Name + " (line " + Line(at) + "), skipped");
                return null;
            }

            private static int Line(XElement at) => at is global::System.Xml.IXmlLineInfo info ? info.LineNumber : 0;
        }
    }
}
