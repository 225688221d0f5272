using Tizen.Applications;
using Tizen.NUI;
using MimeVex.Utility;

namespace MimeVex.Scene3DMap
{
    /// <summary>
    /// Global switches for the 3D map; AppDirectory must be set before CreateMapView, which reads
    /// its paths.
    /// </summary>
    internal class Scene3DOption
    {
        public static DirectoryInfo AppDirectory;
        /// <summary> Logging tag for 3dmap </summary>
        public static string LogTag = "3DMAP";

        /// <summary> Debug mode for 3dmap, if on, writes log </summary>
        public static bool IsDebugMode = false;

        /// <summary> This flag makes on-screenposition of 3DIcon. No adjustment for position to make circle. </summary>
        public static bool UseScreenPosition = false;

        /// <summary> Fix map in certain zoomLevels (just for test) </summary>
        public static bool EnableZoomLevelTest = false;

        /// <summary> Enable or disable framebuffer to Scene3D SceneView </summary>
        public static bool EnableFramebuffer = true;

        /// <summary> Reset ZoomLevel settings when CameraOption is chanced </summary>
        public static bool ResetZoomLevelWhenCameraChanged = false;

        /// <summary> Force  camera min distance, if true, then distance will limited by floor bounding box </summary>
        public static bool ForceMinimumDistance = true;
    }

    /// <summary>
    /// Serialised as JSON for the map converter, so property names and the negative tile-size
    /// sentinels form the contract with it.
    /// </summary>
    internal class MapConvertOption
    {
        /// <summary> The texture tile size is determined to fill the geometry </summary>
        public const float TextureTileSizeFitGeometry = 0.0f;
        /// <summary> Texture tile size is determined to preserve the aspect ratio of the texture </summary>
        public const float TextureTileSizePreserveRatio = -1.0f;
        /// <summary> Texture tile size is determined to fill the 1D geometry. </summary>
        public const float TextureTileSizeFitGeometry1D = -2.0f;
        /// <summary> Map Scale Factor </summary>
        public const float MapScaleFactor = 1.0f;
        /// <summary>
        /// Walls use the 1D fit sentinel (-2) while floors use the fit-geometry sentinel (0); the
        /// materials are fully rough and non-metallic.
        /// </summary>
        public MapConvertOption()
        {
            Scale = MapScaleFactor;
            WallTextureTileSize = TextureTileSizeFitGeometry1D;
            WallMaterialRoughness = 1.0f;
            WallMaterialMetallic = 0.0f;
            FloorTextureTileSize = TextureTileSizeFitGeometry;
            FloorMaterialRoughness = 1.0f;
            FloorMaterialMetallic = 0.0f;
        }
        public float Scale { get; set; }
        public float WallTextureTileSize { get; set; }
        public float WallMaterialRoughness { get; set; }
        public float WallMaterialMetallic { get; set; }
        public float FloorTextureTileSize { get; set; }
        public float FloorMaterialRoughness { get; set; }
        public float FloorMaterialMetallic { get; set; }
    }

    /// <summary>
    /// Serialised as JSON and handed to the converter for each room overlay.
    /// </summary>
    internal class RoomOverlayFloorOption
    {
        public RoomOverlayFloorOption()
        {
            Color = new Color();
            // Default border width for the gradation, in the converter's units.
            GradationBoarderThickness = 30.0f;
            Pattern = null;
        }
        public Color Color { get; set; }
        public float GradationBoarderThickness { get; set; }
        public string Pattern { get; set; }
    }

    internal class CameraViewOption
    {
        /// <summary>
        /// 1.778 is roughly 16:9. Padding ratios are fractions of the screen, so right padding 0.1
        /// reserves twice the left margin.
        /// </summary>
        public CameraViewOption()
        {
            AspectRatio = 1.778f;
            FieldOfView = 15.0f;
            PaddingLeft = 0.05f;
            PaddingRight = 0.1f;
            PaddingTop = 0.05f;
            PaddingBottom = 0.05f;
            Theta = 0.0f;
            Phi = 0.0f;
            // Should match max 3D icon's height
            Max3DIconHeight = GUIProperty.CellSize / 1.0f;
            //Should match floormap's z position
            FloormapZValue = PositionZProperty.Floormap;
            // Near and far multipliers are set only here, since their setters are private.
            FarPlaneCoeff = 1.2f;
            NearPlaneCoeff = 0.7f;
        }
        /// <summary> Aspect ratio of 3d map view, this is not sceneView. This controls camera. </summary>
        public float AspectRatio { get; set; }

        /// <summary> FieldOfView controls Y-axis FOV, note that all camera calculations are asssumed that camera is in perspective camera. </summary>
        public float FieldOfView { get; set; }

