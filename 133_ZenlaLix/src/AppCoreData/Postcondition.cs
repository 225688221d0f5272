/*
 * Describes one postcondition of a routine by type, id, icon and state. Two instances are equal
 * when Type and Id match, whatever their routine, icon or state.
 */
using System;
using ZenlaLix.Enum;

namespace ZenlaLix.AppCoreData
{
    public class Postcondition : ICloneable
    {
        public PostconditionType Type { get; set; }

        public string RoutineId { get; set; } = string.Empty;

        public string Id { get; set; } = string.Empty;

        public string IconPath { get; set; } = string.Empty;

        public string State { get; set; } = string.Empty;

        public object Clone()
        {
            return new Postcondition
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
            // An argument of another type makes the nullable Type null, which the enum's Equals
            // rejects, so the result is false before Id is read.
            return this.Type.Equals((obj as Postcondition)?.Type) && this.Id.Equals((obj as Postcondition)?.Id);
        }

        public override string ToString()
        {
            return $"{{Type:{this.Type}, RoutineId:{this.RoutineId}, Id:{this.Id}, IconPath:{this.IconPath}, State:{this.State}}}";
        }
    }
}
