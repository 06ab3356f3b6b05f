/*
 * Picks a random list element with Unity's int Range, whose upper bound is exclusive, or returns
 * the type's default for an empty list.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;

namespace Battle_Royale
{

	public static class IListEx
	{
		public static T RandomElement<T>(this IList<T> source)
		{
			if (source.Count == 0)
			{
				return default(T);
			}

			return source[UnityEngine.Random.Range(0, source.Count)];
		}
	}
}