        /// <summary> Padding ratio for left of the screen </summary>
        public float PaddingLeft { get; set; }

        /// <summary> Padding ratio for right of the screen </summary>
        public float PaddingRight { get; set; }

        /// <summary> Padding ratio for top of the screen </summary>
        public float PaddingTop { get; set; }

        /// <summary> Padding ratio for bottom of the screen </summary>
        public float PaddingBottom { get; set; }

        /// <summary> Initial Camera Alpha, 0 to 2Pi </summary>
        public float Theta { get; set; }

        /// <summary> Initial Camera Phi, 0 to Pi </summary>
        public float Phi { get; set; }

        /// <summary> Max height of 3d icon, to use offset calculation </summary>
        public float Max3DIconHeight { get; set; }

        /// <summary> Floormap z value </summary>
        public float FloormapZValue { get; set; }

        /// <summary> Far plane coefficient for this camera, it's important to make this and NearPlaneCoeff union </summary>
        public float FarPlaneCoeff { get; private set; }

        /// <summary> Near plane coefficient for this camera, it's important to make this and FarPlaneCoeff union </summary>
        public float NearPlaneCoeff { get; private set; }
    }

    /// <summary>
    /// Plain data holder for a camera setup; the angle is in radians around the axis given by the
    /// three axis components.
    /// </summary>
    internal class CameraViewProperty
    {
        public string Name { get; set; }
        public float PositionX { get; set; }
        public float PositionY { get; set; }
        public float PositionZ { get; set; }
        public float OrientationAngleRadian { get; set; }
        public float OrientationAxisX { get; set; }
        public float OrientationAxisY { get; set; }
        public float OrientationAxisZ { get; set; }
        public float NearDistance { get; set; }
        public float FarDistance { get; set; }
        public float FieldOfView { get; set; }
        public float RenderAreaWidthRatio { get; set; }
        public float RenderAreaHeightRatio { get; set; }
    }

    /// <summary>
    /// Filled from the converter's scene-info JSON; the bounding box sets both the map view size
    /// and its pivot.
    /// </summary>
    internal class MapModelProperty
    {
        public string MapModelFilePath { get; set; }
        public Position BoundingBoxMin { get; set; }
        public Position BoundingBoxMax { get; set; }
    }

    /// <summary>
    /// Shared Z layers: larger values are drawn nearer the viewer, so the floor map (-5) sits under
    /// room names (-3), the focus effect (-1) and devices (0).
    /// </summary>
    internal class PositionZProperty
    {
        /// <summary> Z-value of 3D Toggle device </summary>
        public static float Device = 0.0f;
        /// <summary> Z-value of focused effect. It should be displayed above Toggle device only </summary>
        public static float FocusedEffect = -1.0f;
        public static float RoomName = -3.0f;
        /// <summary> Z-value of floor map </summary>
        public static float Floormap = -5.0f;
    }
    internal class GUIProperty
    {
        /// <summary>
        /// The unit size; icon sizes below are divided by it, so 22 / 48 gives an icon scale of
        /// about 0.458 cell.
        /// </summary>
        public static float CellSize = 48.0f;  // It's width of UI, but 'line' is height size.
        // Icon size must be fixed with design change
        public static float IconBgSize = 26.0f;  // Static property of Base Background radius
        public static float IconSize = 22.0f;  // Static property of Default Input Radius
        public static float IconSizeForDefaultPlate = 15.7225f;  // Static property of Icon to fit plate
        public static float IconSizeForCustomTag = 13.9775f;  // Static property of Icon to fit plate
        public static readonly string defaultIcon = GlobalImageResourceManager.GetDefaultIconPath();
        public static readonly string moreIcon = GlobalImageResourceManager.GetImageResourcePath("st_mapview_icon_more.svg");
        public static readonly string irIconBadge = GlobalImageResourceManager.GetImageResourcePath("st_device_badge_ir_light.svg");
        public static readonly string energySavingIconBadge = GlobalImageResourceManager.GetImageResourcePath("st_tooltip_badge_energy.svg");
        public static int FocusedItemDesiredSize = 130;
        /// <summary> Standard desired height of text label </summary>
        public static float TextLabelHeight = 10.0f;
        public static readonly string focusedEffect2D = GlobalImageResourceManager.GetImageResourcePath("focus_effect_2d.json");
        public static readonly string focusedEffect3D = GlobalImageResourceManager.GetImageResourcePath("focus_effect_3d.json");
        public static float FontScaleFactor = 4.0f;

