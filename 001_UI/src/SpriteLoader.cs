using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sprites of an atlas texture or a folder under Resources, looked up by name.
/// </summary>
public class SpriteLoader
{
	readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

	public SpriteLoader(string resourcesPath)
	{
		foreach (Sprite sprite in Resources.LoadAll<Sprite>(resourcesPath))
		{
			sprites[sprite.name] = sprite;
		}
	}

	/// <summary> The sprite of that name, or null. </summary>
	public Sprite GetSprite(string name)
	{
		Sprite sprite;
		return sprites.TryGetValue(name, out sprite) ? sprite : null;
	}
}
