using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    internal class GUICommonDef
    {
        /// <summary>
        /// dim opacity
        /// </summary>
        public static float DIM_OPACITY = 0.4f;
        /// <summary>
        /// normal opcity
        /// </summary>
        public static float NORMAL_OPACITY = 1.0f;
        /// <summary>
        /// default thumb path for preinstalled content
        /// </summary>
        private static string defaultThumb = string.Empty;

        /// <summary>
        /// default thumb path for preinstalled content
        /// </summary>
        public static string DefaultThumb
        {
            // Lazily resolves the path once and caches it. The intranet lifestyle type gets a webp
            // grid image; every other type gets an svg ambient thumbnail. Both are looked up in
            // the "org.tizen.art-app" package, not in GetResourcePath's default package.
            get
            {
                // An empty result is not cached. If the lookup returns null or empty, the next
                // read tries again.
                if (string.IsNullOrEmpty(defaultThumb))
                {
                    // The lifestyle type is read only on the first successful lookup. If
                    // TVLifestyleType changes later, the cached path is not recomputed.
                    defaultThumb = GetResourcePath(TVCommonUtil.TVLifestyleType == LifeStyleTypes.TVLifestyleType_Intranet ? "gridview/lifestyle_gridview_img_default.webp" : "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_default.svg", "org.tizen.art-app");
                }
                return defaultThumb;
            }
        }

        /// <summary>
        /// Get resource path for the resource file. 
        /// Resource file should be installed in the application's resource path.
        /// </summary>
        /// <param name="filename">file name of the resource</param>
        /// <returns>file path</returns>
        /// <since_tizen> 3 </since_tizen>
        public static string GetResourcePath(string filename, string packageName = "com.quavilor.tv.coba.art")
        {
            // When packageName is left out, the lookup uses the default package in the signature,
            // not the package used by DefaultThumb.
            return ResourceUtility.GetResourcePath(packageName, filename);
        }

        /// <summary>
        /// Get UnitSize of Background Theme Card size 31X31
        /// </summary>
        /// <returns></returns>
        public static UnitSize BACKGROUND_THEME_CARD_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(31, 31);
            }
            else
            {
                return new UnitSize(36, 36);
            }
        }

         /// <summary>
        /// Get UnitSize of NFT CARD size 22X22
        /// </summary>
        /// <returns></returns>
        public static UnitSize NFT_CARD_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(22, 22);
            }
            else
            {
                return new UnitSize(24, 24);
            }
        }

        /// <summary>
        /// Get UnitSize of NFT Tag size 6x3
        /// </summary>
        /// <returns></returns>
        public static UnitSize NFT_TAG_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(6, 3);
            }
            else
            {
                return new UnitSize(8, 4);
            }
        }

        /// <summary>
        /// Get UnitSize of Folder Card size 36X52
        /// </summary>
        /// <returns></returns>
        public static UnitSize ART_FOLDERCARD_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(36, 52);
            }
            else
            {
                return new UnitSize(42, 60);
            }
        }

        /// <summary>
        /// Get UnitSize of Top Row Guide Des Card size 21X21
        /// </summary>
        /// <returns></returns>
        public static UnitSize TOP_ROW_GUIDE_DES_CARD_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(21, 21);
            }
            else
            {
                return new UnitSize(27, 27);
            }
        }

        /// <summary>
        /// Get UnitSize of Guide Des Card size 21X21
        /// </summary>
        /// <returns></returns>
        public static UnitSize GUIDE_DES_CARD_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(21, 21);
            }
            else
            {
                return new UnitSize(36, 36);
            }
        }

        public static UnitSize GUIDE_DES_CARD_SIZE_ROUTINE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(27, 27);
            }
            else
            {
                return new UnitSize(29, 29);
            }
        }

        /// <summary>
        /// Get UnitSize of Content Card size 38X21 Normal
        /// </summary>
        /// <returns></returns>
        public static UnitSize CONTENT_CARD_NORMAL_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(38, 21);
            }
            else
            {
                // In landscape the normal card is 64x36, larger than the first-row card (48x27).
                // In portrait both cards are 38x21.
                return new UnitSize(64, 36);
            }
        }

        /// <summary>
        /// Get UnitSize of Content Card Firstrow size 38X21 Appointed Row
        /// </summary>
        /// <returns></returns>
        public static UnitSize CONTENT_CARD_FIRSTROW_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(38, 21);
            }
            else
            {
                return new UnitSize(48, 27);
            }
        }

        /// <summary>
        /// Get Height of Content Card Firstrow title area 36X24 
        /// </summary>
        /// <returns></returns>
        public static int CONTENT_CARD_FIRSTROW_TITLE_HEIGHT(bool isPortrait, bool isAmbient)
        {
            // The ambient case is checked first, so it returns 7 whatever the orientation.
            if (isAmbient)
            {
                return 7;
            }
            else if (isPortrait)
            {
                return 9;
            }
            else
            {
                return 10;
            }
        }

        /// <summary>
        /// Get Text Point Size of Content Card Firstrow main text 36X24 
        /// </summary>
        /// <returns></returns>
        public static int CONTENT_CARD_FIRSTROW_MAINTEXT_POINTSIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return Constant.T16;
            }
            else
            {
                return Constant.T20;
            }
        }

        /// <summary>
        /// Get Text Point Size of Content Card Firstrow sub text 36X24
        /// </summary>
        /// <returns></returns>
        public static int CONTENT_CARD_FIRSTROW_SUBTEXT_POINTSIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return 12;
            }
            else
            {
                return Constant.T16;
            }
        }

        /// <summary>
        /// Get UnitSize of Custom Background Tag size 4x4
        /// </summary>
        /// <returns></returns>
        public static UnitSize CUSTOM_BG_TAG_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(4, 4);
            }
            else
            {
                return new UnitSize(4, 4);
            }
        }

        /// <summary>
        /// Get Left Padding Size of Background Theme Card Tag
        /// </summary>
        /// <returns></returns>
        public static int BACKGROUND_THEME_CARD_TAG_LEFT_PADDING(bool isPortrait)
        {
            // Places the tag 1 unit in from the card's right edge. Portrait: 31 - 4 - 1 = 26.
            // Landscape: 36 - 4 - 1 = 31. Changing the card size or the tag size moves the tag.
            return BACKGROUND_THEME_CARD_SIZE(isPortrait).Width - CUSTOM_BG_TAG_SIZE(isPortrait).Width - 1;
        }

         /// <summary>
        /// Get Left / Right Padding Size of NFT info area
        /// </summary>
        /// <returns></returns>
        public static int NFT_INFOAREA_PADDING_LEFT_RIGHT(bool isPortrait)
        {
            return isPortrait ? 1 : 2;
        }

         /// <summary>
        /// Get Width of Routine size 48
        /// </summary>
        /// <returns></returns>
        public static int ROUTINE_CARD_W(bool isPortrait)
        {
            return isPortrait ? 48 : 56; 
        }

        /// <summary>
        /// Get Height of Routine Card 27
        /// </summary>
        /// <returns></returns>
        public static int ROUTINE_CARD_H(bool isPortrait)
        {
            return isPortrait ? 27 : 29;
        }

        /// <summary>
        /// Get Left / Right Padding of Routine Card 2
        /// </summary>
        /// <returns></returns>
        public static int ROUTINE_CARD_PADDING_LEFT_RIGHT(bool isPortrait)
        {
            return isPortrait ? 2 : 4;
        }

        /// <summary>
        /// Get Top Padding of Routine Card 1
        /// </summary>
        /// <returns></returns>
        public static int ROUTINE_CARD_PADDING_TOP(bool isPortrait)
        {
            return isPortrait ? 1 : 2;
        }

        /// <summary>
        /// Get UnitSize of Routine Card size 48X27
        /// </summary>
        /// <returns></returns>
        public static UnitSize ROUTINE_CARD_SIZE(bool isPortrait)
        {
           // Built from ROUTINE_CARD_W and ROUTINE_CARD_H, so changing either of those also
           // changes this size: 48x27 portrait, 56x29 landscape.
           return new UnitSize(ROUTINE_CARD_W(isPortrait), ROUTINE_CARD_H(isPortrait));
        }

        /// <summary>
        /// Get Width of Routine Top Area 44
        /// </summary>
        /// <returns></returns>
        public static int ROUTINE_TOP_AREA_W(bool isPortrait)
        {
            return isPortrait ? 44 : 50;
        }

        /// <summary>
        /// Get Height of Routine Top Area 11
        /// </summary>
        /// <returns></returns>
        public static int ROUTINE_TOP_AREA_H(bool isPortrait)
        {
            return isPortrait ? 11 : 12;
        }
        
        /// <summary>
        /// Get Item gap of Routine Top Area
        /// </summary>
        /// <returns></returns>
        public static int ROUTINE_TOP_AREA_ITEM_GAP(bool isPortrait)
        {
            return isPortrait ? 1 : 1;
        }
       
       /// <summary>
       /// Get UnitSize of Routine Top Area size 44X11
       /// </summary>
       /// <returns></returns>      
        public static UnitSize ROUTINE_TOP_AREA_SIZE(bool isPortrait)
        {
            // Built from the top-area width and height helpers: 44x11 portrait, 50x12 landscape.
            return new UnitSize(ROUTINE_TOP_AREA_W(isPortrait),ROUTINE_TOP_AREA_H(isPortrait));
        }
       
       /// <summary>
       /// Get Width of Routine Top Area Icon size 10
       /// </summary>
       /// <returns></returns>   
        public static int ROUTINE_ICON_W(bool isPortrait)
        {
            return isPortrait ? 10 : 11 ; 
        }

        /// <summary>
       /// Get Height of Routine Top Area Icon
       /// </summary>
       /// <returns></returns> 
        public static int ROUTINE_ICON_H(bool isPortrait)
        {
            return isPortrait ? 10 : 11 ;
        }
        
        /// <summary>
       /// Get UnitSize of  Routine Top Area Item Icon size 10X10
       /// </summary>
       /// <returns></returns> 
        public static UnitSize ROUTINE_ICON_SIZE(bool isPortrait)
        {
            // Built from the icon width and height helpers: 10x10 portrait, 11x11 landscape.
            return new UnitSize(ROUTINE_ICON_W(isPortrait),ROUTINE_ICON_H(isPortrait));
        }

        /// <summary>
       /// Get Width of Routine Info Area
       /// </summary>
       /// <returns></returns> 
        public static int ROUTINE_INFO_AREA_W(bool isPortrait)
        {
            return isPortrait ? 33 : 37;
        }

        /// <summary>
       /// Get Height of Routine Info Area
       /// </summary>
       /// <returns></returns> 
        public static int ROUTINE_INFO_AREA_H(bool isPortrait)
        {
            return isPortrait ? 10 : 11 ;
        }
        
        /// <summary>
       /// Get UnitSize of Routine Info Area size 33X10
       /// </summary>
       /// <returns></returns> 
        public static UnitSize ROUTINE_INFO_AREA_SIZE(bool isPortrait)
        {
            // Built from the info-area width and height helpers: 33x10 portrait, 37x11 landscape.
            return new UnitSize(ROUTINE_INFO_AREA_W(isPortrait),ROUTINE_INFO_AREA_H(isPortrait));
        }
        
        /// <summary>
       /// Get Width of Routine Info Time Area
       /// </summary>
       /// <returns></returns> 
        public static int ROUTINE_INFO_TIME_W(bool isPortrait)
        {
            return isPortrait ? 33 : 37 ;  
        }
        
        /// <summary>
       /// Get Height of Routine Info Time Area
       /// </summary>
       /// <returns></returns> 
        public static int ROUTINE_INFO_TIME_H(bool isPortrait)
        {
            return isPortrait ? 5 : 6 ;
        }
        
        /// <summary>
       /// Get Point Size of Routine Info Time Area
       /// </summary>
       /// <returns></returns> 
        public static int ROUTINE_INFO_TIME_POINTSIZE(bool isPortrait)
        {
            return isPortrait ? Constant.T24 : Constant.T28 ;
        }
        
         /// <summary>
       /// Get UnitSize of Routine Info Time Area Size 33X5
       /// </summary>
       /// <returns></returns> 
        public static UnitSize ROUTINE_INFO_TIME_SIZE(bool isPortrait)
        {
            // Built from the time width and height helpers: 33x5 portrait, 37x6 landscape.
            return new UnitSize(ROUTINE_INFO_TIME_W(isPortrait), ROUTINE_INFO_TIME_H(isPortrait));
        }
        
         /// <summary>
       /// Get Width of Routine Info Switch Area 33
       /// </summary>
       /// <returns></returns> 
        public static int ROUTINE_INFO_SWITCH_W(bool isPortrait)
        {
            return isPortrait ? 33 : 37;
        }

        /// <summary>
       /// Get Height of Routine Info Switch Area 4
       /// </summary>
       /// <returns></returns> 
        public static int ROUTINE_INFO_SWITCH_H(bool isPortrait)
        {
            return isPortrait ? 4 : 5 ;
        }
        
        /// <summary>
       /// Get UnitSize of Routine Info Switch Area size 33X4
       /// </summary>
       /// <returns></returns> 
        public static UnitSize ROUTINE_INFO_SWITCH_SIZE(bool isPortrait)
        {
            // Built from the switch width and height helpers: 33x4 portrait, 37x5 landscape.
            return new UnitSize(ROUTINE_INFO_SWITCH_W(isPortrait), ROUTINE_INFO_SWITCH_H(isPortrait));
        }
         /// <summary>
       /// Get Width of Routine Bottom Area 44
       /// </summary>
       /// <returns></returns>          
        public static int ROUTINE_BOTTOM_AREA_W(bool isPortrait)
        {
            return isPortrait ? 44 : 50;
        }
        
         /// <summary>
       /// Get Height of Routine Bottom Area 14
       /// </summary>
       /// <returns></returns>   
        public static int ROUTINE_BOTTOM_AREA_H(bool isPortrait)
        {
            return isPortrait ? 14 : 13 ;
        }
        
        /// <summary>
       /// Get Left Padding of Routine Bottom Area 11
       /// </summary>
       /// <returns></returns>   
        public static int ROUTINE_BOTTOM_AREA_PADDING_LEFT(bool isPortrait)
        {
            return isPortrait ? 11 : 13 ;
        }
        
        /// <summary>
       /// Get UnitSize of Routine Bottom Area
       /// </summary>
       /// <returns></returns>   
        public static UnitSize ROUTINE_BOTTOM_AREA_SIZE(bool isPortrait)
        {
            // Built from the bottom-area helpers: 44x14 portrait, 50x13 landscape. Unlike most
            // sizes here, the height is smaller in landscape.
            return new UnitSize(ROUTINE_BOTTOM_AREA_W(isPortrait),ROUTINE_BOTTOM_AREA_H(isPortrait));
        }
        
        /// <summary>
       /// Get Width of Routine DES Area 33
       /// </summary>
       /// <returns></returns>   
        public static int ROUTINE_DES_AREA_W(bool isPortrait)
        {
            return isPortrait ? 33 : 34 ;
        }
        
        /// <summary>
       /// Get Height of Routine DES Area 12
       /// </summary>
       /// <returns></returns>   
        public static int ROUTINE_DES_AREA_H(bool isPortrait)
        {
            return isPortrait ? 12 : 11 ;
        }
        
        /// <summary>
       /// Get Point Size of Routine DES Area
       /// </summary>
       /// <returns></returns>  
        public static int ROUTINE_DES_AREA_POINTSIZE(bool isPortrait)
        {
            return isPortrait ? Constant.T16 : Constant.T16 ;
        }
        
        /// <summary>
       /// Get UnitSize of Routine DES Area size 33X12
       /// </summary>
       /// <returns></returns>
        public static UnitSize ROUTINE_DES_AREA_SIZE(bool isPortrait)
        {
            // Built from the description-area helpers: 33x12 portrait, 34x11 landscape. The height
            // is smaller in landscape.
            return new UnitSize(ROUTINE_DES_AREA_W(isPortrait),ROUTINE_DES_AREA_H(isPortrait));
        }
        
         /// <summary>
       /// Get Width of Routine State Text Area 28
       /// </summary>
       /// <returns></returns>     
        public static int ROUTINE_STATETEXT_AREA_W(bool isPortrait)
        {
            return isPortrait ? 28 : 31 ;
        }
        
        /// <summary>
       /// Get Height of Routine State Text Area 4
       /// </summary>
       /// <returns></returns>     
        public static int ROUTINE_STATETEXT_AREA_H(bool isPortrait)
        {
            return isPortrait ? 4 : 5 ;
        }
        
        /// <summary>
       /// Get Point Size of Routine State Text Area
       /// </summary>
       /// <returns></returns>   
        public static int ROUTINE_STATETEXT_AREA_POINTSIZE(bool isPortrait)
        {
            return isPortrait ? Constant.T20 : Constant.T24 ;
        }
        
        /// <summary>
       /// Get UnitSize of Routine State Text Area Area size 28X4
       /// </summary>
       /// <returns></returns>     
        public static UnitSize ROUTINE_STATETEXT_AREA_SIZE(bool isPortrait)
        {
            // Built from the state-text helpers: 28x4 portrait, 31x5 landscape.
            return new UnitSize(ROUTINE_STATETEXT_AREA_W(isPortrait),ROUTINE_STATETEXT_AREA_H(isPortrait));
        }

        /// <summary>
       /// Get Width of Routine State Icon 4
       /// </summary>
       /// <returns></returns>     
        public static int ROUTINE_STATE_ICON_W(bool isPortrait)
        {
            return isPortrait ? 4 : 5 ;
        }
        
        /// <summary>
       /// Get Height of  Routine State Icon 4
       /// </summary>
       /// <returns></returns>     
        public static int ROUTINE_STATE_ICON_H(bool isPortrait)
        {
            return isPortrait ? 4 : 5 ;
        }
        
        /// <summary>
       /// Get UnitSize of Routine State Icon size 4X4
       /// </summary>
       /// <returns></returns>     
        public static UnitSize ROUTINE_STATE_ICON_SIZE(bool isPortrait)
        {
            // Built from the state-icon helpers: 4x4 portrait, 5x5 landscape.
            return new UnitSize(ROUTINE_STATE_ICON_W(isPortrait),ROUTINE_STATE_ICON_H(isPortrait));
        }
        
        /// <summary>
        /// Get UnitSize of Complimentary Card 24X15
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_COMPLIMENTARY_CARD_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(24, 15);
            }
            else
            {
                return new UnitSize(28, 17);
            }
        }

        /// <summary>
        /// Get Text Point Size of Complimentary Card 16
        /// </summary>
        /// <returns></returns>
        public static int FRAME_COMPLIMENTARY_CARD_POINTSIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return Constant.T16;
            }
            else
            {
                return Constant.T20;
            }
        }
        
        /// <summary>
        /// Get UnitSize of MyPage Card 43X18
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_MYPAGE_CARD_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(43, 18);
            }
            else
            {
                return new UnitSize(48, 21);
            }
        }

        /// <summary>
        /// Get UnitSize of MyPage Common Main Text Box 39X10
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_MYPAGE_COMMON_MAIN_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(39, 10);
            }
            else
            {
                return new UnitSize(44, 12);
            }
        }

        /// <summary>
        /// Get Text Point Size of MyPage Common Main Text Box 24
        /// </summary>
        /// <returns></returns>
        public static int FRAME_MYPAGE_COMMON_MAIN_POINTSIZE(bool isPortrait)
        {
            return isPortrait ? Constant.T24 : Constant.T28 ;
        }

        /// <summary>
        /// Get UnitSize of FRAME_MYPAGE_FREE_TRIAL_MAIN_SIZE 39X8
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_MYPAGE_FREE_TRIAL_MAIN_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(39, 8);
            }
            else
            {
                return new UnitSize(44, 10);
            }
        }

        /// <summary>
        /// Get Text Point Size of FRAME_MYPAGE_FREE_TRIAL_MAIN 20
        /// </summary>
        /// <returns></returns>
        public static int FRAME_MYPAGE_FREE_TRIAL_MAIN_POINTSIZE(bool isPortrait)
        {
            return isPortrait ? Constant.T20 : Constant.T24 ;
        }

        /// <summary>
        /// Get UnitSize of FRAME_MYPAGE_FREE_TRIAL_SUB 39X8
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_MYPAGE_FREE_TRIAL_SUB_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(39, 8);
            }
            else
            {
                return new UnitSize(44, 8);
            }
        }

        /// <summary>
        /// Get Text Point Size of FRAME_MYPAGE_FREE_TRIAL_SUB 16
        /// </summary>
        /// <returns></returns>
        public static int FRAME_MYPAGE_FREE_TRIAL_SUB_POINTSIZE(bool isPortrait)
        {
            return isPortrait ? Constant.T16 : Constant.T20 ;
        }

        /// <summary>
        /// Get UnitSize of Popular Card 34X22
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_POPULAR_CARD_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(34, 22);
            }
            else
            {
                return new UnitSize(40, 26);
            }
        }

        /// <summary>
        /// Get UnitSize of Popular Card 34X15
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_POPULAR_LAYOUT_1_1_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(34, 15);
            }
            else
            {
                return new UnitSize(40, 18);
            }
        }

        /// <summary>
        /// Get UnitSize of Popular Card 28X15
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_POPULAR_LAYOUT_1_1_1_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(28, 15);
            }
            else
            {
                return new UnitSize(33, 18);
            }
        }
        /// <summary>
        /// Get Top Padding of Popular Card 1
        /// </summary>
        /// <returns></returns>
        public static int FRAME_POPULAR_LAYOUT_1_1_1_PADDING_TOP(bool isPortrait)
        {
            if (isPortrait)
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }
        
        /// <summary>
        /// Get UnitSize of Popular Card 24X12
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_POPULAR_TEXTBOX_1_1_1_1_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(24, 12);
            }
            else
            {
                return new UnitSize(27, 12);
            }
        }

        /// <summary>
        /// Get Text Point Size of Popular Card 16
        /// </summary>
        /// <returns></returns>
        public static int FRAME_POPULAR_TEXTBOX_1_1_1_1_POINTSIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return Constant.T16;
            }
            else
            {
                return Constant.T20;
            }
        }

        /// <summary>
        /// Get UnitSize of Popular Card size 6X15
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_POPULAR_LAYOUT_1_1_2_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(6, 15);
            }
            else
            {
                return new UnitSize(7, 18);
            }
        }
        /// <summary>
        /// Get Top Padding of Popular Card 1
        /// </summary>
        /// <returns></returns>
        public static int FRAME_POPULAR_LAYOUT_1_1_2_PADDING_TOP(bool isPortrait)
        {
            if (isPortrait)
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }

        /// <summary>
        /// Get UnitSize of Popular Card 3X3
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_POPULAR_IMAGEBOX_1_1_2_1_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(3, 3);
            }
            else
            {
                return new UnitSize(4, 4);
            }
        }


        /// <summary>
        /// Get UnitSize of Popular Card 34X7
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_POPULAR_LAYOUT_1_2_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(34, 7);
            }
            else
            {
                return new UnitSize(40, 8);
            }
        }

        /// <summary>
        /// Get UnitSize of POPULAR PALETTE TEXT IMAGE AREA SIZE 30X3
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_POPULAR_TEXTBOX_1_2_1_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(30, 3);
            }
            else
            {
                return new UnitSize(34, 4);
            }
        }

        /// <summary>
        /// Get Palette Image Text Area POINT SIZE 12
        /// </summary>
        /// <returns></returns>
        public static int FRAME_POPULAR_TEXTBOX_1_2_1_POINTSIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return 12;
            }
            else
            {
                return Constant.T16;
            }
        }

        /// <summary>
        /// Get UnitSize of FrameArtFolderCard 30X18
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_FOLDER_TEXTBOX_1_1_1_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(30, 18);
            }
            else
            {
                return new UnitSize(34, 21);
            }
        }

        /// <summary>
        /// Get UnitSize of Folder Counter Text 7X4
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_FOLDER_TEXTBOX_1_1_2_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(7, 4);
            }
            else
            {
                return new UnitSize(8, 4);
            }
        }

        /// <summary>
        /// Get UnitSize of png filler size 30X4
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_FOLDER_TEXTBOX_1_1_3_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(30, 4);
            }
            else
            {
                return new UnitSize(34, 4);
            }
        }

        /// <summary>
        /// Get Text Point Size of Folder Name 28 
        /// </summary>
        /// <returns></returns>
        public static int FRAME_FOLDER_TEXTBOX_1_1_1_FONTSIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return Constant.T28;
            }
            else
            {
                return Constant.T40;
            }
        }
        /// <summary>
        /// Get Text Point Size of Folder Folder Counter 20 
        /// </summary>
        /// <returns></returns>
        public static int FRAME_FOLDER_TEXTBOX_1_1_2_FONTSIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return Constant.T20;
            }
            else
            {
                return Constant.T20;
            }
        }
        /// <summary>
        /// Get Text Point Size of Folder Filler 16 
        /// </summary>
        /// <returns></returns>
        public static int FRAME_FOLDER_TEXTBOX_1_1_3_FONTSIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return Constant.T16;
            }
            else
            {
                return Constant.T20;
            }
        }

        /// <summary>
        /// Get UnitSize of Folder Card size 36X32
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_FOLDER_LAYOUT_1_1_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(36, 32);
            }
            else
            {
                return new UnitSize(42, 37);
            }
        }

        /// <summary>
        /// Get UnitSize of Folder Card image 36X20
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_FOLDER_IMAGEBOX_1_2_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(36, 20);
            }
            else
            {
                return new UnitSize(42, 23);
            }
        }

        /// <summary>
        /// Get Height of Folder Card size gap
        /// </summary>
        /// <returns></returns>
        public static int FRAME_FOLDER_ITEM_PADDING(bool isPortrait)
        {
            if (isPortrait)
            {
                return 3;
            }
            else
            {
                return 4;
            }
        }

        /// <summary>
        /// Get Height of Artist All Card size gap icon and Text
        /// </summary>
        /// <returns></returns>
        public static int FRAME_ARTISTALL_CARD_PADDING_TOP(bool isPortrait)
        {
            if (isPortrait)
            {
                return 13;
            }
            else
            {
                return 14;
            }
        }

        /// <summary>
        /// Get UnitSize of Artist All Card Icon image 30X15
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_ARTISTALL_IMAGEBOX_1_1_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(30, 15);
            }
            else
            {
                return new UnitSize(34, 18);
            }
        }

        /// <summary>
        /// Get UnitSize of Artist All Card Icon Text 30X6
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_ARTISTALL_TEXTBOX_1_2_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(30, 6);
            }
            else
            {
                return new UnitSize(34, 7);
            }
        }

        /// <summary>
        /// Get UnitSize of Artist All Card Counter Text 30X4
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_ARTISTALL_TEXTBOX_1_3_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(30, 4);
            }
            else
            {
                return new UnitSize(34, 4);
            }
        }

        /// <summary>
        /// Get Text Point Size of Artist All Card Icon Text 28 
        /// </summary>
        /// <returns></returns>
        public static int FRAME_ARTISTALL_TEXTBOX_1_2_FONTSIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return Constant.T28;
            }
            else
            {
                return Constant.T40;
            }
        }

        /// <summary>
        /// Get Text Point Size of Artist All Card Counter Text 16 
        /// </summary>
        /// <returns></returns>
        public static int FRAME_ARTISTALL_TEXTBOX_1_3_FONTSIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return Constant.T16;
            }
            else
            {
                return Constant.T20;
            }
        }

        /// <summary>
        /// Get UnitSize of Display All Card size 26 * 25
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_DISPLAY_ALL_CARD_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(26, 25);
            }
            else
            {
                return new UnitSize(30, 36);
            }
        }

        /// <summary>
        /// Get Height of Display All Card Icon , Text Gap 
        /// </summary>
        /// <returns></returns>
        public static int FRAME_DISPLAY_ALL_CARD_GAP(bool isPortrait)
        {
            if (isPortrait)
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }

        /// <summary>
        /// Get UnitSize of Display All Icon Box Area 15 * 15
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_DISPLAY_ALL_ICON_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(15, 15);
            }
            else
            {
                return new UnitSize(18, 18);
            }
        }

        /// <summary>
        /// Get UnitSize of Display All Icon Box Area 13 * 13
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_DISPLAY_ALL_ICON_IMG_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(13, 13);
            }
            else
            {
                return new UnitSize(15, 15);
            }
        }

        /// <summary>
        /// Get UnitSize of Display All Text Area 22 * 4
        /// </summary>
        /// <returns></returns>
        public static UnitSize FRAME_DISPLAY_ALL_TEXT_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(22, 4);
            }
            else
            {
                return new UnitSize(26, 5);
            }
        }

        /// <summary>
        /// Get Point Size of Display All Text Area 20
        /// </summary>
        /// <returns></returns>
        public static int FRAME_DISPLAY_ALL_TEXT_POINT_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return Constant.T20;
            }
            else
            {
                return Constant.T24;
            }
        }

        /// <summary>
        /// Get UnitSize of Mediator Card size 93 * 58
        /// </summary>
        /// <returns></returns>
        public static UnitSize MEDIATOR_CARD_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(93, 58);
            }
            else
            {
                // Landscape width is roughly doubled (198 versus 93), but the height stays 58 in
                // both orientations.
                return new UnitSize(198, 58);
            }
        }

        /// <summary>
        /// Get UnitSize of Mediator Text Box size 103 * 52
        /// </summary>
        /// <returns></returns>
        public static UnitSize MEDIATOR_TEXTBOX_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                 // The text box is 10 units wider than the card in both orientations (103 versus
                 // 93, 208 versus 198). The height, 52, is 6 units less than the card's.
                 return new UnitSize(103, 52);
            }
            else
            {
                return new UnitSize(208, 52);
            }
        }

        /// <summary>
        /// Get animation alpha function
        /// </summary>
        public static readonly AlphaFunction ALPHAFUNCTION_ELASTIC = new AlphaFunction(new Vector2(0.348f, 1.796f), new Vector2(0.013f, 1.0f));
        /// <summary>
        /// Each easing curve is a cubic Bézier given by two control points. A y value above 1 makes
        /// the motion overshoot, as in ELASTIC, ELASTIC_PRINCIPLE, IN_OUT, FOCUS_OUT and
        /// FLUX_APPEAR_02.
        /// </summary>
        public static readonly AlphaFunction ALPHAFUNCTION_BASIC = new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_ELASTIC_PRINCIPLE = new AlphaFunction(new Vector2(0.21f, 2f), new Vector2(0.54f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_FOCUS_OUT = new AlphaFunction(new Vector2(0.26f, 0.6f), new Vector2(0, 1.15f));
        public static readonly AlphaFunction ALPHAFUNCTION_IN_OUT = new AlphaFunction(new Vector2(0.21f, 1.61f), new Vector2(0.55f, 1.17f));
        public static readonly AlphaFunction ALPHAFUNCTION_BREATH_IN = new AlphaFunction(new Vector2(0.5f, 0f), new Vector2(0.7f, 1f));
        public static readonly AlphaFunction ALPHAFUNCTION_OUT = new AlphaFunction(new Vector2(0.19f, 1.0f), new Vector2(0.22f, 1.0f));

        /// <summary>
        /// FLUX_BASIC drives the shrink phase and the opacity tracks of the tile animation below.
        /// </summary>
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_BASIC = new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0.15f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_OUT = new AlphaFunction(new Vector2(0.15f, 1f), new Vector2(0.35f, 1.0f));
        /// <summary>
        /// Used for the spring-back phase of the tile animation. Its 1.35 control point causes the
        /// overshoot.
        /// </summary>
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_APPEAR_02 = new AlphaFunction(new Vector2(0.32f, 1.35f), new Vector2(0.3f, 1.0f));

        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_ELASTIC = new AlphaFunction(new Vector2(0.21f, 1.5f), new Vector2(0.54f, 1f));

        /// <summary>
        /// These scale vectors are shared readonly instances passed to every tile animation. Z is
        /// kept at 1 so only X and Y scale.
        /// </summary>
        private static readonly Vector3 ScaleRate_02 = new Vector3(0.2f, 0.2f, 1);
        private static readonly Vector3 ScaleRate_03 = new Vector3(0.3f, 0.3f, 1);
        private static readonly Vector3 ScaleRate_1 = new Vector3(1f, 1f, 1);

        /// <summary>
        /// Plays the tile appear effect: both parts shrink and then spring back to full size over
        /// 500 ms. The image also fades out and back in. Returns without doing anything if the
        /// animation, image or text is null. A component that is not the expected type
        /// (ImageTileBasic for the image, TextBox for the text) is skipped, so the animation may
        /// play with only one of them or with nothing.
        /// </summary>
        public static void StartSettingTileAnimation(FluxAnimation animation, ComponentBase image, ComponentBase text, bool isDim = false)
        {
            if (animation == null || image == null || text == null)
                return;

            // Stop and clear before adding tracks, so that tracks from an earlier call are not
            // mixed into this run. Without this, calling the method twice would stack two sets of
            // Scale and Opacity tracks on the same component.
            animation.Stop();
            animation.Clear();

            var imageTileBasic = image as ImageTileBasic;
            if (imageTileBasic != null)
            {
                // First phase, 0 to 200 ms: scale the image down to 30% and fade it to 0.2
                // opacity. The Z scale stays at 1, so depth is unchanged.
                animation.AnimateTo(imageTileBasic, "Scale", ScaleRate_03, 0, 200, ALPHAFUNCTION_FLUX_BASIC);
                animation.AnimateTo(imageTileBasic, "Opacity", 0.2f, 0, 200, ALPHAFUNCTION_FLUX_BASIC);
                // Second phase starts at 200 ms, exactly where the first phase ends, so the two
                // Scale tracks never overlap. ALPHAFUNCTION_FLUX_APPEAR_02 has a control point
                // above 1 (1.35), so the scale overshoots past full size before it settles.
                animation.AnimateTo(imageTileBasic, "Scale", ScaleRate_1, 200, 500, ALPHAFUNCTION_FLUX_APPEAR_02);
                // The opacity track lasts 417 ms, shorter than the 500 ms scale track, so the fade
                // finishes before the bounce settles. A dimmed tile ends at 0.3, not DIM_OPACITY
                // (0.4).
                animation.AnimateTo(imageTileBasic, "Opacity", isDim ? 0.3f : 1f, 200, 417, ALPHAFUNCTION_FLUX_BASIC);
            }

            var textComp = text as TextBox;
            if (textComp != null)
            {
                // The text shrinks to 20%, further than the image's 30%, and its opacity is never
                // animated. The text therefore stays at whatever opacity it already had.
                animation.AnimateTo(textComp, "Scale", ScaleRate_02, 0, 200, ALPHAFUNCTION_FLUX_BASIC);
                animation.AnimateTo(textComp, "Scale", ScaleRate_1, 200, 500, ALPHAFUNCTION_FLUX_APPEAR_02);
            }

            // Play is called only after every track is added, so all tracks start from the same
            // time origin.
            animation.Play();
        }

        //[ Dynamic Item Position Infomation ]//
        /// <summary>
        /// Dynamic item size 32matrix
        /// </summary>
        public static UnitSize DYNAMIC_ITEM_UNIT_SIZE = new UnitSize(32, 32);

        /// <summary>
        /// This maximum is wider and taller than three 32-unit items (96), but it is not a whole
        /// multiple of DYNAMIC_ITEM_UNIT_SIZE.
        /// </summary>
        public static UnitSize DYNAMIC_AREA_MAX_UNIT_SIZE = new UnitSize(102, 104);

        /// <summary>
        /// Small card's height 21
        /// </summary>
        public static int DYNAMIC_LAYOUT1_1_HEIGHT = 21;

        /// <summary>
        /// Small card's inner padding-horizontal 4
        /// </summary>
        public static int DYNAMIC_LAYOUT1_1_H_PANDDING = 4;

        /// <summary>
        /// Small card's inner padding-top 8
        /// </summary>
        public static int DYNAMIC_LAYOUT1_1_TOP_PANDDING = 8;

        /// <summary>
        /// Small card's floor image 10X13
        /// </summary>
        public static UnitSize DYNAMIC_LAYOUT1_1_1_SIZE = new UnitSize(10, 13);

         /// <summary>
        /// Small card's ucd image 8X8
        /// </summary>
        public static UnitSize DYNAMIC_IMAGEBOX1_1_1_1 = new UnitSize(8, 8);

        /// <summary>
        /// Small card's information 13
        /// </summary>
        public static int DYNAMIC_LAYOUT1_1_2_HEIGHT = 13;

         /// <summary>
        /// Small card's information padding top 2
        /// </summary>
        public static int DYNAMIC_LAYOUT1_1__2TOP_PANDDING = 2;

        /// <summary>
        /// Small card's information padding top 4
        /// </summary>
        public static int DYNAMIC_LAYOUT1_1__2TOP_PANDDING_S = 4;

        /// <summary>
        /// Small card's Device Name 5
        /// </summary>
        public static int DYNAMIC_TEXTBOX1_1_2_1_HEIGHT = 5;

        /// <summary>
        /// Small card's Battery 4
        /// </summary>
        public static int DYNAMIC_TEXTBOX1_1_2_2_HEIGHT = 4;

        /// <summary>
        /// The scale pivot is X 0, Y 0 and Z 0.5. On X and Y this is the top-left corner, so
        /// scaling pulls content toward that corner.
        /// </summary>
        public static Position LF_SCALE_PP = new Position(0, 0, 0.5f);
        public static Vector3 LF_SCALE_NORMAL = new Vector3(1, 1, 1);
        /// <summary>
        /// These per-axis factors equal the portrait banner divided by the landscape banner
        /// (LF_BANNER_SIZE_PORTRAIT / LF_BANNER_SIZE): 123/228 ≈ 0.5395 and 34/62 ≈ 0.5484. If
        /// either banner size changes, these factors must be recomputed to match.
        /// </summary>
        public static Vector3 LF_SCALE_PORTRAIT = new Vector3(0.5394737f, 0.5483871f, 1);

        #region setting
        /// <summary>
        /// setting' padding top bottom position.
        /// </summary>
        public static int SETTING_LAYOUT_PADDING_TOP_BOTTOM = 1;

        /// <summary>
        /// Settings' Value 
        /// </summary>
        public static UnitSize SETTING_TEXTBOX_SIZE = new UnitSize(23, 4);

        /// <summary>
        /// Settings' Value pagenation
        /// </summary>
        public static UnitSize SETTING_PAGINATION_SIZE = new UnitSize(16, 2);

        /// <summary>
        /// Get UnitSize of Setting Card size 27X24
        /// </summary>
        /// <returns></returns>
        public static UnitSize SETTING_CARD_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(27, 24);
            }
            else
            {
                return new UnitSize(32, 26);
            }
        }

         /// <summary>
        /// Get UnitSize of Imagebox area in Setting Card size 10X10
        /// </summary>
        /// <returns></returns>
        public static UnitSize SETTING_IMAGE_ICON_SIZE(bool isPortrait)
        {
            if (isPortrait)
            {
                return new UnitSize(10, 10);
            }
            else
            {
                return new UnitSize(12, 12);
            }
        }       
        #endregion

        #region lifeStyle banner
        /// <summary>
        /// The LF's banner size
        /// </summary>
        public static UnitSize LF_BANNER_SIZE = new UnitSize(228, 62);

        /// <summary>
        /// The LF's banner size in portrait
        /// </summary>
        public static UnitSize LF_BANNER_SIZE_PORTRAIT = new UnitSize(123, 34);
        
        /// <summary>
        /// Banner left container size statistics.
        /// </summary>
        public static UnitSize LF_BANNER_LEFT_SIZE = new UnitSize(123, 62);
        
        /// <summary>
        /// Banner right container size statistics.
        /// </summary>
        public static UnitSize LF_BANNER_RIGHT_SIZE = new UnitSize(105, 62);

        /// <summary>
        /// Banner right area at the top size statistics.
        /// </summary>
        public static UnitSize LF_BANNER_RIGHT_TOP_SIZE = new UnitSize(105, 44);
        
        /// <summary>
        /// Banner right area at the bottom size statistics.
        /// </summary>
        public static UnitSize LF_BANNER_RIGHT_BOTTOM_SIZE = new UnitSize(105, 18);
        
        /// <summary>
        /// Banner lifestyle info button size statistics.
        /// </summary>
        public static UnitSize LF_BANNER_BUTTON_SIZE = new UnitSize(43, 9);
        
        /// <summary>
        /// Banner lifestyle info button's right padding statistics.
        /// </summary>
        public static int LF_BANNER_BUTTON_RIGHT_PANDING = 31;

        /// <summary>
        /// Banner lifestyle info button's bottom padding statistics.
        /// </summary>
        public static int LF_BANNER_BUTTON_BOTTOM_PANDING = 9;

        /// <summary>
        /// Banner content vertical padding statistics.
        /// </summary>
        public static int LF_BANNER_VERTICAL_PANDING = 10;
        
        /// <summary>
        /// Banner top padding for content position 1.
        /// </summary>
        public static int LF_BANNER_TOP_PANDING_1 = 8;

        /// <summary>
        /// Banner top padding for content position 2,3.
        /// </summary>
        public static int LF_BANNER_TOP_PANDING_2_3 = 9;
        
        /// <summary>
        /// Banner bottom shadow hight statistics.
        /// </summary>
        public static int LF_BANNER_BOTTOM_SHADOW_HEIGHT = 14;

        /// <summary>
        /// Banner right shadow width statistics.
        /// </summary>
        public static int LF_BANNER_RIGHT_SHADOW_WIDTH = 54;

        /// <summary>
        /// Banner title's statistics on hetero content position 1.
        /// </summary>
         public static UnitSize LF_BANNER_TITILE_AREA_SIZE_TYPE_ONE = new UnitSize(95, 22);

        /// <summary>
        /// Banner sub title's statistics on hetero content position 1.
        /// </summary>
        public static UnitSize LF_BANNER_SUBTITILE_AREA_SIZE_TYPE_ONE =  new UnitSize(95, 17);

         /// <summary>
        /// Banner title's statistics on hetero content position 2.
        /// </summary>
         public static UnitSize LF_BANNER_TITILE_AREA_SIZE_TYPE_TWO = new UnitSize(95, 22);

        /// <summary>
        /// Banner sub title's statistics on hetero content position 2.
        /// </summary>
         public static UnitSize LF_BANNER_SUBTITILE_AREA_SIZE_TYPE_TWO = new UnitSize(95, 17);

         /// <summary>
        /// Banner title's statistics on hetero content position 3.
        /// </summary>
         public static UnitSize LF_BANNER_TITILE_AREA_SIZE_TYPE_THREE = new UnitSize(95, 13);
         
        /// <summary>
        /// Banner sub title's statistics on hetero content position 3.
        /// </summary>
        public static UnitSize LF_BANNER_SUBTITILE_AREA_SIZE_TYPE_THREE = new UnitSize(95, 10);

        /// <summary>
        /// Banner description's statistics on hetero content position 3.
        /// </summary>
        public static UnitSize LF_BANNER_DESITILE_AREA_SIZE_TYPE_THREE = new UnitSize(95, 13);
         
        /// <summary>
        /// Banner title's statistics on hetero content position 4.
        /// </summary>
         public static UnitSize LF_BANNER_TITILE_AREA_SIZE_TYPE_FOUR = new UnitSize(103, 23);

        /// <summary>
        /// Banner sub title's statistics on hetero content position 4.
        /// </summary>
        public static UnitSize LF_BANNER_SUBTITILE_AREA_SIZE_TYPE_FOUR = new UnitSize(103, 7);

         /// <summary>
        /// Banner description's statistics on hetero content position 4.
        /// </summary>
         public static UnitSize LF_BANNER_DESITILE_AREA_SIZE_TYPE_FOUR = new UnitSize(103, 15);

        #endregion
    }
}
