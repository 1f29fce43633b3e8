/*
 * Builds a WeightedRandomizer from a weight dictionary so that the key type is inferred.
 */
using System.Collections.Generic;

public static class WeightedRandomizer
{
	public static WeightedRandomizer<R> From<R>(Dictionary<R, int> spawnRate)
	{
		return new WeightedRandomizer<R>(spawnRate);
	}
}
