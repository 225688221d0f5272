// ScreenRatioCommon, ScreenRatioElement and CompSettingScreenRatio import CoBA's
// Tizen.TV.Service.CoBA.BIZArea.ViewCategory and use nothing from it; no part has a type there, so
// the namespace is declared here, empty, for the imports to compile.
namespace Tizen.TV.Service.CoBA.BIZArea.ViewCategory
{
}
