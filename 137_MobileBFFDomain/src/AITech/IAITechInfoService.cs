/*
 * Contract for reading AI tech support, reading its enabled state and setting that state.
 */
using System;

namespace MobileBFF.Domain.AITech
{
    public interface IAITechInfoService
    {
        string GetAITechSupported();
        bool GetAITechEnabled();
        Boolean SetAITechEnabled(Boolean value);
        void Dispose();
    }
}
