/*
 * Shows one scene as a small card with an icon, a name and an action animation icon, and speaks
 * the name when focused. A SceneViewModel set through DataContext is copied into preset elements
 * found by element id, and the card listens to its PropertyChanged to refresh them.
 * PlayActionAnimation maps a string marker to an animation state. The constructor starts the
 * "ready" animation.
 */
using MimeVex.STComponent.DynamicList.ViewModel;
using System;
using System.ComponentModel;
using MimeVex.ExtraService;
using MimeVex.STComponent.AnimationIcon;
using MimeVex.STComponent.CustomCard.Presets;
using MimeVex.STComponent.ViewModels.Items;
using ZenlaLix.Common;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace MimeVex.STComponent.CustomCard
{
    /// <summary>
    /// This class is called for STSceneCard.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    internal class STSceneCard : STRoundedCard, IDynamicCard
    {
        /// <summary>
        /// Copied from the bound SceneViewModel; left unchanged when another type or null is bound.
        /// </summary>
        public string sceneId = null;

        private IDynamicItemViewModel dataContext;

        /// <summary>
        /// Set on the first Dispose call so the cleanup block runs only once.
        /// </summary>
        private bool disposedValue = false;

        // This preset is must be called before the constructor was called.
        static STSceneCard()
        {
            // The static constructor runs before any instance is built, so the "C_STCard_Scene"
            // preset exists when the base constructor requests it.
            PresetManager.RegisterPreset("C_STCard_Scene", typeof(STSceneCardPreset));
        }

        public STSceneCard()
            : base("C_STCard_Scene")
        {
            this.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_SmartThings_PlaneCard";
            this.UnitSize = Style.SmallCard.Size;

            // To apply the color preset, The focusable must be set after set up as above set.
            // But 'at once when the Focusable and preset are merged' will be better.
            this.Focusable = true;

            this.FocusGained += this.OnFocusGained;

            this.PlayActionAnimation("ready");
            this.UpdateLayout();
        }

        /// <summary>
        /// Returns an empty string when the image element is absent, and the setter then does
        /// nothing.
        /// </summary>
        private string SceneIconUrl
        {
            get
            {
                return (this.GetElement("1-2-1-1") as ImageBox)?.ResourceUrl ?? string.Empty;
            }

            set
            {
                if (this.GetElement("1-2-1-1") is ImageBox imageBox)
                {
                    imageBox.ResourceUrl = value;
                }
            }
        }

        private string SceneName
        {
            get
            {
                return (this.GetElement("1-2-1-2") as TextBox)?.Text ?? string.Empty;
            }

            set
            {
                if (this.GetElement("1-2-1-2") is TextBox textBox)
                {
                    textBox.Text = value;
                }
            }
        }

        private ActionAnimationIcon ActionIcon => this.GetElement("actionIcon") as ActionAnimationIcon;

        /// <summary>
        /// Assigning rebinds PropertyChanged and copies the scene's name and icon; null only drops
        /// the old subscription.
        /// </summary>
        public IDynamicItemViewModel DataContext
        {
            get
            {
                return this.dataContext;
            }

            set
            {
                this.BindData(value);
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (!disposedValue)
            {
                // The view model is unsubscribed and the action icon disposed only on an explicit
                // dispose; for any other dispose type the flag is still set, so this cleanup never
                // runs later.
                if (type == DisposeTypes.Explicit)
                {
                    if (this.dataContext != null)
                    {
                        this.dataContext.PropertyChanged -= this.OnPropertyChanged;
                    }

                    ActionIcon?.Dispose();
                }

                disposedValue = true;
            }

            base.Dispose(type);
        }

        private void BindData(IDynamicItemViewModel newDataContext)
        {
            // Unsubscribes the previous view model first, so at most one view model notifies this
            // card.
            if (this.dataContext != null)
            {
                this.dataContext.PropertyChanged -= this.OnPropertyChanged;
            }

            this.dataContext = newDataContext;
            if (this.dataContext != null)
            {
                this.dataContext.PropertyChanged += this.OnPropertyChanged;
            }

            // Non-SceneViewModel data is stored and subscribed but not shown.
            if (newDataContext is SceneViewModel vm)
            {
                Logger.Info("Data binded [" + vm.SceneId + "]");
                this.sceneId = vm.SceneId;
                SceneName = vm.Name;
                SceneIconUrl = vm.IconPath;
                this.UpdateLayout();
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is SceneViewModel vm)
            {
                Logger.Info("Data updated [" + vm.SceneId + "]");

                // Name and icon are refreshed whichever property changed, since the property name
                // is not checked.
                SceneName = vm.Name;
                SceneIconUrl = vm.IconPath;
                this.UpdateLayout();
            }
            else
            {
                Logger.Info("Unknown binded type [" + sender.GetType().Name + "]");
            }
        }

        /// <summary>
        /// Raises the card and its parent layouts above siblings, then speaks the scene name.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            Logger.Start();

            this.RaiseComponentLayoutToTop();
            TtsService.Instance.Play(SceneName ?? string.Empty);
        }

        /// <summary>
        /// Markers "ready", "progress", "success" and "fail" select the matching state; any other
        /// marker falls back to READY.
        /// </summary>
        public void PlayActionAnimation(string marker)
        {
            Logger.Start();

            switch (marker)
            {
                case "ready":
                    this.ActionIcon.PlayAnimation(ActionIconState.READY);
                    break;
                case "progress":
                    this.ActionIcon.PlayAnimation(ActionIconState.PROGRESS);
                    break;
                case "success":
                    this.ActionIcon.PlayAnimation(ActionIconState.SUCCESS);
                    break;
                case "fail":
                    this.ActionIcon.PlayAnimation(ActionIconState.FAIL);
                    break;
                default:
                    this.ActionIcon.PlayAnimation(ActionIconState.READY);
                    break;
            }

            Logger.End();
        }
    }
}
