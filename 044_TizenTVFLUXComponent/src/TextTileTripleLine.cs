using System;
using System.Collections.Generic;
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.Binding;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The tile having Triple lines.
    /// </summary>
    public class TextTileTripleLine : TextTileBase
    {
        /// <summary>
        /// This is the same object as the base preset, typed as the triple-line preset. It is set
        /// once in Initialize and cleared on dispose.
        /// </summary>
        private TextTileTripleLinePresetBase textTilePreset;

        /// <summary>
        /// TextTileTripleLine Constructor.
        /// </summary>
        /// <param name="preset">The name of the preset.</param>
        /// <param name="enableUIPlate">Set to display UI plate or not.</param>
        public TextTileTripleLine(string preset, bool enableUIPlate = true) : base(preset, enableUIPlate)
        {
            // This runs only after the base constructor has finished. Until then textTilePreset is
            // null, so nothing in base construction may reach the private text or map setters
            // below.
            Initialize();
        }

        /// <summary>
        /// TextTileTripleLine Constructor.
        /// </summary>
        /// <param name="preset">The name of the preset.</param>
        /// <param name="selectionType">Set the type of selection.</param>
        /// <param name="enableUIPlte">Set to display UI plate or not.</param>
        public TextTileTripleLine(string preset, SelectionTypes selectionType, bool enableUIPlte = true) : base(preset, enableUIPlte, selectionType)
        {
            // Same rule as the other constructor: the preset cast must run before any text or map
            // is applied.
            Initialize();
        }

        /// <summary>
        /// The MainText property.
        /// It's a bindable property. You can set MainText to function as either one way binding or two way binding.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty MainTextProperty = BindableProperty.Create(nameof(MainText), typeof(string), typeof(TextTileTripleLine), default(String), BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            var tile = (TextTileTripleLine)bindable;
            // The bindable value is only mirrored into the displayed text. Because the binding
            // mode is TwoWay, the label text and the bound source stay in step.
            tile.privateMainText = (String)newValue;

        }, defaultValueCreator: (bindable) =>
        {
            var tile = (TextTileTripleLine)bindable;
            // The default value is read back from the label itself. The first GetValue therefore
            // reports whatever text the preset already shows, rather than null.
            return tile.privateMainText;
        });


        /// <summary>
        /// The SubText1_1 property.
        /// It's a bindable property. You can set SubText1_1 to function as either one way binding or two way binding.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty SubText1_1Property = BindableProperty.Create(nameof(SubText1_1), typeof(string), typeof(TextTileTripleLine), default(String), BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            var tile = (TextTileTripleLine)bindable;
            tile.privateSubText1_1 = (String)newValue;

        }, defaultValueCreator: (bindable) =>
        {
            var tile = (TextTileTripleLine)bindable;
            return tile.privateSubText1_1;
        });


        /// <summary>
        /// The SubText1_2 property.
        /// It's a bindable property. You can set SubText1_2 to function as either one way binding or two way binding.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty SubText1_2Property = BindableProperty.Create(nameof(SubText1_2), typeof(string), typeof(TextTileTripleLine), default(String), BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            var tile = (TextTileTripleLine)bindable;
            tile.privateSubText1_2 = (String)newValue;

        }, defaultValueCreator: (bindable) =>
        {
            var tile = (TextTileTripleLine)bindable;
            return tile.privateSubText1_2;
        });


        /// <summary>
        /// The SubText2_1 property.
        /// It's a bindable property. You can set SubText2_1 to function as either one way binding or two way binding.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty SubText2_1Property = BindableProperty.Create(nameof(SubText2_1), typeof(string), typeof(TextTileTripleLine), default(String), BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            var tile = (TextTileTripleLine)bindable;
            tile.privateSubText2_1 = (String)newValue;

        }, defaultValueCreator: (bindable) =>
        {
            var tile = (TextTileTripleLine)bindable;
            return tile.privateSubText2_1;
        });


        /// <summary>
        /// The SubText1_1PropertyMap property.
        /// It's a bindable property. You can set SubText1_1PropertyMap to function as either one way binding or two way binding.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty SubText1_1PropertyMapProperty = BindableProperty.Create(nameof(SubText1_1PropertyMap), typeof(Dictionary<string, object>), typeof(TextTileTripleLine), default(Dictionary<string, object>), BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            // The map is handed straight to the private setter, which applies it to the label. The
            // bindable property has no default value creator, so it starts as null.
            var tile = (TextTileTripleLine)bindable;
            tile.privateSubText1_1PropertyMap = (Dictionary<string, object>)newValue;
        });


        /// <summary>
        /// The SubText1_2PropertyMap property.
        /// It's a bindable property. You can set SubText1_2PropertyMap to function as either one way binding or two way binding.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty SubText1_2PropertyMapProperty = BindableProperty.Create(nameof(SubText1_2PropertyMap), typeof(Dictionary<string, object>), typeof(TextTileTripleLine), default(Dictionary<string, object>), BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            var tile = (TextTileTripleLine)bindable;
            tile.privateSubText1_2PropertyMap = (Dictionary<string, object>)newValue;
        });


        /// <summary>
        /// The SubText2_1PropertyMap property.
        /// It's a bindable property. You can set SubText2_1PropertyMap to function as either one way binding or two way binding.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty SubText2_1PropertyMapProperty = BindableProperty.Create(nameof(SubText2_1PropertyMap), typeof(Dictionary<string, object>), typeof(TextTileTripleLine), default(Dictionary<string, object>), BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            var tile = (TextTileTripleLine)bindable;
            tile.privateSubText2_1PropertyMap = (Dictionary<string, object>)newValue;
        });

        /// <summary>
        /// The MainText property.
        /// </summary>
        public string MainText
        {
            get
            {
                return (string)GetValue(MainTextProperty);
            }
            set
            {
                SetValue(MainTextProperty, value);
            }
        }

        private string privateMainText
        {
            // The main line is owned by the base class. This tile only forwards to MainTextBase
            // and keeps no copy of its own.
            get { return MainTextBase; }
            set { MainTextBase = value; }
        }

        /// <summary>
        /// The SubText1_1 property.
        /// </summary>
        public string SubText1_1
        {
            get
            {
                return (string)GetValue(SubText1_1Property);
            }
            set
            {
                SetValue(SubText1_1Property, value);
            }
        }

        private string privateSubText1_1
        {
            get
            {
                // Returns null when the preset has no first sub label, so a preset without that
                // line reads as empty text rather than failing.
                return textTilePreset.SubText11?.Text;
            }
            set
            {
                // A preset may omit this label. Setting its text is then silently ignored, and the
                // bindable value keeps the string even though nothing shows it.
                if (textTilePreset.SubText11 != null)
                {
                    textTilePreset.SubText11.Text = value;
                }
            }
        }
        /// <summary>
        /// The SubText1_2 property.
        /// </summary>
        public string SubText1_2
        {
            get
            {
                return (string)GetValue(SubText1_2Property);
            }
            set
            {
                SetValue(SubText1_2Property, value);
            }
        }
        private string privateSubText1_2
        {
            get
            {
                // Returns null when the preset has no SubText12 label.
                return textTilePreset.SubText12?.Text;
            }
            set
            {
                // When the preset has no SubText12 label, the text is dropped without an error.
                if (textTilePreset.SubText12 != null)
                {
                    textTilePreset.SubText12.Text = value;
                }
            }
        }
        /// <summary>
        /// The SubText2_1 property.
        /// </summary>
        public string SubText2_1
        {
            get
            {
                return (string)GetValue(SubText2_1Property);
            }
            set
            {
                SetValue(SubText2_1Property, value);
            }
        }
        private string privateSubText2_1
        {
            get
            {
                // Returns null when the preset has no SubText21 label.
                return textTilePreset.SubText21?.Text;
            }
            set
            {
                // When the preset has no SubText21 label, the text is dropped without an error.
                if (textTilePreset.SubText21 != null)
                {
                    textTilePreset.SubText21.Text = value;
                }
            }
        }
        /// <summary>
        /// The SubText1_1PropertyMap property.
        /// </summary>
        public Dictionary<string, object> SubText1_1PropertyMap
        {
            // Write-only: the applied style is held by the label, so there is no getter to read it
            // back.
            set
            {
                SetValue(SubText1_1PropertyMapProperty, value);
            }
        }

        private Dictionary<string, object> privateSubText1_1PropertyMap
        {
            set
            {
                // A null map is ignored entirely, so the styling already applied stays in place.
                // Assigning null does not reset the label.
                if (value == null)
                {
                    return;
                }

                // With no label in the preset there is nothing to restyle, and the map is left as
                // given.
                if (textTilePreset.SubText11 != null)
                {
                    var filtered = new Dictionary<string, object>(value);
                    foreach (var item in value)
                    {
                        if (!textTilePreset.SubText11.CanBeChanged(item.Key))
                        {
                            filtered.Remove(item.Key);
                        }
                    }
                    // Only keys the label accepts through CanBeChanged are meant to reach
                    // SetProperty.
                    textTilePreset.SubText11.SetProperty(filtered);
                }
            }
        }
        /// <summary>
        /// The SubText1_2PropertyMap property.
        /// </summary>
        public Dictionary<string, object> SubText1_2PropertyMap
        {
            // Write-only, like the other property maps.
            set
            {
                SetValue(SubText1_2PropertyMapProperty, value);
            }
        }

        private Dictionary<string, object> privateSubText1_2PropertyMap
        {
            set
            {
                // A null map leaves the current SubText12 styling untouched.
                if (value == null)
                {
                    return;
                }

                if (textTilePreset.SubText12 != null)
                {
                    var filtered = new Dictionary<string, object>(value);
                    foreach (var item in value)
                    {
                        if (!textTilePreset.SubText12.CanBeChanged(item.Key))
                        {
                            filtered.Remove(item.Key);
                        }
                    }
                    textTilePreset.SubText12.SetProperty(filtered);
                }
            }
        }
        /// <summary>
        /// The SubText2_1PropertyMap property.
        /// </summary>
        public Dictionary<string, object> SubText2_1PropertyMap
        {
            // Write-only, like the other property maps.
            set
            {
                SetValue(SubText2_1PropertyMapProperty, value);
            }
        }

        private Dictionary<string, object> privateSubText2_1PropertyMap
        {
            set
            {
                // A null map leaves the current SubText21 styling untouched.
                if (value == null)
                {
                    return;
                }

                if (textTilePreset.SubText21 != null)
                {
                    var filtered = new Dictionary<string, object>(value);
                    foreach (var item in value)
                    {
                        if (!textTilePreset.SubText21.CanBeChanged(item.Key))
                        {
                            filtered.Remove(item.Key);
                        }
                    }
                    textTilePreset.SubText21.SetProperty(filtered);
                }
            }
        }

        /// <summary>
        /// Release the resouces not by users but by system.
        /// </summary>
        /// <param name="type">Dispose type.</param>
        protected override void Dispose(DisposeTypes type)
        {
            // A second Dispose call returns early, which keeps base.Dispose from running twice.
            if (disposed)
            {
                return;
            }

            base.Dispose(type);
            // The preset reference is dropped after the base class has released its views. Any
            // text, map or colour access after disposal finds no preset.
            textTilePreset = null;
        }
        /// <summary>
        /// The base class recolours the main line. All three sub lines share the single sub text
        /// colour preset.
        /// </summary>
        internal override void ChangeTextColorPreset(string mainTextColorPreset, string subTextColorPreset)
        {
            base.ChangeTextColorPreset(mainTextColorPreset, subTextColorPreset);
            // Each sub label is optional in the preset, so each one is checked on its own.
            if (textTilePreset.SubText11 != null)
            {
                textTilePreset.SubText11.ThemeTextColorPreset = subTextColorPreset;
            }
            if (textTilePreset.SubText12 != null)
            {
                textTilePreset.SubText12.ThemeTextColorPreset = subTextColorPreset;
            }
            if (textTilePreset.SubText21 != null)
            {
                textTilePreset.SubText21.ThemeTextColorPreset = subTextColorPreset;
            }
        }

        private void Initialize()
        {
            // The base constructor resolves the preset name into preset; this tile works only with
            // a TextTileTripleLinePresetBase. Any other preset type, or a null one, throws here,
            // so a tile never exists with textTilePreset unset.
            textTilePreset = preset as TextTileTripleLinePresetBase;
            if (textTilePreset == null)
            {
                throw new ArgumentNullException("preset was wrong : " + preset);
            }
        }
    }
}
