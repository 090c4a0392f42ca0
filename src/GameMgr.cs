using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Game-wide settings and the shared helpers of the other scripts.
/// </summary>
public class GameMgr : SingletonMonoBehaviour<GameMgr>
{
    [Tooltip("言語番号(0=日本語/1=English)"), SerializeField]
    public int langIndex = 0;

    // Colour tags of an item by its mod count: one mod uses [0], up to ItemAttr.maxModNum.
    public static string[] rarityCol = { "<#4af>", "<#f4f>", "<#fa0>" };

    // Index of the name and description cells (名前|Name) in the data tables.
    public int getLangIndex()
    {
        return langIndex;
    }

    public static T tStrToEnum<T>(string str)
    {
        return (T)Enum.Parse(typeof(T), str);
    }

    /// <summary>
    /// Picks an index with odds in proportion to its weight, then adds offset.
    /// </summary>
    public static int tWeightedIndex(List<float> weights, int offset)
    {
        float tRoll = UnityEngine.Random.value * weights.Sum();
        for (int i = 0; i < weights.Count; i++)
        {
            if (tRoll < weights[i])
            {
                return i + offset;
            }
            tRoll -= weights[i];
        }
        // A roll that lands on the total itself goes to the last index with weight.
        return weights.FindLastIndex(x => x > 0) + offset;
    }

    public static T tGetRandomEnum<T>()
    {
        var tValues = Enum.GetValues(typeof(T));
        return (T)tValues.GetValue(UnityEngine.Random.Range(0, tValues.Length));
    }

    // Defence is taken off the attack; the damage never goes below min.
    public static int calcDmg(int atk, int def, int min = 0)
    {
        return Math.Max(atk - def, min);
    }

    public static void tSetAllChildToList<T>(Transform parent, List<T> list)
    {
        list.Clear();
        for (int i = 0; i < parent.childCount; i++)
        {
            var tComp = parent.GetChild(i).GetComponent<T>();
            if (tComp != null)
            {
                list.Add(tComp);
            }
        }
    }

    // Adds without overflow: the sum stops at the bounds of int.
    public static int tSumInt(int a, int b)
    {
        long tSum = (long)a + b;
        return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, tSum));
    }
}
