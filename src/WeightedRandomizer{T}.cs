/*
 * Picks one key at random, with a chance in proportion to its integer weight, using one random
 * generator shared by all instances of the same T.
 */
using System;
using System.Collections.Generic;

public class WeightedRandomizer<T>
{
	private static Random _random = new Random();

	private Dictionary<T, int> _weights;

	public WeightedRandomizer(Dictionary<T, int> weights)
	{
		_weights = weights;
	}

	public T TakeOne()
	{
		List<KeyValuePair<T, int>> sortedWeights = Sort(_weights);
		int weightsSum = 0;
		foreach (KeyValuePair<T, int> pair in _weights)
		{
			weightsSum += pair.Value;
		}

		// Keys are checked from the lowest weight up, and each weight is taken off r in turn: for
		// {A:5, B:1, C:3} the sum is 9, r = 0 picks B, 1 to 3 pick C, and 4 to 8 pick A. The
		// dictionary needs at least one entry, because the last sorted key is the fallback.
		int r = _random.Next(0, weightsSum);
		T result = sortedWeights[sortedWeights.Count - 1].Key;
		foreach (KeyValuePair<T, int> pair in sortedWeights)
		{
			if (r < pair.Value)
			{
				result = pair.Key;
				break;
			}
			else
			{
				r -= pair.Value;
			}
		}

		return result;
	}

	private List<KeyValuePair<T, int>> Sort(Dictionary<T, int> weights)
    {
		List<KeyValuePair<T, int>> sortedList = new List<KeyValuePair<T, int>>(weights);
		sortedList.Sort(delegate (KeyValuePair<T, int> firstPair, KeyValuePair<T, int> nextPair)
		{
			return firstPair.Value.CompareTo(nextPair.Value);
		});
		
		return sortedList;
	}
}
