/*
 * Converts between typed collections and the loose Hashtable and ArrayList shapes of parsed JSON.
 * Encode turns integer keys into strings, since JSON object keys are strings. Decode parses the
 * keys back and converts each value into the target type.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 类型化集合与JSON结构(Hashtable/ArrayList)之间的转换
/// </summary>
public static class DataCodeTool
{
    public static Hashtable Encode(Dictionary<int, int> src)
    {
        var ret = new Hashtable();
        foreach (var kv in src)
            ret[kv.Key.ToString()] = kv.Value;
        return ret;
    }

    public static Hashtable Encode(Dictionary<int, float> src)
    {
        var ret = new Hashtable();
        foreach (var kv in src)
            ret[kv.Key.ToString()] = kv.Value;
        return ret;
    }

    /// <summary>
    /// The list follows the set's enumeration order, which HashSet doesn't define.
    /// </summary>
    public static ArrayList Encode(HashSet<string> src)
    {
        return new ArrayList(new List<string>(src));
    }

    public static ArrayList Encode(HashSet<int> src)
    {
        return new ArrayList(new List<int>(src));
    }

    /// <summary>
    /// Adds into dst, overwriting equal keys and keeping the rest. A null src leaves dst as it was,
    /// and a non-numeric key makes int.Parse throw FormatException.
    /// </summary>
    public static void Decode(Hashtable src, Dictionary<int, int> dst)
    {
        if (src == null)
            return;
        foreach (DictionaryEntry kv in src)
            dst[int.Parse(kv.Key.ToString())] = Convert.ToInt32(kv.Value);
    }

    public static void Decode(Hashtable src, Dictionary<int, float> dst)
    {
        if (src == null)
            return;
        foreach (DictionaryEntry kv in src)
            dst[int.Parse(kv.Key.ToString())] = Convert.ToSingle(kv.Value);
    }

    public static void Decode(ArrayList src, HashSet<string> dst)
    {
        if (src == null)
            return;
        foreach (object item in src)
            dst.Add(item.ToString());
    }

    /// <summary>
    /// Convert.ToInt32 rounds a fractional number to the nearest even integer, e.g. 2.5 gives 2 and
    /// 3.5 gives 4, and duplicates collapse into one set entry.
    /// </summary>
    public static void Decode(ArrayList src, HashSet<int> dst)
    {
        if (src == null)
            return;
        foreach (object item in src)
            dst.Add(Convert.ToInt32(item));
    }

    public static void Decode(ArrayList src, List<int> dst)
    {
        if (src == null)
            return;
        foreach (object item in src)
            dst.Add(Convert.ToInt32(item));
    }
}
