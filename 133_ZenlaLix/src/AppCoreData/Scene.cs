/*
 * Represents a scene that can be chosen as a favourite. SceneId is its identity everywhere:
 * ordering, equality, hashing and the MemberId required by IFavoriteSelectable all read it, and
 * Clone copies the SceneIcon too when one is set.
 */
using System;
using ZenlaLix.Common;

namespace ZenlaLix.AppCoreData
{
	public class Scene : IComparable<Scene>, IEquatable<Scene>, IFavoriteSelectable
	{
		public string LocationId { get; set; }
		public string SceneId { get; set; }
		public string Name { get; set; }
		public string IconId { get; set; }
		public SceneIcon SceneIcon { get; set; }

		public string MemberId { get { return SceneId; } }

		public Scene() : this(string.Empty) { }

		public Scene(string sceneId)
		{
			SceneId = sceneId;
		}

		public object Clone()
		{
			return new Scene()
			{
				LocationId = LocationId,
				SceneId = SceneId,
				Name = Name,
				IconId = IconId,
				SceneIcon = SceneIcon?.Clone() as SceneIcon
			};
		}

		public int CompareTo(Scene other)
		{
			return SceneId.CompareTo(other.SceneId);
		}

		/// <summary>
		/// Routes the typed comparison through Equals(object) so both overloads always give the
		/// same answer.
		/// </summary>
		public bool Equals(Scene other)
		{
			return Equals((object)other);
		}

		public override int GetHashCode()
		{
			return SceneId.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return SceneId.Equals((obj as Scene)?.SceneId);
		}

		public override string ToString()
		{
			return $"{{LocationId:{LocationId}, SceneId:{SceneId}, Name:{Name}, IconId:{IconId}, SceneIcon:{SceneIcon}}}";
		}
	}
}
