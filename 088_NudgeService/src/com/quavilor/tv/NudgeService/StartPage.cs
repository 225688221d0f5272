/*
 * Builds a full-screen prompt that asks the user to sign in or create an account. It shows three
 * benefit entries, an optional "do not show again" check box and three buttons. The constructor
 * builds the outer frame with the title and subtitle and attaches it to the given root layout.
 * RenderView then fills the lower area with the benefit rows and buttons, wires their handlers and
 * focuses the sign-in button, and DestroyView hides and disposes the tree. Each way out (back or
 * exit key, close, sign-in, create) sends one KPI event with a button code and the check box
 * state, then ends the application; sign-in and create first launch the account app.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

using Tizen;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Constants;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.Service.Sso;
using Tizen.TV.System;
using NudgeService.Common;
using NudgeService.Common.KPI;
using NudgeService.Common.Widget;

namespace com.quavilor.tv.NudgeService
{
    /// <summary>
    /// Holds the widgets it creates so handlers, TTS text and KPI code can read their state;
    /// checkBox and the three buttons are assigned only inside RenderLayouts, so everything that
    /// reads them depends on RenderView having run after construction.
    /// </summary>
    internal class StartPage
    {
        /// <summary>
        /// Configuration key that the close handler writes when the check box is ticked; nothing in
        /// this class reads it.
        /// </summary>
        private readonly string NudgeVconf = "db/login_nudge/state";
        /// <summary>
        /// Separator appended after every piece joined into guideMessage and the spoken text, so
        /// those strings always end with a trailing separator.
        /// </summary>
        private readonly string GAP = ", ";
        /// <summary>
        /// Application IDs compared with the default assistant setting in GetSubnoteText; only a
        /// match with one of these three produces a subtitle.
        /// </summary>
        private readonly String BixbyApp = "org.tizen.voice-app";
        private readonly String AmazonAlexaApp = "com.quavilor.tv.alexa-client";
        private readonly String GoogleApp = "com.quavilor.tv.google-assistant";

        /// <summary>
        /// Root of the view tree built in the constructor; DestroyMainLayout disposes it and sets
        /// it to null.
        /// </summary>
        private NudgeLayout mainLayout = null;

        /* 1.1.3 layout */
        private Layout neckLayout = null;

        /// <summary>
        /// Flex container the constructor leaves empty; RenderMainLayout later adds the tree
        /// returned by RenderLayouts into it.
        /// </summary>
        private Layout lowerLayout = null;

        private NudgeCheckBox checkBox = null;
        private ButtonText signInButton = null;
        private ButtonText createButton = null;

        /* title 1.1.1 */
        private TextBox title = null;

        /* SubTitle 1.1.2 */
        private TextBox subtitle1 = null;

        /// <summary>
        /// Remembers the button that last took an action; RenderView sets it to the sign-in button
        /// and uses it as the first focus target.
        /// </summary>
        private View lastFocusObj = null;

        private ButtonText closeButton = null;

        /// <summary>
        /// Set by DestroyMainLayout so the tree is disposed at most once.
        /// </summary>
        private bool isDisposed = false;
        /// <summary>
        /// Makes TtsReader speak the whole page on its first call and only the focused button after
        /// that.
        /// </summary>
        private bool firstShow = true;
        /// <summary>
        /// Filled by GetDescriptionItem with every benefit header and description, and spoken by
        /// TtsReader on its first call.
        /// </summary>
        private string guideMessage = String.Empty;

        /// <summary>
        /// Set by GetSubnoteText before the tree is built; stays empty when the default assistant
        /// is unset or not one of the three known IDs.
        /// </summary>
        private string subNoteText = String.Empty;

        /// <summary>
        /// Read by RenderLayouts: when false the check box is hidden and gets no click action, so
        /// the buttons are never disabled by it.
        /// </summary>
        private bool needCheckBox = false;

        public StartPage(RootLayout rootLayout, bool needCheckBox)
        {
            // Must run before the tree below is built, because the subtitle takes its text from
            // subNoteText while the initializer runs.
            GetSubnoteText();

            // The two vertical sections share height by weight: the neck section has 44 and the
            // lower one gets 135 - 44 = 91, so the lower area takes about 91 of every 135 parts.
            mainLayout = new NudgeLayout(LayoutTypes.Relative)
            {
                Name = "MainLayout",
                Focusable = false,
                BackgroundColor = Color.Transparent,
                LayoutParam =
                {
                    WidthResizePolicy=ResizePolicyTypes.Fill,
                    HeightResizePolicy=ResizePolicyTypes.Fill,
                    Align=Aligns.CenterVertical,
                    ItemGap=0,
                    Rearrange=RearrangeRules.Vertical
                },
                [ "neckLayout"] = neckLayout= new NudgeLayout(LayoutTypes.Relative) {
                    Name = "neckLayout",
                    MinimumUnitSize = new UnitSize(119, 44),
                    MaximumUnitSize = new UnitSize(219, 70),
                    LayoutParam =
                    {
                        Weight = 44,
                        WidthResizePolicy = ResizePolicyTypes.Fill,
                        HeightResizePolicy = ResizePolicyTypes.FitToChildren,
                        Align = Aligns.CenterVertical,                       
                        ItemGap = 0,
                        Padding = { Left = 5, Right= 5}
                    },

                    [ "titleGap0Layout"] = new Layout( LayoutTypes.Linear)
                    {
                        Name = "titleGap0Layout",
                        UnitSizeHeight = 13,
                        LayoutParam =
                        {
                            HeightResizePolicy = ResizePolicyTypes.FitToParent,
                            WidthResizePolicy = ResizePolicyTypes.Fill
                        }
                    },

                    [ "titleLayout"] = new NudgeLayout(LayoutTypes.Relative)
                    {
                        Name = "titleLayout",
                        MinimumUnitSize = new UnitSize(119, 31),
                        MaximumUnitSize = new UnitSize(219,62),
                        LayoutParam =
                        {
                            HeightResizePolicy = ResizePolicyTypes.FitToChildren,
                            WidthResizePolicy = ResizePolicyTypes.Fill,
                            ItemGap=0,
                            Padding= {Top=2}
                        },

                        [ "title" ] = title = new TextBox( "C_TextBoxMultiLine_01")
                        {
                            Name = "Title",
                            Text = Util.ConvertBracketIfReverseOSD(ResourceText.R("TV_SID_ACCOUNT_CBJUL_SIGN_IN_ACOUNT_RANGE_QUAVILOR_SERVICES")),
                            PointSize=Constant.T60,
                            ThemeTextColorChip = "CC_Basic1100",
                            UnitSize = new UnitSize(204, 22),
                            HorizontalAlign = HorizontalAlignment.Center,
                            VerticalAlign = VerticalAlignment.Center,
                            OverflowOption = TextBox.OverflowOptions.Clip,
                            TextWeight="QuavilorOneUI_700",
                            MultiLine=true,
                            LayoutParam=
                            {
                                WidthResizePolicy=ResizePolicyTypes.Fill
                            }
                        },

                        [ "subtitle1" ] = subtitle1 = new TextBox( "C_TextBoxMultiLine_01")
                        {
                            Name = "SubTitle1",
                            Text = Util.ConvertBracketIfReverseOSD(subNoteText),
                            PointSize=Constant.T28,
                            TextWeight="QuavilorOneUI_400",
                            UnitSizeHeight = 6,
                            OverflowOption = TextBox.OverflowOptions.Clip,
                            MaximumUnitSize = new UnitSize(204, 12),
                            HorizontalAlign = HorizontalAlignment.Center,
                            VerticalAlign = VerticalAlignment.Center,
                            MultiLine=true,
                            LayoutParam=
                            {
                                WidthResizePolicy=ResizePolicyTypes.Fill,
                                HeightResizePolicy=ResizePolicyTypes.FitToContent
                            }
                        }

                    },                                                            

                },

                [ "lowerLayout"] = lowerLayout= new Layout(LayoutTypes.Flex){
                    Name = "lowerLayout",
                    LayoutParam={
                        WidthResizePolicy=ResizePolicyTypes.Fill,
                        HeightResizePolicy=ResizePolicyTypes.FitToChildren,
                        Weight =  135 - (int)neckLayout.LayoutParam.Weight
                    }
                },
            };
            // The key handler sits on the outer layout, so back and exit keys that reach it close
            // the app whatever child holds focus.
            mainLayout.KeyEvent += OnKeyEvent;

            // With a null rootLayout the tree is still built but is never attached, shown or laid
            // out.
            rootLayout?.Add(mainLayout);
            rootLayout?.Show();
            rootLayout?.UpdateLayout();

            // Stored after the tree is built; it is read only later in RenderLayouts, so
            // RenderView must follow construction for it to take effect.
            this.needCheckBox = needCheckBox;
        }

        /// <summary>
        /// Handles key-down only; Back and Exit send the "EX" event and end the app, returning true
        /// to mark the key consumed, while every other key returns false so other handlers still
        /// see it.
        /// </summary>
        protected bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Info($"OnKeyEvent, key name: {e.Key.KeyPressedName} ");

                if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "XF86Exit")
                {
                    SendKpiPG061("EX");
                    Application.Current.Exit();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Marks close as the last action, stores the choice when the box is ticked, then sends the
        /// "CL" event before the exit call.
        /// </summary>
        private void CloseButton_OnClickEvent(object sender, EventArgs e)
        {
            Logger.Info("");
            lastFocusObj = closeButton;

            if (checkBox.Checked)
            {
                // Written only when the user ticked the box; closing with it unticked leaves the
                // key unchanged.
                Vconf.SetInt(NudgeVconf, 2);
            }

            SendKpiPG061("CL");
            Application.Current.Exit();
        }

        /// <summary>
        /// Sends the "SI" event and asks the account app to open its sign-in flow; the app exits
        /// from the launch reply callback, or at once if sending the request throws.
        /// </summary>
        private void SigninButton_OnClickEvent(object sender, EventArgs e)
        {
            Logger.Info("");
            lastFocusObj = signInButton;

            SendKpiPG061("SI");
            LaunchSSOApp(false, () => { Application.Current.Exit(); });
        }

        /// <summary>
        /// Same path as sign-in, but passes isCreate = true, which changes the launch type extra,
        /// and sends "SU".
        /// </summary>
        private void CreateButton_OnClickEvent(object sender, EventArgs e)
        {
            Logger.Info("");
            lastFocusObj = createButton;

            SendKpiPG061("SU");
            LaunchSSOApp(true, () => { Application.Current.Exit(); });
        }

        /// <summary>
        /// Builds the lower content, lays out and shows the whole tree, and sets focus last, once
        /// the sign-in button exists and is visible.
        /// </summary>
        public void RenderView()
        {
            Logger.Start();

            RenderMainLayout();

            lastFocusObj = signInButton;

            mainLayout.UpdateLayout();
            mainLayout.Show();

            FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
            Logger.End();
        }

        /// <summary>
        /// Hides the tree before disposing it; disposal itself is guarded by isDisposed.
        /// </summary>
        public void DestroyView()
        {
            Logger.Info("");
            mainLayout.Hide();
            DestroyMainLayout();
        }

        /// <summary>
        /// Builds the benefit rows, check box and button row as one nested tree whose children are
        /// keyed by name through the layout indexer. The rows read nudgeSettings[0], [1] and [2],
        /// matching the three entries GetDescriptionItem returns in fixed order. Any exception
        /// while building is logged and null is returned.
        /// </summary>
        private NudgeLayout RenderLayouts()
        {
            Logger.Start();
            List<BenefitMsg> nudgeSettings = GetDescriptionItem();

            try
            {
                NudgeLayout ret = new NudgeLayout(LayoutTypes.Relative)
                {
                    Name = "layout1_3And4",
                    UnitSize = new UnitSize(219, 89),
                    MaximumUnitSize = new UnitSize(219, 172),
                    MinimumUnitSize = new UnitSize(119, 89),
                    LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FitToContent, HeightResizePolicy = ResizePolicyTypes.FitToChildren, ItemGap = 0, Align = Aligns.CenterVertical },
                    [ "1_3" ] = new NudgeLayout(LayoutTypes.Linear)
                    {
                        UnitSize = new UnitSize(219, 74),
                        MaximumUnitSize = new UnitSize(219, 137),
                        MinimumUnitSize = new UnitSize(119, 74),
                        LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FitToContent, HeightResizePolicy = ResizePolicyTypes.FitToChildren, ItemGap = 0, Align = Aligns.TopLeft },
                        [ "1_3_1" ] = new NudgeLayout(LayoutTypes.Linear)
                        {
                            UnitSize = new UnitSize(219, 63),
                            MaximumUnitSize = new UnitSize(219, 126),
                            MinimumUnitSize = new UnitSize(119, 63),
                            LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FitToContent, HeightResizePolicy = ResizePolicyTypes.FitToChildren, ItemGap = 0, Align = Aligns.CenterVertical },
                            [ "1_3_1_1"] = new NudgeLayout(LayoutTypes.Linear)
                            {
                                UnitSize = new UnitSize(129, 63),
                                MaximumUnitSize = new UnitSize(129, 63),
                                MinimumUnitSize = new UnitSize(119, 63),
                                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FitToParent, HeightResizePolicy = ResizePolicyTypes.FitToParent, ItemGap = 0, Align = Aligns.TopLeft, Padding={Top=5}},
                                [ "Image"] = new ImageBox ( )
                                {
                                    ResourceUrl=Util.GetImageUrlInSSOResource("account_benefit.svg"),
                                    UnitSize=new UnitSize(118,56)
                                }
                            },
                            [ "1_3_1_2"] = new NudgeLayout(LayoutTypes.Relative)
                            {
                                UnitSize = new UnitSize(90, 63),
                                MaximumUnitSize = new UnitSize(90, 63),
                                MinimumUnitSize = new UnitSize(90, 63),
                                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FitToContent, HeightResizePolicy = ResizePolicyTypes.FitToParent, ItemGap = 4, Align = Aligns.CenterVertical },
                                [ "1_3_1_2_1"] = new NudgeLayout(LayoutTypes.Relative)
                                {
                                    UnitSize =new UnitSize(84,16),
                                    MaximumUnitSize=new UnitSize(84,16),
                                    MinimumUnitSize=new UnitSize(84,16),
                                    LayoutParam={WidthResizePolicy=ResizePolicyTypes.FitToContent,HeightResizePolicy=ResizePolicyTypes.FitToParent,ItemGap=1,Align=Aligns.CenterRight},
                                    [ "Label1"]=new NudgeTextBox("C_TextBoxSingleLine_01")
                                    {
                                        UnitSize=new UnitSize(84,7),
                                        Text=nudgeSettings[0]?.header,
                                        ThemeTextColorChip="CC_Basic1100",
                                        PointSize=Constant.T32,
                                        TextWeight="QuavilorOneUI_600",
                                        HorizontalAlign = HorizontalAlignment.Begin,
                                        VerticalAlign = VerticalAlignment.Top,
                                        OverflowOption = TextBox.OverflowOptions.Clip
                                    },
                                    [ "Label2"] = new NudgeTextBox("C_TextBoxSingleLine_01")
                                    {
                                        UnitSize=new UnitSize(84,8),
                                        Text=nudgeSettings[0]?.description,
                                        ThemeTextColorChip="CC_Basic180",
                                        PointSize=Constant.T20,
                                        TextWeight="QuavilorOneUI_400",
                                        HorizontalAlign = HorizontalAlignment.Begin,
                                        VerticalAlign = VerticalAlignment.Top,
                                        MultiLine=true
                                    }
                                },
                                [ "1_3_1_2_2"] = new NudgeLayout(LayoutTypes.Relative)
                                {
                                    UnitSize =new UnitSize(84,16),
                                    MaximumUnitSize=new UnitSize(84,16),
                                    MinimumUnitSize=new UnitSize(84,16),
                                    LayoutParam={WidthResizePolicy=ResizePolicyTypes.FitToContent,HeightResizePolicy=ResizePolicyTypes.FitToParent,ItemGap=1,Align=Aligns.CenterRight},
                                    [ "Label1"]=new NudgeTextBox("C_TextBoxSingleLine_01")
                                    {
                                        UnitSize=new UnitSize(84,7),
                                        Text=nudgeSettings[1]?.header,
                                        ThemeTextColorChip="CC_Basic1100",
                                        PointSize=Constant.T32,
                                        TextWeight="QuavilorOneUI_600",
                                        HorizontalAlign = HorizontalAlignment.Begin,
                                        VerticalAlign = VerticalAlignment.Top,
                                        OverflowOption = TextBox.OverflowOptions.Clip
                                    },
                                    [ "Label2"] = new NudgeTextBox("C_TextBoxSingleLine_01")
                                    {
                                        UnitSize=new UnitSize(84,8),
                                        Text=nudgeSettings[1]?.description,
                                        ThemeTextColorChip="CC_Basic180",
                                        PointSize=Constant.T20,
                                        TextWeight="QuavilorOneUI_400",
                                        HorizontalAlign = HorizontalAlignment.Begin,
                                        VerticalAlign = VerticalAlignment.Top,
                                        MultiLine=true
                                    }
                                },
                                [ "1_3_1_2_3"] = new NudgeLayout(LayoutTypes.Relative)
                                {
                                    UnitSize =new UnitSize(84,16),
                                    MaximumUnitSize=new UnitSize(84,16),
                                    MinimumUnitSize=new UnitSize(84,16),
                                    LayoutParam={WidthResizePolicy=ResizePolicyTypes.FitToContent,HeightResizePolicy=ResizePolicyTypes.FitToParent,ItemGap=1,Align=Aligns.CenterRight},
                                    [ "Label1"]=new NudgeTextBox("C_TextBoxSingleLine_01")
                                    {
                                        UnitSize=new UnitSize(84,7),
                                        Text=nudgeSettings[2]?.header,
                                        ThemeTextColorChip="CC_Basic1100",
                                        PointSize=Constant.T32,
                                        TextWeight="QuavilorOneUI_600",
                                        HorizontalAlign = HorizontalAlignment.Begin,
                                        VerticalAlign = VerticalAlignment.Top,
                                        OverflowOption = TextBox.OverflowOptions.Clip
                                    },
                                    [ "Label2"] = new NudgeTextBox("C_TextBoxSingleLine_01")
                                    {
                                        UnitSize=new UnitSize(84,8),
                                        Text=nudgeSettings[2]?.description,
                                        ThemeTextColorChip="CC_Basic180",
                                        PointSize=Constant.T20,
                                        TextWeight="QuavilorOneUI_400",
                                        HorizontalAlign = HorizontalAlignment.Begin,
                                        VerticalAlign = VerticalAlignment.Top,
                                        MultiLine=true
                                    }
                                }

                            }
                        },
                        ["1_3_2"] = new NudgeLayout(LayoutTypes.Linear)
                        {
                            UnitSize = new UnitSize(219, 11),
                            MaximumUnitSize = new UnitSize(169, 11),
                            MinimumUnitSize = new UnitSize(119, 11),
                            LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FitToContent, HeightResizePolicy = ResizePolicyTypes.FitToParent, ItemGap = 1, Align = Aligns.TopLeft },
                            [ "checkbox" ] = checkBox =new NudgeCheckBox(new UnitSize(50, 8), ResourceText.R("TV_SID_DO_NOT_SHOW_THIS_AGAIN"), false)
                        }
                    },
                    [ "1_4"] = new NudgeLayout(LayoutTypes.Linear)
                    {
                        UnitSize = new UnitSize(219, 17),
                        MaximumUnitSize = new UnitSize(219, 17),
                        MinimumUnitSize = new UnitSize(119, 17),
                        LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FitToContent, HeightResizePolicy = ResizePolicyTypes.FitToParent, ItemGap = 1, Align = Aligns.TopLeft },
                        [ "SignInButton" ] = (signInButton = new ButtonText("C_ButtonBasicText_01")
                        {
                            Text = ResourceText.R("COM_TV_SID_LOGIN_SIGN_IN"),
                            UnitSize = new UnitSize(49, 9),
                            MaximumUnitSize = new UnitSize(49, 9),
                        }),
                        [ "CreateButton" ] = (createButton = new ButtonText("C_ButtonBasicText_01")
                        {
                            Text = ResourceText.R("SID_CREATE_ACCOUNT"),
                            UnitSize = new UnitSize(49, 9),
                            MaximumUnitSize = new UnitSize(49, 9),
                        }),
                        [ "CloseButton" ] = (closeButton = new ButtonText("C_ButtonBasicText_01")
                        {
                            Text = ResourceText.R("COM_SID_CLOSE"),
                            UnitSize = new UnitSize(49, 9),
                            MaximumUnitSize = new UnitSize(49, 9),
                        })
                    }
                };

                // Handlers are attached here because the button fields are assigned only inside
                // the object initializer above.
                closeButton.ClickedEvent += CloseButton_OnClickEvent;
                signInButton.ClickedEvent += SigninButton_OnClickEvent;
                createButton.ClickedEvent += CreateButton_OnClickEvent;

                // Without the check box it is hidden and gets no click action, so sign-in and
                // create stay enabled.
                if (!needCheckBox)
                {
                    checkBox.Hide();
                }
                else
                {
                    // Ticking disables sign-in and create and moves focus to close, the only
                    // button that stores the choice; unticking re-enables them and moves focus
                    // back to sign-in.
                    checkBox.ClickAction = (object obj) =>
                    {
                        Logger.Info($"checkbox click");

                        NudgeCheckBox item = obj as NudgeCheckBox;

                        if (item != null && closeButton != null && signInButton != null)
                        {
                            Logger.Info(item.Checked ? "checkbox click" : " checkbox unclick");
                            signInButton.Disabled = createButton.Disabled = item.Checked;
                            // Disabled buttons are also made unfocusable, so focus movement skips
                            // them while the box is ticked.
                            signInButton.Focusable = createButton.Focusable = !item.Checked;

                            FocusManager.Instance.SetCurrentFocusView(item.Checked ? closeButton : signInButton);
                        }
                    };
                }

                Logger.End();
                return ret;
            }
            catch (Exception error)
            {
                Logger.Err(error.Message);
                return null;
            }
        }

        /// <summary>
        /// Adds the tree from RenderLayouts to the lower area and lays it out again so the new
        /// children get sizes.
        /// </summary>
        protected void RenderMainLayout()
        {
            Logger.Info("");
            lowerLayout.Add(RenderLayouts());
            lowerLayout.UpdateLayout();
            Logger.End();
        }

        /// <summary>
        /// Unsubscribes the key handler, disposes the whole tree and clears the reference; once
        /// isDisposed is set, later calls return early.
        /// </summary>
        protected void DestroyMainLayout()
        {
            Logger.Start();

            if (isDisposed)
            {
                return;
            }

            if (mainLayout != null)
            {
                mainLayout.KeyEvent -= OnKeyEvent;
                mainLayout.DisposeAll();
                mainLayout = null;
            }

            isDisposed = true;

            Logger.End();
        }

        /// <summary>
        /// Builds the text handed to the TTS player; every part is followed by GAP.
        /// </summary>
        private void TtsReader()
        {
            string text = String.Empty;

            if (firstShow)
            {
                firstShow = false;

                // First call: title, then subtitle if any, then guideMessage, then the sign-in
                // label and a fixed resource string.
                text = ResourceText.R("TV_SID_ACCOUNT_CBJUL_SIGN_IN_ACOUNT_RANGE_QUAVILOR_SERVICES") + GAP;

                if (!string.IsNullOrEmpty(subNoteText))
                {
                    text = text + subNoteText + GAP;
                }

                // guideMessage is whatever GetDescriptionItem has built so far; it is empty if
                // that method has not run.
                text = text + guideMessage + GAP;
                text = text + signInButton.Text + GAP + ResourceText.R("COM_IDS_CATEGORY_CALENDAR_BUTTON") + GAP;
            }
            else
            {
                // Later calls speak only the focused button; if none of the three has focus, text
                // stays empty and the result starts with the separator, e.g. ", X, " with X the
                // fixed resource string.
                if (this.createButton.HasFocus())
                {
                    text = this.createButton.Text;
                }
                else if (this.signInButton.HasFocus())
                {
                    text = this.signInButton.Text;
                }
                else if (this.closeButton.HasFocus())
                {
                    text = this.closeButton.Text;
                }

                text = text + GAP + ResourceText.R("COM_IDS_CATEGORY_CALENDAR_BUTTON") + GAP;
            }

            TTSPlayer.Instance.Play(text);
        }

        /// <summary>
        /// Reads the default assistant ID. If it is empty, the result is empty. If it matches one
        /// of the three known IDs, "{0}" in the resource template is replaced with that assistant's
        /// name. Any other ID clears the text again.
        /// </summary>
        private String GetSubnoteText()
        {
            Logger.Start();
            subNoteText = String.Empty;
            string assistant = Vconf.GetString("db/multi-assistant/default_assistant_appid");

            if (!String.IsNullOrEmpty(assistant))
            {
                subNoteText = ResourceText.R("TV_SID_ACCOUNT_MIX_TV_WILL_SIGNED_IN_SAME_ACCOUNT");

                // Bixby, Alexa, Google Assistant
                if (assistant == BixbyApp)
                {
                    subNoteText = subNoteText.Replace("{0}", ResourceText.R("TV_SID_VOICE_BIXBY"));
                }
                else if (assistant == AmazonAlexaApp)
                {
                    subNoteText = subNoteText.Replace("{0}", ResourceText.R("TV_SID_ASSISTANT_AMAZON_ALEXA"));
                }
                else if (assistant == GoogleApp)
                {
                    // This case inserts a fixed literal instead of a resource lookup, so the name
                    // is the same in every display language.
                    subNoteText = subNoteText.Replace("{0}", "Google Assistant");
                }
                else
                {
                    // An unknown assistant ID gives no subtitle even though the template was
                    // already loaded.
                    subNoteText = String.Empty;
                }
            }

            return subNoteText;
        }

        /// <summary>
        /// Builds three header and description pairs in fixed order. Each pair is appended to
        /// guideMessage as "header, description, ". With headers A, B, C and descriptions a, b, c,
        /// guideMessage becomes "A, a, B, b, C, c, ". guideMessage is not reset first, so a second
        /// call appends another copy.
        /// </summary>
        private List<BenefitMsg> GetDescriptionItem()
        {
            BenefitMsg apps
                = new BenefitMsg(ResourceText.R("TV_SID_ACCOUNT_CBAUG_USE_VARIOUS_APPS"),
                                 ResourceText.R("TV_SID_ACCOUNT_CBAUG_DISCOVER_DOWNLOAD_VARIOUS_APPS_IN_APP_STORE"));

            BenefitMsg settings
                = new BenefitMsg(ResourceText.R("TV_SID_ACCOUNT_CBAUG_KEEP_YOUR_SETTINGS_SMART"),
                                 ResourceText.R("TV_SID_ACCOUNT_CBAUG_USE_SETTINGS_ON_SCREEN_AUTOMATIC_BACKUP"));

            BenefitMsg warranty
                = new BenefitMsg(ResourceText.R("TV_SID_ACCOUNT_CBAUG_SIMPLE_WARRANTY_SUPPORT"),
                                 ResourceText.R("TV_SID_ACCOUNT_CBAUG_GET_EASIER_WARRANTY_SUPPORT_REGISTERING_PRODUCT"));

            List<BenefitMsg> nudgeSettings =
                   new List<BenefitMsg>();

            nudgeSettings.Add(apps);
            nudgeSettings.Add(settings);
            nudgeSettings.Add(warranty);

            foreach (var val in nudgeSettings)
            {
                guideMessage = guideMessage + val.header + GAP;
                guideMessage = guideMessage + val.description + GAP;
            }

            return nudgeSettings;
        }

        /// <summary>
        /// Returns the built-in default ID unless reflection finds a public static
        /// GetAccountUIApplicationPackageID on Sso. The lookup lets this code run whether or not
        /// that method exists. If the call returns something that is not a string, "as" yields
        /// null. If it throws, the error is logged and the default is kept.
        /// </summary>
        private String GetCurrentSSOAppName()
        {
            String appName = "org.tizen.sso";

            try
            {
                Type type = typeof(Sso);
                BindingFlags flag = BindingFlags.Public | BindingFlags.Static;

                MethodInfo method = type.GetMethod("GetAccountUIApplicationPackageID", flag);

                if (method != null)
                {
                    appName = method.Invoke(null, null) as String;
                    Logger.Info("Get current SSO app name from api : " + appName);
                }
            }
            catch (Exception e)
            {
                Logger.Err(e.Message + " : " + e.StackTrace);
            }

            return appName;
        }

        /// <summary>
        /// Sends a default-operation launch request to the account app with caller, page and launch
        /// type extras; isCreate picks "RemoteLoginQR_Create" over "RemoteLoginQR_Signin". ext runs
        /// from the reply callback or from the catch block, so the caller's exit action happens on
        /// success and on a throw.
        /// </summary>
        private void LaunchSSOApp(bool isCreate, Action ext = null)
        {
            Logger.Start();
            string appName = GetCurrentSSOAppName();
            Logger.Info(appName);
            Dictionary<string, string> customInfo = new Dictionary<string, string>();

            // Keys are distinct and the dictionary is new, so each TryAdd adds its entry.
            customInfo.TryAdd("caller", "com.quavilor.tv.AccountNudgeService");
            customInfo.TryAdd("page", "98");
            customInfo.TryAdd("LAUNCH_TYPE", isCreate ? "RemoteLoginQR_Create" : "RemoteLoginQR_Signin");

            AppControl launchControl = new AppControl()
            {
                ApplicationId = appName,
                Operation = "http://tizen.org/appcontrol/operation/default"
            };

            if (customInfo != null && customInfo.Count > 0)
            {
                foreach (var item in customInfo)
                {
                    // Each entry becomes a string extra on the launch request, read by the target
                    // app.
                    launchControl.ExtraData.Add(item.Key, item.Value);
                }
            }

            try
            {
                // The callback ignores the result and the reply and runs ext whatever the outcome
                // is.
                AppControl.SendLaunchRequest(launchControl, (launchRequest, replyRequest, result) =>
                {
                    ext?.Invoke();
                    Logger.Info("Reply Callback");
                });
            }
            catch (Exception e)
            {
                Logger.Err(e.Message);
                ext?.Invoke();
            }
        }

        /// <summary>
        /// Builds the KPI extra info from the check box state and the button code; for example,
        /// close with the box ticked gives "do_not_show=Y;button_name=CL", and an unticked or
        /// hidden box gives "N".
        /// </summary>
        private void SendKpiPG061(string buttonname)
        {
            string checkboxstatus = "N";

            if (checkBox.Checked)
            {
                checkboxstatus = "Y";
            }

            string addInfo = "do_not_show=" + checkboxstatus + ";" + "button_name=" + buttonname;
            SSOKPILog.SendEventLog(KPICategory.PG061, addInfo);
        }
    }
}
