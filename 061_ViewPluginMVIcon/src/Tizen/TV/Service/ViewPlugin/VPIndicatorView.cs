/*
 * Extends a tile view with a small arrow indicator under the tile, shown while the tile is focused
 * and its current element has at least one visible menu item. Create and Update both run
 * UpdateView, which recomputes menuExists. When there is a menu, it builds and shows the indicator
 * only if the tile is already focused and the indicator is not marked visible; without one, it
 * tears the indicator down. Focus changes drive the same create-and-show and destroy paths, and
 * ShowIndicator and HideIndicator reuse one shared animation that is cleared before each run.
 * Touching the indicator feeds a Down key press to the window.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.ViewPlugin
{
    class VPIndicatorView : VPTileView
    {
        public static readonly string CLASS_ID = "VPAcceleratorIndicatorView";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display the indicator when focusing. We should use a subclass(ImagePreview)";
        private FrameImageBox indicator = null;
        private FluxAnimation indicatorAnimation = null;
        /// <summary>
        /// Set by ShowIndicator and cleared by HideIndicator and DestroyIndicator; UpdateView
        /// checks it so repeated updates on a focused tile do not restart the show animation.
        /// </summary>
        private bool indicatorVisible = false;

        /// <summary>
        /// True when the current element's menu has a visible item; recomputed on every UpdateView
        /// and gates creation and both animations.
        /// </summary>
        private bool menuExists = false;

        public VPIndicatorView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
	    {
		    FSLogger.Debug();
	    }

        /// <summary>
        /// Builds an instance that always uses CLASS_ID as its class id, whatever instance id is
        /// given.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
	    {
		    FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
		    return new VPIndicatorView(parent, CLASS_ID, instanceId);
	    }

        /// <summary>
        /// Base creation runs before UpdateView, which may add the indicator to MyFluxView.
        /// </summary>
        public override void Create(FluxView myView, Entity entity)
	    {
		    FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);
		    base.Create(myView, entity);
		    UpdateView(entity);
	    }

        

        /// <summary>
        /// Each object is created only while its field is null, so repeated calls reuse them. The
        /// image is rotated 270 degrees about Z and hangs from the tile's bottom centre by its top
        /// centre. It starts hidden at opacity 0, with state opacities of 0 for Normal and 1 for
        /// NormalFocused.
        /// </summary>
        private void CreateIndicator()
        {
            using (CheckTime my = new CheckTime())
            {
                if (indicator == null)
                {
                    indicator = new FrameImageBox
                    {
                        Name = "Indicator",
                        UnitSize = new UnitSize(4, 4),
                        UnitPositionX = -2,
                        ParentOrigin = ParentOrigin.BottomCenter,
                        PivotPoint = PivotPoint.TopCenter,
                        PositionUsesPivotPoint = true,
                        FolderPath = ResourceUtility.GetCommonResourcePath("i_icon_arrow_s",
                            ResourceUtility.ResourceSizes.TV_137),
                        Orientation = new Rotation(new Radian(new Degree(270.0f)), PositionAxis.Z),
                        Opacity = 0.0f
                    };
                    MyFluxView.Add(indicator);
                    indicator.Hide();
                    indicator.State.ChangeStatePropertyValue(StateUtility.Normal, "Opacity", 0.0f);
                    indicator.State.ChangeStatePropertyValue(StateUtility.NormalFocused, "Opacity", 1.0f);
                    indicator.TouchEvent += OnTouchEvent;
                }

                if (indicatorAnimation == null)
                {
                    // The 333 duration matches the longest timing used by the show and hide
                    // tweens.
                    indicatorAnimation = new FluxAnimation(333)
                    {
                        EndAction = Animation.EndActions.Cancel
                    };
                }
            }
        }

        /// <summary>
        /// Clearing the visible flag lets a later UpdateView on a focused tile show the indicator
        /// again. The touch handler is detached before the image is disposed.
        /// </summary>
        private void DestroyIndicator()
        {
            using (CheckTime my = new CheckTime())
            {
                indicatorVisible = false;
                EraseUtil.DisposeAndEraseAni(ref indicatorAnimation);
                if (indicator != null)
                {
                    indicator.TouchEvent -= OnTouchEvent;
                    EraseUtil.DisposeAndErase(ref indicator);
                }
            }
        }

	    public override void Destroy()
	    {
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);
            DestroyIndicator();
            base.Destroy();
        }
        
        /// <summary>
        /// A Down touch state becomes a Down key-down event fed to the window and is consumed by
        /// returning true; any other state returns false.
        /// </summary>
        private bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            FSLogger.Info(string.Format("Indicator OnTouchEvent State : {0}", e.Touch.GetState(0)));
            if (e.Touch.GetState(0) == PointStateType.Down)
            {
                Key key = new Key {State = Key.StateType.Down, KeyPressedName = "Down"};
                Window.Instance.FeedKey(key);
                return true;
            }
            return false;
        }

        /// <summary>
        /// With visible menu items, the indicator is created if needed, raised to the front and
        /// animated in; otherwise any existing indicator is torn down.
        /// </summary>
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);
            if (menuExists)
            {
                CreateIndicator();
                if (indicator != null)
                {
                    indicator.Show();
                    indicator.RaiseToTop();
                    indicator.Play();
                    ShowIndicator(true);
                }
            }
            else
            {
                DestroyIndicator();
            }
        }

        /// <summary>
        /// Unfocusing because of selection keeps the indicator; a plain focus loss destroys it.
        /// </summary>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + ClassID + " - " + InstanceID + " ");
            base.OnUnfocused(selected, notifyEvent);
            if (!selected)
            {
                DestroyIndicator();
            }
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);
            base.Update(entity);
            UpdateView(entity);
        }
        
        /// <summary>
        /// Clear drops any earlier hide tweens so the two never mix on the shared animation. The
        /// indicator moves to UnitPositionY 2 while opacity rises to 1, and the opacity tween is
        /// given 83 where the movement is given 0.
        /// </summary>
        protected virtual void ShowIndicator(bool withAni)
        {
            if (menuExists && indicatorAnimation != null)
            {
                indicatorVisible = true;
                indicatorAnimation.Clear();
                indicatorAnimation.AnimateTo(indicator, "UnitPositionY", 2, 0, 333, new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.0f, 1.0f)));
                indicatorAnimation.AnimateTo(indicator, "Opacity", 1.0f, 83, 333, new AlphaFunction(new Vector2(0.19f, 1.0f), new Vector2(0.22f, 1.0f)));
                indicatorAnimation.Play();
            }
        }

        /// <summary>
        /// Mirror of ShowIndicator: it moves the indicator to UnitPositionY -3 and fades it to 0,
        /// with the opacity tween given 217 against 333 for the movement.
        /// </summary>
        protected virtual void HideIndicator(bool withAni)
        {
            if (menuExists && indicatorAnimation != null)
            {
                indicatorVisible = false;
                indicatorAnimation.Clear();
                indicatorAnimation.AnimateTo(indicator, "UnitPositionY", -3, 0, 333, new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.0f, 1.0f)));
                indicatorAnimation.AnimateTo(indicator, "Opacity", 0.0f, 0, 217, new AlphaFunction(new Vector2(0.19f, 1.0f), new Vector2(0.22f, 1.0f)));
                indicatorAnimation.Play();
            }
        }

        public override string Doxygen()
	    {
		    return DOXYGEN;
	    }

        /// <summary>
        /// One visible item is enough. A null entity, element or menu leaves menuExists false and
        /// destroys the indicator. Example: items [hidden, visible] set menuExists true and the
        /// loop stops at the second item. On a focused tile with indicatorVisible false the
        /// indicator is then shown; otherwise nothing changes.
        /// </summary>
        private void UpdateView(Entity entity)
        {
            this.menuExists = false;
	        if (entity?.CurrentElement?.Menu != null)
	        {
		        List<MenuItem> menu = entity.CurrentElement.Menu;
		        foreach (MenuItem item in menu)
		        {
			        if (item.Visible)
			        {
				        this.menuExists = true;
				        break;
			        }
		        }
	        }

	        if (this.menuExists)
	        {
		        // Unfocused tiles wait for OnFocused to show the indicator, and the
		        // indicatorVisible check prevents replaying the show animation on every update.
		        if (Focused && !indicatorVisible)
		        {
			        CreateIndicator();
			        if (indicator != null)
			        {
				        indicator.Show();
				        indicator.RaiseToTop();
				        indicator.Play();
				        ShowIndicator(true);
			        }
		        }
	        }
	        else
	        {
		        DestroyIndicator();
	        }
        }
    }
}
