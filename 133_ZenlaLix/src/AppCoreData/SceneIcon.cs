/*
 * Carries a scene icon read from JSON; IconId alone decides equality and hashing, and every string
 * starts empty rather than null.
 */
using System;
using Newtonsoft.Json;

namespace ZenlaLix.AppCoreData
{
	public class SceneIcon : ICloneable
	{
		[JsonProperty(PropertyName = "iconId")]
		public string IconId { get; set; } = string.Empty;
		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; } = string.Empty;
		/// <summary>
		/// IconPath is read from and written to the JSON key iconUrl, not iconPath.
		/// </summary>
		[JsonProperty(PropertyName = "iconUrl")]
		public string IconPath { get; set; } = string.Empty;

		public object Clone()
		{
			return new SceneIcon()
			{
				IconId = IconId,
				Name = Name,
				IconPath = IconPath
			};
		}

		public override int GetHashCode()
		{
			return IconId.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return IconId.Equals((obj as SceneIcon)?.IconId);
		}

		public override string ToString()
		{
			return $"{{IconId:{IconId}, Name:{Name}, IconPath:{IconPath}}}";
		}
	}
}
