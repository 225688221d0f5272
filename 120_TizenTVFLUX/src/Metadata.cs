using System;
using System.Reflection;
using System.Linq;
using System.Windows.Markup;
using System.ComponentModel;
using Tizen.TV.FLUX.Design;
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Metadata;

namespace Tizen.TV.FLUX
{
    /// <summary>
    /// AttributeTableBuilder is a class that inherits from Microsoft.Windows.Design.Metadata.AttributeTableBuilder.
    /// Microsoft.Windows.Design.Metadata.AttributeTableBuilder is a utility class that makes it easy to gather the design-time attributes for a class.        
    /// The goal is to make it as easy as possible for developers to add whatever design-time attributes or props they need to make 
    /// the visual designer package work the way they want
    /// </summary>
    internal class AttributeTableBuilder : Microsoft.Windows.Design.Metadata.AttributeTableBuilder
    {
        /// <summary>
        /// AttributeTableBuilder Instance that registers the XAML namespace and makes the view controls browsable in the designer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public AttributeTableBuilder()
        {
            // Any type from the controls assembly would serve here; FluxView is used only to reach
            // the assembly that receives the namespace mapping.
            var assembly = typeof(FluxView).Assembly;
            // This maps the XAML namespace to the Tizen.TV.FLUX CLR namespace, so designer markup
            // using that URI resolves to these views. The URI must stay identical to the one
            // marked as not supporting validation in the Design namespace builder, or the two
            // settings will apply to different namespaces.
            AddAssemblyAttributes(
                assembly,
                new XmlnsDefinitionAttribute("http://tizen.org/Tizen.NUI/2018/XAML", "Tizen.TV.FLUX"));
#pragma warning disable 612, 618
            // Called after the namespace mapping is added, inside the same obsolete-warning
            // suppression, since it relies on the same deprecated callback API.
            AddAttributesForTypes();
#pragma warning restore 612, 618

        }

        private void AddAttributesForTypes()
        {
            // Each view is given EditorBrowsableState.Always so the designer lists it in its
            // toolbox and completion. A view left out of this list gets no such attribute from
            // this builder.
            Type type = typeof(VideoImageView);
            AddTypeAttributes(type, new EditorBrowsableAttribute(EditorBrowsableState.Always));
            type = typeof(VideoCanvasView);
            AddTypeAttributes(type, new EditorBrowsableAttribute(EditorBrowsableState.Always));
            type = typeof(MultiShadowView);
            AddTypeAttributes(type, new EditorBrowsableAttribute(EditorBrowsableState.Always));
            type = typeof(FluxView);
            AddTypeAttributes(type, new EditorBrowsableAttribute(EditorBrowsableState.Always));
            type = typeof(FluxWidgetView);
            AddTypeAttributes(type, new EditorBrowsableAttribute(EditorBrowsableState.Always));
            type = typeof(VectorPrimitiveView);
            AddTypeAttributes(type, new EditorBrowsableAttribute(EditorBrowsableState.Always));
            type = typeof(BlurView);
            AddTypeAttributes(type, new EditorBrowsableAttribute(EditorBrowsableState.Always));
            type = typeof(AIEnhancedImageView);
            AddTypeAttributes(type, new EditorBrowsableAttribute(EditorBrowsableState.Always));
            type = typeof(FluxImageView);
            AddTypeAttributes(type, new EditorBrowsableAttribute(EditorBrowsableState.Always));
            type = typeof(GLSurfaceView);
            AddTypeAttributes(type, new EditorBrowsableAttribute(EditorBrowsableState.Always));
        }

        private void AddTypeAttributes(Type type, params Attribute[] attribs)
        {
#pragma warning disable 612, 618
            AddCallback(type, builder => builder.AddCustomAttributes(attribs));
#pragma warning restore 612, 618
        }

        /// <summary>
        /// Unlike type attributes, assembly attributes are added directly rather than through a
        /// callback.
        /// </summary>
        private void AddAssemblyAttributes(Assembly assembly, params Attribute[] attribs)
        {
            AddCustomAttributes(assembly, attribs);
        }

    }

    /// <summary>
    /// Register design-time metadata.
    /// </summary>
    internal class RegisterMetadata : IProvideAttributeTable
    {
        /// <summary>
        /// Gets the <see cref="AttributeTable"/> property for design-time
        /// </summary>
        /// <value> The <see cref="AttributeTable"/> built by a new AttributeTableBuilder Instance. </value>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public AttributeTable AttributeTable => new AttributeTableBuilder().CreateTable();
    }
} 
namespace Tizen.TV.FLUX.Design
{
    /// <summary>
    /// AttributeTableBuilder is a class that inherits from Microsoft.Windows.Design.Metadata.AttributeTableBuilder.
    /// Microsoft.Windows.Design.Metadata.AttributeTableBuilder is a utility class that makes it easy to gather the design-time attributes for a class.        
    /// The goal is to make it as easy as possible for developers to add whatever design-time attributes or props they need to make 
    /// the visual designer package work the way they want
    /// </summary>
    internal class AttributeTableBuilder : Microsoft.Windows.Design.Metadata.AttributeTableBuilder
    {
        /// <summary>
        /// AttributeTableBuilder Instance that turns off XAML validation for the namespace and exposes Setter in the designer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public AttributeTableBuilder()
        {
            //
            // Mark the assembly level Markup namespace as not supporting validation.
            //

            AddCustomAttributes(
                typeof(FluxView).Assembly,
                new XmlnsSupportsValidationAttribute("http://tizen.org/Tizen.NUI/2018/XAML", false));

            // The setter's Value becomes its content property, so a XAML Setter can give its value
            // as a child element instead of a Value attribute. The callback runs only when the
            // designer asks for Setter metadata.
            AddCallback(
                typeof(Tizen.NUI.Binding.Setter),
                builder =>
                    builder.AddCustomAttributes(
                        new EditorBrowsableAttribute(EditorBrowsableState.Always),
                        new ContentPropertyAttribute("Value")));
        }
    }

    /// <summary>
    /// Register design-time metadata.
    /// </summary>
    internal class RegisterMetadata : IProvideAttributeTable
    {
        /// <summary>
        /// Gets the <see cref="AttributeTable"/> property for design-time
        /// </summary>
        /// <value> The <see cref="AttributeTable"/> built by a new AttributeTableBuilder Instance. </value>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public AttributeTable AttributeTable => new AttributeTableBuilder().CreateTable();
    }
}
