using System;
using Tizen.Tv.App.CoBA.Components.Source;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.Tv.App.CoBA.Components.Source.ResourceSource;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// Default Source component.
    /// This component has template format
    /// Update UI from SourceList use internal update.
    /// </summary>
    class CompSourceElement : Element
    {
        private static readonly String DefaultTile = "Sources";
        public String title = null;
        public CompSourceElement(Entity entity)
            : base(entity, null)
        {

        }

        /// <summary>
        /// Update UI
        /// </summary>
        public override void Update()
        {
            // The soft keyboard type chooses which system layer template is used.
            int typeOfSoftKeyboard;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.Common_IME, out typeOfSoftKeyboard);
            this.UIJson = SystemLayer(typeOfSoftKeyboard);
            // The title is read from the generated UI JSON, with "Sources" as the fallback.
            title = CompSourceCommon.ExtractTitle(DefaultTile, this.UIJson, DefaultTile);
        }

    }
}
