using System;
using System.Collections.Generic;
using System.ComponentModel;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.NUI.Binding;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Displays the InfoTray component. The component can visualize various types of information. <br />
    ///  Use case 1 : Guide texts for navigation key <br />
    ///  Use case 2 : Guide text for TV :(System Information ) CH/Volume etc <br />
    ///  Use case 3 : Popup of set-top-box for the opening <br />
    /// </summary>
    /// <remarks>
    /// This component is disposable. Call Dispose() to delete the intermediate view stack.
    /// </remarks>
    /// <seealso cref="Tizen.TV.FLUX.Component.ImageBox"/>
    /// <seealso cref="Tizen.TV.FLUX.Component.TextBox"/>
    public class InfoTray : Component
    {
        /// <summary>
        /// (EditorBrowsable is set to Never as this class is still being ported. Do not use it.)
        /// </summary>
        /// <remarks>
        /// (EditorBrowsable is set to Never as this class is still being ported. Do not use it.)
        /// </remarks>
        /// <since_tizen> 10 </since_tizen>
        /// <remarks> Deprecated version 10. Use ActionInfoTray instead.</remarks>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty ResourceUrlListProperty = BindableProperty.Create(nameof(ResourceUrlList), typeof(List<string>), typeof(InfoTray), null, propertyChanged: (bindable, oldValue, newValue) =>
        {
            // The new list is stored through privateResourceUrlList, whose setter rebuilds the
            // image slots. A null list hides every existing slot.
            InfoTray toolTip = (InfoTray)bindable;
            toolTip.privateResourceUrlList = (List<string>)newValue;
        },
        defaultValueCreator: (bindable) =>
        {
            // Before any value is set, the getter returns the tray's own list, which starts out
            // empty.
            InfoTray toolTip = (InfoTray)bindable;
            return toolTip.privateResourceUrlList;
        });

        /// <summary>
        /// Gets or sets the list of resource URLs.
        /// </summary>
        /// <since_tizen> 10 </since_tizen>
        /// <remarks> Deprecated version 10. Use ActionInfoTray instead.</remarks>
        public List<string> ResourceUrlList
        {
            get
            {
                return (List<string>)GetValue(ResourceUrlListProperty);
            }
            set
            {
                SetValue(ResourceUrlListProperty, value);
            }
        }

        /// <summary>
        /// (EditorBrowsable is set to Never as this class is still being ported. Do not use it.)
        /// </summary>
        /// <remarks>
        /// (EditorBrowsable is set to Never as this class is still being ported. Do not use it.)
        /// </remarks>
        /// <since_tizen> 10 </since_tizen>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty ImagePropertyMapsProperty = BindableProperty.Create(nameof(ImagePropertyMaps), typeof(List<KeyValueOfProperty>), typeof(InfoTray), null, propertyChanged: (bindable, oldValue, newValue) =>
        {
            InfoTray toolTip = (InfoTray)bindable;
            toolTip.privateImagePropertyMaps = (List<KeyValueOfProperty>)newValue;
        });

        /// <summary>
        /// Set the inform image. <br />
        /// </summary>
        /// <remarks>
        /// Required key are type, x, y, width, height.<br />
        /// The type is a string, and the values can be COLOR, GRADIENT, CAIRO_PATH.<br />
        /// The x, y locations consider the actual location based on the root parent.<br />
        /// </remarks>
        /// <since_tizen> 7 </since_tizen>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<KeyValueOfProperty> ImagePropertyMaps
        {
            set
            {
                SetValue(ImagePropertyMapsProperty, value);
            }
        }

        /// <summary>
        /// changeState is only used for logging; the values come from the current state's property.
        /// Animatable values go through SetPropertyBoost and the rest through SetProperty. An empty
        /// group is skipped.
        /// </summary>
        internal override void ApplyStateProperty(string changeState, FluxAnimationPlayer animator = null)
        {
            if (State == null)
            {
                FluxLogger.FatalP($"State is null");
                return;
            }
            StateProperty info = State.GetCurrentStateProperty();
            if (info == null)
            {
                FluxLogger.FatalP("Property of state :%s1 is null", s1: changeState);
                return;
            }

            if (info.animatable.Count != 0)
            {
                base.SetPropertyBoost(info.animatable);
            }

            if (info.unanimatable.Count != 0)
            {
               base.SetProperty(info.unanimatable);
            }

            FluxLogger.DebugP("ApplyStateProperty done animtable [%d1] unanimatable [%d2] ", info.animatable.Count, info.unanimatable.Count);
        }

        /// <summary>
        /// This is the number of image slots, and URLs past the fourth are ignored. For example,
        /// six URLs show only the first four.
        /// </summary>
        private const int maxImageNum = 4;
        private List<string> imageResourceUrlList = new List<string>();


        private InfoTrayPreset infoTrayPreset = null;
        /// <summary>
        /// Constructor.<br />
        /// Default constructor. <br />
        /// </summary>
        /// <since_tizen> 7 </since_tizen>
        /// <param name="preset"> The preset name. Base preset is "C_InfoTray_01".</param>
        public InfoTray(string preset = "C_InfoTray_01") : base(preset)
        {
            Initialize();
        }


        /// <summary>
        /// (EditorBrowsable is set to Never as this class is still being ported. Do not use it.)
        /// </summary>
        /// <remarks>
        /// (EditorBrowsable is set to Never as this class is still being ported. Do not use it.)
        /// </remarks>
        /// <since_tizen> 10 </since_tizen>
        /// <remarks> Deprecated version 10. Use ActionInfoTray instead.</remarks>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            // The list is cleared only on explicit disposal. Afterwards it is null, which
            // PreUpdateLayout and UpdateImageList both tolerate.
            if (type == DisposeTypes.Explicit)
            {
                imageResourceUrlList.Clear();
                imageResourceUrlList = null;
            }

            base.Dispose(type);

            // This is cleared after base.Dispose, so the preset is still referenced while the base
            // disposes.
            infoTrayPreset = null;
        }

        /// <summary>
        /// (EditorBrowsable is set to Never as this class is still being ported. Do not use it.)
        /// </summary>
        /// <remarks>
        /// (EditorBrowsable is set to Never as this class is still being ported. Do not use it.)
        /// </remarks>
        /// <since_tizen> 10 </since_tizen>
        /// <remarks> Deprecated version 10. Use ActionInfoTray instead.</remarks>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private List<string> privateResourceUrlList
        {
            get
            {
                return imageResourceUrlList;
            }
            set
            {
                imageResourceUrlList = value;
                UpdateImageList();
            }
        }

        /// <summary>
        /// (EditorBrowsable is set to Never as this class is still being ported. Do not use it.)
        /// </summary>
        /// <remarks>
        /// (EditorBrowsable is set to Never as this class is still being ported. Do not use it.)
        /// </remarks>
        /// <since_tizen> 10 </since_tizen>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private List<KeyValueOfProperty> privateImagePropertyMaps
        {
            set
            {
                if (value == null)
                {
                    return;
                }
                // Entries are applied in order. An out-of-range index stops the loop, so earlier
                // entries stay applied and later ones are skipped.
                foreach (var dictionary in value)
                {
                    var index = dictionary.Index;
                    // The index must name an existing image box. Boxes created by UpdateImageList
                    // count, so setting URLs first makes more indexes valid.
                    if (index >= 0 && index < infoTrayPreset.ImageBoxList.Count)
                    {
                        foreach (var property in dictionary.PropertyMap)
                        {
                            if (!(infoTrayPreset.ImageBoxList[index].CanBeChanged(property.Key)))
                            {
                                dictionary.PropertyMap.Remove(property.Key);
                            }
                        }
                        infoTrayPreset.ImageBoxList[index].SetProperty(dictionary.PropertyMap);
                    }
                    else
                    {
                        FluxLogger.ErrorP($"Out of index :%d1", index);
                        return;
                    }
                }
            }
        }

        internal override void PreUpdateLayout()
        {
            // The size is refreshed only when at least one URL is set and the root layout exists.
            // Otherwise the previous unit size stays.
            if (imageResourceUrlList != null && imageResourceUrlList.Count > 0 && infoTrayPreset.RootLayout != null)
            {
                // The layout must run before its sizes are read, or the copied values would be
                // stale.
                infoTrayPreset.RootLayout.UpdateLayout();
                UnitSizeWidth = infoTrayPreset.RootLayout.UnitSizeWidth;
                UnitSizeHeight = infoTrayPreset.RootLayout.UnitSizeHeight;
            }
        }
        /// <summary>
        /// This throws when the preset is not an InfoTrayPreset. The members below use
        /// infoTrayPreset without a null check and rely on this.
        /// </summary>
        internal override void InitializeComponent(PresetBase preset)
        {
            infoTrayPreset = preset as InfoTrayPreset;
            if (infoTrayPreset == null)
            {
                throw new ArgumentNullException($"preset was wrong : {preset}");
            }

        }

        private void Initialize()
        {

        }



        private void UpdateImageList()
        {
            // A null list counts as zero, which hides every existing box.
            int list_count = (imageResourceUrlList == null) ? 0 : imageResourceUrlList.Count;

            for (int i = 0; i < maxImageNum; i++)
            {
                if (i < list_count)
                {
                    // A box is created only when the list holds exactly i boxes, so slots are
                    // filled in order. CreateImageBox must append one before the indexing below.
                    if (infoTrayPreset.ImageBoxList.Count == i)
                    {
                        infoTrayPreset.CreateImageBox(i + 1);
                    }
                    infoTrayPreset.ImageBoxList[i].ResourceUrl = imageResourceUrlList[i];
                    infoTrayPreset.ImageBoxList[i].Show();
                }
                else if (i < infoTrayPreset.ImageBoxList.Count)
                {
                    // Unused slots are hidden, not removed, so a later, longer list reuses them.
                    infoTrayPreset.ImageBoxList[i]?.Hide();
                }
            }
            // The size is recomputed after visibility changes, since hidden slots no longer count.
            UpdateLayout();
        }
    }
}
