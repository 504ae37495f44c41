/*
 * Shuffles a list in place with the Fisher–Yates method, drawing each swap index from the engine's
 * random generator; the extension method only forwards to it.
 */
using System.Collections.Generic;

public static class FisherYatesRandom
{
    /// <summary>
    /// Shuffles the list in place and returns it.
    /// </summary>
    public static List<T> Fisher_Yates_CardDeck_Shuffle<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            // The int overload of Range excludes its upper bound, so j runs over 0..i and an
            // element may stay where it is.
            int j = UnityEngine.Random.Range(0, i + 1);
            T card = list[i];
            list[i] = list[j];
            list[j] = card;
        }

        return list;
    }

    public static void Shuffle_Fisher_Yates<T>(this List<T> list)
    {
        Fisher_Yates_CardDeck_Shuffle(list);
    }
}
