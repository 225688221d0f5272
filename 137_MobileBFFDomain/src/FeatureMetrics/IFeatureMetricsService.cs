using System;

namespace MobileBFF.Domain.FeatureMetrics
{
    /// <summary>
    /// Interface between MobileBFF.Domain and MobileBFF.Tizen
    /// Provides a common method to update the feature metrics of a page
    /// </summary>
    public interface IFeatureMetricsService
    {
        /// <summary>
        /// Update the retentionCount, accessFrequency and lastSuccessfulAccess for this page using Resource Manager.
        /// </summary>
        /// <param name="updated">A callback that returns true if the operation suceeds, and false otherwise </param>
        void updateFeatureMetrics(Action<bool> updated);
    }
}
