/*
 * Describes one precondition of a routine by type, id, icon and state, starting with an Unknown
 * type and empty strings.
 */
using System;
using ZenlaLix.Enum;

namespace ZenlaLix.AppCoreData
{
    public class Precondition : ICloneable
    {
        public PreconditionType Type { get; set; } = PreconditionType.Unknown;

        public string RoutineId { get; set; } = string.Empty;

        public string Id { get; set; } = string.Empty;

        public string IconPath { get; set; } = string.Empty;

        public string State { get; set; } = string.Empty;

        public object Clone()
        {
            return new Precondition
            {
                Type = this.Type,
                RoutineId = this.RoutineId,
                Id = this.Id,
                IconPath = this.IconPath,
                State = this.State
            };
        }

        public override bool Equals(object obj)
        {
            // Type and Id decide equality, and RoutineId, IconPath and State are ignored. An
            // argument that is not a Precondition gives false before Id is read. Id starts empty,
            // so it is null only if a caller assigns null.
            return this.Type.Equals((obj as Precondition)?.Type) && this.Id.Equals((obj as Precondition)?.Id);
        }

        public override string ToString()
        {
            return $"{{Type:{this.Type}, RoutineId:{this.RoutineId}, Id:{this.Id}, IconPath:{this.IconPath}, State:{this.State}}}";
        }
    }
}
