/*
 * Builds one multi-screen layout, picked by the layout style that SavedCardStyle derives from a
 * layout id, and forwards retrieval, app-image updates and disposal to it. The constructor stores
 * that layout in an object-typed field. Every other method therefore switches on the same
 * layoutStyle again and casts the field back to the concrete class before calling it. The plain
 * and UltraWide vertical two- and three-screen styles share the same vertical layout classes. An
 * unrecognized style leaves the field null, and later calls then only log or return null. Callers
 * construct first, call GetTemplateLayout to get the view and SetAppImage to fill it, and finish
 * with Dispose.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.ScreenOnScreen;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.UIFW;
using Tizen.TV.UIFW.UIConfig;
using ViewPluginMVIcon.Control;
using ViewPluginMVIcon.Utils;
using Config = ViewPluginMVIcon.Utils.Config;
using Size = Tizen.NUI.Size;
using DisposeTypes = Tizen.NUI.DisposeTypes;

namespace ViewPluginMVIcon.Template
{
    internal class MVTemplate
    {
        /// <summary>
        /// Parsed from the layout id. Its layoutStyle selects the concrete class in every switch
        /// below, and GetTemplateLayout logs its layoutId.
        /// </summary>
        private SavedCardStyle savedCardStyle;
        /// <summary>
        /// Holds the concrete layout typed as object, so each method must cast it to the class that
        /// matches layoutStyle. It stays null when the constructor hits the default case.
        /// </summary>
        private object curLayout;

        /// <summary>
        /// The layout class is created once here. Its constructor receives the same SavedCardStyle,
        /// which it uses to size its zones and pick its background.
        /// </summary>
        public MVTemplate(MMOStyle style, string layoutId)
        {
            FSLogger.Error("Construct MVTemplate Layout Id:[" + layoutId + "]");
            savedCardStyle = new SavedCardStyle(layoutId);
            switch (savedCardStyle.layoutStyle)
            {
                case SavedCardStyle.LayoutStyle.TwoScreen:
                    curLayout = new MVTwoScreenLayout(savedCardStyle);
                    break;
                case SavedCardStyle.LayoutStyle.TwoScreenVertical:
                // UltraWide vertical two-screen cards reuse the ordinary vertical two-screen
                // layout class; no separate UltraWide class is used.
                case SavedCardStyle.LayoutStyle.UltraWideTwoScreenVertical:
                    curLayout = new MVTwoScreenVerticalLayout(savedCardStyle);
                    break;
                case SavedCardStyle.LayoutStyle.ThreeScreen:
                    curLayout = new MVThreeScreenLayout(savedCardStyle);
                    break;
                case SavedCardStyle.LayoutStyle.ThreeScreenVertical:
                // Likewise, UltraWide vertical three-screen cards share
                // MVThreeScreenVerticalLayout with the plain vertical style.
                case SavedCardStyle.LayoutStyle.UltraWideThreeScreenVertical:
                    curLayout = new MVThreeScreenVerticalLayout(savedCardStyle);
                    break;
                case SavedCardStyle.LayoutStyle.PIPScreen:
                    curLayout = new MVPIPScreenLayout(savedCardStyle);
                    break;
                case SavedCardStyle.LayoutStyle.PIPScreenVertical:
                    curLayout = new MVPIPScreenVerticalLayout(savedCardStyle);
                    break;
                case SavedCardStyle.LayoutStyle.UltraWideTwoScreen:
                    curLayout = new MVUltraWideTwoScreenLayout(savedCardStyle);
                    break;
                case SavedCardStyle.LayoutStyle.UltraWideThreeScreen:
                    curLayout = new MVUltraWideThreeScreenLayout(savedCardStyle);
                    break;
                case SavedCardStyle.LayoutStyle.FourScreen:
                    curLayout = new MVFourScreenLayout(savedCardStyle);
                    break;
                case SavedCardStyle.LayoutStyle.FiveScreen:
                    curLayout = new MVFiveScreenLayout(savedCardStyle);
                    break;
                // No layout is created, so curLayout stays null for the life of this object and
                // later switches fall to their own default cases too.
                default:
                    FSLogger.Error("layout style is invalid.");
                    break;
            }
        }

        /// <summary>
        /// Releases the layout through its DisposeAll with an explicit dispose type. Each cast must
        /// name the class the constructor built for the same style, so the switches in this class
        /// have to stay in step. Because the call is null-conditional, a null or mismatched
        /// curLayout only produces the log line.
        /// </summary>
        public void Dispose()
        {
            FSLogger.Error("Dispose");
            switch (savedCardStyle.layoutStyle)
            {
                case SavedCardStyle.LayoutStyle.TwoScreen:
                    (curLayout as MVTwoScreenLayout)?.DisposeAll(DisposeTypes.Explicit);
                    break;
                case SavedCardStyle.LayoutStyle.TwoScreenVertical:
                case SavedCardStyle.LayoutStyle.UltraWideTwoScreenVertical:
                    (curLayout as MVTwoScreenVerticalLayout)?.DisposeAll(DisposeTypes.Explicit);
                    break;
                case SavedCardStyle.LayoutStyle.ThreeScreen:
                    (curLayout as MVThreeScreenLayout)?.DisposeAll(DisposeTypes.Explicit);
                    break;
                case SavedCardStyle.LayoutStyle.ThreeScreenVertical:
                case SavedCardStyle.LayoutStyle.UltraWideThreeScreenVertical:
                    (curLayout as MVThreeScreenVerticalLayout)?.DisposeAll(DisposeTypes.Explicit);
                    break;
                case SavedCardStyle.LayoutStyle.PIPScreen:
                    (curLayout as MVPIPScreenLayout)?.DisposeAll(DisposeTypes.Explicit);
                    break;
                case SavedCardStyle.LayoutStyle.PIPScreenVertical:
                    (curLayout as MVPIPScreenVerticalLayout)?.DisposeAll(DisposeTypes.Explicit);
                    break;
                case SavedCardStyle.LayoutStyle.UltraWideTwoScreen:
                    (curLayout as MVUltraWideTwoScreenLayout)?.DisposeAll(DisposeTypes.Explicit);
                    break;
                case SavedCardStyle.LayoutStyle.UltraWideThreeScreen:
                    (curLayout as MVUltraWideThreeScreenLayout)?.DisposeAll(DisposeTypes.Explicit);
                    break;
                case SavedCardStyle.LayoutStyle.FourScreen:
                    (curLayout as MVFourScreenLayout)?.DisposeAll(DisposeTypes.Explicit);
                    break;
                case SavedCardStyle.LayoutStyle.FiveScreen:
                    (curLayout as MVFiveScreenLayout)?.DisposeAll(DisposeTypes.Explicit);
                    break;
                default:
                    FSLogger.Error("layout style is invalid.");
                    break;
            }
        }

        /// <summary>
        /// Returns the layout upcast to Layout for the caller to place in its view tree. The as
        /// cast yields null rather than throwing when curLayout is null.
        /// </summary>
        public Layout GetTemplateLayout()
        {
            FSLogger.Error("GetTemplate Layout Id:[" + savedCardStyle.layoutId + "]");

            switch (savedCardStyle.layoutStyle)
            {
                case SavedCardStyle.LayoutStyle.TwoScreen:
                    return curLayout as MVTwoScreenLayout;
                case SavedCardStyle.LayoutStyle.TwoScreenVertical:
                case SavedCardStyle.LayoutStyle.UltraWideTwoScreenVertical:
                    return curLayout as MVTwoScreenVerticalLayout;
                case SavedCardStyle.LayoutStyle.ThreeScreen:
                    return curLayout as MVThreeScreenLayout;
                case SavedCardStyle.LayoutStyle.ThreeScreenVertical:
                case SavedCardStyle.LayoutStyle.UltraWideThreeScreenVertical:
                    return curLayout as MVThreeScreenVerticalLayout;
                case SavedCardStyle.LayoutStyle.PIPScreen:
                    return curLayout as MVPIPScreenLayout;
                case SavedCardStyle.LayoutStyle.PIPScreenVertical:
                    return curLayout as MVPIPScreenVerticalLayout;
                case SavedCardStyle.LayoutStyle.UltraWideTwoScreen:
                    return curLayout as MVUltraWideTwoScreenLayout;
                case SavedCardStyle.LayoutStyle.UltraWideThreeScreen:
                    return curLayout as MVUltraWideThreeScreenLayout;
                case SavedCardStyle.LayoutStyle.FourScreen:
                    return curLayout as MVFourScreenLayout;
                case SavedCardStyle.LayoutStyle.FiveScreen:
                    return curLayout as MVFiveScreenLayout;
                default:
                    FSLogger.Error("layout style is invalid.");
                    return null;
            }
        }

        /// <summary>
        /// Hands the saved app list to the current layout, which fills its zones in order. A null
        /// saveData is rejected here before any cast, so the layouts can read saveData.applist
        /// without checking saveData themselves.
        /// </summary>
        public void SetAppImage(MMOSaveData saveData)
        {
            FSLogger.Error("SetAppImage");
            if (saveData == null)
            {
                FSLogger.Error("saveData is null");
                return;
            }

            // Uses the same style-to-class mapping as the constructor. A new layout style has to
            // be added to this switch, to Dispose and to GetTemplateLayout as well as to the
            // constructor.
            switch (savedCardStyle.layoutStyle)
            {
                case SavedCardStyle.LayoutStyle.TwoScreen:
                    (curLayout as MVTwoScreenLayout)?.SetAppImage(saveData);
                    break;
                case SavedCardStyle.LayoutStyle.TwoScreenVertical:
                case SavedCardStyle.LayoutStyle.UltraWideTwoScreenVertical:
                    (curLayout as MVTwoScreenVerticalLayout)?.SetAppImage(saveData);
                    break;
                case SavedCardStyle.LayoutStyle.ThreeScreen:
                    (curLayout as MVThreeScreenLayout)?.SetAppImage(saveData);
                    break;
                case SavedCardStyle.LayoutStyle.ThreeScreenVertical:
                case SavedCardStyle.LayoutStyle.UltraWideThreeScreenVertical:
                    (curLayout as MVThreeScreenVerticalLayout)?.SetAppImage(saveData);
                    break;
                case SavedCardStyle.LayoutStyle.PIPScreen:
                    (curLayout as MVPIPScreenLayout)?.SetAppImage(saveData);
                    break;
                case SavedCardStyle.LayoutStyle.PIPScreenVertical:
                    (curLayout as MVPIPScreenVerticalLayout)?.SetAppImage(saveData);
                    break;
                case SavedCardStyle.LayoutStyle.UltraWideTwoScreen:
                    (curLayout as MVUltraWideTwoScreenLayout)?.SetAppImage(saveData);
                    break;
                case SavedCardStyle.LayoutStyle.UltraWideThreeScreen:
                    (curLayout as MVUltraWideThreeScreenLayout)?.SetAppImage(saveData);
                    break;
                case SavedCardStyle.LayoutStyle.FourScreen:
                    (curLayout as MVFourScreenLayout)?.SetAppImage(saveData);
                    break;
                case SavedCardStyle.LayoutStyle.FiveScreen:
                    (curLayout as MVFiveScreenLayout)?.SetAppImage(saveData);
                    break;
                default:
                    FSLogger.Error("layout style is invalid.");
                    break;
            }
        }
    }
}
