/*
 * Statuses sent by the native callback: HintShown 0, HintHidden 1, ServiceEnabled 2,
 * ServiceDisabled 3.
 */
namespace Tizen.TV.Service.UtteranceRecommender
{
    public enum ServiceStatus { HintShown = 0, HintHidden, ServiceEnabled, ServiceDisabled };
}
