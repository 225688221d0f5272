/*
 * Describes an automation routine: an id, an enabled flag and two ordered lists, the preconditions
 * that trigger it and the postconditions it carries out. Callers fill the lists through the Push
 * methods, and ToString writes each list inside brackets. Equality compares RoutineId alone.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenlaLix.Common;

namespace ZenlaLix.AppCoreData
{
	public class Routine : ICloneable
	{
		public string LocationId { get; set; }
		public string RoutineId { get; set; }
		public string Name { get; set; }
		public bool Enabled { get; set; }
		public string UpdatedTime { get; set; }

		public List<Precondition> Preconditions { get; set; } = new List<Precondition>();
		public List<Postcondition> Postconditions { get; set; } = new List<Postcondition>();

		public Routine() : this(string.Empty) { }

		public Routine(string routineId)
		{
			RoutineId = routineId;
		}

		/// <summary>
		/// Inserting at index 0 shifts every existing precondition one place later, so the new one
		/// comes first in the list.
		/// </summary>
		public void PushPreconditionAtFirst(Precondition precondition) => Preconditions.Insert(0, precondition);
		public void PushPrecondition(Precondition precondition) => Preconditions.Add(precondition);
		public void PushPreconditions(List<Precondition> preconditions) => Preconditions.AddRange(preconditions);

		public void PushPostcondition(Postcondition postcondition) => Postconditions.Add(postcondition);
		public void PushPostconditions(List<Postcondition> postconditions) => Postconditions.AddRange(postconditions);

		public object Clone()
		{
			return new Routine()
			{
				LocationId = LocationId,
				RoutineId = RoutineId,
				Name = Name,
				Enabled = Enabled,
				UpdatedTime = UpdatedTime,
				Preconditions = Preconditions.Clone(),
				Postconditions = Postconditions.Clone()
			};
		}

		public override bool Equals(object obj)
		{
			// Null or any object that is not a Routine compares unequal, since RoutineId is then
			// compared against null.
			return RoutineId.Equals((obj as Routine)?.RoutineId);
		}

		public override string ToString()
		{
			var builder = new StringBuilder($"{{LocationId:{LocationId}, RoutineId:{RoutineId}, Name:{Name}, Enabled:{Enabled}, UpdatedTime:{UpdatedTime}, Preconditions:[");
			if (!Preconditions.IsNullOrEmpty())
			{
				Preconditions.ForEach(precondition =>
				{
					builder.Append(precondition).Append(", ");
				});
				// Each item was followed by ", ", so for items A and B the text ends "A, B, " and
				// dropping two characters leaves "A, B". The empty check keeps this from cutting
				// into the ":[" written before the loop.
				builder.Remove(builder.Length - 2, 2);
			}

			builder.Append("], Postconditions:[");
			if (!Postconditions.IsNullOrEmpty())
			{
				Postconditions.ForEach(postcondition =>
				{
					builder.Append(postcondition).Append(", ");
				});
				builder.Remove(builder.Length - 2, 2);
			}

			return builder.Append("]}").ToString();
		}
	}
}
