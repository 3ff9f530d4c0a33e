/*
 * Reads typed fields from one JSON row. Find treats a null row and an absent or null entry alike
 * as missing, and each number passes through double with the invariant culture before being cast.
 * Out overloads put the default into a missing field, while ref overloads pass the field's current
 * value as that default. The collection overloads hand the value to DataCodeTool.Decode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// 从JSON行(Hashtable)读取字段: out 形式缺列时取默认值, ref 形式缺列时保持原值
/// </summary>
public static class DataParseTool
{
    private static bool Find(Hashtable table, string key, out object value)
    {
        value = table == null ? null : table[key];
        return value != null;
    }

    private static double ToDouble(object value)
    {
        // A numeric string is read with '.' as the decimal mark on any device locale, and text
        // that isn't a number throws FormatException.
        return Convert.ToDouble(value, CultureInfo.InvariantCulture);
    }

    public static void Parse(Hashtable table, string key, out int value, int def = 0)
    {
        object v;
        // The cast truncates toward zero, e.g. 3.9 gives 3 and -2.7 gives -2.
        value = Find(table, key, out v) ? (int)ToDouble(v) : def;
    }

    public static void Parse(Hashtable table, string key, out float value, float def = 0f)
    {
        object v;
        value = Find(table, key, out v) ? (float)ToDouble(v) : def;
    }

    public static void Parse(Hashtable table, string key, out long value, long def = 0L)
    {
        object v;
        value = Find(table, key, out v) ? (long)ToDouble(v) : def;
    }

    public static void Parse(Hashtable table, string key, out string value, string def = "")
    {
        object v;
        value = Find(table, key, out v) ? v.ToString() : def;
    }

    /// <summary>
    /// 缺列时为空列表
    /// </summary>
    public static void Parse(Hashtable table, string key, out List<int> value)
    {
        object v;
        // The list is created before the lookup, so it is never null. A value that isn't an array
        // gives null from as, and Decode then leaves the list empty.
        value = new List<int>();
        if (Find(table, key, out v))
            DataCodeTool.Decode(v as ArrayList, value);
    }

    /// <summary>
    /// JSON对象(数字字符串键)转为字典; 缺列时为空字典
    /// </summary>
    public static void Parse(Hashtable table, string key, out Dictionary<int, int> value)
    {
        value = new Dictionary<int, int>();
        Parse(table, key, value);
    }

    public static void Parse(Hashtable table, string key, ref int value)
    {
        Parse(table, key, out value, value);
    }

    public static void Parse(Hashtable table, string key, ref float value)
    {
        Parse(table, key, out value, value);
    }

    public static void Parse(Hashtable table, string key, ref long value)
    {
        Parse(table, key, out value, value);
    }

    public static void Parse(Hashtable table, string key, ref string value)
    {
        Parse(table, key, out value, value);
    }

    /// <summary>
    /// 填入已有字典
    /// </summary>
    public static void Parse(Hashtable table, string key, Dictionary<int, int> into)
    {
        object v;
        // into is not cleared, so keys absent from the row keep their earlier values.
        if (Find(table, key, out v))
            DataCodeTool.Decode(v as Hashtable, into);
    }

    public static void Parse(Hashtable table, string key, Dictionary<int, float> into)
    {
        object v;
        if (Find(table, key, out v))
            DataCodeTool.Decode(v as Hashtable, into);
    }
}
