/*
 * Builds the remote guide's configuration objects by walking a Newtonsoft JsonTextReader token by
 * token. GuideConfig.Deserialize is the entry point: for each known property it hands the same
 * reader to a nested type's Deserialize or to the helpers ReadList, ReadAsDictionary and
 * ReadStringList, which consume that property's value. Each object reader loops over property
 * names until it meets a token that is not one, normally the object's EndObject, and leaves the
 * reader there for its caller. Unknown properties are logged and skipped, and properties absent
 * from the JSON keep their defaults, null or 0.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace com.quavilor.tv.remoteguide
{
    public class PostAction
    {
        public string Item { get; set; }

        public static PostAction Deserialize(JsonTextReader reader)
        {
            var PostAction = new PostAction();
            // The reader must sit just before the object; if no token is left the check passes and
            // an empty PostAction is returned, while any other first token, including a JSON null,
            // throws.
            if (reader.Read() && reader.TokenType != JsonToken.StartObject)
            {
                throw new Exception("PostAction json must be an object");
            }
            // The loop ends on EndObject or at end of input, leaving the reader on that token so
            // the enclosing reader's next Read moves past it.
            while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
            {
                String _Key = reader.Value.ToString();
                // Keys are matched case-sensitively, so "Item" would fall to the default branch.
                switch (_Key)
                {
                    case "item":
                        // ReadAsString advances to the value and returns it; a JSON null gives a
                        // null Item.
                        PostAction.Item = reader.ReadAsString();
                        break;
                    default:
                        Logger.Info("Unknown prop " + _Key);
                        // Reads the value token; Skip moves past an object or array value.
                        reader.Read();
                        reader.Skip();
                        break;
                }
            }
            return PostAction;
        }

        public override string ToString()
        {
            // A null Item prints as just the prefix, since concatenation treats null as empty.
            return "[post action item] " + Item;
        }
    }

    public class GuideConfig
    {
        public String KPIServiceName { get; set; }
        public List<ConditionDef> PreEmptiveEnabled { get; set; }
        public ImageResourcePaths Resources{ get; set; }
        public Dictionary<String, KeyPosDef> KeyPosConfig { get; set; }
        public String PrePairingConfig { get; set; }
        public String PreCompConfig { get; set; }
        public String PrePairedConfig { get; set; }
        public String IndexConfig { get; set; }
        public List<CategoryListDef> CategoryList { get; set; }

        public static GuideConfig Deserialize(JsonTextReader reader)
        {
            var GuideConfig = new GuideConfig();
            if (reader.Read() && reader.TokenType != JsonToken.StartObject)
            {
                throw new Exception("GuideConfig json must be an object");
            }
            while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
            {
                String _Key = reader.Value.ToString();
                // If a key repeats, the later value replaces the earlier one. Key spellings differ
                // from the property names, e.g. "preEmpEnabled" fills PreEmptiveEnabled, and only
                // "KPIServiceName" is PascalCase.
                switch (_Key)
                {
                    case "KPIServiceName":
                        GuideConfig.KPIServiceName = reader.ReadAsString();
                        break;
                    case "preEmpEnabled":
                        // The lambda captures this same reader, so each element is parsed from
                        // whatever position the list helper has reached in the stream.
                        GuideConfig.PreEmptiveEnabled = reader.ReadList(() => { return ConditionDef.Deserialize(reader); });
                        break;
                    case "resources":
                        // ImageResourcePaths.Deserialize does its own Read to reach the value's
                        // StartObject, so no Read is needed here after the property name.
                        GuideConfig.Resources = ImageResourcePaths.Deserialize(reader);
                        break;
                    case "keyPosConfig":
                        // Each property of the keyPosConfig object becomes a dictionary entry
                        // keyed by that property name, with its value parsed as a KeyPosDef.
                        GuideConfig.KeyPosConfig = reader.ReadAsDictionary(() => { return KeyPosDef.Deserialize(reader); } );
                        break;
                    case "prePairingConfig":
                        GuideConfig.PrePairingConfig = reader.ReadAsString();
                        break;
                    case "preCompConfig":
                        GuideConfig.PreCompConfig = reader.ReadAsString();
                        break;
                    case "prePairedConfig":
                        GuideConfig.PrePairedConfig = reader.ReadAsString();
                        break;
                    case "indexConfig":
                        GuideConfig.IndexConfig = reader.ReadAsString();
                        break;
                    case "categoryList":
                        GuideConfig.CategoryList = reader.ReadList(() => { return CategoryListDef.Deserialize(reader); } );
                        break;
                    default:
                        Logger.Info("Unknown prop " + _Key);
                        reader.Read();
                        reader.Skip();
                        break;
                }
            }
            return GuideConfig;
        }
    }

    public class KeyPosDef
    {
        public Int32 Power { get; set; }
        public Int32 SettingVoice { get; set; }
        public Int32 Select { get; set; }
        public Int32 HomePlayBack { get; set; }
        public Int32 VolCh { get; set; }

        public static KeyPosDef Deserialize(JsonTextReader reader)
        {
            var KeyPosDef = new KeyPosDef();
            if (reader.Read() && reader.TokenType != JsonToken.StartObject)
            {
                throw new Exception("KeyPosDef json must be an object");
            }
            // Unlike the other classes, the keys expected here are PascalCase.
            while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
            {
                String _Key = reader.Value.ToString();
                switch (_Key)
                {
                    case "Power":
                        // ReadAsInt32 returns a nullable int, so this cast throws
                        // InvalidOperationException when the value is JSON null; keys absent from
                        // the JSON leave the field at 0.
                        KeyPosDef.Power = (Int32)reader.ReadAsInt32();
                        break;
                    case "SettingVoice":
                        KeyPosDef.SettingVoice = (Int32)reader.ReadAsInt32();
                        break;
                    case "Select":
                        KeyPosDef.Select = (Int32)reader.ReadAsInt32();
                        break;
                    case "HomePlayBack":
                        KeyPosDef.HomePlayBack = (Int32)reader.ReadAsInt32();
                        break;
                    case "VolCh":
                        KeyPosDef.VolCh = (Int32)reader.ReadAsInt32();
                        break;
                    default:
                        Logger.Info("Unknown prop " + _Key);
                        reader.Read();
                        reader.Skip();
                        break;
                }
            }
            return KeyPosDef;
        }

        public override string ToString()
        {
            return string.Format("[Power] {0}, [SettingVoice] {1}, [Select] {2}, [HomePlayBack] {3}, [VolCh] {4}", Power, SettingVoice, Select, HomePlayBack, VolCh);
        }
    }

    public class CategoryListDef
    {
        public List<SIDDef> CategorySID { get; set; }
        public List<String> PageList { get; set; }

        public static CategoryListDef Deserialize(JsonTextReader reader)
        {
            var CategoryListDef = new CategoryListDef();
            // Unlike the other readers this does not consume the StartObject itself, so the caller
            // must already have moved past the opening brace; otherwise the first Read lands on
            // StartObject, the loop stops at once and an empty object is returned.
            while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
            {
                String _Key = reader.Value.ToString();
                switch (_Key)
                {
                    case "categorySID":
                        CategoryListDef.CategorySID = reader.ReadList(() => { return SIDDef.Deserialize(reader); });
                        break;
                    case "pageList":
                        CategoryListDef.PageList = reader.ReadStringList();
                        break;
                    default:
                        Logger.Info("Unknown prop " + _Key);
                        reader.Read();
                        reader.Skip();
                        break;
                }
            }
            return CategoryListDef;
        }

        public override string ToString()
        {
            // Null lists print as empty text, and SIDDef items are joined through their own
            // ToString; for example, no SIDs and pages "a" and "b" give "CategorySID: , Pages:
            // a,b".
            return "CategorySID: " + (CategorySID == null ? "" : string.Join(",", CategorySID)) + ", Pages: " + (PageList == null ? "" : string.Join(",", PageList));
        }
    }

    public class ImageResourcePaths
    {
        /// <summary>
        /// ForceResKey is stored as read; nothing in this class uses it to choose among the maps
        /// below.
        /// </summary>
        public String ForceResKey { get; set; }

        public Dictionary<String, String> Controller { get; set; }
        public Dictionary<String, String> Effect { get; set; }
        public Dictionary<String, String> PrePair { get; set; }
        public Dictionary<String, String> Screen { get; set; }
        public Dictionary<String, String> Solar { get; set; }
        public Dictionary<String, String> USBC { get; set; }


        public static ImageResourcePaths Deserialize(JsonTextReader reader)
        {
            var ImageResourcePaths = new ImageResourcePaths();
            if (reader.Read() && reader.TokenType != JsonToken.StartObject)
            {
                throw new Exception("ImageResourcePaths json must be an object");
            }
            while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
            {
                String _Key = reader.Value.ToString();
                switch (_Key)
                {
                    case "forceResKey":
                        ImageResourcePaths.ForceResKey = reader.ReadAsString();
                        break;
                    case "controller":
                        // Each resource map is a JSON object whose values are read with
                        // ReadAsString and wrapped in a new String, keyed by property name.
                        ImageResourcePaths.Controller = reader.ReadAsDictionary(() => { return new String(reader.ReadAsString()); } );
                        break;
                    case "effect":
                        ImageResourcePaths.Effect = reader.ReadAsDictionary(() => { return new String(reader.ReadAsString()); } );
                        break;
                    case "prePair":
                        ImageResourcePaths.PrePair = reader.ReadAsDictionary(() => { return new String(reader.ReadAsString()); } );
                        break;
                    case "screen":
                        ImageResourcePaths.Screen = reader.ReadAsDictionary(() => { return new String(reader.ReadAsString()); } );
                        break;
                    case "solar":
                        ImageResourcePaths.Solar = reader.ReadAsDictionary(() => { return new String(reader.ReadAsString()); } );
                        break;
                    case "usbc":
                        ImageResourcePaths.USBC = reader.ReadAsDictionary(() => { return new String(reader.ReadAsString()); } );
                        break;
                    default:
                        Logger.Info("Unknown prop " + _Key);
                        reader.Read();
                        reader.Skip();
                        break;
                }
            }
            // The reader is left on this object's EndObject, so GuideConfig's loop continues with
            // its next property.
            return ImageResourcePaths;
        }
    }
}
