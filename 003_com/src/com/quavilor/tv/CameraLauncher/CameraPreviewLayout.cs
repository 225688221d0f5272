/*
 * Builds and manages a camera preview card: an outer horizontal box holds a free box in which
 * three layers overlap, namely the live preview with a loading overlay, a connection-success
 * toast, and a top-right button that opens the first-time experience page. The constructor builds
 * these in a fixed order, fits them to the current orientation and tells CameraPlayer which view
 * to draw video into and at what size. EventMediator events drive the rest: a success event shows
 * the toast and starts a 3-second timer that hides it, and the button's keys and execution raise
 * events that open the experience page or stop its auto-jump timer. DestoryView removes the
 * subscriptions and destroys the tree.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using res = CameraLauncherTextResource.res;
using Tizen.TV.Service.CoBA.Common;

namespace com.quavilor.tv.CameraLauncher
{
    /// <summary>
    /// Keeps a field for every view it creates so UpdatePreviewLayout can resize them later and
    /// DestoryView can release each one.
    /// </summary>
    class CameraPreviewLayout:Component 
    {

        private const int layoutH_1_1_W = 240;            //layout_1_1 的宽
        private const int layoutH_1_1_H = 77;
        private const int layoutH_1_1_PandingL = 10;
        private const int layoutH_1_1_PandingR  = 10;

        private const int layoutF_1_1_W = 219;            //layout_1_1 的宽
        private const int layoutF_1_1_H = 77;
        /// <summary>
        /// The _p_pogo sizes replace the normal ones only when a pogo camera is used in vertical
        /// orientation; see UpdatePreviewLayout.
        /// </summary>
        private const int layoutF_1_1_W_p_pogo = 119;
        private const int layoutF_1_1_H_p_pogo = 125;

        private const int layoutF_1_1_1_W = 112;
        private const int layoutF_1_1_1_H = 63;
        private const int layoutF_1_1_1_W_p_pogo = 57;
        private const int layoutF_1_1_1_H_p_pogo = 100;

        private const int layoutH_PreviewBkW = 112;   //背景包括的面积宽
        private const int layoutH_PreviewBkH = 63;  // 背景包括的面积高
        private const int layoutH_PreviewBkPandingAll =1;   //1像素宽的外框
        private const int layoutH_PreviewW = 110;  // 预览区域宽
        private const int layoutH_PreviewH = 61;  // 预览区域高
        private const int layoutH_PreviewW_p_pogo = 57;
        private const int layoutH_PreviewH_p_pogo = 100;

        /// <summary>
        /// Bottom padding for the toast text row; the landscape branch of UpdatePreviewLayout
        /// writes the same 5 as a literal, and the pogo vertical branch writes 3.
        /// </summary>
        private const int layoutH_1_1_2_PandingB = 5;
        private const int layoutF_1_1_2_W = 75; // success框架的宽
        private const int layoutF_1_1_2_H = 12; // success框架的高
        private const int layoutF_1_1_2_W_p_pogo = 51;
        private const int layoutF_1_1_2_H_p_pogo = 30;

        private const int layoutF_1_1_3_PandingT = 7;
        private const int layoutF_1_1_3_PandingR = 0;

        private const int buttonExperienceW = 9;  // FTE按钮的宽高
        private const int buttonExperienceH = 9;


        /// <summary>
        /// Set true on FocusGained and false on FocusLost of buttonExperience, so it tracks whether
        /// that button currently holds focus.
        /// </summary>
        public bool IsbuttonExperienceFocused { get; private set; } = false;
        /// <summary>
        /// Outermost container; every other view of this class ends up beneath its child
        /// layoutF_1_1.
        /// </summary>
        public Layout layoutH_1_1;
        public Layout layoutF_1_1;

        private Layout layoutH_1_1_1;
        private Layout layoutF_1_1_1;
        private CameraLoadingLayout cameraLoadingLayout;

        private Layout layoutH_PreviewBk;
        private Layout layoutH_Preview;

        private Layout layoutH_1_1_2;
        private Layout layoutF_1_1_2;
        private Layout layoutF_1_1_2_1;
        private Layout layoutH_TextBox;
        private ImageBox imageBoxSuccess;
        private TextBox textBoxSuccess;

        private Layout layoutH_1_1_3;
        private ButtonBasicIcon buttonExperience;
        /// <summary>
        /// Null whenever no toast is waiting to close; created on the first toast and disposed and
        /// cleared by OnCloseToastTick or DestoryView.
        /// </summary>
        private Timer timerCloseToast;
        private Tooltip buttonExperienceTooltip = null;

        public CameraPreviewLayout()
        {
            Log.Info(Constants.TAG, $"CameraPreviewLayout. Create - {this.GetHashCode()}");
            // OnShowToastForSuccess reads textBoxSuccess and layoutF_1_1_2_1, which exist only
            // once Createlayout_1_1_2 below has run.
            EventMediator.On(Constants.SHOW_CAMERA_SUCCESS_TOAST, OnShowToastForSuccess);
            // Order matters: each later Create method adds into layoutF_1_1 made here, and
            // UpdatePreviewLayout dereferences views made by Createlayout_1_1_1 and
            // Createlayout_1_1_2, so it must come after them.
            Createlayout_1_1();
            Createlayout_1_1_1();
            Createlayout_1_1_2();
            Createlayout_1_1_3();
            UpdatePreviewLayout(Utils.orientation);

            // This SetDisplaySize follows the 110x61 call inside Createlayout_1_1_1, so it is the
            // later of the two: 57x100 for a vertical pogo camera, otherwise 112x63, the size of
            // the preview background area.
            if(CameraDatas.GetInstance().IsPogoCamera() && Utils.orientation == Utils.TvOrientation.Vertical)
            {
                CameraPlayer.GetInstance().SetDisplaySize(layoutH_Preview, layoutH_PreviewW_p_pogo, layoutH_PreviewH_p_pogo);
            }
            else
            {
                CameraPlayer.GetInstance().SetDisplaySize(layoutH_Preview, layoutH_PreviewBkW, layoutH_PreviewBkH);
            }
            
        }

        /// <summary>
        /// The focus request event is subscribed only here, not in the constructor, so
        /// OnSetFocusOnFTEButton cannot run until the caller invokes AddListener; DestoryView
        /// removes it either way.
        /// </summary>
        public void AddListener()
        {
            EventMediator.On(Constants.SET_FOCUS_ON_FTE_BUTTON_IN_MAIN_PAGE, OnSetFocusOnFTEButton);
        }

        /// <summary>
        /// Switches between two size sets. Example: for a pogo camera in vertical orientation the
        /// preview and toast frames become 57 wide by 100 high, anchored to the top with 17 units
        /// of top padding, and the toast text is 51x30; otherwise both frames are 112x63, centred
        /// with no top padding, and the text is 75x12. The preview frame and the toast frame always
        /// receive the same size and alignment.
        /// </summary>
        public void UpdatePreviewLayout(Utils.TvOrientation tvOrientation)
        {
            if(CameraDatas.GetInstance().IsPogoCamera() && tvOrientation == Utils.TvOrientation.Vertical)
            {
                layoutH_1_1_1.LayoutParam.Align = Aligns.TOP_CENTER;
                layoutH_1_1_1.LayoutParam.Padding.Top = 17;
                layoutH_1_1_2.LayoutParam.Align = Aligns.TOP_CENTER;
                layoutH_1_1_2.LayoutParam.Padding.Top = 17;

                layoutF_1_1_1.UnitSizeHeight = layoutF_1_1_1_H_p_pogo;
                layoutF_1_1_1.UnitSizeWidth = layoutF_1_1_1_W_p_pogo;
                layoutF_1_1_2.UnitSizeHeight = layoutF_1_1_1_H_p_pogo;
                layoutF_1_1_2.UnitSizeWidth = layoutF_1_1_1_W_p_pogo;

                textBoxSuccess.UnitSizeWidth = layoutF_1_1_2_W_p_pogo;
                textBoxSuccess.UnitSizeHeight = layoutF_1_1_2_H_p_pogo;
                layoutH_TextBox.LayoutParam.Padding.Bottom = 3;
            }
            else
            {
                layoutH_1_1_1.LayoutParam.Align = Aligns.MIDDLE_CENTER;
                layoutH_1_1_1.LayoutParam.Padding.Top = 0;
                layoutH_1_1_2.LayoutParam.Align = Aligns.MIDDLE_CENTER;
                layoutH_1_1_2.LayoutParam.Padding.Top = 0;

                layoutF_1_1_1.UnitSizeHeight = layoutF_1_1_1_H;
                layoutF_1_1_1.UnitSizeWidth = layoutF_1_1_1_W;
                layoutF_1_1_2.UnitSizeHeight = layoutF_1_1_1_H;
                layoutF_1_1_2.UnitSizeWidth = layoutF_1_1_1_W;

                textBoxSuccess.UnitSizeWidth = layoutF_1_1_2_W;
                textBoxSuccess.UnitSizeHeight = layoutF_1_1_2_H;
                layoutH_TextBox.LayoutParam.Padding.Bottom = 5;
            }
            // UpdateLayout on the root comes after all size, alignment and padding edits so they
            // are laid out in one pass.
            layoutH_1_1.UpdateLayout();
            Log.Info(Constants.TAG, $"tvOrientation:{tvOrientation},IsPogoCamera:{CameraDatas.GetInstance().IsPogoCamera()}, UpdatePreviewLayout done.");
        }

        /// <summary>
        /// Builds the two outer levels: a 240x77 horizontal box with 10 units of padding on each
        /// side, containing the 219x77 free box that the other Create methods fill.
        /// </summary>
        private void Createlayout_1_1()
        {
            layoutH_1_1 = new Layout(LayoutTypes.HORIZONTAL_BOX)
            {
            Name = Constants.preview_layoutH_1_1,
            UnitSize = new UnitSize(layoutH_1_1_W, layoutH_1_1_H),
            LayoutParam = {
                Align = Aligns.MIDDLE_CENTER,
                WidthResizePolicy = ResizePolicyTypes.USING_UNITSIZE,
                HeightResizePolicy = ResizePolicyTypes.USING_UNITSIZE
            }
        };
            layoutH_1_1.LayoutParam.Padding.Left = layoutH_1_1_PandingL;
            layoutH_1_1.LayoutParam.Padding.Right = layoutH_1_1_PandingR;

            layoutF_1_1 = new Layout(LayoutTypes.FREE_BOX)
            {
                Name = Constants.preview_layoutF_1_1,
                UnitSize = new UnitSize(layoutF_1_1_W, layoutF_1_1_H),
                LayoutParam = {
                    WidthResizePolicy = ResizePolicyTypes.USING_UNITSIZE,
                    HeightResizePolicy = ResizePolicyTypes.USING_UNITSIZE
            }
            };
            layoutH_1_1.Add(layoutF_1_1);

        }
        /// <summary>
        /// Builds the preview stack: layoutH_1_1_1 centres layoutF_1_1_1, which holds the
        /// transparent background box wrapping the video area layoutH_Preview.
        /// </summary>
        private void Createlayout_1_1_1()//create一些布局
        {
            layoutH_1_1_1 = new Layout(LayoutTypes.HORIZONTAL_BOX)
            {
            Name = Constants.preview_layoutH_1_1_1,
                LayoutParam = {
                    WidthResizePolicy = ResizePolicyTypes.USING_UNITSIZE,
                    HeightResizePolicy = ResizePolicyTypes.USING_UNITSIZE
                    }
                
        };
            layoutH_1_1_1.LayoutParam.Align = Aligns.MIDDLE_CENTER;
            layoutF_1_1.Add(layoutH_1_1_1);

            layoutF_1_1_1 = new Layout(LayoutTypes.FREE_BOX)
            {
                Name = Constants.preview_layoutF_1_1_1,
                UnitSize = new UnitSize(layoutF_1_1_1_W, layoutF_1_1_1_H),
                LayoutParam = {
                    WidthResizePolicy = ResizePolicyTypes.CHILDREN_MOST_GROW_SIZE,
                    HeightResizePolicy = ResizePolicyTypes.CHILDREN_MOST_GROW_SIZE
                    }
            };
            layoutH_1_1_1.Add(layoutF_1_1_1);

            layoutH_PreviewBk = new Layout(LayoutTypes.HORIZONTAL_BOX)
            {
                    Name = Constants.preview_layoutH_PreviewBk,
                    BackgroundColor = Color.Transparent
                };
            layoutH_PreviewBk.LayoutParam.Align = Aligns.MIDDLE_CENTER;
            layoutF_1_1_1.Add(layoutH_PreviewBk);

            layoutH_Preview = new Layout(LayoutTypes.HORIZONTAL_BOX)
            {
                Name = Constants.preview_layoutH_PreviewArea,
                LayoutParam = {
                    WidthResizePolicy = ResizePolicyTypes.USING_UNITSIZE,
                    HeightResizePolicy = ResizePolicyTypes.USING_UNITSIZE
                    }
            };
            layoutH_PreviewBk.Add(layoutH_Preview);


            // Added after layoutH_PreviewBk as its sibling inside the free box layoutF_1_1_1, so
            // the loading overlay shares the preview frame.
            cameraLoadingLayout = new CameraLoadingLayout();
            layoutF_1_1_1.Add(cameraLoadingLayout.layout);

            // Gives CameraPlayer the video area at its inner size 110x61, which is the 112x63
            // background minus the 1-unit frame on each side; the constructor issues a further
            // SetDisplaySize afterwards.
            CameraPlayer.GetInstance().SetDisplaySize(layoutH_Preview, layoutH_PreviewW, layoutH_PreviewH);
        }

        /// <summary>
        /// Builds the toast layer: layoutH_1_1_2 holds a frame the size of the preview, inside
        /// which layoutF_1_1_2_1 carries a background image and a text row anchored to its bottom
        /// centre.
        /// </summary>
        private void Createlayout_1_1_2()//create success方框
        {
            layoutH_1_1_2 = new Layout(LayoutTypes.HORIZONTAL_BOX){
                Name = Constants.preview_layoutH_1_1_2,
            };
            // Lowered at creation so it sits beneath its siblings; OnShowToastForSuccess raises it
            // to the top when a toast is shown.
            layoutH_1_1_2.Lower();
            layoutH_1_1_2.LayoutParam.Align = Aligns.MIDDLE_CENTER;
            layoutF_1_1.Add(layoutH_1_1_2);

            layoutF_1_1_2 = new Layout(LayoutTypes.FREE_BOX)
            {
                Name = Constants.preview_layoutF_1_1_2,
                UnitSize = new UnitSize(layoutF_1_1_1_W, layoutF_1_1_1_H),
                LayoutParam = {
                    WidthResizePolicy = ResizePolicyTypes.CHILDREN_MOST_GROW_SIZE,
                    HeightResizePolicy = ResizePolicyTypes.CHILDREN_MOST_GROW_SIZE
                     }
         
                };
            layoutH_1_1_2.Add(layoutF_1_1_2);

            layoutF_1_1_2_1 = new Layout(LayoutTypes.FREE_BOX)
            {
                Name = Constants.preview_layoutF_1_1_2_1
            };
            layoutF_1_1_2.Add(layoutF_1_1_2_1);

            imageBoxSuccess = new ImageBox("C_ImageBox_01")
            {
                    Name = Constants.preview_imageBoxSuccess ,
                    ResourceUrl = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, "cam_img_pig_bg.png")
            };
            imageBoxSuccess.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USING_UNITSIZE;
            imageBoxSuccess.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USING_UNITSIZE;
            layoutF_1_1_2_1.Add(imageBoxSuccess);

            layoutH_TextBox = new Layout(LayoutTypes.HORIZONTAL_BOX)
            {
                     Name = Constants.preview_layoutH_TextBox 
             };
            layoutH_TextBox.LayoutParam.Padding.Bottom = layoutH_1_1_2_PandingB;
            layoutH_TextBox.LayoutParam.Rearrange = RearrangeRules.ALL;
            layoutH_TextBox.LayoutParam.Align = Aligns.BOTTOM_CENTER;
            layoutF_1_1_2_1.Add(layoutH_TextBox);

            // Its 75x12 size is overwritten by UpdatePreviewLayout with 51x30 for a vertical pogo
            // camera, and reset to 75x12 otherwise.
            textBoxSuccess = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = Constants.preview_textBoxSuccess,
                    UnitSizeWidth = layoutF_1_1_2_W,
                UnitSizeHeight = layoutF_1_1_2_H,
                LayoutParam = {
                    WidthResizePolicy = ResizePolicyTypes.CHILDREN_MOST_GROW_SIZE,
                    HeightResizePolicy = ResizePolicyTypes.CHILDREN_MOST_GROW_SIZE
                },

                ThemeTextColorPreset = "CP_Info1100",
                TextWeight = Constants.TEXT_FONTFAMILY_ONE700,
                PointSize = Constant.T28,
                OverflowOption = 2,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Center
            };
            
            layoutH_TextBox.Add(textBoxSuccess);
        }

        /// <summary>
        /// Builds the top-right container with the 9x9 experience button, wires its key, focus and
        /// execute handlers, and attaches a tooltip whose text is the same formatted string the
        /// focus handler speaks.
        /// </summary>
        private void Createlayout_1_1_3()//create学习按钮
        {
            layoutH_1_1_3 = new Layout(LayoutTypes.HORIZONTAL_BOX)//里面就个按钮
            {
            Name = Constants.preview_layoutH_1_1_3,
                LayoutParam = {
                    Align = Aligns.TOP_RIGHT,
                    Rearrange = RearrangeRules.ALL,
                    Padding = { Top = layoutF_1_1_3_PandingT, Right = layoutF_1_1_3_PandingR}
                    }
            };
            layoutF_1_1.Add(layoutH_1_1_3);

            buttonExperience = new ButtonBasicIcon(Constants.C_ButtonBasicIcon_01)
            {
                Name = Constants.preview_buttonExperience,
                UnitSize = new UnitSize(buttonExperienceW, buttonExperienceH),
                HeightResizePolicy = ResizePolicyType.Fixed,
                WidthResizePolicy = ResizePolicyType.Fixed,
                Focusable = true,
                IconResourceURL = ResourceUtility.GetResourcePath(LocalPath.ThemeResourcePath, "cam_ic_fte.svg")
            };


            // The overlay colour is set only when the button exposes an element named Icon that is
            // an ImageBox; otherwise the default colour stays.
            ImageBox icon = buttonExperience.GetElement("Icon") as ImageBox;
            if (icon != null)
            {
                icon.ThemeColor[Constants.OverlayColor].ColorPreset = "CP_Info170";  
            }

            buttonExperience.KeyEvent += ExperienceButtonKeyEvent;
            buttonExperience.FocusGained += ExperienceButtonKeyFocusGained;
            buttonExperience.FocusLost += ExperienceButtonKeyFocusLost;
            buttonExperience.Execute += OnButtonExperienceExecute;
            buttonExperience.PointingBehavior = PointingBehaviorMode.LongKey;
            layoutH_1_1_3.Add(buttonExperience);

            buttonExperienceTooltip = new Tooltip(Constants.C_TooltipSingleLine_01, string.Format(res.Resources.TV_SD_RNS_MIX_CBNOV_LEARN_FUNCTION_NAME_KR_CE, res.Resources.TV_SID_CE_CCOCT_CAMERA_EXPERIENCE))
            {
                Name = Constants.preview_buttonExperienceTooltip ,
            };


            buttonExperienceTooltip.MaximumUnitSize = new UnitSize(94, 10);
            buttonExperienceTooltip.UnitPositionY = 2;
            // Arrow side follows UI direction: Right for left-to-right layouts, Left for any other
            // direction.
            if (SystemProperty.Instance.UIDirection == UIDirection.LTR)
            {
                this.buttonExperience.AttachTooltip(buttonExperienceTooltip, Tooltip.ArrowImagePosition.Right);
            }
            else
            {
                this.buttonExperience.AttachTooltip(buttonExperienceTooltip, Tooltip.ArrowImagePosition.Left);
            }
        }

        /// <summary>
        /// Marks the button as focused and, except on the first visit, speaks the tooltip text
        /// followed by the button word through TTS.
        /// </summary>
        private void ExperienceButtonKeyFocusGained(object sender, EventArgs e)
        {
            Log.Info(Constants.TAG, "ExperienceButtonKeyFocusGained");
            IsbuttonExperienceFocused = true;
            if (!IsFirstTimeComeIn.GetInstance().IsFirstIn())
            {
                TtsService.GetInstance().TtsPlay(string.Format(res.Resources.TV_SD_RNS_MIX_CBNOV_LEARN_FUNCTION_NAME_KR_CE,
                    res.Resources.TV_SID_CE_CCOCT_CAMERA_EXPERIENCE) + 
                    res.Resources.TV_SID_BUTTON);
            }
        
        }

        private void ExperienceButtonKeyFocusLost(object sender, EventArgs e)
        {
            Log.Info(Constants.TAG, "ExperienceButtonKeyFocusLost");
            IsbuttonExperienceFocused = false;
        }

        /// <summary>
        /// Mouse and touch execution opens the experience page through the same event that the
        /// Return key raises in ExperienceButtonKeyEvent.
        /// </summary>
        private void OnButtonExperienceExecute(object sender, Component.ExecuteEventArgs e)
        {
            Log.Info(Constants.TAG, "Mouse / Touch Excute CB for Experience button");
            EventMediator.Trigger(Constants.SHOW_FIRST_TIME_EXPERIENCE_PAGE, null);
        }

        /// <summary>
        /// Reacts only to key-down. Every key-down, Return or not, raises
        /// STOP_TIMER_FOR_JUMP_TO_FTE_PAGE; Return additionally raises
        /// SHOW_FIRST_TIME_EXPERIENCE_PAGE first. Returning false leaves the event unconsumed, so
        /// it keeps propagating to other handlers.
        /// </summary>
        private bool ExperienceButtonKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    EventMediator.Trigger(Constants.SHOW_FIRST_TIME_EXPERIENCE_PAGE, null);
                    Log.Info(Constants.TAG, "ExperienceButtonKeyEvent");
                }

                EventMediator.Trigger(Constants.STOP_TIMER_FOR_JUMP_TO_FTE_PAGE, null);
            }
            return false;
        }
    
        /// <summary>
        /// Handler for the event subscribed in AddListener; hands focus to the experience button.
        /// </summary>
        private void OnSetFocusOnFTEButton(object obj)
        {
            Log.Info(Constants.TAG, "OnSetFocusOnFTEButton...IN");
            FocusManager.Instance.SetCurrentFocusView(buttonExperience);
        }


        /// <summary>
        /// Fills the toast with the connection message for the first camera in connectedCamList,
        /// replacing the {0} placeholder with its Name; with an empty list the text stays empty,
        /// and a null resource string yields null through the ?. operator. The toast content is
        /// then shown, its layer raised above the preview it was lowered beneath, and the frame
        /// relaid.
        /// </summary>
        private void OnShowToastForSuccess(object obj)
        {
            string showText = "";
            if (CameraDatas.GetInstance().connectedCamList.Count > 0)
            {
                showText = res.Resources.TV_SID_USBCAME_MIX_CASEP_CAMERA_BEEN_CONNECTED?.Replace("{0}", CameraDatas.GetInstance().connectedCamList[0].Name);
            }

            Log.Info(Constants.TAG, "OnShowToastForSuccess showText" + showText);
            textBoxSuccess.Text = showText;
            layoutF_1_1_2_1.Show();
            layoutH_1_1_2.RaiseToTop();
            layoutF_1_1_2.UpdateLayout();
            // Created on the first toast only; a toast arriving while the timer still exists
            // reuses it and calls Start again instead of creating a second timer.
            if (timerCloseToast == null)
            {
                timerCloseToast = new Timer(3000);
                timerCloseToast.Tick += OnCloseToastTick;
            }

            timerCloseToast?.Start();
        }
        /// <summary>
        /// Runs 3000 ms after Start: the timer is stopped, disposed and cleared so the next toast
        /// creates a fresh one, the toast content is hidden, and on a first visit the auto-jump
        /// timer for the experience page is started through EventMediator.
        /// </summary>
        private bool OnCloseToastTick(object source, EventArgs e)
        {
            Log.Info(Constants.TAG, "OnCloseToastTick");
            timerCloseToast?.Stop();
            timerCloseToast?.Dispose();
            timerCloseToast = null;
            layoutF_1_1_2_1.Hide();
            if (IsFirstTimeComeIn.GetInstance().IsFirstIn())
            {
                EventMediator.Trigger(Constants.START_TIMER_FOR_JUMP_TO_FTE_PAGE, null);
            }
            return true;
        }

        /// <summary>
        /// Unregisters the event handlers first, so a late event cannot reach views already
        /// destroyed, then destroys the views from the innermost outward, ending with the root
        /// layoutH_1_1. The Execute handler is not detached here. timerCloseToast is stopped and
        /// disposed here, so a pending tick cannot run OnCloseToastTick after teardown.
        /// </summary>
        public void DestoryView()
        {
            Log.Info(Constants.TAG, "DestoryView...");
            cameraLoadingLayout?.Dispose();
            EventMediator.Remove(Constants.SET_FOCUS_ON_FTE_BUTTON_IN_MAIN_PAGE, OnSetFocusOnFTEButton);
            EventMediator.Remove(Constants.SHOW_CAMERA_SUCCESS_TOAST, OnShowToastForSuccess);
            timerCloseToast?.Stop();
            timerCloseToast?.Dispose();
            timerCloseToast = null;

            buttonExperience.KeyEvent -= ExperienceButtonKeyEvent;
            buttonExperience.FocusGained -= ExperienceButtonKeyFocusGained;
            buttonExperience.FocusLost -= ExperienceButtonKeyFocusLost;

            Utils.DestroyView<Tooltip>(ref buttonExperienceTooltip);

            Utils.DestroyView<ButtonBasicIcon>(ref buttonExperience);
            Utils.DestroyLayout<Layout>(ref layoutH_1_1_3);

            Utils.DestroyView<TextBox>(ref textBoxSuccess);
            Utils.DestroyView<ImageBox>(ref imageBoxSuccess);
            Utils.DestroyLayout<Layout>(ref layoutH_TextBox);
            Utils.DestroyLayout<Layout>(ref layoutF_1_1_2_1);
            Utils.DestroyLayout<Layout>(ref layoutF_1_1_2);
            Utils.DestroyLayout<Layout>(ref layoutH_1_1_2);

            Utils.DestroyLayout<Layout>(ref layoutH_Preview);
            Utils.DestroyLayout<Layout>(ref layoutH_PreviewBk);
            Utils.DestroyView<CameraLoadingLayout>(ref cameraLoadingLayout);
            Utils.DestroyLayout<Layout>(ref layoutF_1_1_1);
            Utils.DestroyLayout<Layout>(ref layoutH_1_1_1);
            Utils.DestroyLayout<Layout>(ref layoutF_1_1);
            Utils.DestroyLayout<Layout>(ref layoutH_1_1);

        }

    }
}
