// SoundOutputCommon imports ComponentResource (the namespace of a resource library) and uses
// nothing from it: its resource classes are 098's. No part has a type there, so the namespace is
// declared here, empty, for the import to compile.
namespace ComponentResource
{
}
