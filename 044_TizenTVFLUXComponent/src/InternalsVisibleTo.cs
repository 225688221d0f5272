using System.Runtime.CompilerServices;

// 058 (FLUX Component Extension: the NList engine) builds on Component's internal members
// (UIDirectionChanged, DestroyUtility ...) as the one FLUX component library did.
[assembly: InternalsVisibleTo("058_TizenTVFLUXComponentExtension")]
