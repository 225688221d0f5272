// SoundOutputElementCommon imports ResourceEdenSetting (the namespace of the setting's resource
// library) and uses nothing from it: its resource classes (ResourceSoundOutput ...) are in
// Tizen.Tv.App.CoBA.Components.Setting (098). No part has a type there, so the namespace is
// declared here, empty, for the import to compile.
namespace ResourceEdenSetting
{
}
