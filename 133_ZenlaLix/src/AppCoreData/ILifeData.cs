using System;

namespace ZenlaLix.AppCoreData
{
    /// <summary>
    /// One piece of data a Life entry holds (EnergyData, ...); cloned with its Life.
    /// </summary>
    public interface ILifeData : ICloneable
    {
    }
}
