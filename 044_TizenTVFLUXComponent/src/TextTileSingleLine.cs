using System;
using System.ComponentModel;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A text tile with single line. <br/>
    /// The tile can be supply below preset. <br/>
    ///   1) TextTileSingleLinePresetPoster ("TextTileSingleLinePresetPoster") : poster size.<br/>
    ///   2) TextTileSingleLinePosterXxxxWide ("TextTileSingleLinePosterXxxxWide") : wide size. <br/> 
    /// </summary>
    /// <since_tizen> 8 </since_tizen>
    public class TextTileSingleLine : TextTileBase
    {
        /// <summary>
        /// Sub-line text goes to SubText1R, while style maps go to SubText1. The two are separate
        /// members of the preset.
        /// </summary>
        private TextTileSingleLinePresetBase textTilePreset;

        /// <summary>
        /// The MainText property
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty MainTextProperty = BindableProperty.Create(nameof(MainText), typeof(string), typeof(TextTileSingleLine), default(string), propertyChanged: (bindable, oldValue, newValue) =>
        {
            // The change handler forwards the new value to the preset, and reads come back from it
            // through the defaultValueCreator.
            var tile = (TextTileSingleLine)bindable;
            tile.privateMainText = (string)newValue;
        }, defaultValueCreator: (bindable) =>
        {
            var tile = (TextTileSingleLine)bindable;
            return tile.privateMainText;
        });

        /// <summary>
        /// The SubText1 property 
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty SubText1Property = BindableProperty.Create(nameof(SubText1), typeof(string), typeof(TextTileSingleLine), default(string), propertyChanged: (bindable, oldValue, newValue) =>
        {
            // Sub-line text is stored on the preset's SubText1R label, not in the bindable
            // property store.
            var tile = (TextTileSingleLine)bindable;
            tile.privateSubText1 = (string)newValue;
        }, defaultValueCreator: (bindable) =>
        {
            var tile = (TextTileSingleLine)bindable;
            return tile.privateSubText1;
        });

        /// <summary>
        /// The SubText1PropertyMap property 
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty SubText1PropertyMapProperty = BindableProperty.Create(nameof(SubText1PropertyMap), typeof(Dictionary<string, object>), typeof(TextTileSingleLine), default(Dictionary<string, object>), propertyChanged: (bindable, oldValue, newValue) =>
        {
            // This property has no defaultValueCreator and only a setter, so it is write-only.
            var tile = (TextTileSingleLine)bindable;
            tile.privateSubText1PropertyMap = (Dictionary<string, object>)newValue;
        });

        #region Constructor

        /// <summary>
        /// Constructor of TextTileSingleLine class. <br/>
        /// </summary>
        /// <param name="preset">Preset of tile</param>
        /// <param name="enableUIPlte"> The UIPlate is enabled or disabled </param>
        /// <since_tizen> 8 </since_tizen>
        public TextTileSingleLine(string preset, bool enableUIPlte = true) : base(preset, enableUIPlte)
        {
            // No on-demand creation is requested, so the preset receives false.
            Initialize(false);
        }

        /// <summary>
        /// Constructor of TextTileSingleLine class. <br/>
        /// </summary>
        /// <param name="preset">Preset of tile</param>
        /// <param name="selectionType"> Selection type </param>
        /// <param name="enableUIPlte"> The UIPlate is enabled or disabled </param>
        /// <since_tizen> 8 </since_tizen>
        public TextTileSingleLine(string preset, SelectionTypes selectionType, bool enableUIPlte = true) : base(preset, enableUIPlte, selectionType)
        {
            Initialize(false);
        }

        /// <summary>
        /// Constructor of TextTileSingleLine class. <br/>
        /// </summary>
        /// <param name="enableSubTextCreateOnDemand"> SubText create on demand(create it at first setting text) </param>
        /// <param name="preset"> Preset of tile </param>
        /// <param name="enableUIPlte"> The UIPlate is enabled or disabled </param>
        /// <since_tizen> 8 </since_tizen>
        public TextTileSingleLine(bool enableSubTextCreateOnDemand, string preset, bool enableUIPlte = true) : base(preset, enableUIPlte)
        {
            // The flag is applied to the preset after the base constructor has resolved it.
            Initialize(enableSubTextCreateOnDemand);
        }

        /// <summary>
        /// Constructor of TextTileSingleLine class. <br/>
        /// </summary>
        /// <param name="enableSubTextCreateOnDemand"> SubText create on demand(create it at first setting text) </param>
        /// <param name="preset"> Preset of tile </param>
        /// <param name="selectionType"> Selection type </param>
        /// <param name="enableUIPlte"> The UIPlate is enabled or disabled </param>
        /// <since_tizen> 8 </since_tizen>
        public TextTileSingleLine(bool enableSubTextCreateOnDemand, string preset, SelectionTypes selectionType, bool enableUIPlte = true) : base(preset, enableUIPlte, selectionType)
        {
            Initialize(enableSubTextCreateOnDemand);
        }
        #endregion Constructor

        #region publicproperty

        /// <summary>
        /// Main text 
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public string MainText
        {
            get => (string)GetValue(MainTextProperty);
            set => SetValue(MainTextProperty, value);
        }

        /// <summary>
        /// SubText
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public string SubText1
        {
            get => (string)GetValue(SubText1Property);
            set => SetValue(SubText1Property, value);
        }

        /// <summary>
        /// SubText1 properyy map
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public Dictionary<string, object> SubText1PropertyMap
        {
            set => SetValue(SubText1PropertyMapProperty, value);
        }
        #endregion publicproperty
        /// <summary>
        /// The reserved main-area width is updated before the layout pass, so that pass sees the
        /// new width for the changed main text.
        /// </summary>
        private string privateMainText { get { return MainTextBase; } set { MainTextBase = value; UpdateUIForMainInfoAreaWidthReserved(); UpdateLayoutWithoutSize(); } }

        private string privateSubText1
        {
            get
            {
                // SubText1R can be null, for example with on-demand creation before any text is
                // set. An empty string is returned instead of null.
                if(textTilePreset.SubText1R != null)
                {
                    return textTilePreset.SubText1R.Text;
                }

                return string.Empty;
            }
            set
            {
                if (textTilePreset.SubText1R != null)
                {
                    // Null or empty text hides the line and relayouts. The previous text stays on
                    // the hidden label.
                    if (String.IsNullOrEmpty(value))
                    {
                        textTilePreset.SubText1R.Hide();
                        UpdateLayoutWithoutSize();
                    }
                    else
                    {
                        // The line is shown and laid out before its text is assigned.
                        textTilePreset.SubText1R.Show();
                        UpdateLayoutWithoutSize();
                        textTilePreset.SubText1R.Text = value;
                    }
                }
            }
        }

        private Dictionary<string, object> privateSubText1PropertyMap
        {
            set
            {
                // A null map is ignored, so the overrides applied earlier remain.
                if (value == null) return;

                // Style overrides target SubText1, not SubText1R, which receives the text.
                if (textTilePreset.SubText1 != null)
                {
                    foreach (var property in value)
                    {
                        // Keys that the label rejects through CanBeChanged are dropped from the
                        // caller's dictionary before SetProperty.
                        if (!textTilePreset.SubText1.CanBeChanged(property.Key))
                        {
                            value.Remove(property.Key);
                        }
                    }

                    textTilePreset.SubText1.SetProperty(value);
                }
            }
        }


        /// <summary>
        /// Dispose preferences of TextTileSIngleLine
        /// </summary>
        /// <param name="type">Dispose type</param>
        /// <since_tizen> 8 </since_tizen>
        protected override void Dispose(DisposeTypes type)
        {
            // The guard makes repeated Dispose calls return early without effect.
            if (disposed) return;

            base.Dispose(type);
            textTilePreset = null;
        }
        // TextTileSingleLine can handle the markup.
        internal bool MainTextMarkupEnabled
        {
            get
            {
                // This reports false when the preset has no main text label. The setter does
                // nothing in that case.
                if (textTilePreset.MainText != null)
                {
                    return textTilePreset.MainText.EnableMarkup;
                }

                return false;
            }
            set
            {
                if (textTilePreset.MainText != null)
                {
                    textTilePreset.MainText.EnableMarkup = value;
                }
            }
        }
        /// <summary>
        /// This hook refreshes the reserved main-area width before each layout update.
        /// </summary>
        internal override void PreUpdateLayout()
        {
            UpdateUIForMainInfoAreaWidthReserved();
        }
        private void Initialize(bool enableSubTextCreateOnDemand = false)
        {
            // The preset comes from the base class and must be a single-line preset.
            textTilePreset = preset as TextTileSingleLinePresetBase;
            if (textTilePreset == null)
            {
                // This throws ArgumentNullException both for a wrong preset type and for a missing
                // preset.
                throw new ArgumentNullException(string.Format("preset was wrong : {0}", preset));
            }

            // Constructors without the flag pass false, so the sub-line is not created on demand.
            textTilePreset.EnableSubTextCreateOnDemand = enableSubTextCreateOnDemand;
        }
    }
}
