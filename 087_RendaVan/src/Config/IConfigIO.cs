/*
 * Generic contract to load and save a configuration object whose type implements IConfig.
 */
#nullable enable

using Tizen.Applications;

namespace RendaVan.Config
{
    public interface IConfigIO<T>
        where T : IConfig
    {
        T Load();
        void Save(T config);
    }
}
