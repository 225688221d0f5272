using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.Core
{
    /// <summary>
    /// A type that writes and reads itself in a message instead of the field-by-field default.
    /// </summary>
    internal interface ISpecialMarshal
    {
        void Serialize(Types.Serializer serializer, TagAttribute attr);
        void Deserialize(Deserializer deserializer);
    }
}
