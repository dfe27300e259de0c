/*
 * Writes a value at an index of an ArrayList. An index below Count overwrites that slot, and an
 * index equal to Count appends. For example, with Count 3, index 3 appends, while index 5 throws
 * ArgumentOutOfRangeException.
 */
using System.Collections;

namespace quanovel.STREAM.Extensions
{
	internal static class ArrayListExtensions
	{
		public static void PushToIndex(this ArrayList myself, int index, object value)
		{
			if (myself.Count == 0)
			{
				if (index > 0)
				{
					throw new System.ArgumentOutOfRangeException();
				}
				myself.Add(value);
				return;
			}
			else if (myself.Count - 1 >= index)
			{
				myself[index] = value;
			}
			else if (myself.Count == index)
			{
				myself.Add(value);
			}
			else
			{
				throw new System.ArgumentOutOfRangeException();
			}
		}
	}
}
