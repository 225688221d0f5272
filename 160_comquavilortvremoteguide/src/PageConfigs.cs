/*
 * Builds page descriptions from JSON by driving a Newtonsoft JsonTextReader by hand instead of
 * using the serializer. PageConfig.Deserialize walks the top-level object one property name at a
 * time. It passes the same reader to the nested parsers for button, KPI, animation, frame, neck
 * and tooltip data, and through ReadList to the element parsers for SID, condition and key
 * entries. All parsers therefore share one cursor, and each must stop on the last token of the
 * value it consumed. Keys are matched by exact, case-sensitive string comparison, unknown keys are
 * skipped, and a repeated key overwrites the earlier value.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;

namespace com.quavilor.tv.remoteguide
{
    /// <summary>
    /// Deserialize fills this object one key at a time, so a property whose key is absent keeps its
    /// initializer value: IsSubPage stays true, the reference-typed members stay null, and the
    /// numbers and flags stay 0 or false.
    /// </summary>
    public class PageConfig
    {
        //common(page) fields
        public string PageId { get; set; }
        /// <summary>
        /// Filled from the "pageNameSID" array, with each element parsed by SIDDef.Deserialize; it
        /// stays null when the key is missing.
        /// </summary>
        public List<SIDDef> PageNameSID { get; set; }
        public string PageType { get; set; }  //enum{APP, WEB, LIVE_TV, PAP, AUDIO, UVO, PREMIUM_SERVICE, VMH, HELP, SMART_HUB}
        public int ContainerType { get; set; } //none(default), crop, letterbox, fullscreen, pip **is only used at ReturnListener
        public bool IsSubPage { get; set; } = true;   //default is true, app page is false
        /// <summary>
        /// Read from the key "KPIConfig" in upper case, unlike the camelCase keys of the other
        /// properties.
        /// </summary>
        public KPIDef KPIConfig { get; set; }    //KPI Event Info.

        //button fields
        public ButtonConfig ButtonConfig { get; set; }  //Button info.

        //preload fields
        public List<ConditionDef> ValidCondition { get; set; }

        //postload fields
        public bool IsBlockingExitEvent { get; set; }  //blocking Exit Key or not.
        public Animation Effect { get; set; }    //page animation info.
        public List<KeyArrayDef> KeyArray { get; set; } //sign up page key.json. It defines long press, condition and PostAction
        /// <summary>
        /// InitialFrame.Deserialize parses this, and it nests two Animation objects (intro and
        /// loop).
        /// </summary>
        public InitialFrame InitialFrame { get; set; } //Initial frame(preview) info.
        public EndFrame EndFrame { get; set; }  //End frame info. Use at WebView GuideGen5 system launcher
        public NeckInfoDef NeckInfo { get; set; }   //Neck Info. Use only Promotion Manager
        public ToolTip ToolTip { get; set; }    //Tooltip Info. Use only Promotion Manager

        /// <summary>
        /// The reader must sit just before the page object, for example on the property name that
        /// owns it, because the first Read must produce StartObject. If that Read finds no more
        /// input, nothing is thrown and an all-default PageConfig is returned. On return the reader
        /// rests on the token that ended the loop, normally the object's closing brace, so an
        /// enclosing parser can continue with its next key.
        /// </summary>
        public static PageConfig Deserialize(JsonTextReader reader)
        {
            PageConfig config = new PageConfig();

            // A JSON null, a string or a number in place of the object fails this test and throws.
            if (reader.Read() && reader.TokenType != JsonToken.StartObject)
                throw new Exception("PageConfig json must be an object");

            // Each pass handles one key. Scalar cases leave the reader on the value, and nested
            // parsers leave it on their closing brace. This Read therefore moves straight to the
            // next key or to this object's closing brace, and that brace ends the loop.
            while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
            {
                // Matching is exact, so "pageid" or "kpiConfig" falls through to default and is
                // skipped. When a key appears twice, the later case assignment replaces the
                // earlier one.
                switch (reader.Value.ToString())
                {
                    case "pageId":
                        config.PageId = reader.ReadAsString();
                        break;
                    case "pageNameSID":
                        // SIDDef.Deserialize reads no opening brace of its own, so it depends on
                        // the reader already being on each element's opening brace when this
                        // callback runs.
                        config.PageNameSID = reader.ReadList(() =>
                        {
                            return SIDDef.Deserialize(reader);
                        });
                        break;
                    case "pageType":
                        config.PageType = reader.ReadAsString();
                        break;
                    case "containerType":
                        // ReadAsInt32 returns null for a JSON null, and .Value then throws
                        // InvalidOperationException, which ends the whole page parse. The boolean
                        // keys below behave the same way through ReadAsBoolean().Value.
                        config.ContainerType = reader.ReadAsInt32().Value;
                        break;
                    case "KPIConfig":
                        // The reader is handed over while still on the property name, because
                        // KPIDef.Deserialize does its own Read to reach the opening brace. The
                        // same holds for the button, effect, frame, neck and tooltip parsers.
                        config.KPIConfig = KPIDef.Deserialize(reader);
                        break;
                    case "buttonConfig":
                        config.ButtonConfig = com.quavilor.tv.remoteguide.ButtonConfig.Deserialize(reader);
                        break;
                    case "validCondition":
                        // Each condition element is parsed by ConditionDef.Deserialize, which also
                        // expects the reader to be on the element's opening brace already.
                        config.ValidCondition = reader.ReadList(() =>
                        {
                            return ConditionDef.Deserialize(reader);
                        });
                        break;
                    case "isSubPage":
                        config.IsSubPage = reader.ReadAsBoolean().Value;
                        break;
                    case "isBlockingExitEvent":
                        config.IsBlockingExitEvent = reader.ReadAsBoolean().Value;
                        break;
                    case "effect":
                        // A null "effect" value throws inside Animation.Deserialize, because its
                        // first Read lands on a Null token rather than StartObject. The key must
                        // be absent for Effect to stay null.
                        config.Effect = Animation.Deserialize(reader);
                        break;
                    case "keyArray":
                        // Key entries go through KeyArrayDef.Deserialize. An entry without
                        // "longPressTime" keeps the 700 default.
                        config.KeyArray = reader.ReadList(() =>
                        {
                            return KeyArrayDef.Deserialize(reader);
                        });
                        break;
                    case "initialFrame":
                        config.InitialFrame = com.quavilor.tv.remoteguide.InitialFrame.Deserialize(reader);
                        break;
                    case "endFrame":
                        config.EndFrame = com.quavilor.tv.remoteguide.EndFrame.Deserialize(reader);
                        break;
                    case "neckInfo":
                        config.NeckInfo = NeckInfoDef.Deserialize(reader);
                        break;
                    case "toolTip":
                        config.ToolTip = com.quavilor.tv.remoteguide.ToolTip.Deserialize(reader);
                        break;
                    // An unknown key is skipped by reading its value token. If the value is an
                    // object or array, Skip moves the reader to its closing token.
                    default:
                        Logger.Info("Unknown prop " + reader.Value);
                        // This Read moves from the key to its value. When the value is a scalar,
                        // Skip leaves the reader where it is, and the loop's next Read reaches the
                        // following key.
                        reader.Read();
                        reader.Skip();
                        break;
                }
            }

            return config;
        }

        /// <summary>
        /// PageNameSID, ValidCondition, ButtonConfig, NeckInfo and KeyArray may be null and
        /// print as empty.
        /// </summary>
        public override string ToString()
        {
            // PageNameSID elements are joined with commas but ValidCondition elements with
            // semicolons, each element through its own ToString. ButtonConfig contributes only its
            // IsEnabled flag, empty when ButtonConfig is null. A null KeyArray prints a single
            // space, while the other missing lists print nothing.
            return string.Format("[PageId] {0}, {1}, {2}, {3}, [Valid Condition] {4}, [isSubPage] {5}, [blockingExitKey] {6}, [neckInfo] {7}, [keyArray] {8}"
                                ,PageId, PageNameSID == null ? "" : string.Join(",", PageNameSID), PageType, ButtonConfig?.IsEnabled, ValidCondition == null ? "" : string.Join(";", ValidCondition),IsSubPage, IsBlockingExitEvent, NeckInfo?.ToString(), KeyArray == null ? " " : string.Join(",", KeyArray));                            
        }

    }

    /// <summary>
    /// Holds the two strings read from "category" and "eventName". Both stay null when their keys
    /// are absent.
    /// </summary>
    public class KPIDef
    {
        public string Category { get; set; }    //KPI screen type
        public string EventName { get; set; }   //KPI event name

        /// <summary>
        /// Reads its own StartObject, as PageConfig.Deserialize does, so the caller leaves the
        /// reader on the owning property name. It returns on the closing brace.
        /// </summary>
        public static KPIDef Deserialize(JsonTextReader reader)
        {
            KPIDef kpi = new KPIDef();

            if (reader.Read() && reader.TokenType != JsonToken.StartObject)
                throw new Exception("KPIDef json must be an object");

            while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
            {
                switch (reader.Value.ToString())
                {
                    case "category":
                        kpi.Category = reader.ReadAsString();
                        break;
                    case "eventName":
                        kpi.EventName = reader.ReadAsString();
                        break;
                    default:
                        Logger.Info("Unknown prop " + reader.Value);
                        reader.Read();
                        reader.Skip();
                        break;
                }
            }

            return kpi;
        }
    }

    /// <summary>
    /// An object parsed from JSON without "isDefaultFocus" keeps the initializer's true, while
    /// IsEnabled and ActionType stay false and 0.
    /// </summary>
    public class ButtonConfig
    {
        public bool IsEnabled { get; set; }  //default is false
        public bool IsDefaultFocus { get; set; } = true;  //default is true
             
        public int ActionType { get; set; } //enum{RETURN=0, OPEN_NEW, REPLACE, OPEN_AND_NONBLOCKING_EXIT}
        public List<SIDDef> TextSID { get; set; }   //It might have [] button. So need to load {text : [ {en:"Don't Show" }, {en:"Close" } ]}. there is one element at default

        public static ButtonConfig Deserialize(JsonTextReader reader)
        {
            ButtonConfig btnConfig = new ButtonConfig();

            if (reader.Read() && reader.TokenType != JsonToken.StartObject)
                throw new Exception("ButtonConfig json must be an object");

            while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
            {
                switch (reader.Value.ToString())
                {
                    case "isEnabled":
                        btnConfig.IsEnabled = reader.ReadAsBoolean().Value;
                        break;
                    case "isDefaultFocus":
                        btnConfig.IsDefaultFocus = reader.ReadAsBoolean().Value;
                        break;
                    case "actionType":
                        // The integer is stored as given. A number outside the listed enum values
                        // is kept unchanged.
                        btnConfig.ActionType = reader.ReadAsInt32().Value;
                        break;
                    case "textSID":
                         // Each text entry is parsed by SIDDef.Deserialize, which expects the
                         // reader to be on the element's opening brace.
                         btnConfig.TextSID = reader.ReadList(() =>
                            {
                                return SIDDef.Deserialize(reader);
                            });
                        
                        break;
                    default:
                        Logger.Info("Unknown prop " + reader.Value);
                        reader.Read();
                        reader.Skip();
                        break;
                }
            }

            return btnConfig;
        }
    }

    /// <summary>
    /// Describes one key entry of a page. Missing keys leave IsLongPress false, LongPressTime 700,
    /// and the strings and nested objects null.
    /// </summary>
    public class KeyArrayDef
    {
        public bool IsLongPress { get; set; } = false;    
        public UInt32 LongPressTime { get; set; } = 700;      
        public string Key { get; set; }            
        public string Condition { get; set; }            
        public string Value { get; set; }

        public Animation ScreenAni { get; set; }   
        public PostAction Action { get; set; }      

        /// <summary>
        /// Unlike PageConfig.Deserialize, this reads no StartObject first, so the first Read must
        /// already produce a property name. The caller must therefore leave the reader on the
        /// element's opening brace. A reader positioned before the brace makes the first Read
        /// return StartObject, the loop ends at once, and an all-default entry comes back.
        /// </summary>
        public static KeyArrayDef Deserialize(JsonTextReader reader)
        {
            KeyArrayDef config = new KeyArrayDef();

            while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
            {
                switch (reader.Value.ToString())
                {
                    case "isLongPress":
                        config.IsLongPress = reader.ReadAsBoolean().Value;
                        break;
                    case "longPressTime":
                        // The value is read as a signed Int32 and then cast. In an unchecked
                        // context, -1 becomes 4294967295.
                        config.LongPressTime = (uint)reader.ReadAsInt32().Value;
                        break;
                    case "key":
                        config.Key = reader.ReadAsString();
                        break;
                    case "condition":
                        config.Condition = reader.ReadAsString();
                        break;
                    case "value":
                        config.Value = reader.ReadAsString();
                        break;
                    case "screenAni":
                        // Animation.Deserialize reads the opening brace itself, so "screenAni"
                        // must hold an object; a null value throws.
                        config.ScreenAni = Animation.Deserialize(reader);
                        break;
                    case "postAction":
                        config.Action = PostAction.Deserialize(reader);
                        break;
                    default:
                        Logger.Info("Unknown prop " + reader.Value);
                        reader.Read();
                        reader.Skip();
                        break;
                }
            }

            return config;
        }

        public override string ToString()
        {
            // A null ScreenAni or Action prints as empty, because ?. yields null and string.Format
            // writes null as an empty string.
            return string.Format("[long press] {0}, [key] {1}, [condition] {2}, [value] {3}, [animation] {4}, [postAction] {5}"
                ,IsLongPress, Key, Condition, Value, ScreenAni?.ToString(), Action?.ToString());
        }
   }

    /// <summary>
    /// Holds two timestamps kept as raw strings. Nothing here parses them or checks their order.
    /// </summary>
    public class Animation
    {
        public string StartTimestamp { get; set; }
        public string EndTimestamp { get; set; }

        /// <summary>
        /// Used for the page effect, for key screen animations and for the intro and loop of
        /// InitialFrame. Each call consumes exactly one object, from its opening brace to its
        /// closing brace.
        /// </summary>
        public static Animation Deserialize(JsonTextReader reader)
        {
            Animation anim = new Animation();

            if (reader.Read() && reader.TokenType != JsonToken.StartObject)
                throw new Exception("Animation json must be an object");

            while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
            {
                switch (reader.Value.ToString())
                {
                    case "startTimestamp":
                        anim.StartTimestamp = reader.ReadAsString();
                        break;
                    case "endTimestamp":
                        anim.EndTimestamp = reader.ReadAsString();
                        break;
                    default:
                        Logger.Info("Unknown prop " + reader.Value);
                        reader.Read();
                        reader.Skip();
                        break;
                }
            }

            return anim;
        }

        public override string ToString()
        {
            // Missing parts print as empty because string concatenation treats null as "". With
            // both null the result is " ~ ", and with "0" and "1200" it is "0 ~ 1200".
            return StartTimestamp + " ~ " + EndTimestamp;
        }

    }

    /// <summary>
    /// Both fields stay false and 0 when their keys are absent.
    /// </summary>
    public class EndFrame
    {
        public bool IsEnabled { get; set; }     //Default 0. if null, it is 0
        public int TimeStamp { get; set; }      //ms

        public static EndFrame Deserialize(JsonTextReader reader)
        {
            EndFrame endframe = new EndFrame();

            if (reader.Read() && reader.TokenType != JsonToken.StartObject)
                throw new Exception("EndFrame json must be an object");

            while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
            {
                switch (reader.Value.ToString())
                {
                    case "isEnabled":
                        // Only an absent key leaves this false. A JSON null here makes .Value
                        // throw InvalidOperationException.
                        endframe.IsEnabled = reader.ReadAsBoolean().Value;
                        break;
                    // The JSON key is all lower case, so "timeStamp" would be skipped as unknown
                    // and leave TimeStamp at 0.
                    case "timestamp":
                        endframe.TimeStamp = reader.ReadAsInt32().Value;
                        break;
                    default:
                        Logger.Info("Unknown prop " + reader.Value);
                        reader.Read();
                        reader.Skip();
                        break;
                }
            }

            return endframe;
        }
    }

    /// <summary>
    /// EnableType and TimeStamp stay 0 when absent. Intro and Loop stay null unless their keys hold
    /// objects.
    /// </summary>
    public class InitialFrame
    {
        public int EnableType { get; set; }     //0 : disable, 1 : enable viewer 2 : enable always. Include hub multi-feed
        public int TimeStamp { get; set; }      //ms
        public Animation Intro { get; set; }
        public Animation Loop { get; set; }

        public static InitialFrame Deserialize(JsonTextReader reader)
        {
            InitialFrame iniFrame = new InitialFrame();

            if (reader.Read() && reader.TokenType != JsonToken.StartObject)
                throw new Exception("InitialFrame json must be an object");

            while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
            {
                switch (reader.Value.ToString())
                {
                    case "enableType":
                        iniFrame.EnableType = reader.ReadAsInt32().Value;
                        break;
                    case "timestamp":
                        iniFrame.TimeStamp = reader.ReadAsInt32().Value;
                        break;
                    // Intro and Loop are parsed the same way, and each throws if its value is not
                    // an object.
                    case "intro":
                        iniFrame.Intro = Animation.Deserialize(reader);
                        break;
                    case "loop":
                        iniFrame.Loop = Animation.Deserialize(reader);
                        break;
                    default:
                        Logger.Info("Unknown prop " + reader.Value);
                        reader.Read();
                        reader.Skip();
                        break;
                }
            }

            return iniFrame;
        }
    }

    /// <summary>
    /// Groups a title type with four SID lists, each parsed element by element through
    /// SIDDef.Deserialize.
    /// </summary>
    public class NeckInfoDef
    {
        //neck type enum{  NORMAL = 0, HOT, NEW, LIVE, PROMOTION }
        public int TitleType { get; set; }
        public List<SIDDef> TitleSID { get; set; }
        public List<SIDDef> SubTitleSID { get; set; }
        public List<SIDDef> GuideSID { get; set; }
        public List<SIDDef> SubGuideSID { get; set; }

        public static NeckInfoDef Deserialize(JsonTextReader reader)
        {
            NeckInfoDef info = new NeckInfoDef();

            if (reader.Read() && reader.TokenType != JsonToken.StartObject)
                throw new Exception("NeckInfoDef json must be an object");

            while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
            {
                switch (reader.Value.ToString())
                {
                    case "titleType":
                        // TitleType is stored as the raw integer, and a missing key leaves 0.
                        info.TitleType = reader.ReadAsInt32().Value;
                        break;
                    case "titleSID":
                        info.TitleSID = reader.ReadList(() =>
                        {
                            return SIDDef.Deserialize(reader);
                        });
                        break;
                    case "subTitleSID":
                        info.SubTitleSID = reader.ReadList(() =>
                        {
                            return SIDDef.Deserialize(reader);
                        });
                        break;
                    case "guideSID":
                        info.GuideSID = reader.ReadList(() =>
                        {
                            return SIDDef.Deserialize(reader);
                        });
                        break;
                    case "subGuideSID":
                        info.SubGuideSID = reader.ReadList(() =>
                        {
                            return SIDDef.Deserialize(reader);
                        });
                        break;
                    default:
                        Logger.Info("Unknown prop " + reader.Value);
                        reader.Read();
                        reader.Skip();
                        break;
                }
            }

            return info;
        }

        public override string ToString()
        {
            // GuideSID and SubGuideSID print as empty when null. All four lists join their
            // elements with commas through SIDDef.ToString.
            return string.Format("[titleType] {0}, [titleSID] {1}, [subTitleSID] {2}, [guideSID] {3}, [subGuideSID] {4}"
                        , TitleType, string.Join(",", TitleSID), string.Join(",", SubTitleSID), GuideSID == null ? "" : string.Join(",", GuideSID), SubGuideSID == null ? "" : string.Join(",", SubGuideSID));
        }
    }

    /// <summary>
    /// Holds the guide text entries and the key position string, both null when their keys are
    /// absent.
    /// </summary>
    public class ToolTip
    {
        public List<SIDDef> GuideSID { get; set; }    //guide text with 'targetKey' and 'targetSID'
        public string KeyPos { get; set; } //"sendReturn" or "selectedButton"

        public static ToolTip Deserialize(JsonTextReader reader)
        {
            ToolTip tt = new ToolTip();

            if (reader.Read() && reader.TokenType != JsonToken.StartObject)
                throw new Exception("ToolTip json must be an object");

            while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
            {
                switch (reader.Value.ToString())
                {
                    case "guideSID":
                        // Guide entries are parsed by SIDDef.Deserialize, which needs the reader
                        // on each element's opening brace.
                        tt.GuideSID = reader.ReadList(() =>
                        {
                            return SIDDef.Deserialize(reader);
                        });
                        break;
                    case "keyPos":
                        tt.KeyPos = reader.ReadAsString();
                        break;
                    default:
                        Logger.Info("Unknown prop " + reader.Value);
                        reader.Read();
                        reader.Skip();
                        break;
                }
            }

            return tt;
        }
    }

    /// <summary>
    /// KeyName is filled from the JSON key "name" and ParamList from "params". Absent keys leave 0,
    /// null or false.
    /// </summary>
    public class ConditionDef
    {
        public int ConditionType { get; set; }    //This is used to get from CEC or GeneralSetting
        public string KeyName { get; set; }       //This is key of cond
        public List<string> ParamList { get; set; }   //config param
        public List<string> ValidValueList { get; set; }  //valid value range
        public bool Value { get; set; }       // get value from ConditionType (CEC or GeneralSetting)

        /// <summary>
        /// Reads no opening brace itself, so the first Read must produce a property name. Callers
        /// through ReadList in PageConfig and SIDDef must leave the reader on the element's opening
        /// brace, otherwise a default condition returns at once.
        /// </summary>
        public static ConditionDef Deserialize(JsonTextReader reader)
        {
            ConditionDef condDef = new ConditionDef();

            while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
            {
                switch (reader.Value.ToString())
                {
                    case "conditionType":
                        condDef.ConditionType = reader.ReadAsInt32().Value;
                        break;
                    case "name":
                        condDef.KeyName = reader.ReadAsString();
                        break;
                    case "params":
                        condDef.ParamList = reader.ReadStringList();
                        break;
                    case "validValueList":
                        condDef.ValidValueList = reader.ReadStringList();
                        break;
                    case "value":
                        // A JSON null here throws through .Value. Without the key, Value stays
                        // false.
                        condDef.Value = reader.ReadAsBoolean().Value;
                        break;
                    default:
                        Logger.Info("Unknown prop " + reader.Value);
                        reader.Read();
                        reader.Skip();
                        break;
                }
            }

            return condDef;
        }

        public override string ToString()
        {
            // ParamList is not printed, and a null ValidValueList prints as empty. For example,
            // type 2, key "x", valid values "1" and "3", and value true give "[type] 2, [key] x,
            // [valid Values] 1,3, [value] True".
            return string.Format("[type] {0}, [key] {1}, [valid Values] {2}, [value] {3}", ConditionType, KeyName, ValidValueList == null ? "" : string.Join(",", ValidValueList), Value);
        }
    }


    //It is used for parsing sid and page title.
    public class SIDDef
    {
        /// <summary>
        /// Parsed through ConditionDef.Deserialize, so one shared reader descends from a SID entry
        /// into its conditions and back.
        /// </summary>
        public List<ConditionDef> Condition { get; set; }
        public string Format { get; set; }   //en_US/en_CA
        public List<string> Args { get; set; }

        /// <summary>
        /// Like ConditionDef.Deserialize, this starts without reading an opening brace and returns
        /// once a non-property token, normally the closing brace, ends the loop.
        /// </summary>
        public static SIDDef Deserialize(JsonTextReader reader)
        {
            SIDDef sidDef = new SIDDef();

            while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
            {
                switch (reader.Value.ToString())
                {
                    case "condition":
                        sidDef.Condition = reader.ReadList(() =>
                        {
                            return ConditionDef.Deserialize(reader);
                        });
                        break;
                    case "format":
                        sidDef.Format = reader.ReadAsString();
                        break;
                    case "args":
                        sidDef.Args = reader.ReadStringList();
                        break;
                    default:
                        Logger.Info("Unknown prop " + reader.Value);
                        reader.Read();
                        reader.Skip();
                        break;
                }
            }      

            return sidDef;
        }

        public override string ToString()
        {
            // Args elements are joined with commas, and a null Args prints as empty.
            return string.Format("[condition] {0}, [format] {1}, [args] {2}", Condition, Format, Args == null ? "" : string.Join(",", Args));
        }
    }
}
