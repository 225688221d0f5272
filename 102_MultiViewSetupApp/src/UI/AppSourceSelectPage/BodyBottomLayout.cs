/*
 * Controls the bottom area of the page, switching between two panels shown one at a time: a grid
 * for choosing an app or source (step 1) and a save panel (step 2). It is driven by events from
 * the shared page context singleton. Both panels start hidden. A context change shows the grid, a
 * finished step with goNext shows the save panel, and otherwise both are hidden. When a panel is
 * first shown, the page title and that panel's first-enter text are spoken through the
 * text-to-speech wrapper.
 */
using MultiViewSetupApp.Utils;
using MultiScreen.Controls;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp.UI.AppSourceSelectPage
{
    internal class BodyBottomLayout : Layout
    {
        private BodyBottomGridLayout gridLayout = null;
        private BodyBottomSaveLayout saveLayout = null;

        public BodyBottomLayout() : base(LayoutTypes.Relative)
        {
            Name = "BodyBottomLayout";
            Initialize();
            UpdateLayout();

            // The singleton's events hold these handlers until Dispose removes them, so callbacks
            // keep arriving until this layout is disposed.
            Singleton<AppSourceSelectPageContext>.GetInstance().OnContextChange += OnContextChanged;
            Singleton<AppSourceSelectPageContext>.GetInstance().OnStepFinished += OnStepFinished;
        }

        #region private
        private void Initialize()
        {
            FSLogger.Error("Initialize()", "Initialize");

            // Width may shrink from 219 to 119 units, while the height stays fixed at 32.
            UnitSize = new UnitSize(219, 32);
            MaximumUnitSize = new UnitSize(219, 32);
            MinimumUnitSize = new UnitSize(119, 32);
            LayoutParam.Align = Aligns.VCenter;

            gridLayout = new BodyBottomGridLayout();
            saveLayout = new BodyBottomSaveLayout();

            Add(gridLayout);
            Add(saveLayout);

            // MMO does not show these layout, First show layout is source select layout
            gridLayout.Hide();
            saveLayout.Hide();
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Handlers are removed before the panels are erased, because both handlers use those
            // panels.
            Singleton<AppSourceSelectPageContext>.GetInstance().OnContextChange -= OnContextChanged;
            Singleton<AppSourceSelectPageContext>.GetInstance().OnStepFinished -= OnStepFinished;

            EraseUtil.DisposeAndErase<BodyBottomGridLayout>(ref gridLayout);
            EraseUtil.DisposeAndErase<BodyBottomSaveLayout>(ref saveLayout);

            base.Dispose(type);
        }

        /// <summary>
        /// If the grid is hidden, this hides the save panel, shows the grid, re-lays out and speaks
        /// the title plus the grid text. If the grid is already visible, only the grid text is
        /// spoken, without the title.
        /// </summary>
        private void ShowAppSourceSelectLayout()
        {
            //Show step 1. select app or source (PIP)
            FSLogger.Error(string.Format("ShowAppSourceSelectLayout {0}", gridLayout.Visibility));
            if (!gridLayout.Visibility)
            {
                saveLayout.Hide();
                gridLayout.Show();
                UpdateLayout();
                PlayTTSSelectLayoutFirstEnter();
            }
            else
            {
                PlayTTSSelectLayout();
            }
        }

        /// <summary>
        /// Does nothing when the save panel is already visible, so a repeated goNext neither
        /// re-lays out nor repeats the speech.
        /// </summary>
        private void ShowSaveLayout()
        {
            //show step 2. press select (if select new ms, hide grid layout)
            FSLogger.Error(string.Format("ShowSaveLayout {0}", saveLayout.Visibility));
            if (!saveLayout.Visibility)
            {
                gridLayout.Hide();
                saveLayout.ShowLayout();
                UpdateLayout();
                PlayTTSSaveLayoutFirstEnter();
            }
        }

        private void PlayTTSSaveLayoutFirstEnter()
        {
            var TTSText = Singleton<AppSourceSelectPageContext>.GetInstance().GetPageTitle();
            // With title T and panel text X, the spoken text is "T, X".
            TTSText = TTSText + ", " + saveLayout.GetFirstEnterTTSText();

            Singleton<TTSWraper>.GetInstance().Play(TTSText, TTSWraper.ContentPosition.Total);
        }

        private void PlayTTSSelectLayoutFirstEnter()
        {
            var TTSText = Singleton<AppSourceSelectPageContext>.GetInstance().GetPageTitle();
            // Unlike the save panel, a trailing separator is added: title T and grid text X give
            // "T, X, ".
            TTSText = TTSText + ", " + gridLayout.GetFirstEnterTTSText() + ", ";
            Singleton<TTSWraper>.GetInstance().Play(TTSText, TTSWraper.ContentPosition.Total);
        }

        private void PlayTTSSelectLayout()
        {
            // The title is omitted here, so grid text X gives ", X, ".
            var TTSText = ", " + gridLayout.GetFirstEnterTTSText() + ", ";
            Singleton<TTSWraper>.GetInstance().Play(TTSText, TTSWraper.ContentPosition.Total);
        }
        #endregion

        #region event
        private void OnStepFinished(bool goNext)
        {
            FSLogger.Error(string.Format("OnStepFinished Next : {0}", goNext));
            if (goNext)
            {
                ShowSaveLayout();
            }
            else
            {
                // With goNext false, the bottom area stays empty until the next context change
                // shows the grid again.
                saveLayout.Hide();
                gridLayout.Hide();
                UpdateLayout();
            }
        }

        /// <summary>
        /// The screen and list type are only logged, and every context change leads to the grid
        /// step.
        /// </summary>
        private void OnContextChanged(MVInfo.MVScreenPosition screen, ItemListType listType)
        {
            FSLogger.Error(string.Format("OnContextChanged [{0}][{1}]", screen, listType));

            ShowAppSourceSelectLayout();
        }
        #endregion
    }
}
