/*
 * Drives a tile that shows a main text and two sub-text lines. The public bindable properties
 * MainText, SubText1 and SubText2 and the two sub-text property maps each forward their new value
 * through a propertyChanged callback to a private property. That private property writes into the
 * preset's text elements, or into the inherited MainTextBase for the main text. The constructors
 * must cast the inherited preset to TextTileDoubleLinePresetBase before any of those private
 * properties can run. Dispose drops that preset reference, and the color-preset override extends
 * the inherited behavior to the second sub-text line.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A text tile with double line. <br />
    /// The tile can be supply below preset. <br />
    ///   1) TextTileDoubleLinePresetPoster ("TextTileDoubleLinePresetPoster") : poster size. <br />
    ///   2) TextTileDoubleLinePosterXxxxWideL ("TextTileDoubleLinePosterXxxxWideL") : wide size. <br />
    /// </summary>
    /// <since_tizen> 8 </since_tizen>
    public class TextTileDoubleLine : TextTileBase
    {
        /// <summary>
        /// The MainText property. <br />
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty MainTextProperty = BindableProperty.Create(nameof(MainText), typeof(string), typeof(TextTileDoubleLine), default(string), propertyChanged: (bindable, oldValue, newValue) =>
        {
            // Assigning MainText lands here and writes through privateMainText into the inherited
            // MainTextBase.
            var tile = (TextTileDoubleLine)bindable;
            tile.privateMainText = (string)newValue;
        }, defaultValueCreator: (bindable) =>
        {
            // The default is read from the tile itself, so reading MainText before any assignment
            // returns the text already held by the base.
            var tile = (TextTileDoubleLine)bindable;
            return tile.privateMainText;
        });

        /// <summary>
        /// The SubText1 property. <br />
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty SubText1Property = BindableProperty.Create(nameof(SubText1), typeof(string), typeof(TextTileDoubleLine), default(string), propertyChanged: (bindable, oldValue, newValue) =>
        {
            var tile = (TextTileDoubleLine)bindable;
            tile.privateSubText1 = (string)newValue;
        }, defaultValueCreator: (bindable) =>
        {
            // Returns null when the preset has no SubText1 element.
            var tile = (TextTileDoubleLine)bindable;
            return tile.privateSubText1;
        });

        /// <summary>
        /// The SubText2 property. <br />
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty SubText2Property = BindableProperty.Create(nameof(SubText2), typeof(string), typeof(TextTileDoubleLine), default(string), propertyChanged: (bindable, oldValue, newValue) =>
        {
            var tile = (TextTileDoubleLine)bindable;
            tile.privateSubText2 = (string)newValue;
        }, defaultValueCreator: (bindable) =>
        {
            var tile = (TextTileDoubleLine)bindable;
            return tile.privateSubText2;
        });

        /// <summary>
        /// The SubText1PropertyMap property. <br />
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty SubText1PropertyMapProperty = BindableProperty.Create(nameof(SubText1PropertyMap), typeof(Dictionary<string, object>), typeof(TextTileDoubleLine), default(Dictionary<string, object>), propertyChanged: (bindable, oldValue, newValue) =>
        {
            // The property-map properties have no defaultValueCreator and no public getter, so a
            // map is only applied at the moment it is set.
            var tile = (TextTileDoubleLine)bindable;
            tile.privateSubText1PropertyMap = (Dictionary<string, object>)newValue;
        });

        /// <summary>
        /// The SubText2PropertyMap property. <br />
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty SubText2PropertyMapProperty = BindableProperty.Create(nameof(SubText2PropertyMap), typeof(Dictionary<string, object>), typeof(TextTileDoubleLine), default(Dictionary<string, object>), propertyChanged: (bindable, oldValue, newValue) =>
        {
            var tile = (TextTileDoubleLine)bindable;
            tile.privateSubText2PropertyMap = (Dictionary<string, object>)newValue;
        });

        /// <summary>
        /// Assigned once by Initialize and cleared by Dispose; the private accessors below
        /// dereference it directly, so they rely on Initialize having succeeded.
        /// </summary>
        private TextTileDoubleLinePresetBase textTilePreset;

        /// <summary>
        /// Constructor of TextTileDoubleLine class. <br />
        /// </summary>
        /// <param name="preset" type="string"> Preset of tile </param>
        /// <param name="enableUIPlate" type="bool"> The UIPlate is enabled or disabled </param>
        /// <since_tizen> 8 </since_tizen>
        public TextTileDoubleLine(string preset, bool enableUIPlate = true) : base(preset, enableUIPlate)
        {
            // Runs after the base constructor because it casts the inherited preset, which must
            // exist by then.
            Initialize();
        }

        /// <summary>
        /// Constructor of TextTileDoubleLine class. <br />
        /// </summary>
        /// <param name="preset" type="string">Preset of tile</param>
        /// <param name="selectionType" type="Tizen.TV.FLUX.Component.TextTileBase.SelectionTypes"> Selection type </param>
        /// <param name="enableUIPlte" type="bool"> The UIPlate is enabled or disabled </param>
        /// <since_tizen> 8 </since_tizen>
        public TextTileDoubleLine(string preset, SelectionTypes selectionType, bool enableUIPlte = true) : base(preset, enableUIPlte, selectionType)
        {
            Initialize();
        }

        /// <summary>
        /// Main text. <br />
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public string MainText
        {
            get => (string)GetValue(MainTextProperty);
            set => SetValue(MainTextProperty, value);
        }

        /// <summary>
        /// SubText1. <br />
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public string SubText1
        {
            get => (string)GetValue(SubText1Property);
            set => SetValue(SubText1Property, value);
        }

        /// <summary>
        /// SubText2. <br />
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public string SubText2
        {
            get => (string)GetValue(SubText2Property);
            set => SetValue(SubText2Property, value);
        }

        /// <summary>
        /// SubText1 property map. <br />
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public Dictionary<string, object> SubText1PropertyMap
        {
            // Write-only: the applied map cannot be read back through this property.
            set => SetValue(SubText1PropertyMapProperty, value);
        }

        /// <summary>
        /// SubText2 property map. <br />
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public Dictionary<string, object> SubText2PropertyMap
        {
            set => SetValue(SubText2PropertyMapProperty, value);
        }

        /// <summary>
        /// Main text has no element lookup here; it is stored in and read from the base's
        /// MainTextBase.
        /// </summary>
        private string privateMainText { get { return MainTextBase; } set { MainTextBase = value; } }

        private string privateSubText1
        {
            get
            {
                // Null-conditional read yields null when this preset has no SubText1 element.
                return textTilePreset.SubText1?.Text;
            }
            set
            {
                // A preset without a SubText1 element silently ignores the assignment.
                if(textTilePreset.SubText1 != null)
                {
                    textTilePreset.SubText1.Text = value;
                }
            }
        }

        private string privateSubText2
        {
            get
            {
                return textTilePreset.SubText2?.Text;
            }
            set
            {
                // A preset without a SubText2 element ignores the value entirely.
                if (textTilePreset.SubText2 == null) return;

                textTilePreset.SubText2.Text = value;

                // Shows the line only when new text is non-empty and the element is hidden;
                // nothing here hides it again. For example, setting "A" on a hidden line shows it,
                // and a later "" clears the text but leaves it visible.
                if (!string.IsNullOrEmpty(textTilePreset.SubText2.Text) && !textTilePreset.SubText2.Visibility)
                {
                    textTilePreset.SubText2.Show();
                    // Re-lays out the element registered as "SubTextLayout", if present, so the
                    // newly shown line takes space.
                    GetElement("SubTextLayout")?.UpdateLayout();
                }
            }
        }

        private Dictionary<string, object> privateSubText1PropertyMap
        {
            set
            {
                // A null map is ignored, so null cannot be used to undo earlier settings.
                if (value == null) return;

                if (textTilePreset.SubText1 != null)
                {
                    // Keys that SubText1 reports it cannot change are removed from the caller's
                    // own dictionary, not a copy. For example, a map with keys A and B where B is
                    // refused leaves the caller holding only A, and only A is applied.
                    foreach(var property in value)
                    {
                        if(!textTilePreset.SubText1.CanBeChanged(property.Key))
                        {
                            value.Remove(property.Key);
                        }
                    }

                    // Receives the already filtered map.
                    textTilePreset.SubText1.SetProperty(value);
                }
            }
        }

        private Dictionary<string, object> privateSubText2PropertyMap
        {
            set
            {
                if (value == null) return;

                if (textTilePreset.SubText2 != null)
                {
                    foreach (var property in value)
                    {
                        // Same filtering as for SubText1: refused keys are removed from the
                        // caller's dictionary before the rest is passed to SubText2.
                        if (!textTilePreset.SubText2.CanBeChanged(property.Key))
                        {
                            value.Remove(property.Key);
                        }
                    }

                    textTilePreset.SubText2.SetProperty(value);
                }
            }
        }

        private void Initialize()
        {
            // The as-cast yields null for a preset of any other type. That case is reported as
            // ArgumentNullException with the preset in the message, so the constructor fails.
            textTilePreset = preset as TextTileDoubleLinePresetBase;
            if (textTilePreset == null)
            {
                throw new ArgumentNullException(string.Format("preset was wrong : {0}", preset));
            }
        }

        /// <summary>
        /// Dispose preferences of TextTileDoubleLine
        /// </summary>
        /// <param name="type">Dispose type</param>
        /// <since_tizen> 8 </since_tizen>
        protected override void Dispose(DisposeTypes type)
        {
            // A second Dispose returns early. Otherwise the base is disposed first, and only then
            // is the preset reference dropped.
            if (disposed) return;

            base.Dispose(type);
            textTilePreset = null;
        }

        internal override void ChangeTextColorPreset(string mainTextColorPreset, string subTextColorPreset)
        {
            // After the base applies its update, the sub-text color preset is also pushed to
            // SubText2, which this override handles; SubText2 is skipped when the preset lacks it.
            base.ChangeTextColorPreset(mainTextColorPreset, subTextColorPreset);
            if (textTilePreset.SubText2 != null)
            {
                textTilePreset.SubText2.ThemeTextColorPreset = subTextColorPreset;
            }
        }
    }
}