        /// <summary>
        /// Lifts the 2D icon by half a text label in cell units: -(10 * 0.5 / 48) is about -0.104.
        /// </summary>
        private static float Icon2DPositionYOfShow2D = -(TextLabelHeight * 0.5f / CellSize);
        private static float IconScaleFactorOfHidden = 0.3f;
        /// <summary>
        /// Z scale is 0, which flattens the 3D icon while it is shrunk.
        /// </summary>
        private static Vector3 Icon3DScaleOfShow2D = new Vector3(IconScaleFactorOfHidden, IconScaleFactorOfHidden, 0.0f);
        private static float Background3DPositionZ = 0.18f;
        private static float Background3DPositionY = 0.05f;
        /// <summary>
        /// Per-mode states, in the order Hidden3D, Hidden2D, Show3D, Show2D; callers index these
        /// arrays by mode, so the order must stay the same in every array.
        /// </summary>
        public static IconProperty[] Icon2D = new IconProperty[]
        {
            // IconMode.Hidden3D
            new IconProperty(IconMode.Hidden3D)
            {
                // The -90 degree turn about X lays the icon flat on the plate; the Hidden state
                // reuses the Show state's pose at 0.3 of its scale so only size and opacity
                // animate.
                position = new Position(0, Background3DPositionY, Background3DPositionZ),
                orientation = new Rotation(new Radian(new Degree(-90.0f)), Vector3.XAxis),
                scale = new Vector3(IconSizeForDefaultPlate / CellSize * IconScaleFactorOfHidden),
                opacity = 0.0f
            },
            // IconMode.Hidden2D
            new IconProperty(IconMode.Hidden2D)
            {
                position =  new Position(0, Icon2DPositionYOfShow2D, 0),
                orientation = new Rotation(new Radian(new Degree(0.0f)), Vector3.XAxis),
                scale = new Vector3(IconSize / CellSize * IconScaleFactorOfHidden),
                opacity = 0.0f
            },
            // IconMode.Show3D
            new IconProperty(IconMode.Show3D)
            {
                position = new Position(0, Background3DPositionY, Background3DPositionZ),
                orientation = new Rotation(new Radian(new Degree(-90.0f)), Vector3.XAxis),
                scale = new Vector3(IconSizeForDefaultPlate / CellSize),
                opacity = 1.0f
            },
            // IconMode.Show2D
            new IconProperty(IconMode.Show2D)
            {
                position = new Position(0, Icon2DPositionYOfShow2D, 0),
                orientation = new Rotation(new Radian(new Degree(0.0f)), Vector3.XAxis),
                scale = new Vector3(IconSize / CellSize),
                opacity = 1.0f
            }
        };
        /// <summary>
        /// Same layout as Icon2D but sized for a custom-tag plate: 13.9775 / 48 gives about 0.291
        /// scale when shown.
        /// </summary>
        public static IconProperty[] Icon2DForCustomTag = new IconProperty[]
        {
            // IconMode.Hidden3D
            new IconProperty(IconMode.Hidden3D)
            {
                position = new Position(0, Background3DPositionY, Background3DPositionZ),
                orientation = new Rotation(new Radian(new Degree(-90.0f)), Vector3.XAxis),
                scale = new Vector3(IconSizeForCustomTag / CellSize * IconScaleFactorOfHidden),
                opacity = 0.0f
            },
            // IconMode.Hidden2D
            new IconProperty(IconMode.Hidden2D)
            {
                position =  new Position(0, Icon2DPositionYOfShow2D, 0),
                orientation = new Rotation(new Radian(new Degree(0.0f)), Vector3.XAxis),
                scale = new Vector3(IconSize / CellSize * IconScaleFactorOfHidden),
                opacity = 0.0f
            },
            // IconMode.Show3D
            new IconProperty(IconMode.Show3D)
            {
                position = new Position(0, Background3DPositionY, Background3DPositionZ),
                orientation = new Rotation(new Radian(new Degree(-90.0f)), Vector3.XAxis),
                scale = new Vector3(IconSizeForCustomTag / CellSize),
                opacity = 1.0f
            },
            // IconMode.Show2D
            new IconProperty(IconMode.Show2D)
            {
                position = new Position(0, Icon2DPositionYOfShow2D, 0),
                orientation = new Rotation(new Radian(new Degree(0.0f)), Vector3.XAxis),
                scale = new Vector3(IconSize / CellSize),
                opacity = 1.0f
            }
        };
        /// <summary>
        /// Entries created without an initialiser leave every field null, which callers can treat
        /// as leaving that property unchanged.
        /// </summary>
        public static IconProperty[] Icon3D = new IconProperty[]
        {
            // IconMode.Hidden3D
            new IconProperty(IconMode.Hidden3D)
            {
                // Slightly behind the plane (-0.1) and shrunk to 0.3, matching where the 2D icon
                // sits when hidden.
                position = new Position(0, Icon2DPositionYOfShow2D, -0.1f),
                scale = Icon3DScaleOfShow2D,
                opacity = MotionProperty.EnableModelOpacityAnimation ? 0.0f : 1.0f
            },
            // IconMode.Hidden2D
            new IconProperty(IconMode.Hidden2D),
            // IconMode.Show3D
            new IconProperty(IconMode.Show3D)
            {
                position = Position.Zero,
                scale = Vector3.One,
                opacity = 1.0f
            },
            // IconMode.Show2D
            new IconProperty(IconMode.Show2D)
        };

