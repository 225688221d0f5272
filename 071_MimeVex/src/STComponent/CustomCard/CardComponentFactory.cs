/*
 * Maps the view-type strings a dynamic list asks for to concrete card components, and builds the
 * styled text box it returns for titles. Cards that need the synchronization context get the one
 * this factory was constructed with. Any string not listed here goes to the base factory. A single
 * shared instance is created by the first InitInstance call and read through Instance, which stays
 * null until then.
 */
using MimeVex.STComponent.DynamicList.Card;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MimeVex.STComponent.CustomCard
{
    class CardComponentFactory : DynamicComponentFactory
    {
        /// <summary>
        /// Shared instance, set once by InitInstance and never replaced afterwards.
        /// </summary>
        private static CardComponentFactory instance;
        private TizenSynchronizationContext context;

        public static CardComponentFactory Instance => instance;
        /// <summary>
        /// Only the first call creates the instance. Later calls are ignored, so their context
        /// argument is dropped and the first caller's context stays in use.
        /// </summary>
        public static void InitInstance(TizenSynchronizationContext context)
        {
            if (instance == null)
            {
                instance = new CardComponentFactory(context);
            }
        }

        public CardComponentFactory(TizenSynchronizationContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Matching is exact and case-sensitive. For example "noitem:Favorite" gets a no-item card,
        /// while "noitem:favorite" falls to the base factory. Several keys share a card type and
        /// differ only in arguments: "device:large" builds a camera card with false, and
        /// "favorite:large" builds one with true.
        /// </summary>
        protected override ComponentBase OnCreateDynamicCard(string viewType)
        {
            ComponentBase component;
            switch (viewType)
            {
                case "device:small":
                    component = new STDeviceCard(context);
                    break;
                case "device:large":
                    component = new STCameraCard(context, false);
                    break;
                case "scene":
                    component = new STSceneCard();
                    break;
                case "favorite:scene":
                    component = new STSceneCard();
                    break;
                case "favorite:small":
                    component = new STDeviceCard(context);
                    break;
                case "favorite:large":
                    component = new STCameraCard(context, true);
                    break;                
                case "life:large":
                    component = new STHomeCCTVCard(context);
                    break;
                case "life:basic":
                    component = new STLifeBasicCard(context, "C_STCard_Life");
                    break;
                case "life:energy":
                    component = new STEnergyCard(context, "C_STCard_Life");
                    break;
                case "life:homecare":
                    component = new STHomeCareCard(context, "C_STCard_Life");
                    break;
                case "noitem:Favorite":
                    component = new STNoItemCard(context, "C_STCard_NoItem");
                    break;
                case "noitem:Device":
                    component = new STNoItemCard(context, "C_STCard_NoItem");
                    break;
                case "noitem:Life":
                    component = new STNoItemCard(context, "C_STCard_NoItem");
                    break;
                case "noitem:Automation":
                    component = new STNoItemCard(context, "C_STCard_NoItem");
                    break;
                case "summary":
                    component = new STSummaryCard();
                    break;
                case "recommended":
                    component = new STRecommendedCard();
                    break;
                case "routine":
                    component = new STRoutineCard();
                    break;
                default:
                    // Unrecognised view types are delegated, so the base factory decides what such
                    // cards become.
                    component = base.OnCreateDynamicCard(viewType);
                    break;
            }
            return component;
        }
        
        public override TextBox CreateTitle(string titleText)
        {
            // Single-line title 100 by 6 units with a 4-unit left padding, left and vertically
            // centred, with its height held fixed by the layout.
            return new TextBox("C_TextBoxSingleLine_01")
            {
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                PointSize = Tizen.TV.FLUX.Component.Constant.T28,
                TextWeight = "QuavilorOneUI_500",
                Text = titleText,
                UnitSize = new UnitSize(100, 6),
                OverflowOption = 3,
                UnitPadding = new Tizen.NUI.Extents(4, 0, 0, 0),
                LayoutParam = new FluxLayoutParam
                {
                    HeightResizePolicy = ResizePolicyTypes.Fixed,
                },
            };
        }
    }
}
