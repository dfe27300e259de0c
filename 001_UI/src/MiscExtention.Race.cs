using System.Collections.Generic;

/// <summary>
/// The extension methods over the race's characters.
/// </summary>
public static partial class MiscExtention
{
	/// <summary> The character whose view has this id; null when none has. </summary>
	public static EntityCharacter FindCharacterById(this List<EntityCharacter> self, int viewId)
	{
		return self.Find(c => c != null && c.normerelView != null && c.normerelView.viewID == viewId);
	}

	/// <summary> The nearest other character, only among those not behind (at no smaller x) when onlyAhead; null when none. </summary>
	public static EntityCharacter FindNearestTarget(this List<EntityCharacter> self, EntityCharacter from, bool onlyAhead)
	{
		EntityCharacter nearest = null;
		float nearestSqr = float.MaxValue;
		foreach (EntityCharacter c in self)
		{
			if (c == null || c == from) { continue; }
			var offset = c.transform.position - from.transform.position;
			if (onlyAhead && offset.x < 0f) { continue; }
			if (offset.sqrMagnitude < nearestSqr)
			{
				nearestSqr = offset.sqrMagnitude;
				nearest = c;
			}
		}
		return nearest;
	}
}