        /// <summary>
        /// Only opacity varies for the 2D background; Show3D leaves everything unset.
        /// </summary>
        public static IconProperty[] Background2D = new IconProperty[]
        {
            // IconMode.Hidden3D
            new IconProperty(IconMode.Hidden3D)
            {
                opacity = 0.0f
            },
            // IconMode.Hidden2D
            new IconProperty(IconMode.Hidden2D)
            {
                opacity = 0.0f
            },
            // IconMode.Show3D
            new IconProperty(IconMode.Show3D),
            // IconMode.Show2D
            new IconProperty(IconMode.Show2D)
            {
                opacity = 1.0f
            }
        };
        /// <summary>
        /// The hidden position adds the 3D background offset to the 2D icon offset, so it shrinks
        /// toward the same spot as the icon.
        /// </summary>
        public static IconProperty[] Background3D = new IconProperty[]
        {
            // IconMode.Hidden3D
            new IconProperty(IconMode.Hidden3D)
            {
                position = new Position(0.0f, Background3DPositionY + Icon2DPositionYOfShow2D, -0.1f),
                scale = Icon3DScaleOfShow2D,
                opacity = MotionProperty.EnableModelOpacityAnimation ? 0.0f : 1.0f // To keep size animation only. Opacity animation is optional
            },
            // IconMode.Hidden2D
            new IconProperty(IconMode.Hidden2D)
            {
                opacity = MotionProperty.EnableModelOpacityAnimation ? 0.0f : 1.0f, // To keep size animation only. Opacity animation is optional
                scale = Vector3.Zero
            },
            // IconMode.Show3D
            new IconProperty(IconMode.Show3D)
            {
                position = new Position(0, Background3DPositionY-0.01f, Background3DPositionZ), // Make progress bar under all devices
                scale = Vector3.One,
                opacity = 1.0f
            },
            // IconMode.Show2D
            new IconProperty(IconMode.Show2D)
        };
    }

    /// <summary>
    /// Any member left null is not applied; opacity is nullable for the same reason.
    /// </summary>
    internal class IconProperty
    {
        public Position position { get; set; }

        public Rotation orientation { get; set; }

        public Vector3 scale { get; set; }

        public float? opacity { get; set; }

        /// <summary>
        /// The mode argument is not stored; it only labels the array slot.
        /// </summary>
        public IconProperty(IconMode mode)
        {
        }
    }

    /// <summary>
    /// All durations are in milliseconds; the alpha functions are cubic Bezier control points for
    /// easing.
    /// </summary>
    internal class MotionProperty
    {
        /// <summary> Use transparency motion for 'Hidden3D' model in 'Show3D' <--> 'Hidden3D' transition </summary>
        public static bool EnableModelOpacityAnimation = false;
        /// <summary> Duraition of Map appear/dissapear </summary>
        public static int AppearMapDuration = 1000;   // Duration of iris appearing
        /// <summary> KeyFrame for AppearMapDuration </summary>
        public static AlphaFunction AppearMapFunction = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.15f, 1.0f)); // optimized for 1100ms duration

        /// <summary> Duration of map transition </summary>
        public static int MapTransitionDuration = 1000;
        /// <summary> KeyFrame for MapTransitionDuration </summary>
        public static AlphaFunction MapTransitionFunction = new AlphaFunction(new Vector2(0.33f, 0.0f), new Vector2(0.34f, 1.0f));  // optimized for 1000ms duration

        /// <summary> Duraition of 'Show3D' <--> 'Show2D' </summary>
        public static int IconShowDuration = 1000;  // Duration of morphing 'Show3D' <--> 'Show2D'
        /// <summary>Duration of morphing 'Show2D', 2D icon only size animation </summary>
        public static int Icon2DShowDuration = 450;
        /// <summary> Duraition of 'Show3D' <--> 'Hidden3D' </summary>
        public static int IconHideDuration = 700;  // Duration of morphing 'Show3D' <--> 'Hidden3D'
        /// <summary> KeyFrame for IconShowDuration, IconHideDuration </summary>
        public static AlphaFunction IconShowHideFunction = new AlphaFunction(new Vector2(0.5f, 0.0f), new Vector2(0.7f, 1.0f));  // optimized for 800ms duration

        /// <summary> Duration of camera move animation </summary>
        public static int CameraMoveAnimationDuration = 100;
    }
}
