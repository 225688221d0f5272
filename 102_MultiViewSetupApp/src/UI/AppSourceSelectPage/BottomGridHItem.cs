/*
 * Draws one grid tile: an image tile that grows to 1.2 times its size in x and y when focused and
 * shows the item's title only while it has focus. The bridge assigns itemData and then calls
 * SetTitle to copy the title into the text box. The two Vector3 scale values are kept as fields so
 * that Dispose can release them.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp.UI.AppSourceSelectPage
{
    internal class BottomGridHItem : ImageTileBase
    {
        private Tizen.TV.FLUX.Component.TextBox title;
        private Tizen.TV.FLUX.Component.Layout titleLayout;

        /// <summary>
        /// Starts as an empty ItemData, so SetTitle and the layout's click handler have data before
        /// the first bind.
        /// </summary>
        public ItemData itemData = new ItemData();

        Tizen.NUI.Vector3 normalVector;
        Tizen.NUI.Vector3 focusedVector;

        public BottomGridHItem() : base("C_ImageTileBasic_01")
        {
            Name = "BodyGridHItem";

            Initialize();
            CreateTitle();
        }

        protected override void Dispose(bool disposing)
        {
            FSLogger.Error($"Dispose - {disposing}");

            normalVector.Dispose();
            focusedVector.Dispose();

            base.Dispose(disposing);
        }

        private void Initialize()
        {
            FSLogger.Error("Initialize()");

            UnitSize = new UnitSize(19, 19);
            Focusable = true;

            normalVector = new Tizen.NUI.Vector3(1.0f, 1.0f, 1.0f);
            focusedVector = new Tizen.NUI.Vector3(1.2f, 1.2f, 1.0f);
            UpdateStateProperty(StateUtility.Normal, "Scale", normalVector);
            UpdateStateProperty(StateUtility.Focused, "Scale", focusedVector);
        }

        public override void OnFocusGained()
        {
            title.Show();
        }

        public override void OnFocusLost()
        {
            title.Hide();
        }

        /// <summary>
        /// The title box is created hidden. OnFocusGained shows it and OnFocusLost hides it again.
        /// </summary>
        private void CreateTitle()
        {
            titleLayout = new Tizen.TV.FLUX.Component.Layout();
            titleLayout.UnitSize = new UnitSize(19, 25);
            titleLayout.LayoutParam.Align = Aligns.Top;

            title = new Tizen.TV.FLUX.Component.TextBox("C_TextBoxSingleLine_01");
            title.UnitSize = new UnitSize(19, 5);
            title.OverflowOption = 5;
            title.PointSize = Constant.T24;
            title.TextWeight = "QuavilorOneUI_700";
            title.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            title.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
            title.VerticalAlign = Tizen.NUI.VerticalAlignment.Center;
            titleLayout.Add(title);

            this.Add(titleLayout);

            titleLayout.UpdateLayout();

            title.Hide();
        }

        /// <summary>
        /// Must be called after itemData is replaced; otherwise the text box keeps the old title.
        /// </summary>
        public void SetTitle()
        {
            title.Text = itemData.title;
        }
    }
}
